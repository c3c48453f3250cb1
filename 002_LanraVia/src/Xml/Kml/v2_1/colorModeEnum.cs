namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// How a colour is applied.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public enum colorModeEnum {
        normal,
        random,
    }
}
