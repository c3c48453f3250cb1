/*
 * Two async void handlers on the nested class fa of panel l4T, built around the shared module list
 * pgO. CheckAccount runs the HelperQv7.KLD precheck, then calls zL8 on a background thread and
 * fills pgO with the filtered modules. It then lists them in Nla and calls Tlo. SendModules
 * projects pgO into string pairs, submits them with QvxApp.AccountManager.B1P and shows the result
 * in bgz, so it relies on an earlier CheckAccount. Both handlers catch every exception, log it
 * with Helper.dwk and report an error.
 */
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace mp
{
    public partial class l4T : Eto.Forms.Panel
    {
        private sealed partial class fa
        {
            internal async void SendModules()
            {
                try
                {
                    RgK.ReportProgress("", eReportStatus.Start, 0);
                    // pgO is only assigned by CheckAccount.
                    List<Tuple<string, string>> modules = pgO.Select(et.bui.bus).ToList();
                    string result = await QvxApp.AccountManager.B1P(modules);
                    ClF.V0D();
                    RgK.ReportProgress("", eReportStatus.Done, 0);
                    bgz.Text = result;
                }
                catch (Exception exception)
                {
                    Helper.dwk(exception, false, null);
                    RgK.ReportProgress(B6X.rmQz(246136), eReportStatus.Error, 0);
                }
            }

            internal async void CheckAccount()
            {
                try
                {
                    string message;
                    Wlm.ReportProgress("", eReportStatus.Start, 0);
                    // A failed precheck reports its message as an error and returns before any
                    // control is disabled or cleared.
                    if (!HelperQv7.KLD(out message))
                    {
                        Wlm.ReportProgress(message, eReportStatus.Error, 0);
                        return;
                    }

                    // Both buttons stay disabled while the background check runs; the catch below
                    // enables them again after an exception.
                    Wlm.Enabled = false;
                    RgK.Enabled = false;
                    Nla.Text = "";
                    bgz.Text = "";
                    message = "";

                    // The lambda captures message and writes pgO, so values set on the worker
                    // thread are read after the await.
                    await Task.Run(() =>
                    {
                        var status = HelperQv7.zL8(out message);
                        if (status == null)
                        {
                            // A null status adds fixed text to the message and leaves pgO as it
                            // was.
                            message = message + B6X.rmQz(237496);
                            return;
                        }

                        if (!status.Verified)
                        {
                            return;
                        }

                        pgO = status.Modules.Where(et.bui.but).ToList();
                        pgO.ForEach(et.bui.buu);
                    });

                    Wlm.Enabled = true;
                    // RgK is not re-enabled in this method's normal path; only the catch below
                    // sets it.
                    if (pgO != null && pgO.Count > 0)
                    {
                        Nla.Text = AppResources.AccountImportHint1 + Environment.NewLine
                            + string.Join(Environment.NewLine, pgO.Select(et.bui.buv));
                    }
                    else
                    {
                        // With no modules, Nla shows the message from zL8, or fixed text when that
                        // message is empty.
                        Nla.Text = string.IsNullOrEmpty(message) ? B6X.rmQz(254324) : message;
                    }

                    Tlo();
                    Wlm.ReportProgress(message, eReportStatus.Done, 0);
                }
                catch (Exception exception)
                {
                    Helper.dwk(exception, false, null);
                    Wlm.Enabled = true;
                    // After an error, RgK is usable only when pgO still holds modules to send.
                    RgK.Enabled = pgO != null && pgO.Count > 0;
                    Wlm.ReportProgress(B6X.rmQz(246136), eReportStatus.Error, 0);
                }
            }
        }
    }
}
