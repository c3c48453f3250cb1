using System;
using BelviVo;
using BelviVo.UI;
using Eto.Forms;
using LanraVia;
using p31 = P31.abc;

namespace SOLNOZO
{
    public partial class BugReportsPanel : Panel
    {
        public BugReportsPanel()
        {
            this.Padding = 10;

            // The controls are declared as null first so the lambdas below can capture them before
            // they are assigned; the handlers run only after construction.
            ButtonWithProgress startSendButton = null;
            ButtonWithProgress startShowButton = null;
            Label lblAvailable = null;
            Action<bool> SendBugReportCompleted = null;

            startSendButton = OrderPanel.CreateSendButton("", delegate
            {
                v79();
                startSendButton.Enabled = QvxApp.AccountManager.SUe().IsOk;
            }, errorProvider, true);

            startShowButton = OrderPanel.CreateShowButton("", async delegate
            {
                try
                {
                    startShowButton.ReportProgress("", eReportStatus.Start, 0);
                    await QvxApp.AccountManager.DUN();
                    await QvxApp.AccountManager.qUY();
                    v79();
                    startShowButton.ReportProgress(p31._(30988), eReportStatus.Finished, 0);
                }
                catch (Exception e)
                {
                    // The exception is sent on only if the user has enabled bug reports; it is
                    // logged either way.
                    if (QvxApp.Settings.General.SendBugReports)
                    {
                        JXz.Lql(HelperX.CreateExeptionMessage(e, true, null), p31._(244228), true);
                    }
                    Helper.Obz(e, false, null);
                    startShowButton.ReportProgress(p31._(236168), eReportStatus.Error, 0);
                    // Passing false re-enables the show button after a failure.
                    SendBugReportCompleted(false);
                }
            }, errorProvider);

            lblAvailable = new Label { Text = "Avaliable space in user directory" };

            // Assigned after the show button's handler captures it, which only works because that
            // handler runs on click, once construction is done.
            SendBugReportCompleted = delegate (bool busy)
            {
                // The async handler can resume off the UI thread, so control updates are
                // marshalled through Application.Instance.Invoke.
                Application.Instance.Invoke(delegate
                {
                    QvxApp.AccountManager.V73();
                    startShowButton.Visible = QvxApp.ActualVersion is sDq;
                    startShowButton.Enabled = !busy;
                    lblAvailable.Text = QvxApp.AccountManager.y7I();
                });
            };

            this.Content = new TableLayout
            {
                Rows =
                {
                    new TableRow(new TableCell(lblAvailable)),
                    new TableRow(TableLayout.Horizontal(5, false, startSendButton, startShowButton))
                }
            };
        }
    }
}
