namespace LanraVia.Db
{
    /// <summary>
    /// Bits of IMarkStyle.Flagstyle named by their use (the default styles use 1 for size, 2 for
    /// width, 16 for tinted). LabelFlag marks a symbol shown without its name label.
    /// </summary>
    public enum Flagstyles
    {
        LabelFlag = 4
    }
}
