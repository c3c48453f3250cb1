namespace Wj
{
    /// <summary>
    /// A size of whole pixels; the height is read with imI and set with Bm3.
    /// </summary>
    public struct si0
    {
        public int Width;

        private int height;

        public si0(int width, int height)
        {
            Width = width;
            this.height = height;
        }

        public int imI() => height;

        public void Bm3(int value) => height = value;

        public bool HWx() => Width == 0 && height == 0;
    }
}
