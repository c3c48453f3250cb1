using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// A lap of an activity. Each Track element is a run of points without a break.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class ActivityLap_t {
		[XmlElement("Track")]
		public Track_t[] Track { get; set; }
	}
}
