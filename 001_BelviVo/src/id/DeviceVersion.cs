/*
 * Records a version string for one device, linked by DeviceId, with id and timestamps, mapped to
 * JSON by Newtonsoft.Json under explicit keys. Construction calls Wcb.uYc92z through
 * InitializeRuntime, as every record class in this namespace does on construction.
 */
using System;
using Newtonsoft.Json;

namespace id
{
    public class DeviceVersion
    {
        private int id;

        private DateTime created;

        private DateTime updated;

        /// <summary>
        /// A plain int; nothing here checks that it matches any Device.Id.
        /// </summary>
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
        /// Held as a string, so versions are neither parsed nor compared numerically here.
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

        public DeviceVersion()
        {
            InitializeRuntime();
        }

        internal static void InitializeRuntime()
        {
            Wcb.uYc92z();
        }
    }
}
