using System;
using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// A track point. A point without Position is a pause of the sensors only.
	/// </summary>
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public class Trackpoint_t {
		public DateTime Time { get; set; }

		public Position_t Position { get; set; }

		public double AltitudeMeters { get; set; }

		[XmlIgnore]
		public bool AltitudeMetersSpecified { get; set; }

		public HeartRateInBeatsPerMinute_t HeartRateBpm { get; set; }

		public byte Cadence { get; set; }

		[XmlIgnore]
		public bool CadenceSpecified { get; set; }
	}
}
