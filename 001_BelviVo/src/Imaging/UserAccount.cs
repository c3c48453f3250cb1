/*
 * Models a user account as a JSON-mapped data object for Newtonsoft.Json, with each property
 * writing straight to its private field and no validation.
 */
using Newtonsoft.Json;
using System;

namespace Imaging
{
    public class UserAccount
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
                this.id = value;

            }
        }

        [JsonProperty("Created")]
        public DateTime Created
        {
            get
            {
                return this.created;
            }
            set
            {
                this.created = value;

            }
        }

        [JsonProperty("Updated")]
        public DateTime Updated
        {
            get
            {
                return this.updated;
            }
            set
            {
                this.updated = value;
            }
        }

        [JsonProperty("Email")]
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;

            }
        }

        /// <summary>
        /// Password is stored as given and serialized under the "Password" key. No attribute
        /// excludes it, so it appears in JSON output together with the other fields.
        /// </summary>
        [JsonProperty("Password")]
        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;

            }
        }

        /// <summary>
        /// JtlKunde is a plain int, and when the key is absent in incoming JSON it stays at its
        /// default of 0.
        /// </summary>
        [JsonProperty("JtlKunde")]
        public int JtlKunde
        {
            get
            {
                return this.jtlKunde;
            }
            set
            {
                this.jtlKunde = value;

            }
        }

        /// <summary>
        /// The empty public constructor lets Json.NET create the instance before filling it through
        /// the setters.
        /// </summary>
        public UserAccount()
        {
        }
    }
}
