namespace LanraVia.Xml.Gpx.v1_1
{
    using System.Xml.Serialization;

    /// <summary>
    /// A GPX 1.1 track, made of segments.
    /// </summary>
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trkType
    {
        public string name { get; set; }

        public string cmt { get; set; }

        public string desc { get; set; }

        public string src { get; set; }

        [XmlElement(DataType = "nonNegativeInteger")]
        public string number { get; set; }

        public extensionsType extensions { get; set; }

        [XmlElement("trkseg")]
        public trksegType[] trkseg { get; set; }
    }
}
