namespace nP
{
    /// <summary>
    /// A point of float coordinates; lMR is the origin.
    /// </summary>
    public struct mb0
    {
        public static readonly mb0 lMR = default(mb0);

        public float X;

        public float Y;

        public mb0(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
