using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// A run of track points.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Track_t {
		[XmlElement("Trackpoint")]
		public Trackpoint_t[] Trackpoint { get; set; }
	}
}
