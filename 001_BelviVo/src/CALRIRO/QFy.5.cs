/*
 * Loads a client's modules, attaches each module's paid tickets matched by serial, and sets a
 * status text for each one. It also posts a module after filling defaults, and fetches one module
 * by serial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using QvLoc;
using QvWpd;
using LanraVia;

namespace CALRIRO
{
    partial class QFy
    {
        /// <summary>
        /// Get all approved modules for device
        /// </summary>
        /// <param name="clientid"></param>
        /// <returns></returns>
        public static async Task<List<Xs>> jGFAsync(int clientid)
        {
            // The client id fills the route template; a null result gives an empty list.
            Xs[] modules = await kDH<Xs[]>("clientmodules/all/client/{0}", clientid.ToString());

            if (modules == null)
                return new List<Xs>();

            // Check if module has been purchased
            var moduleids = string.Join(swa.Ko63(35642), modules.Select(m => m.Id));

            var ptickets = await kDH<MQG[]>("usermodules/paidtickets/", moduleids);

            foreach (var module in modules)
            {
                // Each module gets only the tickets whose SerialNo equals its Serial, or an empty
                // list when the ticket request returned null.
                module.aCI((ptickets == null ? new List<MQG>() : ptickets.Where<MQG>(pt => pt.SerialNo == module.Serial).ToList()));

                // A nonzero Locked always gives the third text; unlocked modules get one of two
                // texts, chosen by iY.bCX on the serial.
                var orderstatus = (module.Locked == 0 ? (iY.bCX(module.Serial) ? swa.Ko63(5006) : swa.Ko63(5026)) : swa.Ko63(5068));
                module.OrderStatus = orderstatus;
            }

            var list = (modules!=null? modules.ToList() : new List<Xs>());

            return list;
        }


        /// <summary>
        /// Execute the order from server 
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        public static async Task<int> bCeAsync(Xs module)
        {
            // A MaxUsage of 0 becomes 1, and a Created date before 2000 (such as the default year
            // 1) becomes the current UTC time before serialising.
            if (module.MaxUsage == 0)
                module.MaxUsage = 1;
            if (module.Created.Year < 2000)
                module.Created = DateTime.UtcNow;

            string req = HelperX.SerialiseJsonString<Xs>(module, false);

            // POST serial 
            int rx1 = await eDb("clientmodules/", req);

            return rx1;
        }
        /// <summary>
        /// Get signle module from server by its serial
        /// </summary>
        /// <param name="serialno"></param>
        /// <returns></returns>
        public static async Task<Xs> Ybr(string serialno)
        {
            var result = await kDH<Xs>("clientmodules/{0}", serialno);

            return result;
        }

        // POST 
        public static async Task<int> eDb(string f, object content = null)
        {
            // Ignores both parameters and always throws, with message text from swa.Ko63.
            throw new Exception(swa.Ko63(232978));
        }

        // POST 
        public static async Task<int> NTx(string f, object content = null)
        {
            throw new Exception(swa.Ko63(232978));
        }
    }
}
