/*
 * Applies an offline activation code to the active session, or syncs the device with the
 * activation service, then notifies listeners and writes a license report. Both methods call
 * verifyingHandler with true before their work and with false after it, and both call
 * moduleListHandler before WriteLicenseReport. The code path decodes the activation document,
 * replaces the session's module list with the decoded modules, and marks the session verified with
 * the current time. The sync path leaves the session update to ActivationService.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Imaging {

    public partial class LicenseManager {
        public async Task<string> ActivateWithCodeAsync(string activationcode64) {
            var result = (ActivationCodec.ActivationDocument)ActivationCodec.rdc(activationcode64);
            var accountManager = (LicenseManager)BelviVo.QvxApp.AccountManager;
            // The decoded ID must match the current authentication code; on a mismatch the method
            // returns before any handler fires or any session state changes.
            if (result.ID != accountManager.GetAuthentication().Code) {
                return "Account mismatch";
            }

            verifyingHandler?.Invoke(true);
            var ergebnis = "";
            ((ClientActivation)accountManager.GetActiveSession()).DeviceId = result.DeviceId;
            ((ClientActivation)accountManager.GetActiveSession()).ClientId = result.ClientId;
            ((ClientActivation)accountManager.GetActiveSession()).Modules = new List<ModuleLicense>();
            // The session's modules were reset to an empty list just above, so after this loop the
            // session holds only the decoded modules, each with one activation.
            foreach (var serialarticle in result.Modules) {
                ModuleLicense gym = new ModuleLicense();
                gym.QvArticleNo = serialarticle.ArticleNr;
                gym.Serial = serialarticle.SerialNr;
                gym.UsageDays = serialarticle.UsageDays;
                gym.OrderStatus = "Imported";
                gym.Created = DateTime.Today;
                gym.MaxUsage = 1;

                ModuleActivation action = new ModuleActivation();
                action.Created = gym.Created;
                action.ModuleId = gym.Id;
                action.ClientId = ((ClientActivation)accountManager.GetActiveSession()).ClientId;
                action.DeviceId = ((ClientActivation)accountManager.GetActiveSession()).DeviceId;
                // Taking the count before the Add makes the Id equal the new activation's index in
                // the list.
                action.Id = gym.Activations.Count;
                action.Status = 0;
                gym.Activations.Add(action);

                accountManager.GetActiveSession().Modules.Add(gym);

                // With no modules in the code, ergebnis stays empty and the method returns an
                // empty string.
                LanraVia.HelperX.AddToString(ref ergebnis, "Imported: ", gym.QvArticleNo);
            }

            ModuleLicenseChecker.RefreshModuleList(GetActiveSession());
            ((ClientActivation)accountManager.GetActiveSession()).Verified = true;
            ((ClientActivation)accountManager.GetActiveSession()).DateLastVerified = DateTime.Now;

            moduleListHandler?.Invoke();
            WriteLicenseReport();
            verifyingHandler?.Invoke(false);

            return ergebnis;
        }

        public async Task VerifyDeviceAsync() {
            verifyingHandler?.Invoke(true);
            await ActivationService.SyncPersonalDataAsync(GetActiveSession(), GetAuthentication());
            moduleListHandler?.Invoke();
            WriteLicenseReport();
            verifyingHandler?.Invoke(false);
        }
    }
}
