namespace SOLNOZO
{
    /// <summary>
    /// A size of whole pixels; iG5 reads the height, iGF tells an empty size.
    /// </summary>
    public struct UMB
    {
        public int Width;

        private int height;

        public UMB(int width, int height)
        {
            Width = width;
            this.height = height;
        }

        public int iG5() => height;

        public bool iGF() => Width == 0 && height == 0;
    }
}
