namespace LanraVia.Xml.Gpx
{
    /// <summary>
    /// The GPX schema version a GpxDocument holds.
    /// </summary>
    public enum GpxVersion
    {
        Unknown,
        Gpxv1_0,
        Gpxv1_1,
    }
}
