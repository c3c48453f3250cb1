/*
 * Holds one client machine record as a plain property bag that Newtonsoft.Json reads and writes.
 * Each public property maps to the JSON key named in its JsonProperty attribute and stores
 * straight into a private field with no checks, so nulls and any string pass through unchanged.
 * IsMarked is the one member kept out of JSON and lives only in memory.
 */
using Newtonsoft.Json;
using System;

namespace Imaging
{
    public class ClientMachine
    {
        private int id;

        private DateTime created;

        private DateTime updated;

        private string fingerprint;

        private string machineName;

        private string os;

        private string lang;

        private bool isMarked;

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

        [JsonProperty("Fingerprint")]
        public string Fingerprint
        {
            get
            {
                return this.fingerprint;
            }
            set
            {
                this.fingerprint = value;

            }
        }

        /// <summary>
        /// The JSON key is the literal "Mashinename" while the backing field is machineName. The
        /// key string, not the field name, decides what is read and written, so editing it changes
        /// the serialized form.
        /// </summary>
        [JsonProperty("Mashinename")]
        public string Mashinename
        {
            get
            {
                return this.machineName;
            }
            set
            {
                this.machineName = value;
            }
        }

        [JsonProperty("Os")]
        public string Os
        {
            get
            {
                return this.os;
            }
            set
            {
                this.os = value;
            }
        }

        [JsonProperty("Lang")]
        public string Lang
        {
            get
            {
                return this.lang;
            }
            set
            {
                this.lang = value;
            }
        }

        /// <summary>
        /// JsonIgnore keeps this flag out of both output and input, so a freshly deserialized
        /// object has it false until code sets it.
        /// </summary>
        [JsonIgnore]
        public bool IsMarked
        {
            get
            {
                return this.isMarked;
            }
            set
            {
                this.isMarked = value;

            }
        }

        /// <summary>
        /// The empty public constructor lets Json.NET create the object first and then fill it
        /// through the setters.
        /// </summary>
        public ClientMachine()
        {
        }
    }
}
