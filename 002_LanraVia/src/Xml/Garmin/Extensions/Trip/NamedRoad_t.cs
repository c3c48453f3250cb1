using System.Xml.Serialization;

namespace LanraVia.Xml.Garmin.Extensions.Trip {
    /// <summary>
    /// The road a via point is on (its content is not read).
    /// </summary>
    [XmlType(Namespace="http://www.garmin.com/xmlschemas/TripExtensions/v1")]
    public class NamedRoad_t {
    }
}
