/*
 * Holds a customer record for Newtonsoft.Json: an id, timestamps, email, password and an integer
 * JtlKunde. Each property only gets or sets its backing field and does no validation.
 */
using System;
using Newtonsoft.Json;

namespace CALRIRO;

public class LiordoKunde
{
	private int id;

	private DateTime created;

	private DateTime updated;

	private string email;

	private string password;

	private int jtlKunde;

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

	[JsonProperty("Email")]
	public string Email
	{
		get
		{
			return email;
		}
		set
		{
			email = value;
		}
	}

	[JsonProperty("Password")]
	public string Password
	{
		get
		{
			return password;
		}
		set
		{
			password = value;
		}
	}

	/// <summary>
	/// JtlKunde is an int, so a missing key in the JSON leaves it at 0 rather than null.
	/// </summary>
	[JsonProperty("JtlKunde")]
	public int JtlKunde
	{
		get
		{
			return jtlKunde;
		}
		set
		{
			jtlKunde = value;
		}
	}
}
