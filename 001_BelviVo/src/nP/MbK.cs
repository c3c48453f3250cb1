namespace nP
{
    /// <summary>
    /// A size of whole pixels; cJ6 reads the height, cJJ tells an empty size.
    /// </summary>
    public struct MbK
    {
        public int Width;

        private int height;

        public MbK(int width, int height)
        {
            Width = width;
            this.height = height;
        }

        public int cJ6() => height;

        public bool cJJ() => Width == 0 && height == 0;
    }
}
