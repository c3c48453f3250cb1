namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// The state a style of a style map is for.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public enum styleStateEnum {
        normal,
        highlight,
    }
}
