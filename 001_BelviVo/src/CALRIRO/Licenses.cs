/*
 * Holds one license record whose properties Newtonsoft.Json reads and writes under fixed names.
 * Create starts a record from a fingerprint string, and FromJson fills the client name and module
 * list from a JSON array of string arrays. SetVerified marks the record verified only when both
 * IDs are positive. NeedsVerification then allows ten days before the check is due again.
 * ToString, GetCode and GetCodeText turn the record into display text.
 */
using QvWpd;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALRIRO
{
    public class Licenses
    {
        public Licenses() { }

        string auth64;
        [Newtonsoft.Json.JsonProperty("Auth64")]
        public string Auth64
        {
            get { return auth64; }
            set { auth64 = value; }
        }

        string authEr64;
        [Newtonsoft.Json.JsonProperty("AuthEr64")]
        public string AuthEr64
        {
            get { return authEr64; }
            set { authEr64 = value; }
        }

        string fingerprint;
        [Newtonsoft.Json.JsonProperty("Fingerprint")]
        public string Fingerprint
        {
            get { return fingerprint; }
            set { fingerprint = value; }
        }

        List<Component> modules;
        [Newtonsoft.Json.JsonProperty("Modules")]
        public List<Component> Modules
        {
            get { return modules; }
            set { modules = value; }
        }

        string clientname;
        [Newtonsoft.Json.JsonProperty("Clientname")]
        public string Clientname
        {
            get { return clientname; }
            set { clientname = value; }
        }

        DateTime dateCreated;
        [Newtonsoft.Json.JsonProperty("DateCreated")]
        public DateTime DateCreated
        {
            get { return dateCreated; }
            set { dateCreated = value; }
        }

        bool verified;
        [Newtonsoft.Json.JsonProperty("Verified")]
        public bool Verified
        {
            get { return verified; }
            set { verified = value; }
        }

        DateTime dateLastVerified;
        [Newtonsoft.Json.JsonProperty("DateLastVerified")]
        public DateTime DateLastVerified
        {
            get { return dateLastVerified; }
            set { dateLastVerified = value; }
        }

        int clientId;
        [Newtonsoft.Json.JsonProperty("ClientId")]
        public int ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }

        int deviceId;
        [Newtonsoft.Json.JsonProperty("DeviceId")]
        public int DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        int jtlKunde;
        [Newtonsoft.Json.JsonProperty("JtlKunde")]
        public int JtlKunde
        {
            get { return jtlKunde; }
            set { jtlKunde = value; }
        }

        string mashinename;
        [Newtonsoft.Json.JsonProperty("Mashinename")]
        public string Mashinename
        {
            get { return mashinename; }
            set { mashinename = value; }
        }

        /// <summary>
        /// neue lizenz mit erzeugungsdatum und fingerprint
        /// </summary>
        /// <param name="Json"></param>
        /// <returns></returns>
        public static Licenses Create(object Json)
        {
            // The argument is cast, not converted, so a non-string object throws
            // InvalidCastException. DateLastVerified starts at DateTime.MinValue and Verified
            // stays false, so NeedsVerification returns true for a new record. Modules is left
            // null here.
            Licenses tmpPaths = new Licenses() { DateCreated = DateTime.Now, DateLastVerified = new DateTime(), Fingerprint = (string)Json };
            return tmpPaths;
        }

        /// <summary>
        /// lizenzinhalte aus json lesen
        /// </summary>
        /// <param name="Json"></param>
        /// <returns></returns>
        public static Licenses FromJson(object Json)
        {
            // Modules is created before parsing so the returned object always has a list, even
            // when parsing fails or the input is empty.
            Licenses tmpLicenses = new Licenses() { Modules = new List<Component>() };
            try
            {
                // Expected shape is a JSON array whose first row holds the client name and whose
                // later rows are [article number, serial, name], e.g.
                // [["Client"],["A1","S1","Mod"]] gives Clientname "Client" and one module.
                List<List<string>> licenses = Newtonsoft.Json.JsonConvert.DeserializeObject<List<List<string>>>((string)Json);
                if (licenses != null && licenses.Count > 0 && licenses[0] != null)
                {
                    tmpLicenses.Clientname = licenses[0][0];

                    // Set before the module rows are read. If a later row is too short, the
                    // exception is caught with Verified already true and only the modules added so
                    // far.
                    tmpLicenses.Verified = true;

                    for (int i = 1; i < licenses.Count; i++)
                    {
                        Component tmpComponent = new Component();
                        tmpComponent.QvArticleNo = licenses[i][0];
                        tmpComponent.Serial = licenses[i][1];
                        tmpComponent.Name = licenses[i][2];
                        tmpLicenses.Modules.Add(tmpComponent);
                    }

                    return tmpLicenses;
                }
            }
            catch (Exception) { }

            return tmpLicenses;
        }

        public void SetVerified()
        {
            // Both IDs must be positive. Otherwise Verified becomes false and DateLastVerified
            // keeps its previous value.
            Verified = (ClientId > 0 && DeviceId > 0 ? true : false);
            if (Verified)
            {
                DateLastVerified = DateTime.Now;
            }
        }
        public bool NeedsVerification()
        {
            if (this.Verified)
            {
                // The window is inclusive. A verification 9.5 days ago returns false, while one
                // 10.2 days ago returns true.
                if ((DateTime.Now - DateLastVerified).TotalDays <= 10)
                {
                    return false;
                }
                else { return true; }
            }
            else
            {
                return true;
            }
        }


        /// <summary>
        /// Modules must be non-null here. Records from Create have a null list until one is
        /// assigned, and the foreach would throw.
        /// </summary>
        public override string ToString()
        {
            string tmpString = string.Empty;

            // Client name comes first, then one entry per module, with Environment.NewLine passed
            // as the separator argument.
            LanraVia.HelperX.AddToString(ref tmpString, Environment.NewLine, Clientname);

            foreach (Component tmpComponent in Modules)
            {
                LanraVia.HelperX.AddToString(ref tmpString, Environment.NewLine, tmpComponent.SCO());
            }

            return tmpString;
        }

        /// <summary>
        /// auth code: deviceid, clientid und jtlkunde
        /// </summary>
        /// <returns></returns>
        public string GetCode()
        {
            // This needs only one positive ID, unlike SetVerified, which needs both. DeviceId 5
            // and ClientId 0 gives "DeviceId: 5ClientId: 0JTLKunde: 0", with no separators between
            // the pairs.
            if (DeviceId > 0 || ClientId > 0)
            {
                return string.Concat("DeviceId: ", DeviceId.ToString(),
                    "ClientId: ", ClientId.ToString(),
                    "JTLKunde: ", JtlKunde.ToString());
            }

            return "";
        }

        public string GetCodeText()
        {
            // Same condition and same output as GetCode, written as an early return.
            if (DeviceId <= 0 && ClientId <= 0)
            {
                return "";
            }

            string[] parts = new string[] { "DeviceId: ", DeviceId.ToString(), "ClientId: ", ClientId.ToString(), "JTLKunde: ", JtlKunde.ToString() };
            return string.Concat(parts);
        }
    }


}
