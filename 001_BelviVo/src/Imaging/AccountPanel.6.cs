/*
 * Lists the account session's activated modules and asks the account manager for activation codes,
 * either for all listed modules or for one typed code with an email address. OnLoaded fills the
 * shared Accounts list, then ScheduleRefresh updates the verify button and status on the UI
 * thread. Each request handler reports progress on its own button, calls AcceptLicence after a
 * successful await and shows the returned text.
 */
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using LanraVia;
using System;
using System.Collections.Generic;
using System.Linq;
using Eto.Forms;

namespace Imaging
{
    public partial class AccountPanel : Panel
    {

        /// <summary>
        /// Null until OnLoaded runs, and still null if the session has no module list.
        /// </summary>
        List<ModuleLicense> Accounts;
        Label StatusLabel;
        Label HintLabel;
        ButtonWithProgress LoadButton;
        ButtonWithProgress VerifyButton;
        Action RefreshAction;
        Action ContinueAction;

        LabelTextbox EmailTextbox;
        LabelTextbox ConfirmCodeTextbox;
        ButtonWithProgress ActionButton;
        Label VerifyHintLabel;

        /// <summary>
        /// The lambda is built once and reused; Application.Instance.Invoke runs it on the UI
        /// thread.
        /// </summary>
        void ScheduleRefresh()
        {
            if (RefreshAction == null)
            {
                RefreshAction = () =>
                {
                    // Needs at least one listed module and a verified session; with two modules
                    // but an unverified session the button stays disabled.
                    VerifyButton.Enabled = Accounts != null && Accounts.Count() > 0 && QvxApp.AccountManager.GetActiveSession().Verified;
                    StatusLabel.Text = QvxApp.AccountManager.GetActiveSession().Verified ? "" : AppResources.AccountVerifyHint1;
                };
            }
            Application.Instance.Invoke(RefreshAction);
        }

        /// <summary>
        /// Reads the activated modules of the account (trial articles left out) as the licences
        /// to ask activation codes for, and lists them.
        /// </summary>
        void OnLoaded(object sender, EventArgs e)
        {
            Accounts = QvxApp.AccountManager.GetActiveSession().Modules?.Where(DelegateCache.ModuleDelegates.IsModuleActivated).ToList();
            // One line per module, or empty text when there is no list.
            HintLabel.Text = Accounts == null ? "" : string.Join(Environment.NewLine, Accounts.Select(DelegateCache.ModuleDelegates.DescribeModule));
            ScheduleRefresh();
        }

        void SetBusy(bool busy)
        {
            if (!busy)
                ContinueAction();
        }

        /// <summary>
        /// Exceptions from this async void handler are caught here, shown, and also written onto
        /// the button as the formatted failure text.
        /// </summary>
        async void VerifyClicked(object sender, EventArgs e)
        {
            try
            {
                VerifyButton.ReportProgress("", eReportStatus.Progress, 0);
                var formValues = Accounts.Select(DelegateCache.ModuleDelegates.GetSerialAndArticle).ToList();

                // AcceptLicence and the success state run only if this await completes without
                // throwing.
                var result = await QvxApp.AccountManager.RequestActivationCodeAsync(formValues);

                AcceptLicence();
                VerifyButton.ReportProgress("", eReportStatus.Success, 0);
                StatusLabel.Text = result;
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex);
                VerifyButton.ReportProgress(String.Format(AppResources.AccountFailedChange, ex.Message), eReportStatus.Error, 0);
            }
        }

        async void RequestActivation()
        {
            try
            {
                ActionButton.ReportProgress("", eReportStatus.Progress, 0);
                // One pair, confirmation code first and email second, in the same list shape
                // VerifyClicked sends.
                var formValues = new System.Collections.Generic.List<Tuple<string, string>>
                {
                    new Tuple<string, string>(ConfirmCodeTextbox.Text,      EmailTextbox.Text)
                };

                var result = await QvxApp.AccountManager.RequestActivationCodeAsync(formValues);

                AcceptLicence();
                ActionButton.ReportProgress("", eReportStatus.Success, 0);
                VerifyHintLabel.Text = result;
            }
            catch (Exception ex)
            {
                Helper.ShowException(ex);
                ActionButton.ReportProgress(String.Format(AppResources.AccountFailedChange, ex.Message), eReportStatus.Error, 0);
            }
        }

    }
}
