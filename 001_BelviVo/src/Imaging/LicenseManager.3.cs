/*
 * Both methods bracket a remote licensing call between verifyingHandler(true) and
 * verifyingHandler(false). Afterwards they refresh the active session's module list, notify
 * moduleListHandler and write the license report, in that order. ActivateModuleAsync either
 * activates or saves one module, while LoadModulesAsync registers this device and appends one
 * loaded module.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Imaging
{
    public partial class LicenseManager
    {
        private async Task ActivateModuleAsync(bool activate, ModuleLicense module)
        {
            this.verifyingHandler?.Invoke(true);
            if (activate)
            {
                // Activation is checked against the session's client, device and current module
                // list.
                await ActivationService.CanActivateModuleAsync(module, this.GetActiveSession().ClientId, this.GetActiveSession().DeviceId, this.GetActiveSession().Modules);
            }
            else
            {
                await ActivationService.SaveModulesAsync(new List<ModuleLicense> { module });
            }
            ModuleLicenseChecker.RefreshModuleList(this.GetActiveSession());
            this.moduleListHandler?.Invoke();
            this.WriteLicenseReport();
            this.verifyingHandler?.Invoke(false);
        }

        private async Task LoadModulesAsync()
        {
            this.verifyingHandler?.Invoke(true);
            ClientMachine machine = await ActivationService.RegisterDeviceAsync(UserLocale.Current, this.GetActiveSession().Mashinename);
            // The session takes the registered machine's id before its module is loaded.
            this.GetActiveSession().DeviceId = machine.Id;
            ModuleLicense module = await ActivationService.LoadModuleAsync(machine);
            // A session may have no list yet; creating one keeps Add from throwing.
            if (this.GetActiveSession().Modules == null)
            {
                this.GetActiveSession().Modules = new List<ModuleLicense>();
            }
            this.GetActiveSession().Modules.Add(module);
            ModuleLicenseChecker.RefreshModuleList(this.GetActiveSession());
            this.moduleListHandler?.Invoke();
            this.WriteLicenseReport();
            this.verifyingHandler?.Invoke(false);
        }
    }
}
