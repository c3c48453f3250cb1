/*
 * Carries one module activation record for JSON exchange through Newtonsoft.Json, with every
 * property mapped to the key in its attribute and stored without checks. Clone gives callers a
 * separate copy they can change without touching the original.
 */
using Newtonsoft.Json;
using System;

namespace Imaging
{
    public class ModuleActivation
    {
        private int id;

        private DateTime created;

        private DateTime updated;

        private int clientId;

        private int deviceId;

        private int moduleId;

        private int status;

        [JsonProperty("Id")]
        public int Id
        {
            get
            {
                return this.id;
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

        [JsonProperty("ClientId")]
        public int ClientId
        {
            get
            {
                return this.clientId;
            }
            set
            {
                this.clientId = value;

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

        [JsonProperty("ModuleId")]
        public int ModuleId
        {
            get
            {
                return this.moduleId;
            }
            set
            {
                this.moduleId = value;
            }
        }

        /// <summary>
        /// Status is a bare int with no range check, so any number from JSON is accepted, and a
        /// missing key leaves it at 0.
        /// </summary>
        [JsonProperty("Status")]
        public int Status
        {
            get
            {
                return this.status;
            }
            set
            {
                this.status = value;

            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy, but every field is an int or DateTime value type,
        /// so the copy shares nothing with the source. The as cast cannot yield null, because
        /// MemberwiseClone returns an object of the same runtime type.
        /// </summary>
        public ModuleActivation Clone()
        {
            return MemberwiseClone() as ModuleActivation;
        }

        public ModuleActivation()
        {

        }
    }
}
