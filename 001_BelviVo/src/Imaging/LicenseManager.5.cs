/*
 * Runs licence round-trips against ActivationService for the active session: requesting activation
 * codes, re-saving modules per device, and uploading a given module list. Each method calls
 * verifyingHandler with true before its first await and with false as its last step, so an
 * exception from an await skips the false call. After the service work, each method refreshes
 * ModuleLicenseChecker from the active session, notifies moduleListHandler, then writes the
 * licence report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;

namespace Imaging
{
    public partial class LicenseManager
    {
        async Task<string> RequestActivationCodesAsync(List<Tuple<string, string>> serialsarticles)
        {
            verifyingHandler?.Invoke(true);

            string activationCodes = "";

            foreach (var p in serialsarticles)
            {
                // Pairs are requested one at a time in list order. An empty list returns the empty
                // string but still refreshes and reports.
                string responseText = await ActivationService.GenerateActivationKeyAsync(p.Item1, p.Item2, GetActiveSession());
                HelperX.AddLine(ref activationCodes, responseText.ToString());
            }

            ModuleLicenseChecker.RefreshModuleList(GetActiveSession());

            moduleListHandler?.Invoke();

            WriteLicenseReport();

            verifyingHandler?.Invoke(false);

            return activationCodes;
        }

        async Task SendModulesAsync()
        {
            verifyingHandler?.Invoke(true);

            var moduleList = await ActivationService.GetModulesAsync(GetActiveSession().ClientId);

            foreach (var deviceId in ActivationService.CollectDeviceIds(moduleList))
            {
                var request = new ClientActivation { ClientId = GetActiveSession().ClientId };
                request.DeviceId = deviceId;
                request.Modules = moduleList;
                ModuleLicenseChecker.RefreshModuleList(request);

                // The activated filter runs after this device's refresh, and the same list is
                // saved once per device id.
                await ActivationService.SaveModulesAsync(moduleList.Where(DelegateCache.Instance2.IsActivated).ToList());
            }

            var session = GetActiveSession();
            // Reloads the modules into the session so that the final refresh sees the saved state.
            session.Modules = await ActivationService.GetModulesAsync(session.ClientId);

            ModuleLicenseChecker.RefreshModuleList(GetActiveSession());

            moduleListHandler?.Invoke();

            WriteLicenseReport();

            verifyingHandler?.Invoke(false);
        }

        async Task UploadModulesAsync(List<ModuleLicense> modules)
        {
            verifyingHandler?.Invoke(true);

            await ActivationService.SaveModulesAsync(modules);

            ModuleLicenseChecker.RefreshModuleList(GetActiveSession());

            moduleListHandler?.Invoke();

            WriteLicenseReport();

            verifyingHandler?.Invoke(false);
        }
    }
}
