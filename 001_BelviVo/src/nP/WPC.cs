/*
 * Holds one client's licence record: its fingerprint, client name, verified state, ids and
 * modules. Records come from Create for a new fingerprint, from FromJson for stored text, or from
 * FromVerificationResponse for a server reply; ToJson writes them back. UpdateVerification and
 * DateHasExpired share Verified and DateLastVerified to decide whether verification must be
 * repeated. The customer-key methods join DeviceId, ClientId and JtlKunde with strings from
 * GqN.tDvw.
 */
using Newtonsoft.Json;
using LanraVia;
using QvxUserShared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace nP
{
    public class WPC
    {
        [JsonProperty("Auth64")]
        public string Auth64 { get; set; }

        [JsonProperty("AuthEr64")]
        public string AuthEr64 { get; set; }

        [JsonProperty("Fingerprint")]
        public string Fingerprint { get; set; }

        [JsonProperty("Modules")]
        public List<bJ> Modules { get; set; }

        [JsonProperty("Clientname")]
        public string Clientname { get; set; }

        [JsonProperty("DateCreated")]
        public DateTime DateCreated { get; set; }

        [JsonProperty("Verified")]
        public bool Verified { get; set; }

        [JsonProperty("DateLastVerified")]
        public DateTime DateLastVerified { get; set; }

        [JsonProperty("ClientId")]
        public int ClientId { get; set; }

        [JsonProperty("DeviceId")]
        public int DeviceId { get; set; }

        [JsonProperty("JtlKunde")]
        public int JtlKunde { get; set; }

        [JsonProperty("Mashinename")]
        public string Mashinename { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveUselessModules()
        {
            List<bJ> usefulModules = Modules
                .Where(module => module.ActivationStatus != User.ModuleActivationStatus.Useless)
                .ToList();
            // The list is replaced only when a module was filtered out; otherwise the existing
            // list object is kept.
            if (usefulModules.Count < Modules.Count)
            {
                Modules = usefulModules;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPC Create(object fingerprint)
        {
            WPC wPC = new WPC();
            wPC.DateCreated = DateTime.Now;
            // A default DateLastVerified, with Verified left false, makes DateHasExpired report
            // true until verification succeeds.
            wPC.DateLastVerified = default(DateTime);
            wPC.Fingerprint = (string)fingerprint;
            return wPC;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPC FromJson(object json)
        {
            if (!string.IsNullOrEmpty((string)json))
            {
                try
                {
                    WPC wPC = HelperX.DeserialiseJsonString<WPC>((string)json);
                    if (wPC != null)
                    {
                        return wPC;
                    }
                }
                catch (Exception)
                {
                }
            }
            // Null, empty, unparsable or null-result input all come back as a blank record with an
            // empty module list.
            return new WPC
            {
                Modules = new List<bJ>()
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToJson()
        {
            // Passes Formatting.None and DefaultValueHandling.Ignore, so under Json.NET's rules
            // fields still at their defaults, such as false, zero or an unset date, would be left
            // out.
            return HelperX.SerialiseJsonString(this, false, Formatting.None, DefaultValueHandling.Ignore);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WPC FromVerificationResponse(object json)
        {
            WPC wPC = new WPC
            {
                Modules = new List<bJ>()
            };
            try
            {
                // The reply is read as rows of strings: row 0 starts with the client name, and
                // each later row is article number, serial and name.
                List<List<string>> rows = JsonConvert.DeserializeObject<List<List<string>>>((string)json);
                if (rows == null || rows.Count == 0 || rows[0] == null)
                {
                    // An empty or null reply leaves Verified false and the module list empty.
                    return wPC;
                }
                wPC.Clientname = rows[0][0];
                wPC.Verified = true;
                // If a row is too short, the exception stops the loop; modules added before it
                // stay, and Verified is already true.
                for (int i = 1; i < rows.Count; i++)
                {
                    bJ module = new bJ();
                    module.QvArticleNo = rows[i][0];
                    module.Serial = rows[i][1];
                    module.Name = rows[i][2];
                    wPC.Modules.Add(module);
                }
            }
            catch (Exception)
            {
            }
            return wPC;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateVerification()
        {
            // Both ids must be positive; otherwise Verified becomes false and the last
            // verification date is left unchanged.
            Verified = ClientId > 0 && DeviceId > 0;
            if (Verified)
            {
                DateLastVerified = DateTime.Now;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DateHasExpired()
        {
            if (!Verified)
            {
                return true;
            }
            TimeSpan sinceVerified = DateTime.Now - DateLastVerified;
            // The limit is inclusive: 10.0 days since the last verification is still valid, while
            // 10.5 days is expired.
            if (sinceVerified.TotalDays <= 10.0)
            {
                return false;
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string text = string.Empty;
            HelperX.AddToString(ref text, Environment.NewLine, Clientname);
            foreach (bJ module in Modules)
            {
                HelperX.AddToString(ref text, Environment.NewLine, module.us());
            }
            return text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCustomerKey()
        {
            // Either id is enough here; for example, DeviceId 5 with ClientId 0 still builds a key
            // containing "0" for the client.
            if (DeviceId > 0 || ClientId > 0)
            {
                return BuildCustomerKey();
            }
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCustomerNoHwId()
        {
            // Only ClientId counts here, so DeviceId 5 with ClientId 0 returns an empty string.
            if (ClientId > 0)
            {
                return BuildCustomerKey();
            }
            return "";
        }

        private string BuildCustomerKey()
        {
            return string.Concat(new string[6]
            {
                GqN.tDvw(6092),
                DeviceId.ToString(),
                GqN.tDvw(6116),
                ClientId.ToString(),
                GqN.tDvw(6144),
                JtlKunde.ToString()
            });
        }
    }
}
