namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// Which element the Item of a balloon style was read from.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1", IncludeInSchema=false)]
    public enum ItemChoiceType {
        bgColor,
        color,
    }
}
