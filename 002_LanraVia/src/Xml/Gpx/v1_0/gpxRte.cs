namespace LanraVia.Xml.Gpx.v1_0
{
    using System.Xml.Serialization;

    /// <summary>
    /// A GPX 1.0 route. Its points have the same elements as a waypoint.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxRte
    {
        public string name { get; set; }

        public string cmt { get; set; }

        public string desc { get; set; }

        public string src { get; set; }

        [XmlElement(DataType = "anyURI")]
        public string url { get; set; }

        public string urlname { get; set; }

        [XmlElement(DataType = "nonNegativeInteger")]
        public string number { get; set; }

        [XmlElement("rtept")]
        public gpxWpt[] rtept { get; set; }
    }
}
