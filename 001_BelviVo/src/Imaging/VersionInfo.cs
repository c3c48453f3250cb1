/*
 * Holds one version record for Newtonsoft.Json, mapping each property to the key in its attribute
 * and keeping the values unchecked in private fields.
 */
using Newtonsoft.Json;
using System;

namespace Imaging
{
    public class VersionInfo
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

        [JsonProperty("DeviceId")]
        public int DeviceId
        {
            get
            {
                return this.deviceId;
            }
            set
            {
                this.deviceId = value;

            }
        }

        /// <summary>
        /// QvxVersion is kept as free text and is never parsed or compared here, so any string or
        /// null from JSON is stored as is.
        /// </summary>
        [JsonProperty("QvxVersion")]
        public string QvxVersion
        {
            get
            {
                return this.qvxVersion;
            }
            set
            {
                this.qvxVersion = value;

            }
        }

        /// <summary>
        /// Json.NET uses this parameterless public constructor to build the object. Fields it does
        /// not find in the JSON keep their defaults: 0, null and DateTime.MinValue.
        /// </summary>
        public VersionInfo()
        {

        }
    }
}
