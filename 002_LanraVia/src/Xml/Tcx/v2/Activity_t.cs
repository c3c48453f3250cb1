using System;
using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// One recorded activity: its laps hold the tracks.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Activity_t {
		public DateTime Id { get; set; }

		[XmlElement("Lap")]
		public ActivityLap_t[] Lap { get; set; }

		public string Notes { get; set; }
	}
}
