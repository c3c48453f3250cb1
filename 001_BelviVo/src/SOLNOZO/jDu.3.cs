using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SOLNOZO
{
    internal partial class jDu
    {
        /// <summary>
        /// Returns false, before any server call, unless the module's status is
        /// ActivationSuccessful; true only once the server returns an activation id above zero.
        /// </summary>
        internal static async Task<bool> RegisterActivationAsync(
            Dg module, List<Dg> modules, int clientid, int deviceid                   // module, bits and bobs needed to identify the current activation for this module.
        )
        {
            if (module.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.ActivationSuccessful)               // Is this module active?
                return false;

            // Usage is merged only when the module already carries usage days; zero or negative
            // values skip the lookup.
            if (module.UsageDays > 0)
            {
                Dg existing = modules.Find(m => m.Id == module.Id);                 // Find the module in the active module list.
                if (existing != null)
                    module.UsageDays = module.UsageDays + (int)existing.Cu();       // Add the usage already recorded for it.
            }

            // A module moved to another client, or with no id yet, gets a fresh id before the
            // activation is built, so ModuleId below is never a stale or zero id.
            if (module.ClientId != clientid || module.Id == 0)
            {
                module.ClientId = clientid;
                module.Id = await psi(module);                                      // Have the management server assign the module its id.
            }

            kX7 activation = new kX7()
            {
                Created = module.ph() ? module.Created : DateTime.Now,
                ModuleId = module.Id,
                ClientId = clientid,
                DeviceId = deviceid,
            };

            activation.Id = await RsX(activation);                                  // Register the activation with the management server.

            // Zero or a negative id means the server did not record the activation, and the module
            // is left without it.
            if (activation.Id <= 0)
                return false;

            module.RW(activation);                                                  // Keep the registered activation with the module.
            return true;
        }

        internal static async Task SyncPendingActivationsAsync(List<Dg> modules)
        {
            foreach (Dg module in modules)
            {
                if (!module.ph() && module.AN())
                    await RsX(module.DK());                                         // Send the outstanding activation to the management server.
            }
        }

        internal static async Task RefreshActivationAsync(Dg module, int clientid, int deviceid)
        {
            kX7 activation = new kX7()
            {
                ModuleId = module.Id,
                ClientId = clientid,
                DeviceId = deviceid,
            };

            string content = LanraVia.HelperX.SerialiseJsonString<kX7>(activation, false);

            kX7 downloadedActivation = await Dsx<kX7>(p31.wPlS(226838), content);

            // A null reply leaves the module's current activation unchanged.
            if (downloadedActivation != null)
            {
                module.RW(downloadedActivation);      // Update the module with the response from the server
            }
        }
    }
}
