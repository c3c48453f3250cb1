/*
 * Holds one account record (numeric id, creation and update timestamps, email, password and an
 * integer JtlKunde value) as a plain mutable object whose JSON property names match its C#
 * property names, so Newtonsoft.Json can read it from or write it to a payload.
 */
using System;

namespace nP
{
    public class M0o
    {

        private int m_Id;

        private System.DateTime m_Created;

        private System.DateTime m_Updated;

        private string m_Email;

        private string m_Password;

        private int m_JtlKunde;




        /// <summary>
        /// Setters store values as given and nothing here checks or normalises them, so a null or
        /// empty Email passes through unchanged.
        /// </summary>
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

        [Newtonsoft.Json.JsonProperty("Email")]
        public string Email
        {
            get { return this.m_Email; }
            set { this.m_Email = value; }

        }

        [Newtonsoft.Json.JsonProperty("Password")]
        public string Password
        {
            get { return this.m_Password; }
            set { this.m_Password = value; }

        }


        [Newtonsoft.Json.JsonProperty("JtlKunde")]
        public int JtlKunde
        {
            get { return this.m_JtlKunde; }
            set { this.m_JtlKunde = value; }
        }

    }
}
