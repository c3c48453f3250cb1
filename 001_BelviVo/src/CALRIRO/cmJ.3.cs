/*
 * Builds a panel with three rows: a confirm button, a centred label showing the account manager's
 * Plv() text, and a discard button. Confirm runs tY7 and then re-enables itself from Glp().IsOk.
 * Discard awaits LlS and then GlJ, runs tY7, and reports success. If any of those steps fails, it
 * reports cancellation and calls ShowHide(false). UpdateState refreshes the label and the discard
 * button's state on the UI thread.
 */
using System;
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using QvXUI;
using LanraVia.User;
using BelviVo.Settings;
using LanraVia;
using QvXUI.OS;
using BelviVo;
using BelviVo.UI;


namespace CALRIRO
{
    public partial class cmJ: Panel
    {
        public cmJ(Action<bool> ShowHide)
        {
            ButtonWithProgress B = new ButtonWithProgress();

            ButtonWithProgress Discard = new ButtonWithProgress();

            Label Related = new Label();

            B.Text = swa.Ko63(196156);
            B.Size = new Size(150, 50);
            B.Click += _OK;

            // tY7 runs first, so the enabled state set afterwards reflects Glp().IsOk as it stands
            // once tY7 has finished.
            void _OK(object s, object v)
            {
                tY7();
                B.Enabled = QvxApp.AccountManager.Glp().IsOk;
            }


            Discard.Text = swa.Ko63(196195);
            Discard.Size = new Size(150, 50);
            Discard.Click += async delegate
            {
                try
                {
                    // Reporting zero progress before the awaits keeps the button in its progress
                    // state while LlS and then GlJ run, in that order.
                    Discard.ReportProgress("", LanraVia.eReportStatus.Progress, 0);
                    await QvxApp.AccountManager.LlS();
                    await QvxApp.AccountManager.GlJ();

                    tY7();

                    Discard.ReportProgress(swa.Ko63(35878), LanraVia.eReportStatus.Ok, 0);
                }
                catch (Exception ex)
                {
                    // Exceptions from the awaits or from tY7 end up here. A bug report is sent
                    // only when the setting allows, but the cancelled status and ShowHide(false)
                    // follow either way.
                    if (QvxApp.Settings.General.SendBugReports)
                    {
                        omw.yYa(HelperX.CreateExeptionMessage(ex, true, null), swa.Ko63(250504), true);
                    }

                    ex.Mhm(false, null);
                    Discard.ReportProgress(swa.Ko63(242062), LanraVia.eReportStatus.Cancelled, 0);

                    ShowHide(false);
                }
            };

            void UpdateState(bool busy)
            {
                // Invoke runs the updates on the UI thread. elz is called before Plv is read for
                // the label.
                Application.Instance.Invoke(delegate
                {
                    QvxApp.AccountManager.elz();

                    // The discard button is shown only when the running version is pF0, and
                    // passing busy as true disables it.
                    Discard.Visible = QvxApp.ActualVersion is pF0;
                    Discard.Enabled = !busy;

                    Related.Text = QvxApp.AccountManager.Plv();
                });
            }

            UpdateState(false);



            Related.Text = QvxApp.AccountManager.Plv();
            Related.TextAlignment = TextAlignment.Center;
            Related.Size = new Size(350, 25);

            TableLayout T = new TableLayout();
            T.Padding = new Padding(0, 5, 5, 5);
            T.Spacing = new Size(5, 5);

            TableRow TA = new TableRow(B);
            T.Rows.Add(TA);

            TableRow TB = new TableRow(Related);

            T.Rows.Add(TB);

            TableRow TC = new TableRow(Discard);
            T.Rows.Add(TC);

            Content = T;
        }

        /// <summary>
        /// Returns true only for modules that are activated and whose FCi() is false. Any other
        /// status returns false.
        /// </summary>
        Func<Xs, bool> GetActivated = delegate (Xs m)
        {
            if (m.ActivationStatus != QvxUserShared.User.ModuleActivationStatus.Activated)
            {
                return false;
            }
            else
            {
                return !m.FCi();
            }
        };

        /// <summary>
        /// Pairs Serial with QvArticleNo, so serial "A" and article "B" give the tuple ("A", "B").
        /// </summary>
        Func<Xs, Tuple<string, string>> CalcKey = m => new Tuple<string, string>(m.Serial, m.QvArticleNo);

        Func<Xs, bool> IsValid = m => zFM.L5J(m.QvArticleNo);

        private void Do()
        {
            // Every item from Gpn that passes IsValid gets the same OrderStatus text, and tY7 runs
            // after all of them are set.
            QvxApp.AccountManager.Gpn().Where(IsValid).ToList().ForEach(m => m.OrderStatus = swa.Ko63(5006));

            tY7();
        }
    }
}
