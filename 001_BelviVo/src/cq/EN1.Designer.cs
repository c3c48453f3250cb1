using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using LanraVia.Localization;
using BelviVo;

namespace cq
{
    public partial class EN1 : Eto.Forms.Panel
    {
        private sealed partial class ey
        {
            private async void DeactivateThisDeviceClicked(object sender, EventArgs e)
            {
                if (Helper.uYA(AppResources.LicDeactivateAllThisDevice, null,
                    MessageBoxDefaultButton.Cancel))
                {
                    try
                    {
                        this.wWH.ReportProgress("", LanraVia.eReportStatus.Running, 0);
                        List<fn> modules = QvxApp.AccountManager.ActiveAccount.Modules
                            .Where(ModuleFilter).ToList();
                        await QvxApp.AccountManager.khu(modules);
                        this.eWS.Wt2();
                        this.wWH.ReportProgress("", LanraVia.eReportStatus.Done, 0);
                    }
                    catch (Exception ex)
                    {
                        Helper.Q5D(ex);
                        this.wWH.ReportProgress(AppResources.Error, LanraVia.eReportStatus.Failed, 0);
                    }
                }
            }
            private async void DeactivateAllDevicesClicked(object sender, EventArgs e)
            {
                if (Helper.uYA(AppResources.LicDeactivateAllDevices, null,
                    MessageBoxDefaultButton.Cancel))
                {
                    try
                    {
                        this.wWH.ReportProgress("", LanraVia.eReportStatus.Running, 0);
                        await QvxApp.AccountManager.nh6();
                        this.eWS.Wt2();
                        this.wWH.ReportProgress("", LanraVia.eReportStatus.Done, 0);
                    }
                    catch (Exception ex)
                    {
                        Helper.Q5D(ex);
                        this.wWH.ReportProgress(AppResources.Error, LanraVia.eReportStatus.Failed, 0);
                    }
                }
            }
        }
        private sealed partial class ez
        {
            public BelviVo.UI.LabelTextbox
            sourceTextbox;
            public Label previewLabel;
            public BelviVo.UI.ButtonWithProgress
            confirmButton;
            public BelviVo.UI.LabelTextbox
            codeTextbox;
            public Label hintLabel;
            public Action refresh;
            public EN1 owner;
            public Action updateAction;

            internal void RefreshOnUiThread()
            {
                try
                {
                    var h = Eto.Forms.Application.Instance;
                    Action action3 = updateAction;
                    if (action3 == null)
                    {
                        action3 = UpdateControls;
                        updateAction = action3;
                    }

                    h.Invoke(action3);
                }
                catch (Exception)
                {
                }
            }

            internal void UpdateControls()
            {
                string text2 = bqf.CDH(sourceTextbox.Text);
                previewLabel.Text = text2;
                confirmButton.Enabled = (QvxApp.AccountManager.ActiveAccount.Verified && !string.IsNullOrEmpty(text2) && Id.bj(codeTextbox.Text));
                hintLabel.Text = QvxApp.AccountManager.ActiveAccount.Verified
                    ? ""
                    : AppResources.AccountVerifyHint1;
            }

            internal void OnFirstTextChanged(Eto.Forms.TextControl s)
            {
                refresh();
            }

            internal void OnSecondTextChanged(Eto.Forms.TextControl s)
            {
                refresh();
            }

            internal void OnBusyChanged(bool busy)
            {
                if (busy == false)
                {
                    refresh();
                }
            }
        }
    }
}
