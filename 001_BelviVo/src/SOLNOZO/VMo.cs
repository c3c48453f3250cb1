namespace SOLNOZO
{
    /// <summary>
    /// A point of float coordinates.
    /// </summary>
    public struct VMo
    {
        public float X;

        public float Y;

        public VMo(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
