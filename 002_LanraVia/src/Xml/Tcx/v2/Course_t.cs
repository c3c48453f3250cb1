using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// A planned course: its track and its course points.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Course_t {
		public string Name { get; set; }

		[XmlElement("Track")]
		public Track_t[] Track { get; set; }

		[XmlElement("CoursePoint")]
		public CoursePoint_t[] CoursePoint { get; set; }
	}
}
