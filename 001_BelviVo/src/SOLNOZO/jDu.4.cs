using QvxWin;
using System;
using System.Linq;
using System.Threading.Tasks;
using static GarXface4Net.GarXface4;
using PX = LanraVia.HelperPX;

namespace SOLNOZO
{
    partial class jDu
    {
        /// <summary>
        /// Always throws, so the returned task faults with this message and nothing is sent.
        /// </summary>
        private static async Task<int> ThrowDeviceRequestAsync(int deviceid)
        {
            throw new Exception(p31.wPlS(227072));
        }

        private static async Task<int> ThrowDeviceRequest2Async(int deviceid)
        {
            throw new Exception(p31.wPlS(227072));
        }

        /// <summary>
        /// The flag only chooses which of two service requests gets the same JSON payload of device
        /// id and program version.
        /// </summary>
        private static async Task SendDeviceRequestAsync(int deviceid, bool ok)
        {
            var data = new DeviceReq();
            data.DeviceId = deviceid;
            data.QvxVersion = BelviVo.HelperAssemblies.AssemblyVersionString;
            var t0 = LanraVia.HelperX.SerialiseJsonString(data, false);
            if (ok)
            {
                await Rsr(p31.wPlS(227120), t0);
            }
            else
            {
                await Rsr(p31.wPlS(227158), t0);
            }
        }

        private static async Task<string> PostQueryAsync(string query, string data)
        {
            // Escaping keeps characters such as & or = in the data from splitting the posted
            // fields. The query is inserted unescaped.
            var t6 = System.Uri.EscapeDataString(data);
            var t5 = string.Format(p31.wPlS(227202), query, t6, Ts6);
            var t4 = await LanraVia.HelperWeb.DownloadAsyncPost((string)p31.wPlS(226560), t5, (string)p31.wPlS(226638));
            if (!t4.IsOk)
            {
                throw new Exception(t4.ErrorMessage);
            }
            // The transport can succeed while the reply reports an error. A reply containing the
            // marker text is thrown whole as the message.
            if (t4.ResultAsString.Contains((string)p31.wPlS(226708)))
            {
                throw new Exception(t4.ResultAsString);
            }
            var t22 = t4.ResultAsString;
            return t22;
        }

        private static async Task<int> PostQueryIntAsync(string query, string data)
        {
            var t6 = System.Uri.EscapeDataString(data);
            var t5 = string.Format(p31.wPlS(227202), query, t6, Ts6);
            var t4 = await LanraVia.HelperWeb.DownloadAsyncPost(p31.wPlS(226560), t5, p31.wPlS(226638));
            // A transport failure returns 0 instead of throwing, so callers cannot tell it from a
            // real zero.
            if (!t4.IsOk)
            {
                return 0;
            }

            var t2 = t4.ResultAsString;
            if (t2.Contains((string)p31.wPlS(226708)))
            {
                throw new Exception(t4.ErrorMessage);
            }

            int t0;
            // Any reply that is not an integer in Int32 range throws.
            if (!int.TryParse(t2, out t0))
            {
                throw new Exception(t4.ErrorMessage);
            }

            int t27 = t0;
            return t27;
        }
    }
}
