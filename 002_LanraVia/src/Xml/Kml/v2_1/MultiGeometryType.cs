namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A geometry made of several geometries.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("MultiGeometry", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class MultiGeometryType : GeometryType {
        [XmlElement("LineString")]
        public LineStringType[] LineString { get; set; }
    }
}
