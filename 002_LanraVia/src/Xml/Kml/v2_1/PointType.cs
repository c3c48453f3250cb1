namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A point: its coordinates are lon,lat[,alt].
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("Point", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class PointType : GeometryType {
        public string coordinates { get; set; }
    }
}
