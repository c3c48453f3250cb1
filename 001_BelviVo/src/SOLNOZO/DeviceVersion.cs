/*
 * Records a QvxVersion string against a device id for JSON mapping via Newtonsoft.Json, with plain
 * getters and setters and no validation.
 */
using System;
using Newtonsoft.Json;

namespace SOLNOZO
{
	public class DeviceVersion
	{
		private int id;

		private DateTime created;

		private DateTime updated;

		private int deviceId;

		private string qvxVersion;

		[JsonProperty("Id")]
		public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		[JsonProperty("Created")]
		public DateTime Created
		{
			get
			{
				return created;
			}
			set
			{
				created = value;
			}
		}

		[JsonProperty("Updated")]
		public DateTime Updated
		{
			get
			{
				return updated;
			}
			set
			{
				updated = value;
			}
		}

		/// <summary>
		/// DeviceId is a plain integer, and nothing in this class ties it to an existing DeviceInfo
		/// record.
		/// </summary>
		[JsonProperty("DeviceId")]
		public int DeviceId
		{
			get
			{
				return deviceId;
			}
			set
			{
				deviceId = value;
			}
		}

		[JsonProperty("QvxVersion")]
		public string QvxVersion
		{
			get
			{
				return qvxVersion;
			}
			set
			{
				qvxVersion = value;
			}
		}
	}
}
