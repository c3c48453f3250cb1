/*
 * Holds one client account record that Newtonsoft.Json maps to and from JSON, with each public
 * property bound by an explicit JsonProperty key to a private backing field. Every construction,
 * including Json.NET deserialization through the public parameterless constructor, goes through
 * InitializeRuntime and so calls Wcb.uYc92z first.
 */
using System;
using Newtonsoft.Json;

namespace id
{
    public class Client
    {
        private int id;

        private DateTime created;

        private DateTime updated;

        private string email;

        /// <summary>
        /// The value is kept and written to JSON exactly as assigned, under the key "Password".
        /// </summary>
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
        /// The JSON key is "JtlKunde" while the field is jtlCustomer; renaming the property keeps
        /// the wire name, but editing this attribute string changes the serialized format.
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

        public Client()
        {
            InitializeRuntime();
        }

        /// <summary>
        /// Internal and static, so other types in the assembly can make the same call without
        /// creating a Client.
        /// </summary>
        internal static void InitializeRuntime()
        {
            Wcb.uYc92z();
        }
    }
}
