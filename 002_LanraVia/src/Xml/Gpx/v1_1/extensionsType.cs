namespace LanraVia.Xml.Gpx.v1_1
{
    using System.Xml.Linq;
    using System.Xml.Serialization;

    /// <summary>
    /// The extensions element of GPX 1.1: elements of other namespaces, kept as they are.
    /// </summary>
    [XmlType(Namespace = "http://www.topografix.com/GPX/1/1")]
    public class extensionsType
    {
        [XmlAnyElement]
        public XElement[] Any { get; set; }
    }
}
