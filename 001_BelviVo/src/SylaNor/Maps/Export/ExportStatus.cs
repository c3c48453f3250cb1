namespace SylaNor.Maps.Export
{
    /// <summary>
    /// How far a map export has come.
    /// </summary>
    public enum ExportStatus
    {
        Preparing,
        BeginExporting,
        Success,
        Cancelled,
    }
}
