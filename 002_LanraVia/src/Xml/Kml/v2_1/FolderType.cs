namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A KML folder: a container of features.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("Folder", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class FolderType : ContainerType {
        [XmlElement("Placemark", typeof(PlacemarkType))]
        [XmlElement("Folder", typeof(FolderType))]
        public FeatureType[] Feature { get; set; }
    }
}
