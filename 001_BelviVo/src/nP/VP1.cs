/*
 * Describes one device record: an id, timestamps, a fingerprint string, and machine name, OS and
 * language text, each mapped to a JSON property of the same name. One more flag, LPU, lives only
 * in memory: Newtonsoft.Json skips it when serialising and leaves it untouched when deserialising,
 * so code must set it after the object is built.
 */
using System;

namespace nP
{
    public class VP1
    {
        
        private int m_Id;

        private System.DateTime m_Created;

        private System.DateTime m_Updated;

        private string m_Fingerprint;

        private string m_Mashinename;

        private string m_Os;

        private string m_Lang;




        /// <summary>
        /// Backs LPU and is false on any new or freshly deserialised instance, because JsonIgnore
        /// keeps it out of the payload.
        /// </summary>
        private bool m_RuntimeLic;


        [Newtonsoft.Json.JsonProperty("Id")]
        public int Id
        {
            get { return this.m_Id; }
            set { this.m_Id = value; }

        }

        [Newtonsoft.Json.JsonProperty("Created")]
        public System.DateTime Created
        {
            get { return this.m_Created; }
            set { this.m_Created = value; }

        }

        [Newtonsoft.Json.JsonProperty("Updated")]
        public System.DateTime Updated
        {
            get { return this.m_Updated; }
            set { this.m_Updated = value; }

        }

        [Newtonsoft.Json.JsonProperty("Fingerprint")]
        public string Fingerprint
        {
            get { return this.m_Fingerprint; }
            set { this.m_Fingerprint = value; }

        }

        /// <summary>
        /// The JSON key keeps the spelling Mashinename, so renaming it would stop matching existing
        /// payloads.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Mashinename")]
        public string Mashinename
        {
            get { return this.m_Mashinename; }
            set { this.m_Mashinename = value; }

        }

        [Newtonsoft.Json.JsonProperty("Os")]
        public string Os
        {
            get { return this.m_Os; }
            set { this.m_Os = value; }

        }

        [Newtonsoft.Json.JsonProperty("Lang")]
        public string Lang
        {
            get { return this.m_Lang; }
            set { this.m_Lang = value; }

        }

        [Newtonsoft.Json.JsonIgnore]
        public bool LPU
        {
            get { return this.m_RuntimeLic; }
            set { this.m_RuntimeLic = value; }

        }


    }
}
