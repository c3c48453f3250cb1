/*
 * Two nested helpers of cmJ keep its account controls in step with the account manager. ea.zonp
 * refreshes visibility, enabled state and texts, and disables controls while eonG is set. Each eb
 * handler asks for confirmation, marks Ronu busy, awaits an account-manager deactivation, calls
 * Bonw.tY7 and returns Ronu to idle. Ronu and Bonw must be set before either handler runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;

namespace CALRIRO
{
    public partial class cmJ : Panel
    {
        private sealed partial class ea
        {
            internal void zonp()
            {
                // The count hides DYV when it is zero or below; for example, 3 shows the
                // ActivateCountWaiting text and 0 clears it.
                int b = QvxApp.AccountManager.elz();
                cmJ.DYV.Visible = b > 0;
                cmJ.DYV.Enabled = !this.eonG;
                // While eonG is set, the progress text is not refreshed, so DYV keeps its last
                // message.
                if (!this.eonG)
                {
                    string text;
                    if (b != 0)
                    {
                        text = string.Format(AppResources.ActivateCountWaiting, b);
                    }
                    else
                    {
                        text = "";
                    }
                    cmJ.DYV.ReportProgress(text, eReportStatus.Idle, 0);
                }
                // The non-short-circuit & calls Glp() even when eonG is true.
                this.Yon9.gonW.Enabled = !this.eonG &
                                         QvxApp.AccountManager.Glp().IsOk;
                this.Yon9.nonZ.Visible = QvxApp.ActualVersion is pF0;
                this.Yon9.nonZ.Enabled = !this.eonG;
                this.Yon9.vonb.Text = QvxApp.AccountManager.Plv();
            }
        }

        private sealed partial class eb
        {
            public BelviVo.UI.ButtonWithProgress Ronu;
            public cmJ Bonw;

            internal async void JonF(object a, EventArgs b)
            {
                if (BelviVo.Helper.MhV(LanraVia.Localization.AppResources.LicDeactivateAllThisDevice, null,
                        MessageBoxDefaultButton.Cancel))
                    try
                    {
                        this.Ronu.ReportProgress("", LanraVia.eReportStatus.Busy, 0);
                        // A result from zlT() that is not a bF2 throws here and is handled by the
                        // catch below; only modules passing bpy are deactivated.
                        List<Xs> modules = ((bF2)QvxApp.AccountManager.zlT()).Modules
                            .Where<Xs>(cmJ.dt.bpo.bpy)
                            .ToList();
                        await QvxApp.AccountManager.IlP(modules);
                        this.Bonw.tY7();
                        this.Ronu.ReportProgress("", LanraVia.eReportStatus.Idle, 0);
                    }
                    catch (Exception exc)
                    {
                        // The error state stays on Ronu until a later progress report replaces it.
                        BelviVo.Helper.Mhm(exc, false, null);
                        this.Ronu.ReportProgress(swa.Ko63(242062), LanraVia.eReportStatus.Error, 0);
                    }
            }

            internal async void eon1(object a, EventArgs b)
            {
                if (BelviVo.Helper.MhV(LanraVia.Localization.AppResources.LicDeactivateAllDevices, null,
                        MessageBoxDefaultButton.Cancel))
                    try
                    {
                        this.Ronu.ReportProgress("", LanraVia.eReportStatus.Busy, 0);
                        // Unlike JonF, no module list is built; tlR is awaited with no arguments.
                        await QvxApp.AccountManager.tlR();
                        this.Bonw.tY7();
                        this.Ronu.ReportProgress("", LanraVia.eReportStatus.Idle, 0);
                    }
                    catch (Exception exc)
                    {
                        BelviVo.Helper.Mhm(exc, false, null);
                        this.Ronu.ReportProgress(swa.Ko63(242062), LanraVia.eReportStatus.Error, 0);
                    }
            }
        }
    }
}
