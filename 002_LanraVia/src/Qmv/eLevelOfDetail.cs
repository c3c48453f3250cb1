namespace LanraVia.Qmv
{
    /// <summary>
    /// How much of a vector map is drawn at a zoom level.
    /// </summary>
    public enum eLevelOfDetail
    {
        Low,
        Medium,
        High,
        Full
    }
}
