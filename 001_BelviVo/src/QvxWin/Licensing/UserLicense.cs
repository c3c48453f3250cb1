/*
 * Holds a licence record that Newtonsoft.Json reads and writes under the property names in its
 * attributes. A record comes from one of three factories: Create starts one from a fingerprint,
 * FromJson restores a stored JSON string, and FromModuleList builds one from nested string lists.
 * UpdateVerification marks a record verified when both ClientId and DeviceId are positive.
 * NeedsVerification then allows ten days from DateLastVerified before asking again. The query
 * helpers add the ids to request strings only when either id is positive.
 */
using Newtonsoft.Json;
using LanraVia;
using QvxUserShared.User;
using Imaging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QvxWin.Licensing
{
	public class UserLicense
	{
		private string auth64;

		private string authEr64;

		private string fingerprint;

		private List<ModuleLicense> modules;

		private string clientName;

		private DateTime dateCreated;

		private bool verified;

		private DateTime dateLastVerified;

		private int clientId;

		private int deviceId;

		private int jtlCustomer;

		private string machineName;

		[JsonProperty("Auth64")]
		public string Auth64
		{
			get
			{
				return auth64;
			}
			set
			{
				auth64 = value;
			}
		}

		[JsonProperty("AuthEr64")]
		public string AuthEr64
		{
			get
			{
				return authEr64;
			}
			set
			{
				authEr64 = value;
			}
		}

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

		[JsonProperty("Modules")]
		public List<ModuleLicense> Modules
		{
			get
			{
				return modules;
			}
			set
			{
				modules = value;
			}
		}

		[JsonProperty("Clientname")]
		public string Clientname
		{
			get
			{
				return clientName;
			}
			set
			{
				clientName = value;
			}
		}

		[JsonProperty("DateCreated")]
		public DateTime DateCreated
		{
			get
			{
				return dateCreated;
			}
			set
			{
				dateCreated = value;
			}
		}

		[JsonProperty("Verified")]
		public bool Verified
		{
			get
			{
				return verified;
			}
			set
			{
				verified = value;
			}
		}

		[JsonProperty("DateLastVerified")]
		public DateTime DateLastVerified
		{
			get
			{
				return dateLastVerified;
			}
			set
			{
				dateLastVerified = value;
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

		[JsonProperty("JtlKunde")]
		public int JtlKunde
		{
			get
			{
				return jtlCustomer;
			}
			set
			{
				jtlCustomer = value;
			}
		}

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

		/// <summary>
		/// Modules is replaced only when at least one Useless entry was dropped, so a list with
		/// nothing to remove keeps its original instance.
		/// </summary>
		public void RemoveUselessModules()
		{
			List<ModuleLicense> modules = default(List<ModuleLicense>);
			modules = (from m in Modules
				where m.ActivationStatus != ModuleActivationStatus.Useless
				select m).ToList();
			if (modules.Count < Modules.Count)
			{
				Modules = modules;
			}
		}

		/// <summary>
		/// DateLastVerified is left at DateTime.MinValue, so a new record is unverified until
		/// UpdateVerification runs.
		/// </summary>
		public static UserLicense Create(object fingerprint)
		{
			return new UserLicense
			{
				DateCreated = DateTime.Now,
				DateLastVerified = default(DateTime),
				Fingerprint = (string)fingerprint
			};
		}

		/// <summary>
		/// Every failure path returns an empty record with a non-null Modules list: empty input, a
		/// deserialise exception, or a null result. A non-string argument fails at the cast before
		/// the try and is not caught.
		/// </summary>
		public static UserLicense FromJson(object json)
		{
			if (!string.IsNullOrEmpty((string)json))
			{
				try
				{
					UserLicense license = LanraVia.HelperX.DeserialiseJsonString<UserLicense>((string)json);
					if (license != null)
					{
						return license;
					}
				}
				catch (Exception)
				{
				}
			}
			return new UserLicense
			{
				Modules = new List<ModuleLicense>()
			};
		}

		public string ToJson()
		{
			return LanraVia.HelperX.SerialiseJsonString(this, false, Formatting.None, DefaultValueHandling.Ignore);
		}

		/// <summary>
		/// Expects JSON such as [["client"],["article","serial","name"],...]. Row 0 gives
		/// Clientname and each later row gives one module.
		/// </summary>
		public static UserLicense FromModuleList(object json)
		{
			UserLicense license = new UserLicense
			{
				Modules = new List<ModuleLicense>()
			};
			try
			{
				List<List<string>> list = JsonConvert.DeserializeObject<List<List<string>>>((string)json);
				// Verified is set before the modules are read, so a short row (fewer than three
				// entries) throws partway through. The catch then returns the record still
				// verified, with only the modules read so far.
				if (list != null && list.Count != 0 && list[0] != null)
				{
					license.Clientname = list[0][0];
					license.Verified = true;
					for (int i = 1; i < list.Count; i++)
					{
						List<ModuleLicense> modules = license.Modules;
						ModuleLicense module = new ModuleLicense();
						module.QvArticleNo = list[i][0];
						module.Serial = list[i][1];
						module.Name = list[i][2];
						modules.Add(module);
					}
				}
			}
			catch (Exception)
			{
			}
			return license;
		}

		/// <summary>
		/// Clearing the id on either side also clears Verified, but DateLastVerified keeps its last
		/// successful time.
		/// </summary>
		public void UpdateVerification()
		{
			Verified = ClientId > 0 && DeviceId > 0;
			if (Verified)
			{
				DateLastVerified = DateTime.Now;
			}
		}

		public bool NeedsVerification()
		{
			if (!Verified)
			{
				return true;
			}
			// The limit is inclusive: 10.0 days elapsed needs no check, while 10.5 days does.
			return !((DateTime.Now - DateLastVerified).TotalDays <= 10.0);
		}

		/// <summary>
		/// Puts the client name first, then one serial summary per module, each added through
		/// AddToString with Environment.NewLine.
		/// </summary>
		public override string ToString()
		{
			string qDj = string.Empty;
			LanraVia.HelperX.AddToString(ref qDj, Environment.NewLine, Clientname);
			foreach (ModuleLicense Modul in Modules)
			{
				LanraVia.HelperX.AddToString(ref qDj, Environment.NewLine, Modul.GetSerialSummary());
			}
			return qDj;
		}

		public string GetQueryAppendix()
		{
			// With DeviceId 5 and ClientId 0 this returns "&did=5&cid=0&loc=0", so the unset id is
			// still sent as zero. GetQueryString differs only by the missing leading "&".
			if (DeviceId > 0 || ClientId > 0)
			{
				return "&did=" + DeviceId + "&cid=" + ClientId + "&loc=" + JtlKunde;
			}
			return "";
		}

		public string GetQueryString()
		{
			if (DeviceId > 0 || ClientId > 0)
			{
				return "did=" + DeviceId + "&cid=" + ClientId + "&loc=" + JtlKunde;
			}
			return "";
		}
	}
}
