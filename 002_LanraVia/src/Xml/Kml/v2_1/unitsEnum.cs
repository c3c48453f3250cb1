namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// Units of a vec2 value.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public enum unitsEnum {
        fraction,
        pixels,
        insetPixels,
    }
}
