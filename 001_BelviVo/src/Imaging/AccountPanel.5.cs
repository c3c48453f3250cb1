/*
 * Handles account licence actions: two handlers deactivate licences through the account manager,
 * and a loader keeps the verification controls in step with the active session. Each deactivation
 * handler first asks for confirmation, with Cancel as the default. It then marks the shared
 * DeactivateButton in progress and awaits the manager call. On success Owner accepts the licence
 * and the button shows Ok; on failure the error is shown and the button shows NotOk. In the
 * loader, text changes and the end of a busy phase go through RefreshAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;

namespace Imaging
{
    public partial class AccountPanel : Panel
    {
        private sealed partial class ActionControls
        {
            /// <summary>
            /// Async void, so callers cannot await it; everything after the confirmation sits
            /// inside the try, so failures are shown instead of escaping onto the UI context.
            /// </summary>
            internal async void OnDeactivateThisDevice()
            {
                if(!Helper.AskYesNo(AppResources.LicDeactivateAllThisDevice, null, MessageBoxDefaultButton.Cancel))
                    return;
                try
                {
                    DeactivateButton.ReportProgress("", eReportStatus.InProgress, 0);
                    // Only modules the module delegates report as activated are passed on, and
                    // ToList builds the list before the await.
                    List<ModuleLicense> modules = QvxApp.AccountManager.GetActiveSession().Modules.Where(DelegateCache.ModuleDelegates.IsModuleActivated).ToList();
                    await QvxApp.AccountManager.RegisterModulesAsync(modules);
                    Owner.AcceptLicence();
                    DeactivateButton.ReportProgress("", eReportStatus.Ok, 0);
                }
                catch(Exception ex)
                {
                    Helper.ShowException(ex, false, null);
                    DeactivateButton.ReportProgress(StringTable.Lookup(35442), eReportStatus.NotOk, 0);
                }
            }

            internal async void OnDeactivateAllDevices()
            {
                if(!Helper.AskYesNo(AppResources.LicDeactivateAllDevices, null, MessageBoxDefaultButton.Cancel))
                    return;
                try
                {
                    DeactivateButton.ReportProgress("", eReportStatus.InProgress, 0);
                    // Unlike the single-device handler, no module list is built here; the manager
                    // call takes no arguments.
                    await QvxApp.AccountManager.SyncModulesAsync();
                    Owner.AcceptLicence();
                    DeactivateButton.ReportProgress("", eReportStatus.Ok, 0);
                }
                catch(Exception ex)
                {
                    Helper.ShowException(ex, false, null);
                    DeactivateButton.ReportProgress(StringTable.Lookup(35442), eReportStatus.NotOk, 0);
                }
            }
        }

        private sealed partial class AccountLoader
        {
            public LabelTextbox EmailTextbox;
            public Label EmailStatusLabel;
            public ButtonWithProgress ActionButton;
            public LabelTextbox ConfirmCodeTextbox;
            public Label VerifyHintLabel;
            public Action RefreshAction;
            public AccountPanel Owner;
            public Action ShowAction;

            internal void InvokeOnUiThread()
            {
                try
                {
                    // The ?? assignment stores RefreshVerifyState in ShowAction on first use, so
                    // later calls reuse that delegate; any exception from Invoke or the action is
                    // swallowed.
                    Application.Instance.Invoke(ShowAction ?? (ShowAction = RefreshVerifyState));
                }
                catch { }
            }

            internal void RefreshVerifyState()
            {
                string text = ModuleLicenseChecker.GetModuleName(EmailTextbox.Text);
                EmailStatusLabel.Text = text;
                // The button is enabled only when the session is verified, a module name was found
                // and the code passes KeyValidator; an unverified session keeps it disabled
                // whatever is typed.
                ActionButton.Enabled = QvxApp.AccountManager.GetActiveSession().Verified && !string.IsNullOrEmpty(text) && KeyValidator.IsValidKey(ConfirmCodeTextbox.Text);
                VerifyHintLabel.Text = QvxApp.AccountManager.GetActiveSession().Verified ? "" : AppResources.AccountVerifyHint1;
            }

            /// <summary>Asks an activation code for the serial and article number typed in.</summary>
            internal void OnRefreshRequested(object sender, EventArgs e)
            {
                // These controls are copied first so that Owner holds this loader's instances when
                // RequestActivation runs.
                Owner.EmailTextbox = EmailTextbox;
                Owner.ConfirmCodeTextbox = ConfirmCodeTextbox;
                Owner.ActionButton = ActionButton;
                Owner.VerifyHintLabel = VerifyHintLabel;
                Owner.RequestActivation();
            }

            internal void OnEmailTextChanged(TextControl sender)
            {
                // RefreshAction must be assigned before text events fire, or this call throws a
                // NullReferenceException.
                RefreshAction();
            }

            internal void OnCodeTextChanged(TextControl sender)
            {
                RefreshAction();
            }

            internal void SetBusy(bool busy)
            {
                // Entering the busy state changes nothing here; leaving it recomputes the controls
                // through RefreshAction.
                if(!busy)
                    RefreshAction();
            }
        }
    }
}
