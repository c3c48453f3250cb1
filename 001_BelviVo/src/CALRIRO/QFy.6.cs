using System;
using System.Threading.Tasks;
using LanraVia;

namespace CALRIRO
{
    internal partial class QFy
    {
        /// <summary>
        /// ok picks which of two queries receives the report. Transport failures are swallowed, but
        /// a service-reported error still throws.
        /// </summary>
        public static async Task ReportDeviceAsync(int deviceid, bool ok)
        {
            EQd report = new EQd();
            report.DeviceId = deviceid;
            report.QvxVersion = BelviVo.HelperAssemblies.AssemblyVersionString;
            string json = LanraVia.HelperX.SerialiseJsonString<EQd>(report, false);
            if (ok)
            {
                await PostQueryForIntAsync(swa.Ko63(233026), json);
            }
            else
            {
                await PostQueryForIntAsync(swa.Ko63(233064), json);
            }
        }

        public static async Task<T> PostQueryAsync<T>(string query, string data)
        {
            // Escaping keeps & and = inside the JSON from splitting the form fields.
            string escapedData = Uri.EscapeDataString(data);
            string payload = string.Format(swa.Ko63(233108), query, escapedData, GDc);
            LanraVia.HelperWeb.DownloadResult result = await LanraVia.HelperWeb.DownloadAsyncPost(swa.Ko63(232466), payload, swa.Ko63(232544));
            if (!result.IsOk)
            {
                throw new Exception(result.ErrorMessage);
            }
            // Any reply containing the error marker is thrown whole, and this check runs before
            // parsing.
            if (result.ResultAsString.Contains(swa.Ko63(232614)))
            {
                throw new Exception(result.ResultAsString);
            }
            // This exact reply means no result and yields default(T).
            if (result.ResultAsString == swa.Ko63(59672))
            {
                return default(T);
            }
            return LanraVia.HelperX.DeserialiseJsonString<T>(result.ResultAsString);
        }

        public static async Task<string> PostQueryForStringAsync(string query, string data)
        {
            string escapedData = Uri.EscapeDataString(data);
            string payload = string.Format(swa.Ko63(233108), query, escapedData, GDc);
            LanraVia.HelperWeb.DownloadResult result = await LanraVia.HelperWeb.DownloadAsyncPost(swa.Ko63(232466), payload, swa.Ko63(232544));
            if (!result.IsOk)
            {
                throw new Exception(result.ErrorMessage);
            }
            if (result.ResultAsString.Contains(swa.Ko63(232614)))
            {
                throw new Exception(result.ResultAsString);
            }
            return result.ResultAsString;
        }

        public static async Task<int> PostQueryForIntAsync(string query, string data)
        {
            string escapedData = Uri.EscapeDataString(data);
            string payload = string.Format(swa.Ko63(233108), query, escapedData, GDc);
            LanraVia.HelperWeb.DownloadResult result = await LanraVia.HelperWeb.DownloadAsyncPost(swa.Ko63(232466), payload, swa.Ko63(232544));
            if (!result.IsOk)
            {
                // Unlike the other query methods, a failed download returns 0 instead of throwing,
                // so a transport failure looks the same as a real zero.
                return 0;
            }
            if (result.ResultAsString.Contains(swa.Ko63(232614)))
            {
                throw new Exception(result.ResultAsString);
            }
            int value;
            if (int.TryParse(result.ResultAsString, out value))
            {
                return value;
            }
            // A non-integer reply is raised with its text.
            throw new Exception(result.ResultAsString);
        }
    }
}
