/*
 * Describes one device record for JSON exchange through Newtonsoft.Json, pairing an id and two
 * timestamps with string details, and each property simply reads or writes its own field.
 */
using System;
using Newtonsoft.Json;

namespace SOLNOZO
{
	public class DeviceInfo
	{
		private int id;

		private DateTime created;

		private DateTime updated;

		private string fingerprint;

		private string machineName;

		private string os;

		private string lang;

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
		/// The fingerprint is held as an opaque string, and nothing here builds or checks it.
		/// </summary>
		[JsonProperty("Fingerprint")]
		public string Fingerprint
		{
			get
			{
				return fingerprint;
			}
			set
			{
				fingerprint = value;
			}
		}

		/// <summary>
		/// The key is spelled Mashinename. Changing the attribute would rename the JSON key, and
		/// data stored under the old key would no longer bind.
		/// </summary>
		[JsonProperty("Mashinename")]
		public string Mashinename
		{
			get
			{
				return machineName;
			}
			set
			{
				machineName = value;
			}
		}

		[JsonProperty("Os")]
		public string Os
		{
			get
			{
				return os;
			}
			set
			{
				os = value;
			}
		}

		[JsonProperty("Lang")]
		public string Lang
		{
			get
			{
				return lang;
			}
			set
			{
				lang = value;
			}
		}
	}
}
