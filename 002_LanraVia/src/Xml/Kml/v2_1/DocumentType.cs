namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A KML document: a container of features.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("Document", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class DocumentType : ContainerType {
        [XmlElement("Placemark", typeof(PlacemarkType))]
        [XmlElement("Folder", typeof(FolderType))]
        public FeatureType[] Feature { get; set; }
    }
}
