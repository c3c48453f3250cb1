/*
 * Runs an account check that gathers importable modules and keeps the import controls in step with
 * the account's verified state. CheckAccount_Click checks a precondition with HelperQv7.Sbt,
 * fetches the account on a worker thread, stores the filtered modules in the shared RkS list and
 * lists them in wkG. UpdateImportState reads RkS later, so Import stays off until a check has
 * stored modules.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using BelviVo;
using BelviVo.UI;

namespace SOLNOZO
{
    public partial class pXk : Panel
    {
        private sealed partial class cz
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void UpdateImportState()
            {
                // A null RkS makes the comparison false, so Import stays off before any check has
                // run.
                SkV.Enabled = RkS?.Count > 0 && QvxApp.AccountManager.qU2().Verified;
                Gko.Text = QvxApp.AccountManager.qU2().Verified ? "" : LanraVia.Localization.AppResources.AccountVerifyHint1;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void OnBusyChanged(bool busy)
            {
                // When busy is true nothing happens here.
                if (!busy)
                {
                    wkw();
                }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal async void CheckAccount_Click(object sender, EventArgs e)
            {
                try
                {
                    string message;
                    ukF.ReportProgress("", eReportStatus.Running, 0);
                    // Failure returns before any control is disabled, so nothing needs restoring.
                    if (!HelperQv7.Sbt(out message))
                    {
                        ukF.ReportProgress(message, eReportStatus.Error, 0);
                        return;
                    }
                    // Both buttons stay disabled while the background check runs, which blocks a
                    // second overlapping check; wkw, or the catch below, enables them again.
                    ukF.Enabled = false;
                    SkV.Enabled = false;
                    wkG.Text = "";
                    Gko.Text = "";
                    message = "";
                    // message is assigned inside the worker lambda and read only after the await.
                    await Task.Run(() =>
                    {
                        jy account = HelperQv7.VbL(out message);
                        if (account == null)
                        {
                            // With no account, RkS keeps whatever an earlier check stored.
                            message = message + p31.wPlS(227622);
                            return;
                        }
                        if (!account.Verified)
                        {
                            // An unverified account also leaves RkS unchanged.
                            return;
                        }
                        RkS = account.Modules.Where(ModuleFilter).ToList();
                        RkS.ForEach(ModuleSetup);
                    });
                    ukF.Enabled = true;
                    // With two modules, the text is the hint followed by two caption lines; with
                    // none, the collected message shows, or fixed text if it is empty.
                    wkG.Text = RkS?.Count > 0
                        ? LanraVia.Localization.AppResources.AccountImportHint1 + Environment.NewLine + string.Join(Environment.NewLine, RkS.Select(ModuleCaption))
                        : (string.IsNullOrEmpty(message) ? p31.wPlS(244274) : message);
                    wkw();
                    ukF.ReportProgress(message, eReportStatus.Done, 0);
                }
                catch (Exception ex)
                {
                    Helper.Obz(ex, false, null);
                    ukF.Enabled = true;
                    // Unlike UpdateImportState, this ignores the verified flag and uses only the
                    // module count.
                    SkV.Enabled = RkS?.Count > 0;
                    ukF.ReportProgress(p31.wPlS(236168), eReportStatus.Error, 0);
                }
            }
        }
    }
}
