/*
 * Runs license activation and deactivation for a panel. A context menu offers two deactivation
 * choices, and Deactivate passes a device and an all-devices flag to the account manager,
 * refreshes through Wc2.v79 and reports busy, success or failed on PcA. AccountActivation holds
 * the activation form's controls, works out when its button may be used and sends the entered pair
 * of texts for activation. cz holds the device and account controls.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;

namespace SOLNOZO
{
    public partial class pXk : Panel
    {
        private sealed partial class cx
        {
            /// <summary>
            /// Builds a two-entry menu wired to Fcu and Ccc and shows it against PcA; each call
            /// creates a new menu.
            /// </summary>
            public async void nav2(object sender, EventArgs y)
            {
                var miThis = new ButtonMenuItem()
                {
                    Text = AppResources.LicDeactivateMenuThis
                };
                miThis.Click += Fcu;
                var miAll = new ButtonMenuItem()
                {
                    Text = AppResources.LicDeactivateMenuAll
                };
                miAll.Click += Ccc;
                var items = new MenuItem[2] { miThis, miAll };
                new ContextMenu(items).Show(PcA);
            }

            /// <summary>
            /// Because this is async void, the catch keeps exceptions inside the method; failures
            /// are passed to Helper.Obz and shown as a failed status.
            /// </summary>
            public async void Deactivate(Dg device, bool all)
            {
                try
                {
                    PcA.ReportProgress("", eReportStatus.busy, 0);
                    await QvxApp.AccountManager.SU4(device, all);
                    // The refresh runs only after SU4 finishes without an exception.
                    Wc2.v79();
                    PcA.ReportProgress("", eReportStatus.success, 0);
                }
                catch (Exception ex)
                {
                    Helper.Obz(ex, false, null);
                    PcA.ReportProgress(AppResources.AccountActivationFailError, eReportStatus.failed, 0);
                }
            }
        }

        private sealed class AccountActivation
        {
            public LabelTextbox LicKeyTextBox;
            public Label LicInfoLabel;
            public ButtonWithProgress licbt;
            public LabelTextbox LicBox;
            public Label statusLabel;
            public Action updateAction;
            public pXk owner;

            public void _updateAccountManager()
            {
                // Any exception is swallowed, so the label, button and status keep their previous
                // values.
                try
                {
                    string info = L2.BPg(this.LicKeyTextBox.Text);
                    this.LicInfoLabel.Text = info;
                    // Enabled only if all three hold: the account is verified, BPg returned
                    // non-empty text and zw accepts the LicBox text; for example, an empty BPg
                    // result disables the button.
                    this.licbt.Enabled = QvxApp.AccountManager.qU2().Verified && !string.IsNullOrEmpty(info) && Bv.zw(this.LicBox.Text);
                    this.statusLabel.Text = QvxApp.AccountManager.qU2().Verified ? "" : AppResources.AccountVerifyHint1;
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// The sender is ignored; like setDeactivationBt, this simply re-runs updateAction.
            /// </summary>
            public void setLicBT(TextControl s)
            {
                this.updateAction();
            }

            public void setDeactivationBt(TextControl s)
            {
                this.updateAction();
            }

            public void ToggleDeActivation(bool busy)
            {
                // Re-evaluates the controls only when the busy state ends.
                if (!busy)
                    this.updateAction();
            }

            public async void ActCode_Button(object a, EventArgs b)
            {
                try
                {
                    this.licbt.ReportProgress("", eReportStatus.busy, 0);
                    // Sends one pair: the LicBox text first, then the LicKeyTextBox text.
                    List<Tuple<string, string>> accountDetails = new List<Tuple<string, string>>()
                    {
                        new Tuple<string, string>(this.LicBox.Text, this.LicKeyTextBox.Text)
                    };
                    string str = await QvxApp.AccountManager.UUy(accountDetails);
                    // The owner refreshes before success is reported, and the returned string then
                    // replaces the status text.
                    this.owner.v79();
                    this.licbt.ReportProgress("", eReportStatus.success, 0);
                    this.statusLabel.Text = str;
                }
                catch (Exception ex)
                {
                    Helper.Obz(ex, false, null);
                    this.licbt.ReportProgress(AppResources.AccountActivationFailError, eReportStatus.failed, 0);
                }
            }
        }

        private sealed partial class cz
        {
            public ButtonWithProgress deviceButton;
            public List<Dg> devices;
            public Label deviceLabel;
            public Action updateAction;
            public ButtonWithProgress accountButton;
            public Label accountLabel;
            public pXk owner;

            internal void RefreshOnUi()
            {
                bUKV(Application.Instance, new Action(kk3));
            }
        }
    }
}
