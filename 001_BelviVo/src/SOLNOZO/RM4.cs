namespace SOLNOZO
{
    /// <summary>
    /// A rectangle of whole pixels; gwe reads the height.
    /// </summary>
    public struct RM4
    {
        public int X;

        public int Y;

        public int Width;

        private int height;

        public RM4(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            this.height = height;
        }

        public int gwe() => height;
    }
}
