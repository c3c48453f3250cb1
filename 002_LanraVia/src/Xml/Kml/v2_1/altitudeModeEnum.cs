namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// How an altitude is taken.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public enum altitudeModeEnum {
        clampToGround,
        relativeToGround,
        absolute,
    }
}
