/*
 * Ties a client, a device and a module together with an integer status, serialized by
 * Newtonsoft.Json under explicit keys. The three ids are plain ints, so nothing here checks that
 * they refer to existing records. The constructor calls Wcb.uYc92z directly, while Clone builds
 * copies without running it.
 */
using System;
using Newtonsoft.Json;

namespace id
{
    public class ClientModule
    {
        private int id;

        private DateTime created;

        private DateTime updated;

        private int clientId;

        private int deviceId;

        private int moduleId;

        /// <summary>
        /// No range or enumeration is enforced; any int round-trips through the "Status" key.
        /// </summary>
        private int status;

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

        [JsonProperty("ClientId")]
        public int ClientId
        {
            get
            {
                return clientId;
            }
            set
            {
                clientId = value;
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

        [JsonProperty("ModuleId")]
        public int ModuleId
        {
            get
            {
                return moduleId;
            }
            set
            {
                moduleId = value;
            }
        }

        [JsonProperty("Status")]
        public int Status
        {
            get
            {
                return status;
            }
            set
            {
                status = value;
            }
        }

        /// <summary>
        /// MemberwiseClone copies every field shallowly; since all seven fields are int or DateTime
        /// values, the copy shares no state and can be changed without touching the original. It
        /// bypasses constructors, so Wcb.uYc92z is not called for the clone.
        /// </summary>
        public ClientModule Clone()
        {
            return MemberwiseClone() as ClientModule;
        }

        public ClientModule()
        {
            Wcb.uYc92z();
        }
    }
}
