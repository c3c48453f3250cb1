using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// The folder of workouts (not read).
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Workouts_t {
	}
}
