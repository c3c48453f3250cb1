using System;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Wj
{
    internal partial class rjE
    {
        /// <summary>
        /// Posts an encoded query and maps the reply to a number: a transport failure gives 0, any
        /// other reply that is not an int throws with the reply text as the message.
        /// </summary>
        private static async Task<int> PostQueryAsync(string data, string query)
        {
            // The data is percent-escaped before formatting so characters such as '&' or '=' in it
            // cannot split the form body into extra fields.
            string escapedData = Uri.EscapeDataString(data);
            string body = string.Format(hHR.fIHj(226284), query, escapedData, XyQ);
            LanraVia.HelperWeb.DownloadResult result = await LanraVia.HelperWeb.DownloadAsyncPost(hHR.fIHj(225642), body, (string)hHR.fIHj(225720));
            // A failed download is reported as 0 rather than an exception, so callers cannot tell
            // it apart from a service that genuinely answered 0.
            if (!result.IsOk)
            {
                return 0;
            }

            // The marker check runs before parsing, so a reply carrying the marker always throws
            // even if it would also parse as an int.
            if (result.ResultAsString.Contains(hHR.fIHj(225790)))
            {
                throw new Exception(result.ResultAsString);
            }

            int targetValue;
            if (int.TryParse((string)result.ResultAsString, out targetValue))
            {
                return targetValue;
            }

            // Reached for a successful reply that is neither marked nor an int, including an empty
            // reply or one outside the int range.
            throw new Exception(((string)(result.ResultAsString)));
        }
    }

    /// <summary>
    /// Account record; property names are fixed by the JsonProperty attributes, so renaming a C#
    /// property does not change the JSON keys.
    /// </summary>
    public class tjO
    {
        private int id;
        private DateTime created;
        private DateTime updated;
        private string email;
        private string password;
        private int jtlKunde;

        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Created")]
        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Updated")]
        public DateTime Updated
        {
            get { return updated; }
            set { updated = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Email")]
        public string Email
        {
            get { return email; }
            set { email = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Password")]
        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("JtlKunde")]
        public int JtlKunde
        {
            get { return jtlKunde; }
            set { jtlKunde = value; }
        }
    }

    /// <summary>
    /// Record linking a client, a device and a module with a numeric status.
    /// </summary>
    public class E7H
    {
        private int id;
        private DateTime created;
        private DateTime updated;
        private int clientId;
        private int deviceId;
        private int moduleId;
        private int status;

        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Created")]
        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Updated")]
        public DateTime Updated
        {
            get { return updated; }
            set { updated = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("ClientId")]
        public int ClientId
        {
            get { return clientId; }
            set { clientId = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("DeviceId")]
        public int DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("ModuleId")]
        public int ModuleId
        {
            get { return moduleId; }
            set { moduleId = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Status")]
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Shallow copy: every field is a value type, so the copy shares no mutable state with the
        /// source.
        /// </summary>
        public E7H vyp()
        {
            return (E7H)(this.MemberwiseClone());
        }
    }

    /// <summary>
    /// Record holding the version string reported for one device.
    /// </summary>
    public class S7d
    {
        private int id;
        private DateTime created;
        private DateTime updated;
        private int deviceId;
        private string qvxVersion;

        [Newtonsoft.Json.JsonPropertyAttribute("Id")]
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Created")]
        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("Updated")]
        public DateTime Updated
        {
            get { return updated; }
            set { updated = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("DeviceId")]
        public int DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }

        [Newtonsoft.Json.JsonPropertyAttribute("QvxVersion")]
        public string QvxVersion
        {
            get { return qvxVersion; }
            set { qvxVersion = value; }
        }
    }
}
