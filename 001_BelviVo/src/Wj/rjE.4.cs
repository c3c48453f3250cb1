/*
 * Posts device-related requests as URL-encoded form data and turns the text replies into typed
 * objects or raw strings. SendVersion builds a request holding the device id and the assembly
 * version, serialises it to JSON and sends it through RyH. The two download methods use the same
 * form layout and the same error checks: a failed transport, or a reply that contains a marker
 * string, becomes an exception.
 */
using System;
using System.Threading.Tasks;

namespace Wj {
    internal partial class rjE
    {
        async Task<int> WriteMake(string maker)
        {
            throw new Exception($"Call QvLoc version (see QvLocCore.WDExtras.cs)");
        }

        static async Task<H1> RequestBySerial(string serialno)
        {
            return await syq<H1>(hHR.fIHj(226112), serialno);
        }

        static async Task<int> WebTwoWay()
        {
            throw new Exception($"Call QvLoc version (see QvLocCore.WDExtras.cs)");
        }

        static async Task SendVersion(int deviceid, bool ok)
        {
            var request = new S7d { DeviceId = deviceid };
            request.QvxVersion = BelviVo.HelperAssemblies.AssemblyVersionString;
            string json = LanraVia.HelperX.SerialiseJsonString<S7d>(request, false);
            // The ok flag only chooses the endpoint; the JSON body is the same either way.
            if (ok) await RyH(hHR.fIHj(226202), json);
            else await RyH(hHR.fIHj(226240), json);
        }

        async Task<T> DownloadJsonString<T>(string query, string data) {
            // Escaping keeps characters such as & and = in the payload from splitting the form
            // fields.
            string escapedData = Uri.EscapeDataString(data);
            string postData = string.Format(hHR.fIHj(226284), query, escapedData, XyQ);
            var response = await LanraVia.HelperWeb.DownloadAsyncPost(hHR.fIHj(225642), postData, hHR.fIHj(225720));
            if (!response.IsOk) throw new Exception(response.ErrorMessage);
            if (response.ResultAsString.Contains(hHR.fIHj(225790))) { throw new Exception(response.ResultAsString); }
            // A reply equal to this fixed string gives default(T), which is null for reference
            // types, instead of being parsed.
            if (response.ResultAsString == hHR.fIHj(53884)) return default(T);
            return LanraVia.HelperX.DeserialiseJsonString<T>(response.ResultAsString);
        }

        /// <summary>
        /// Same request and checks as DownloadJsonString, but the reply text is returned unparsed.
        /// </summary>
        async Task<string> DownloadJsonText(string query, string data) {
            string escapedData = Uri.EscapeDataString(data);
            string postData = string.Format(hHR.fIHj(226284), query, escapedData, XyQ);
            var response = await LanraVia.HelperWeb.DownloadAsyncPost(hHR.fIHj(225642), postData, hHR.fIHj(225720));
            if (!response.IsOk) throw new Exception(response.ErrorMessage);
            if (response.ResultAsString.Contains(hHR.fIHj(225790))) { throw new Exception(response.ResultAsString); }
            return response.ResultAsString;
        }
    } // rjE
} // Wj
