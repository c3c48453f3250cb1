/*
 * Sends module activation records to a server and applies the accepted ones to their Module.
 * RefreshModuleActivation posts a serialised record and applies any reply. SaveModuleActivation
 * gets a module id through Start when needed, then saves the record. LoadModuleActivations saves a
 * new activation for each listed module that lacks one but needs it.
 */
using LanraVia;
using QvxUserShared;
using System;
using System.Threading.Tasks;

namespace QvxCore.AGSS
{
    internal partial class Context
    {
        public static async Task RefreshModuleActivation(Module module, int clientid, int deviceid)
        {
            ModuleActivation activation = new ModuleActivation { ModuleId = module.Id };
            activation.ClientId = clientid;
            activation.DeviceId = deviceid;

            string json = HelperX.SerialiseJsonString(activation, false);
            ModuleActivation result = await PostJson<ModuleActivation>(Strings.Get(225920), json);
            // A null reply leaves the module unchanged.
            if (result != null)
                module.ApplyActivation(result);
        }

        public static async Task<bool> SaveModuleActivation(Module module, int clientid, int deviceid)
        {
            if (module.ActivationStatus == User.ModuleActivationStatus.ACTIVATED)
            {
                // A different client or an unset id of 0 makes Start run first, so the saved
                // record carries the id it returns.
                if (module.ClientId != clientid || module.Id == 0)
                {
                    module.ClientId = clientid;
                    module.Id = await Start(module);
                }

                // An existing activation keeps its Created time; otherwise the current local time
                // is used.
                ModuleActivation activation = new ModuleActivation
                {
                    Created = module.HasActivation() ? module.Created : DateTime.Now,
                    ModuleId = module.Id,
                    ClientId = clientid,
                    DeviceId = deviceid
                };
                activation.Id = await SaveActivation(activation);

                // Only a positive id counts as saved; otherwise the module is left untouched.
                if (activation.Id > 0)
                {
                    module.ApplyActivation(activation);
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        public static async Task LoadModuleActivations(System.Collections.Generic.List<Module> modules)
        {
            foreach (var module in modules)
            {
                // Modules that already have an activation are skipped before NeedsActivation is
                // checked.
                if (module.HasActivation())
                    continue;

                if (module.NeedsActivation())
                    await SaveActivation(module.CreateActivation());
            }
        }
    }
}
