namespace LanraVia.Xml.Gpx.v1_0
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// A GPX 1.0 track point; unlike a waypoint it may carry course and speed.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://www.topografix.com/GPX/1/0")]
    public class gpxTrkTrksegTrkpt
    {
        public decimal ele { get; set; }

        [XmlIgnore]
        public bool eleSpecified { get; set; }

        public DateTime time { get; set; }

        [XmlIgnore]
        public bool timeSpecified { get; set; }

        public decimal course { get; set; }

        [XmlIgnore]
        public bool courseSpecified { get; set; }

        public decimal speed { get; set; }

        [XmlIgnore]
        public bool speedSpecified { get; set; }

        [XmlAttribute]
        public decimal lat { get; set; }

        [XmlAttribute]
        public decimal lon { get; set; }
    }
}
