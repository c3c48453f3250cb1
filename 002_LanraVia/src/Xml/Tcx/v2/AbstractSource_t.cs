using System.Xml.Serialization;

namespace LanraVia.Xml.Tcx.v2 {
	/// <summary>
	/// The author of a file or creator of an activity, given by xsi:type as an application or a device.
	/// </summary>
	[XmlInclude(typeof(Application_t))]
	[XmlInclude(typeof(Device_t))]
	[XmlType(Namespace="http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2")]
	public abstract class AbstractSource_t {
	}
}
