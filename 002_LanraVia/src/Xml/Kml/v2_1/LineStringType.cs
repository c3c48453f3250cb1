namespace LanraVia.Xml.Kml.v2_1 {
    using System.Xml.Serialization;

    /// <summary>
    /// A line: its coordinates are lon,lat[,alt] tuples separated by white space.
    /// </summary>
    [XmlType(Namespace="http://earth.google.com/kml/2.1")]
    [XmlRoot("LineString", Namespace="http://earth.google.com/kml/2.1", IsNullable=false)]
    public partial class LineStringType : GeometryType {
        public bool tessellate { get; set; }

        public string coordinates { get; set; }
    }
}
