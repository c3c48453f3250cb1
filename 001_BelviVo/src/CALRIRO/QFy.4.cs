using QvxUserShared;
using System;
using System.Collections.Generic;

namespace CALRIRO
{
    internal partial class QFy
    {
        public async static System.Threading.Tasks.Task SetModulesActivationStatus(List<Xs> modules)
        {
            foreach (Xs module in modules)
            {
                // Modules where FCi() holds are skipped even if xCS() also holds; each sDg call
                // finishes before the next module is checked.
                if (module.FCi())
                {
                    continue;
                }
                if (module.xCS())
                {
                    await sDg(module.QCN());
                }
            }
        }

        public async static System.Threading.Tasks.Task SetModuleActivation(Xs module, int clientid, int deviceid)
        {
            MQG cache = null;
            MQG mQG = new MQG() 
            { 
                ModuleId = module.Id, 
                ClientId = clientid, 
                DeviceId = deviceid
            };
            string data = LanraVia.HelperX.SerialiseJsonString<MQG>(mQG, false);
            cache = await kDH<MQG>("rest/module/activation/set", data);
            // A null reply returns without calling BCs, leaving the module as it was.
            if (cache == null)
            {
                return;
            }
            module.BCs(cache);
        }

        public async static System.Threading.Tasks.Task<int> UpdateModuleActivation(MQG activation)
        {
            string value = LanraVia.HelperX.SerialiseJsonString<MQG>(activation, false);
            // The id the server returns overwrites activation.Id, so the caller's object is
            // changed as well as returned.
            activation.Id = await eDb("rest/module/activation/update", value);
            return activation.Id;
        }
    }
}
