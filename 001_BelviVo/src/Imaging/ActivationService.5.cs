/*
 * Registers a customer only when no client id exists yet, loads a device's module license by
 * preferring an existing module over a fresh trial, and deactivates each activated non-trial
 * module in a list. Every step awaits the partial class's helper methods.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.User;

namespace Imaging {
    internal partial class ActivationService {
        async static Task<System.Boolean> RegisterCustomerAsync(ClientActivation personaldata, LanraVia.User.Authentification auth) {
            // A nonzero ClientId counts as already registered, so this returns true without any
            // call.
            if (personaldata.ClientId != 0) {
                return true;
            }
            // Registration needs a positive JtlKunde, and it succeeds only if the returned id is
            // positive.
            if (personaldata.JtlKunde > 0) {
                personaldata.ClientId = await InitializeClientAsync(new UserAccount {
                    JtlKunde = personaldata.JtlKunde,
                    Email = auth.Username
                });
                return personaldata.ClientId > 0;
            }
            else {
                return false;
            }
        }

        async static Task<ModuleLicense> LoadModuleAsync(ClientMachine devicerecord) {
            var currentModule = (ModuleLicense)TrialModule.CreateTrialActivation(devicerecord.Id, devicerecord.Created);
            var attempt = 0;
            // The trial's serial looks up an existing module, which is activated and returned
            // instead of the trial.
            var pendingModule = await FindModuleAsync(currentModule.Serial);
            if (pendingModule != null) {
                await ActivateDeviceAsync(pendingModule, attempt, devicerecord.Id);
                return pendingModule;
            }
            // The trial takes its Id from the activation count before the check with an empty
            // list.
            currentModule.Id = await CountActivationsAsync(currentModule);
            await CanActivateModuleAsync(currentModule, attempt, devicerecord.Id, new List<ModuleLicense>());
            return currentModule;
        }

        async static Task SyncModuleListAsync(List<ModuleLicense> modules) {
            foreach (var module in modules) {
                // Trial articles are skipped even when activated.
                if (module.IsTrialArticle()) {
                    continue;
                }
                if (module.IsActivated()) {
                    await DeactivateAsync(module.CreateActivation());
                }
            }
        }
    }
}
