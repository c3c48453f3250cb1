namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// Base of the KML 2.1 features (placemarks and containers).
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    public abstract partial class FeatureType : ObjectType {
        public string name { get; set; }

        public string description { get; set; }
    }
}
