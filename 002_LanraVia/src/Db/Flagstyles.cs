namespace LanraVia.Db
{
    /// <summary>
    /// Bits of IMarkStyle.Flagstyle.
    /// </summary>
    public enum Flagstyles
    {
        /// <summary>
        /// The mark shows no name label (LabelStyleControl, the map's mark renderer).
        /// </summary>
        LabelFlag = 2
    }
}
