/*
 * Activates the modules of a personal-data record for its client and device. ActivateModulesAsync
 * walks the module list in order and calls ActivateModuleAsync for each module, passing the same
 * list so usage days can be carried over from another entry with the same article number. fn.m8
 * runs after each successful activation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cq
{
    partial class jqQ
    {
        static async Task<bool> ActivateModuleAsync(
            fn module,
            Int32 clientid,
            Int32 deviceid,
            List<fn> modules
            )
        {
            // Only modules still at the default activation status go on; any other status returns
            // false, so the caller skips fn.m8 for that module.
            if (module.ActivationStatus != default(QvxUserShared.User.ModuleActivationStatus))
            {
                return false;
            }

            if (module.UsageDays > 0)
            {
                // The first other entry with the same article number adds its days; for example,
                // UsageDays 30 plus a QDh() result of 12 gives 42.
                var previous = modules.Find(
                    (fn c) => c != module && c.QvArticleNo == module.QvArticleNo
                    );
                if (previous != null)
                {
                    module.UsageDays += (Int32)(previous.QDh());
                }
            }

            // ClientId is set before X0m is called, so the module passed in already carries the
            // new client.
            if (module.ClientId != clientid || module.Id == 0)
            {
                module.ClientId = clientid;
                module.Id = await X0m(module);
            }

            var activation = new yfv
            {
                Created = module.qI() ? module.Created : DateTime.Now,
                ModuleId = module.Id,
                ClientId = clientid,
                DeviceId = deviceid
            };

            activation.Id = await r0Y(activation);

            // A non-positive Id from r0Y counts as failure, and the activation is never attached
            // to the module.
            if (activation.Id <= 0)
            {
                return false;
            }

            module.JZ(activation);

            return true;
        }

        static async Task ActivateModulesAsync(Kq5 personaldata)
        {
            foreach (var module in personaldata.Modules)
            {
                var ok = await ActivateModuleAsync(
                    module,
                    personaldata.ClientId,
                    personaldata.DeviceId,
                    personaldata.Modules
                    );
                if (!ok)
                {
                    continue;
                }

                // This runs once per successful module, so one record can trigger it several
                // times.
                fn.m8(personaldata);
            }
        }
    }
}
