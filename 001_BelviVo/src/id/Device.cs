/*
 * Carries one device description, a fingerprint, machine name, operating system and language, with
 * id and timestamps, mapped to JSON by Newtonsoft.Json through explicit keys. The constructor
 * delegates to InitializeRuntime, so every instance, deserialized ones included, calls Wcb.uYc92z
 * before its properties are set.
 */
using System;
using Newtonsoft.Json;

namespace id
{
    public class Device
    {
        private int id;

        private DateTime created;

        private DateTime updated;

        /// <summary>
        /// Kept as an opaque string; nothing in this class computes or validates it.
        /// </summary>
        private string fingerprint;

        private string machineName;

        private string os;

        private string language;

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
        /// The JSON key is spelled "Mashinename", matching the property but not the field
        /// machineName; payloads must use this exact spelling, and changing it changes what is read
        /// and written.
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

        /// <summary>
        /// Serialized under the short key "Lang"; no format of the language string is enforced.
        /// </summary>
        [JsonProperty("Lang")]
        public string Lang
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public Device()
        {
            InitializeRuntime();
        }

        internal static void InitializeRuntime()
        {
            Wcb.uYc92z();
        }
    }
}
