using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// A position in degrees (WGS84).
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Position_t {
		public double LatitudeDegrees { get; set; }

		public double LongitudeDegrees { get; set; }
	}
}
