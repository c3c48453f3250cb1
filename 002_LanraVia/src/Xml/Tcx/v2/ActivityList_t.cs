using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// The activities of a TCX file.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class ActivityList_t {
		[XmlElement("Activity")]
		public Activity_t[] Activity { get; set; }
	}
}
