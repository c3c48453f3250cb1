namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// How a container shows in a list.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public enum listItemTypeEnum {
        check,
        checkOffOnly,
        checkHideChildren,
        radioFolder,
    }
}
