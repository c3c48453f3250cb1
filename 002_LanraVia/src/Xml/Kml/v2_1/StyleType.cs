namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A style: how a feature is drawn (its content is not read).
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("Style", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class StyleType : StyleSelectorType {
    }
}
