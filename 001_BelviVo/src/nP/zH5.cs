namespace nP
{
    /// <summary>
    /// A point of whole pixels; TZc is the origin, iZb truncates a float point.
    /// </summary>
    public struct zH5
    {
        public static readonly zH5 TZc = default(zH5);

        public int X;

        public int Y;

        public zH5(int x, int y)
        {
            X = x;
            Y = y;
        }

        public static zH5 iZb(mb0 point) => new zH5((int)point.X, (int)point.Y);
    }
}
