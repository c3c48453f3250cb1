namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// Root of a KML 2.1 document.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("kml", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class KmlType {
        public DocumentType Document { get; set; }
    }
}
