namespace LanraVia.Xml.Gpx.v1_0
{
    using System.Xml.Serialization;

    /// <summary>
    /// Type of GPS fix of a GPX 1.0 point.
    /// </summary>
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/0")]
    public enum fixType
    {
        none,
        [XmlEnum("2d")]
        Item2d,
        [XmlEnum("3d")]
        Item3d,
        dgps,
        pps,
    }
}
