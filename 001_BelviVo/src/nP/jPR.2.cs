/*
 * Sends form-encoded requests to the licensing endpoint and reports whether a device registration
 * succeeded.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using static LanraVia.HelperWeb;
using LanraVia;

namespace nP
{
    internal partial class jPR
    {

        static public async Task<string> Post(string data, string query)
        {
            try
            {
                // Only data is URL-escaped, while query goes into the body as is, so query must
                // not contain characters such as & or =.
                string s = Uri.EscapeDataString(data);
                string sResult = string.Format("d={0}&q={1}", query, s, jPR.kPT);

                DownloadResult oDownloadResult = await HelperWeb.DownloadAsyncPost(@"http://licensing.example/n/norls/a.php", sResult, "Application/x-www-form-urlencoded");

                if (!oDownloadResult.IsOk)
                {
                    throw new Exception(oDownloadResult.ErrorMessage);
                }
                // Any response body that contains the substring error, anywhere and in that exact
                // case, counts as a failure and is thrown with the body as its message.
                if (oDownloadResult.ResultAsString.Contains("error"))
                {
                    throw new Exception(oDownloadResult.ResultAsString);

                }
                return oDownloadResult.ResultAsString;
            }
            catch (Exception)
            {
                throw;
            }
        }




        public async static Task ReportRegistrationAsync(int deviceid, bool ok)
        {

            k0B info = new k0B();
            info.DeviceId = deviceid;
            info.QvxVersion = BelviVo.HelperAssemblies.AssemblyVersionString;

            string json = LanraVia.HelperX.SerialiseJsonStringFull(info);

            // The ok flag only picks the tag, REGOK or REGFAIL, and the JSON payload is the same
            // in both cases.
            if (ok)
            {
                await jPR.cPN(@"REGOK", json);
            }
            else
            {
                await jPR.cPN(@"REGFAIL", json);
            }
        }

    }
}
