namespace Wj
{
    /// <summary>
    /// A point of float coordinates.
    /// </summary>
    public struct uiV
    {
        public static readonly uiV M7y = default(uiV);

        public float X;

        public float Y;

        public uiV(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
