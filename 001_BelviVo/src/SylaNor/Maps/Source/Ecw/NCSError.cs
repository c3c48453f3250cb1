namespace SylaNor.Maps.Source.Ecw
{
    /// <summary>
    /// Result codes of the ECW decoder library (NCSEcw.dll); the reader tests for these two, any
    /// other code counts as an error.
    /// </summary>
    public enum NCSError
    {
        NCS_SUCCESS = 0,
        NCS_INCOMPATIBLE_COORDINATE_DATUM = 46,
    }
}
