namespace LanraVia.Xml.Gpx.v1_1
{
    using System.Xml.Serialization;

    /// <summary>
    /// A GPX 1.1 track segment: a run of points without a break.
    /// </summary>
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class trksegType
    {
        [XmlElement("trkpt")]
        public wptType[] trkpt { get; set; }
    }
}
