namespace LanraVia.Xml.Gpx.v1_0
{
    using System.Xml.Serialization;

    /// <summary>
    /// Root of a GPX 1.0 document (namespace http://www.topografix.com/GPX/1/0).
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/0", IsNullable = false)]
    public class gpx
    {
        [XmlElement("wpt")]
        public gpxWpt[] wpt { get; set; }

        [XmlElement("rte")]
        public gpxRte[] rte { get; set; }

        [XmlElement("trk")]
        public gpxTrk[] trk { get; set; }
    }
}
