/*
 * Activates each module of a client activation record. A module must have an Ok status and is
 * rebound to the client when stale; a new activation is then attached to it. The module list is
 * refreshed after each success.
 */
using QvxUserShared.User;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Imaging
{
    internal partial class ActivationService
    {
        private static async Task<bool> CanActivateModuleAsync(ModuleLicense module, int clientid, int deviceid, List<ModuleLicense> modules)
		{
		    if (module.ActivationStatus != ModuleActivationStatus.Ok)
		    {
		        return false;
		    }
		    // A module from another client, or one with Id 0, gets its ClientId set and its Id
		    // replaced by the awaited count.
		    if (module.ClientId != clientid || module.Id == 0)
		    {
		        module.ClientId = clientid;
		        module.Id = await ActivationService.CountActivationsAsync(module);
		    }
		    // Trial articles keep the module's creation time, while all others use the current
		    // time.
		    ModuleActivation activation = new ModuleActivation
		    {
		        Created = ((!module.IsTrialArticle()) ? DateTime.Now : module.Created),
		        ModuleId = module.Id,
		        ClientId = clientid,
		        DeviceId = deviceid
		    };
		    activation.Id = await ActivationService.DeactivateAsync(activation);
		    // Only a positive returned id counts as success and attaches the activation.
		    if (activation.Id > 0)
		    {
		        module.AddActivation(activation);
		        return true;
		    }
		    return false;
		}

        private static async Task SaveModulesAsync(ClientActivation personaldata)
		{
		    foreach (ModuleLicense item in personaldata.Modules)
		    {
		        if (await ActivationService.CanActivateModuleAsync(item, personaldata.ClientId, personaldata.DeviceId, personaldata.Modules))
		        {
		            // This runs once for every module that succeeds, not once per record.
		            ModuleLicenseChecker.RefreshModuleList(personaldata);
		        }
		    }
		}
    }
}
