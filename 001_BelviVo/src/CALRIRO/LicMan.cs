/*
 * Holds one record tying a client, a device and a module together, with a status code and creation
 * and update times, mapped to JSON through Newtonsoft.Json. Each property only reads or writes its
 * backing field, and Clone returns a separate copy.
 */
using System;
using Newtonsoft.Json;

namespace CALRIRO;

public class LicMan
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
	/// MemberwiseClone copies shallowly, but every field here is an int or a DateTime, so the copy
	/// shares no state with the source.
	/// </summary>
	public LicMan Clone()
	{
		return MemberwiseClone() as LicMan;
	}
}
