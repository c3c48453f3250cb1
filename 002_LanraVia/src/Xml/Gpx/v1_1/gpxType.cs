namespace LanraVia.Xml.Gpx.v1_1
{
    using System.Xml.Serialization;

    /// <summary>
    /// Root of a GPX 1.1 document (namespace http://www.topografix.com/GPX/1/1).
    /// </summary>
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    [XmlRoot("gpx", Namespace = "http://www.topografix.com/GPX/1/1", IsNullable = false)]
    public class gpxType
    {
        [XmlElement("wpt")]
        public wptType[] wpt { get; set; }

        [XmlElement("rte")]
        public rteType[] rte { get; set; }

        [XmlElement("trk")]
        public trkType[] trk { get; set; }

        /// <summary>
        /// Fixed by the schema: every GPX 1.1 document says version="1.1".
        /// </summary>
        [XmlAttribute]
        public string version { get; set; } = "1.1";

        [XmlAttribute]
        public string creator { get; set; }
    }
}
