namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// Which element the Item1 of a network link was read from.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1", IncludeInSchema=false)]
    public enum Item1ChoiceType {
        Link,
        Url,
    }
}
