namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A feature with a geometry.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("Placemark", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class PlacemarkType : FeatureType {
        [XmlElement("Point", typeof(PointType))]
        [XmlElement("LineString", typeof(LineStringType))]
        [XmlElement("MultiGeometry", typeof(MultiGeometryType))]
        public GeometryType Geometry { get; set; }
    }
}
