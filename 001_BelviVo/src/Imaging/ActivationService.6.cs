/*
 * Sends licensing requests to a remote service as form-encoded HTTP POSTs and turns the JSON
 * replies into objects. QueryAsync is the shared path: it posts a query name, escaped data and
 * LicenseSource, throws on a failed request or a reply containing "pass in field query", and
 * returns default for one looked-up reply text. The other methods build a query and JSON payload
 * for it, except FindClientMachine, which posts its own search to the same endpoint and keeps the
 * first match.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;

namespace Imaging
{
    partial class ActivationService
    {
        public static async Task UpdateModuleVersion(ModuleLicense module, int clientid, int deviceid)
        {
            ModuleActivation u6 = new ModuleActivation();
            u6.ModuleId = module.Id;
            u6.ClientId = clientid;
            u6.DeviceId = deviceid;
            string upd = HelperX.SerialiseJsonStringFull(u6);
            ModuleActivation res = await QueryAsync<ModuleActivation>("update_module_version/1", upd);
            // A null reply, such as the sentinel text, leaves the module's activations unchanged.
            if (res != null)
                module.AddActivation(res);
        }

        public static async Task<int> CreateNewClient(UserAccount client)
        {
            var json = HelperX.SerialiseJsonStringFull(client);
            var res = await QueryAsync<UserAccount>("create_new_client", json);
            // 0 marks that no client came back.
            int clientId = (res != null) ? res.Id : 0;
            return clientId;
        }

        public static async Task<ModuleLicense> GetDeviceModulesStatus(String serialno)
        {
            // The serial number is escaped here because QueryAsync escapes only the data, not the
            // query.
            string uri = "get_device_modules_status/2/" + Uri.EscapeDataString(serialno);
            return await QueryAsync<ModuleLicense>(uri, String.Empty);
        }

        public static async Task<ClientMachine> FindClientMachine(TokenPath deviceid)
        {
            // Segments are comma-joined before escaping, e.g. "a","b" becomes "a,b" and then
            // "a%2Cb".
            var localisation = Uri.EscapeDataString(String.Join(",", deviceid.Segments));
            var query = String.Format("gbs/search/1/combined?atlocation={0}&key={1}", localisation, LicenseSource);
            var res = await HelperWeb.DownloadAsyncPost(StringTable.Lookup(215106), query, StringTable.Lookup(215184));
            if (!res.IsOk)
                throw new Exception(res.ErrorMessage);
            if (res.ResultAsString.Contains("pass in field query"))
                throw new Exception(res.ResultAsString);
            ClientMachine[] ret = HelperX.DeserialiseJsonString<ClientMachine[]>(res.ResultAsString, false);
            // A null array gives null, and an empty array also gives null through FirstOrDefault.
            if (ret == null)
                return null;
            return ret.FirstOrDefault();
        }

        public static async Task<T> QueryAsync<T>(String query, String data)
        {
            string escapedData = Uri.EscapeDataString(data);
            // Escaping the data keeps any '&' or '=' in the JSON from splitting the form fields.
            String postData = String.Format("querystring={0}&data={1}&duid={2}", query, escapedData, LicenseSource);
            var res = await HelperWeb.DownloadAsyncPost(StringTable.Lookup(215106), postData, StringTable.Lookup(215184));
            if (!res.IsOk)
                throw new Exception(res.ErrorMessage);
            if (res.ResultAsString.Contains("pass in field query"))
                throw new Exception(res.ResultAsString);
            // This check runs before deserialising, so the sentinel reply never reaches the JSON
            // parser.
            if (res.ResultAsString == StringTable.Lookup(31478))
                return default(T);
            var ret = HelperX.DeserialiseJsonString<T>(res.ResultAsString, false);
            return ret;
        }

    }
}
