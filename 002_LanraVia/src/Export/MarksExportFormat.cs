namespace LanraVia.Export
{
    /// <summary>
    /// The file formats that marks are exported to.
    /// </summary>
    public enum MarksExportFormat
    {
        Gpx,
        Gpx_1_0,
        Gpx_1_1,
        Gpx_1_1_TomTom,
        GPX_TomTom,
        Kml,
        Kmz,
        GeoJson,
        Xlsx,
        Csv,
        Print,
        Html,
        Text,
        Photos,
        QPilot,
        QVoyager,
        ItnRoute,
        TomtomDive,
    }
}
