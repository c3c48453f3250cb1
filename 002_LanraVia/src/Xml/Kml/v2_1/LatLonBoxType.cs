namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A box of latitudes and longitudes (its content is not read).
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public partial class LatLonBoxType : ObjectType {
    }
}
