namespace SOLNOZO
{
    /// <summary>
    /// A box turned about its centre: centre qS2, size NSn and angle TSz in degrees.
    /// </summary>
    public struct BMF
    {
        public VMo qS2;

        public bMh NSn;

        public float TSz;
    }
}
