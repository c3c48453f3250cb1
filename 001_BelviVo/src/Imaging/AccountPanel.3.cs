/*
 * Drives the account setup buttons: each handler clears its button's progress state, awaits one
 * call on the shared account manager, then calls Owner.AcceptLicence. On any exception the handler
 * shows the error, marks its button failed with a looked-up message and calls BusyChanged(false).
 * SetBusy hands a busy flag to a BusyUpdate whose Refresh runs through
 * Application.Instance.Invoke.
 */
using Eto.Forms;
using OpenTK.Audio.OpenAL;
using LanraVia;
using BelviVo;
using BelviVo.UI;
using QvxMapsforge;
using QvxWin;
using System;
using System.Linq;

namespace Imaging
{
    public partial class AccountPanel : Panel
    {
        private sealed partial class AccountSetupControls
        {
            /// <summary>
            /// Async void handler, so this catch keeps a failed verification from escaping;
            /// AcceptLicence runs only if the await completes without throwing.
            /// </summary>
            internal async void RefreshAsync(object sender, EventArgs e)
            {
                try
                {
                    submitButton.ReportProgress("", LanraVia.eReportStatus.Success, 0);

                    await QvxApp.AccountManager.StartVerificationAsync();
                    Owner.AcceptLicence();
                }
                catch (Exception ex)
                {
                    BelviVo.Helper.ShowException(ex, false, null);
                    submitButton.ReportProgress(StringTable.Lookup(35442), LanraVia.eReportStatus.Fail, 0);
                    BusyChanged(false);
                }
            }

            /// <summary>
            /// Packing owner and flag into a BusyUpdate lets its parameterless Refresh be passed to
            /// Invoke as an Action.
            /// </summary>
            internal void SetBusy(bool busy)
            {
                var update = new BusyUpdate();
                update.Owner = this;
                update.IsBusy = busy;
                Application.Instance.Invoke(new Action(update.Refresh));
            }

            internal void RaiseBusyChanged(bool busy)
            {
                BusyChanged(busy);
            }

            /// <summary>
            /// Follows RefreshAsync but calls ValidateAsync, shows a warning box instead of the
            /// exception dialog, and reports a done message on success.
            /// </summary>
            internal async void RefreshButton_Click(object sender, EventArgs e)
            {
                try
                {
                    RefreshButton.ReportProgress("", LanraVia.eReportStatus.Success, 0);

                    await QvxApp.AccountManager.ValidateAsync();
                    Owner.AcceptLicence();

                    RefreshButton.ReportProgress(StringTable.Lookup(12280), LanraVia.eReportStatus.Done, 0);
                }
                catch (Exception ex)
                {
                    BelviVo.Helper.ShowMessage(ex.Message, MessageBoxType.Warning);
                    RefreshButton.ReportProgress(StringTable.Lookup(35442), LanraVia.eReportStatus.Fail, 0);
                    BusyChanged(false);
                }
            }

            internal async void SaveButton_Click(object sender, EventArgs e)
            {
                try
                {
                    SaveButton.ReportProgress("", LanraVia.eReportStatus.Success, 0);

                    await QvxApp.AccountManager.RefreshAsync();
                    Owner.AcceptLicence();

                    SaveButton.ReportProgress(StringTable.Lookup(12280), LanraVia.eReportStatus.Done, 0);
                }
                catch (Exception ex)
                {
                    // The bug report goes out only when the user's setting allows it, and before
                    // the exception dialog appears.
                    if (QvxApp.Settings.General.SendBugReports)
                    {
                        UserMessages.SendBugReport(LanraVia.HelperX.CreateExeptionMessage(ex, true, null), StringTable.Lookup(231388), true);
                    }
                    BelviVo.Helper.ShowException(ex, false, null);
                    SaveButton.ReportProgress(StringTable.Lookup(35442), LanraVia.eReportStatus.Fail, 0);
                    BusyChanged(false);
                }
            }
        }

        private sealed partial class BusyUpdate
        {
            /// <summary>
            /// SetBusy fills both fields before Refresh is invoked.
            /// </summary>
            public bool IsBusy;
            public AccountSetupControls Owner;
        }
    }
}
