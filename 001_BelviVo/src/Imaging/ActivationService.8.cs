/*
 * Static async helpers that report device status, resolve a device record and post escaped data to
 * a remote endpoint. Device resolution calls FindDeviceAsync, and only on a miss calls
 * RenameDeviceAsync and looks up again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using BelviVo;

namespace Imaging
{
    partial class ActivationService
    {
        private async static Task SendAlive(int deviceid, bool ok)
        {
            var json = HelperX.SerialiseJsonStringFull(new VersionInfo() { DeviceId = deviceid, QvxVersion = HelperAssemblies.AssemblyVersionString });
            // Both branches send the same JSON; the flag only picks the target.
            if (ok)
            {
                await WriteDataAsync(StringTable.Lookup(215712), json);
            }
            else
            {
                await WriteDataAsync(StringTable.Lookup(215750), json);
            }
        }

        private async static Task<ClientMachine> isCellar(string creator, TokenPath deviceid)
        {
            string kpi = null;
            // Null or empty creator passes through unfiltered.
            if (!(string.IsNullOrEmpty(creator)))
                    kpi = HelperX.Filter_09azAZ(creator, false, false);
            else
                    kpi = creator;
            var comp = await FindDeviceAsync(deviceid);
            if (comp != null)
            {
                return comp;
            }
            await RenameDeviceAsync(deviceid, kpi);
            comp = await FindDeviceAsync(deviceid);
            // IsMarked is set only here, separating records obtained after the rename from ones
            // found directly.
            comp.IsMarked = true;
            return comp;
        }


        private async static Task<string> PostJsonAsync(string data, string query)
        {
            // Escaping keeps data from breaking the structure of the formatted body.
            var escaped = Uri.EscapeDataString(data);
            var body = string.Format(StringTable.Lookup(215044), query, escaped, LicenseSource);
            var result_string = await HelperWeb.DownloadAsyncPost(StringTable.Lookup(215106), body, StringTable.Lookup(215184));
            if ((result_string.IsOk == false))
            {
                throw new Exception(result_string.ErrorMessage);
            }
            // A transfer marked OK still throws, with the whole response, if the body contains the
            // lookup marker.
            if (result_string.ResultAsString.Contains(StringTable.Lookup(215254)))
            {
                throw new Exception(result_string.ResultAsString);
            }
            return result_string.ResultAsString;
        }
    }
}
