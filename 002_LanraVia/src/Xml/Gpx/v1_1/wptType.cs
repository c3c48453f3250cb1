namespace LanraVia.Xml.Gpx.v1_1
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A GPX 1.1 point: waypoint, route point or track point.
    /// </summary>
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class wptType
    {
        public decimal ele { get; set; }

        [XmlIgnore]
        public bool eleSpecified { get; set; }

        public DateTime time { get; set; }

        [XmlIgnore]
        public bool timeSpecified { get; set; }

        public string name { get; set; }

        public string cmt { get; set; }

        public string desc { get; set; }

        public string src { get; set; }

        public string sym { get; set; }

        public string type { get; set; }

        public extensionsType extensions { get; set; }

        [XmlAttribute]
        public decimal lat { get; set; }

        [XmlAttribute]
        public decimal lon { get; set; }
    }
}
