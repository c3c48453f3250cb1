namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// The link of a network link (its content is not read).
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public partial class LinkType : ObjectType {
    }
}
