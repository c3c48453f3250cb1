using System;
using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// A named point along a course.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class CoursePoint_t {
		public string Name { get; set; }

		public DateTime Time { get; set; }

		public Position_t Position { get; set; }

		public double AltitudeMeters { get; set; }

		[XmlIgnore]
		public bool AltitudeMetersSpecified { get; set; }

		public string Notes { get; set; }
	}
}
