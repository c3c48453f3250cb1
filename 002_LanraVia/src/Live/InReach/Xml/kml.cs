using System.Xml.Serialization;

namespace LanraVia.Live.InReach.Xml
{
    /// <summary>
    /// The KML feed of a MapShare page: placemarks whose extended data hold the fields of each
    /// report (name/value pairs).
    /// </summary>
    [XmlRoot("kml", Namespace = kml.Ns)]
    [XmlType(Namespace = kml.Ns)]
    public class kml
    {
        internal const string Ns = "http://www.opengis.net/kml/2.2";

        public kmlDocument Document { get; set; }
    }

    [XmlType(Namespace = kml.Ns)]
    public class kmlDocument
    {
        public kmlDocumentFolder Folder { get; set; }
    }

    [XmlType(Namespace = kml.Ns)]
    public class kmlDocumentFolder
    {
        [XmlElement("Placemark")]
        public kmlDocumentFolderPlacemark[] Placemark { get; set; }
    }

    [XmlType(Namespace = kml.Ns)]
    public class kmlDocumentFolderPlacemark
    {
        [XmlArrayItem("Data", IsNullable = false)]
        public kmlDocumentFolderPlacemarkData[] ExtendedData { get; set; }
    }

    [XmlType(Namespace = kml.Ns)]
    public class kmlDocumentFolderPlacemarkData
    {
        [XmlAttribute]
        public string name { get; set; }
        public string value { get; set; }
    }
}
