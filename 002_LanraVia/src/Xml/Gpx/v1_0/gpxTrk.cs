namespace LanraVia.Xml.Gpx.v1_0
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// A GPX 1.0 track. The points of all its trkseg elements are read into one list.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxTrk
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

        [XmlArrayItem("trkpt", IsNullable = false)]
        public List<gpxTrkTrksegTrkpt> trkseg { get; set; }
    }
}
