using System;
using Eto.Forms;
using LanraVia;
using BelviVo;
using Application = Eto.Forms.Application;

namespace cq
{
    public partial class EN1 : Panel
    {
        private sealed partial class ew
        {
            /// <summary>
            /// async void, so any exception escaping the catch block is not observed by the caller;
            /// all failure handling must stay inside this method.
            /// </summary>
            internal async void OnSharedButtonClick(object sender, EventArgs e)
            {
                try
                {
                    EN1.EtI.ReportProgress("", eReportStatus.Started, 0);
                    await QvxApp.AccountManager.Qh4();
                    // Wt2 runs only after the awaited account call completes without throwing, so
                    // a failed call never refreshes the view.
                    gWw.Wt2();
                }
                catch (Exception exception)
                {
                    Helper.Q5D(exception, false, null);
                    EN1.EtI.ReportProgress(QCu.rDrO(220972), eReportStatus.Failed, 0);
                    // GWo(false) runs only on failure; a successful run leaves the busy state to
                    // be cleared elsewhere.
                    GWo(false);
                }
            }

            internal async void OnFirstButtonClick(object sender, EventArgs e)
            {
                try
                {
                    KWO.ReportProgress("", eReportStatus.Started, 0);
                    await QvxApp.AccountManager.oh1();
                    gWw.Wt2();
                    KWO.ReportProgress(QCu.rDrO(13732), eReportStatus.Finished, 0);
                }
                catch (Exception exception)
                {
                    Helper.y5X(exception.Message, MessageBoxType.Warning);
                    KWO.ReportProgress(QCu.rDrO(220972), eReportStatus.Failed, 0);
                    GWo(false);
                }
            }

            internal async void OnSecondButtonClick(object sender, EventArgs e)
            {
                try
                {
                    EW2.ReportProgress("", eReportStatus.Started, 0);
                    await QvxApp.AccountManager.Ah3();
                    gWw.Wt2();
                    EW2.ReportProgress(QCu.rDrO(13732), eReportStatus.Finished, 0);
                }
                catch (Exception exception)
                {
                    // A bug report is sent only when the user setting allows it, and before the
                    // error is shown.
                    if (QvxApp.Settings.General.SendBugReports)
                    {
                        GN7.WtW(HelperX.CreateExeptionMessage(exception, true, null), QCu.rDrO(229274), true);
                    }
                    Helper.Q5D(exception, false, null);
                    EW2.ReportProgress(QCu.rDrO(220972), eReportStatus.Failed, 0);
                    GWo(false);
                }
            }

            /// <summary>
            /// Builds a state object carrying the flag and this instance, then runs its aWT through
            /// Application.Instance.Invoke, so the work happens on the UI thread even when called
            /// from a background thread.
            /// </summary>
            internal void SetBusyOnUiThread(bool busy)
            {
                var state = new ex();
                state.Owner = this;
                state.Busy = busy;
                Application.Instance.Invoke(new Action(state.aWT));
            }

            internal void SetBusy(bool busy)
            {
                GWo(busy);
            }
        }

        private sealed partial class ex
        {
            public bool Busy;
            public ew Owner;
        }
    }
}
