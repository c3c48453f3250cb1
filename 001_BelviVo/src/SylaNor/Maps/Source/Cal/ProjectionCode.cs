namespace SylaNor.Maps.Source.Cal
{
    /// <summary>
    /// The type code of a value in a calibration text file (key=type=value); the numbers are those
    /// of System.TypeCode, with Text (multi-line text, "\n" for a line break) after them.
    /// </summary>
    public enum ProjectionCode
    {
        Boolean = 3,
        Byte = 6,
        Int64 = 11,
        Single = 13,
        Double = 14,
        String = 18,
        Text = 19
    }
}
