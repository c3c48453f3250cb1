/*
 * Three plain data classes hold device-module, device-version and UI-usage records, each read or
 * written as JSON through Newtonsoft attributes. Every property is a bare get/set over a private
 * field, with no validation, so any value in the JSON is kept as is. Only DeviceModule has
 * behaviour: a copy method.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Net.Http;
using Path = System.IO.Path;

namespace nP {
public class DeviceModule {
	private int id;
	[JsonProperty("Id")]
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	/// <summary>
	/// If a JSON object lacks this key, the field keeps DateTime.MinValue; no error is raised.
	/// </summary>
	private DateTime created;
	[JsonProperty("Created")]
	public DateTime Created {
		get {
			return created;
		}
		set {
			created = value;
		}
	}

	private DateTime updated;
	[JsonProperty("Updated")]
	public DateTime Updated {
		get {
			return updated;
		}
		set {
			updated = value;
		}
	}

	private int clientId;
	[JsonProperty("ClientId")]
	public int ClientId {
		get {
			return clientId;
		}
		set {
			clientId = value;
		}
	}

	private int deviceId;
	[JsonProperty("DeviceId")]
	public int DeviceId {
		get {
			return deviceId;
		}
		set {
			deviceId = value;
		}
	}

	/// <summary>
	/// Starting at 0 matches the int default, so a missing ModuleId and an explicit 0 look the same
	/// after reading.
	/// </summary>
	private int moduleId = 0;
	[JsonProperty("ModuleId")]
	public int ModuleId {
		get {
			return moduleId;
		}
		set {
			moduleId = value;
		}
	}

	private int status = 0;
	[JsonProperty("Status")]
	public int Status {
		get {
			return status;
		}
		set {
			status = value;
		}
	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy, but every field here is an int or DateTime, so the
	/// copy shares nothing and edits to one never reach the other; the cast cannot yield null
	/// because MemberwiseClone keeps the runtime type.
	/// </summary>
	public DeviceModule Clone() {
		return MemberwiseClone() as DeviceModule;
	}

}
public class DeviceVersion {
	private int id;
	[JsonProperty("Id")]
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	private DateTime created;
	[JsonProperty("Created")]
	public DateTime Created {
		get {
			return created;
		}
		set {
			created = value;
		}
	}

	private DateTime updated;
	[JsonProperty("Updated")]
	public DateTime Updated {
		get {
			return updated;
		}
		set {
			updated = value;
		}
	}

	private int deviceId;
	[JsonProperty("DeviceId")]
	public int DeviceId {
		get {
			return deviceId;
		}
		set {
			deviceId = value;
		}
	}

	/// <summary>
	/// Stays null when the key is absent or its JSON value is null.
	/// </summary>
	private string qvxVersion;
	[JsonProperty("QvxVersion")]
	public string QvxVersion {
		get {
			return qvxVersion;
		}
		set {
			qvxVersion = value;
		}
	}

}
public class UiUsage {
	private int id;
	[JsonProperty("Id")]
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}

	private DateTime created;
	[JsonProperty("Created")]
	public DateTime Created {
		get {
			return created;
		}
		set {
			created = value;
		}
	}

	private int deviceId;
	[JsonProperty("DeviceId")]
	public int DeviceId {
		get {
			return deviceId;
		}
		set {
			deviceId = value;
		}
	}

	private int uiElement;
	[JsonProperty("UiElement")]
	public int UiElement {
		get {
			return uiElement;
		}
		set {
			uiElement = value;
		}
	}

	/// <summary>
	/// The explicit null equals the default, so Info1 and Info2 start out the same.
	/// </summary>
	private string info1 = null;
	[JsonProperty("Info1")]
	public string Info1 {
		get {
			return info1;
		}
		set {
			info1 = value;
		}
	}

	private string info2;
	[JsonProperty("Info2")]
	public string Info2 {
		get {
			return info2;
		}
		set {
			info2 = value;
		}
	}

	private int int1 = 0;
	[JsonProperty("Int1")]
	public int Int1 {
		get {
			return int1;
		}
		set {
			int1 = value;
		}
	}

	private int int2;
	[JsonProperty("Int2")]
	public int Int2 {
		get {
			return int2;
		}
		set {
			int2 = value;
		}
	}

}
}
