namespace Wj
{
    /// <summary>
    /// A point of whole pixels.
    /// </summary>
    public struct viE
    {
        public int X;

        public int Y;

        public viE(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
