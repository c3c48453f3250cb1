namespace SOLNOZO
{
    /// <summary>
    /// A rectangle of whole pixels; GetHeight reads the height.
    /// </summary>
    public struct PixelRect
    {
        public int X;

        public int Y;

        public int Width;

        private int height;

        public PixelRect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public int GetHeight() => height;
    }
}
