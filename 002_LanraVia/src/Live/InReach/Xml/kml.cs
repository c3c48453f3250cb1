using System.Xml.Serialization;

namespace LanraVia.Live.InReach.Xml
{
    /// <summary>
    /// The KML feed of a MapShare page: placemarks whose extended data hold the fields of each
    /// report (name/value pairs).
    /// </summary>
    [XmlRoot("kml", Namespace = "http://www.opengis.net/kml/2.2")]
    public class kml
    {
        public kmlDocument Document { get; set; }
    }

    public class kmlDocument
    {
        public kmlDocumentFolder Folder { get; set; }
    }

    public class kmlDocumentFolder
    {
        [XmlElement("Placemark")]
        public kmlDocumentFolderPlacemark[] Placemark { get; set; }
    }

    public class kmlDocumentFolderPlacemark
    {
        [XmlArrayItem("Data", IsNullable = false)]
        public kmlDocumentFolderPlacemarkData[] ExtendedData { get; set; }
    }

    public class kmlDocumentFolderPlacemarkData
    {
        [XmlAttribute]
        public string name { get; set; }
        public string value { get; set; }
    }
}
