namespace Wj
{
    /// <summary>
    /// A box turned about its centre: centre Idu, size wde and angle Fd8 in degrees.
    /// </summary>
    public struct Civ
    {
        public uiV Idu;

        public Siy wde;

        public float Fd8;
    }
}
