namespace LanraVia.Export
{
    /// <summary>
    /// The file formats that marks are exported to. Gpx is the plain GPX (1.0) format;
    /// GPX_TomTom and TomtomDive, the formats sent to a TomTom, are its GPX (Gpx_1_1_TomTom).
    /// </summary>
    public enum MarksExportFormat
    {
        Gpx = Gpx_1_0,
        Gpx_1_0 = 0,
        Gpx_1_1,
        Gpx_1_1_TomTom,
        GPX_TomTom = Gpx_1_1_TomTom,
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
        TomtomDive = Gpx_1_1_TomTom,
    }
}
