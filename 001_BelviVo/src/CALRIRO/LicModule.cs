/*
 * Carries a module record for Newtonsoft.Json: an id, timestamps, the owning device id and a
 * version string. Each property passes straight through to its field.
 */
using System;
using Newtonsoft.Json;

namespace CALRIRO;

public class LicModule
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

	/// <summary>
	/// QvxVersion stays null until it is set or deserialized. The value-type fields instead default
	/// to 0 or DateTime.MinValue.
	/// </summary>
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
