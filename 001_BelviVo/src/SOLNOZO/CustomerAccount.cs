/*
 * Holds one customer account as a plain data object whose properties Newtonsoft.Json reads and
 * writes under the key in each JsonProperty attribute, and every setter stores its value without
 * any check.
 */
using System;
using Newtonsoft.Json;

namespace SOLNOZO
{
	public class CustomerAccount
	{
		private int id;

		private DateTime created;

		private DateTime updated;

		private string email;

		private string password;

		private int jtlCustomer;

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

		/// <summary>
		/// The password string is kept and serialized exactly as assigned, since this class applies
		/// no change to it.
		/// </summary>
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
		/// The JSON key is JtlKunde, so serialized data uses that name, not the jtlCustomer field
		/// name.
		/// </summary>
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
	}
}
