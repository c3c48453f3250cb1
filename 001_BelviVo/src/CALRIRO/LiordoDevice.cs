/*
 * Describes a device for JSON exchange through Newtonsoft.Json: an id, timestamps, and strings for
 * fingerprint, machine name, OS and language. Each JsonProperty attribute fixes the key, so
 * renaming a property leaves the wire format unchanged.
 */
using System;
using Newtonsoft.Json;

namespace CALRIRO;

public class LiordoDevice
{
	private int id;

	private DateTime created;

	private DateTime updated;

	private string fingerprint;

	private string mashinename;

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
	/// The key is spelled exactly Mashinename, and incoming JSON must use that spelling for the
	/// value to be read.
	/// </summary>
	[JsonProperty("Mashinename")]
	public string Mashinename
	{
		get
		{
			return mashinename;
		}
		set
		{
			mashinename = value;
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
