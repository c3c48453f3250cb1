/*
 * Represents one module license linking client, device and module ids with an integer status,
 * serialized by Newtonsoft.Json, and can produce a copy of itself for independent edits.
 */
using System;
using Newtonsoft.Json;

namespace SOLNOZO
{
	public class ModuleLicense
	{
		private int id;

		private DateTime created;

		private DateTime updated;

		private int clientId;

		private int deviceId;

		private int moduleId;

		private int status;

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

		[JsonProperty("ClientId")]
		public int ClientId
		{
			get
			{
				return clientId;
			}
			set
			{
				clientId = value;
			}
		}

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

		[JsonProperty("ModuleId")]
		public int ModuleId
		{
			get
			{
				return moduleId;
			}
			set
			{
				moduleId = value;
			}
		}

		/// <summary>
		/// Status is a raw integer, and this class defines no set of allowed values.
		/// </summary>
		[JsonProperty("Status")]
		public int Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy, and because every field is an int or DateTime, the
		/// copy shares no state with the original. The as cast cannot yield null, because the copy
		/// has the same runtime type.
		/// </summary>
		public ModuleLicense Clone()
		{
			return MemberwiseClone() as ModuleLicense;
		}
	}
}
