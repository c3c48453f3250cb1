/*
 * Holds one record as a plain mutable object that Newtonsoft.Json reads and writes through its
 * public properties. Each property only gets and sets its own private field, with no validation or
 * derived values. Because the JSON key names are pinned by attributes, the wire format stays the
 * same if a C# property is renamed.
 */
namespace Imaging
{
    using System;
    using Newtonsoft.Json;

    public class DeviceRecord
    {
        /// <summary>
        /// When a JSON key is absent, its field keeps the type default: ints stay 0, strings stay
        /// null, and Created stays DateTime.MinValue.
        /// </summary>
        private int id;
        private DateTime created;
        private int deviceId;
        private int uiElement;
        private String info1;
        private String info2;
        private int int1;
        private int int2;

        /// <summary>
        /// The explicit name keeps the serialized key "Id" even if this property is renamed, so
        /// existing JSON still maps.
        /// </summary>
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
        [JsonProperty("UiElement")]
        public int UiElement
        {
            get
            {
                return this.uiElement;
            }
            set
            {
                this.uiElement = value;
            }
        }
        [JsonProperty("Info1")]
        public String Info1
        {
            get
            {
                return this.info1;
            }
            set
            {
                this.info1 = value;
            }
        }
        [JsonProperty("Info2")]
        public String Info2
        {
            get
            {
                return this.info2;
            }
            set
            {
                this.info2 = value;
            }
        }
        [JsonProperty("Int1")]
        public int Int1
        {
            get
            {
                return this.int1;
            }
            set
            {
                this.int1 = value;
            }
        }
        [JsonProperty("Int2")]
        public int Int2
        {
            get
            {
                return this.int2;
            }
            set
            {
                this.int2 = value;
            }
        }
        /// <summary>
        /// The empty public constructor lets Newtonsoft create the instance first and then fill it
        /// through the setters.
        /// </summary>
        public DeviceRecord()
        {
        }
    }
}
