/*
 * Loads and saves sG records through Ddp's D4j and L4J helpers, with each request key taken from
 * Kc9.XpSl. The client-id lookup makes a second request for related wwS entries and attaches them
 * to each record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;
using LanraVia;
using QvLoc;
using System.Speech.Synthesis;
using QvFit;
namespace id
{
    partial class Ddp
    {
        static public async Task<List<sG>> BErrp(Int32 clientid)
        {
            sG[] list = await Ddp.D4j<sG[]>(Kc9.XpSl(217068), clientid.ToString());
            // A null first response yields an empty list, and the second request is skipped.
            if (null == list)
            {
                return new List<sG>();
            }

            // Append modules:
            var modulelist = string.Join(Kc9.XpSl(28640), list.Select(m => m.Id));
            // One request covers all records. Ids 3 and 7 are joined as "3", separator, "7".
            wwS[] modules = await Ddp.D4j<wwS[]>(Kc9.XpSl(217104), modulelist);
            for (Int32 i = 0; i < list.Length; i++)
            {
                var module = list[i];
                // A null second response gives each record an empty list rather than null.
                module.mv(null == modules ? new List<wwS>() : modules.Where(m => m.ModuleId == module.Id).ToList());
                // A nonzero Locked takes precedence over the rK.V6 check on Serial.
                module.OrderStatus = (0 != module.Locked ? Kc9.XpSl(212) : (rK.V6(module.Serial) ? Kc9.XpSl(150) : Kc9.XpSl(170)));
            }
            return list.ToList();
        }

        static public async Task<Int32> BE(sG module)
        {
            // Defaults are written onto the caller's object before serialising. A Created value
            // such as default(DateTime), whose year is 1, is replaced.
            if (0 == module.MaxUsage)
            {
                module.MaxUsage = 1;
            }
            if (module.Created.Year < 2000)
            {
                module.Created = DateTime.UtcNow;
            }
            return await Ddp.L4J(Kc9.XpSl(217160), LanraVia.HelperX.SerialiseJsonString<sG>(module, false));
        }

        /// <summary>
        /// This overload fetches a single record by serial number.
        /// </summary>
        static public async Task<sG> BErrp(String serialno)
        {
            return await Ddp.D4j<sG>(Kc9.XpSl(217198), serialno);
        }

        static public async Task<int> BsrrD()
        {
            throw new Exception(Kc9.XpSl(217240));
        }

        static public async Task<int> BxO()
        {
            throw new Exception(Kc9.XpSl(217240));
        }
    }
}
