namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// Base of the KML 2.1 geometries.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public abstract partial class GeometryType : ObjectType {
    }
}
