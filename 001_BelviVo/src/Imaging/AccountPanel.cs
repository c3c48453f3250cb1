/*
 * Builds an account and licence settings panel from lazily created tab pages and shows
 * confirmation prompts about licences and pending articles. Each tab factory hands a builder
 * method to LazyTabPage.For; each builder creates its controls, wires clicks and the account
 * manager's busy callback, and returns a table of rows. Static fields are shared by every
 * instance. licenceAcknowledged is set through AcceptLicence when the password tab's values
 * change, and ShowLicenceViewer reads it. lastAccountId keeps RefreshAccountState from asking
 * twice about the same pending count.
 */
using System;
using LanraVia.User;
using Eto.Forms;
using BelviVo.UI;
using BelviVo.Settings.Controls;

namespace Imaging
{
    public partial class AccountPanel : Panel
    {
        /// <summary>
        /// Set by AcceptLicence; when true, ShowLicenceViewer saves the account before it checks
        /// validity and resets it.
        /// </summary>
        private static bool licenceAcknowledged;

        /// <summary>
        /// Cleared to null by ShowLicenceViewer after the account is reset.
        /// </summary>
        private static DialogEx cachedLicence;

        /// <summary>
        /// Static, so each BuildAccountControl call replaces it with that call's hidden activate
        /// button, and the field then refers to the most recently built account tab.
        /// </summary>
        private static ButtonWithProgress submitButton;

        private static int fullWidth;

        /// <summary>
        /// Width given to the wide labels in the account, licence, manual import and password
        /// builders; the static constructor sets it to 600.
        /// </summary>
        private static int contentWidth;

        /// <summary>
        /// Holds the last pending count that RefreshAccountState prompted about, not an account id;
        /// it starts at 0, which the pending &gt; 0 check never matches.
        /// </summary>
        private static int lastAccountId;

        private static object cachedState;

        static AccountPanel()
        {
            // Runs before the widths are assigned, so anything it reads from those fields still
            // sees their default of zero.
            RunStartupInitializer();
            fullWidth = 700;
            contentWidth = 600;
            lastAccountId = 0;
        }

        private void AcceptLicence()
        {
            licenceAcknowledged = true;
        }

        /// <summary>
        /// Queues the cached RefreshPanel delegate to run on the UI thread of the application
        /// instance.
        /// </summary>
        public static void RegisterAccountHandlers()
        {
            InvokeOnUiThread(GetApplicationInstance(), new Action(DelegateCache.ModuleDelegates.RefreshPanel));
        }

        /// <summary>
        /// Builds a four-part localized message and formats it with the article id, the name, the
        /// usage value and the feature name; for LicenseFeature.Navi the fourth placeholder gets an
        /// empty string. If the user confirms, it shows text 17168 followed by articleId. The cast
        /// requires articleId to be a string or null.
        /// </summary>
        internal static void ShowModuleError(object articleId, object articleName, QvxUserShared.User.ModuleUsageAllowed usage, LicenseFeature feature = LicenseFeature.Navi)
        {
            if (BelviVo.Helper.ConfirmAction(FormatWithArray(ConcatFourStrings(GetArticleNoLicFoundText(), StringTable.Lookup(17108), GetGotoShopText(), GetLocalizedText(17138)), new object[] { articleId, articleName, usage.ToString(), feature == LicenseFeature.Navi ? "" : feature.ToString() }), null, MessageBoxDefaultButton.Yes))
            {
                ShowError(string.Concat((string)GetLocalizedText(17168), (string)articleId));
            }
        }

        /// <summary>
        /// Formats the three concatenated texts with the feature, articleId and articleName. A Yes
        /// answer opens the address built from text 17168 followed by articleId.
        /// </summary>
        internal static void PromptGotoShop(object articleId, object articleName, LicenseFeature feature = LicenseFeature.Navi)
        {
            if (BelviVo.Helper.ConfirmAction(FormatFourArgs(ConcatThreeStrings(GetVersionNeededText(), GetLocalizedText(15008), LanraVia.Localization.AppResources.AccountAskGotoShop), feature, articleId, articleName), null, MessageBoxDefaultButton.Yes))
            {
                BelviVo.Helper.OpenUrl(ConcatTwoStrings(GetLocalizedText(17168), articleId));
            }
        }

        internal static void RefreshAccountState()
        {
            // Returns without prompting when automatic checking is turned off in the general
            // settings.
            if (!IsAutomaticCheckEnabled(GetGeneralSettings(GetSettings())))
            {
                return;
            }
            int pendingCount = GetPendingCount(BelviVo.QvxApp.AccountManager);
            // Example: pending 3 with last 0 prompts and stores 3, and a later call with 3 returns
            // here. A drop to 0 also returns without updating last, so going back to 3 gives no
            // new prompt.
            if (pendingCount <= 0 || pendingCount == lastAccountId)
            {
                return;
            }
            // Stored before the prompt, so answering No still stops repeat prompts for the same
            // count.
            lastAccountId = pendingCount;
            // A count of 1 uses the singular text; any larger count is formatted into the plural
            // text.
            object articleText = pendingCount == 1 ? GetArticleIsNewText() : FormatOneArg(GetArticlesAreNewText(), pendingCount);
            if (BelviVo.Helper.ConfirmAction(FormatThreeArgs(GetNotActivatedText(), articleText, GetSpeData(GetAccountManagerInstance())), null, MessageBoxDefaultButton.Yes))
            {
                InitializeStatics();
            }
        }

        /// <summary>
        /// Handler that leaves e untouched when nothing is pending. Otherwise it asks a yes/no
        /// question that includes the pending count, and sets the cancel flag on e to the inverse
        /// of the answer, so No cancels.
        /// </summary>
        private static void ApplyInputValue(object sender, object e)
        {
            if (GetPendingCount(GetAccountManagerInstance()) <= 0)
            {
                return;
            }
            ((LicenseManager)GetAccountManagerInstance()).IsVersionSupported();
            // Reads the pending count again instead of reusing the value from the guard above.
            string str = (string)FormatThreeArgs(GetNotActivatedHint(), GetPendingCount(GetAccountManagerInstance()), GetCancelText());
            bool flag;
            flag = BelviVo.Helper.AskYesNo(str, null, MessageBoxDefaultButton.Yes);
            SetCancelFlag(e, !flag);
        }

        /// <summary>
        /// The save, when licenceAcknowledged is set, happens before the validity check, so the
        /// check sees the saved state. An invalid account gets a prompt naming the OEM app and
        /// shop, and Yes shows the OEM value for key text 17256. Whatever the outcome, the account
        /// is then reset and cachedLicence cleared.
        /// </summary>
        private static void ShowLicenceViewer(object sender, object e)
        {
            if (licenceAcknowledged)
            {
                SaveAccount(GetAccountManagerInstance());
            }
            if (!IsAccountValid(GetAccountManagerInstance()))
            {
                string oemKey = (string)GetLocalizedText(17256);
                if (BelviVo.Helper.ConfirmAction(string.Format(LanraVia.Localization.AppResources.NoLicenceViewerHint, GetAppName(GetOemConfigInstance()), GetShopName(GetOemConfigInstance())), null, MessageBoxDefaultButton.Yes))
                {
                    ShowError(GetOemValue(GetOemConfigInstance(), oemKey));
                }
            }
            ResetAccount(GetAccountManagerInstance());
            AccountPanel.cachedLicence = null;
        }

        /// <summary>
        /// Each tab factory passes its builder as a delegate, so the builder runs through
        /// LazyTabPage rather than here. The action tab alone passes false as the last argument.
        /// </summary>
        private LazyTabPage CreateAccountTab() => LazyTabPage.For(new Func<Control>(BuildAccountControl), GetAccountText(), true);

        private LazyTabPage CreateLicenceTab() => LazyTabPage.For(new Func<Control>(BuildLicenceControl), GetLocalizedText(17280), true);

        private LazyTabPage CreatePasswordTab() => LazyTabPage.For(new Func<Control>(BuildPasswordControl), GetLocalizedText(17304), true);

        private LazyTabPage CreateHelpTab() => LazyTabPage.For(new Func<Control>(BuildLayout), StringTable.Lookup(17328), true);

        private LazyTabPage CreateActionTab() => LazyTabPage.For(new Func<Control>(BuildActionControl), GetMyLicensesText(), false);

        private LazyTabPage CreateManualImportTab() => LazyTabPage.For(new Func<Control>(BuildManualImportControl), LanraVia.Localization.AppResources.AccountManualImport, true);

        private Control BuildAccountControl()
        {
            // Email and password controls share one Authentification object, and both route their
            // changes to UpdateAccountLabel.
            AccountSetupControls controls = new AccountSetupControls();
            controls.Owner = this;
            int labelWidth = 100;
            int controlWidth = 200;
            int buttonWidth = 170;
            controls.RefreshButton = null;
            controls.BusyChanged = null;
            Action<object, object> valueChanged = new Action<object, object>(controls.UpdateAccountLabel);
            Authentification authentication = ((LicenseManager)GetAccountManagerInstance()).GetAuthentication();
            NumericSettingControl<string> emailControl = new NumericSettingControl<string>((string)GetLoginEmailText(), authentication, (string)GetLocalizedText(17368), 0, labelWidth, controlWidth, false) { ValueChangedAction = valueChanged };
            NumericSettingControl<string> passwordControl = new NumericSettingControl<string>(LanraVia.Localization.AppResources.TextLoginPassword, authentication, (string)GetLocalizedText(17388), 0, labelWidth, controlWidth, true) { ValueChangedAction = valueChanged };
            Label welcomeLabel = new Label();
            SetTextControlText(welcomeLabel, ((IAppConfiguration)GetOemConfigInstance()).ShopWelcome);
            welcomeLabel.Width = contentWidth;
            Label statusLabel = new Label();
            SetWidth(statusLabel, contentWidth);
            controls.StatusLabel = statusLabel;
            // When the account data has no machine name, the environment's machine name is written
            // into it.
            if (IsNullOrEmpty(GetDeviceMachineName(GetAccountData(BelviVo.QvxApp.AccountManager))))
            {
                ((ClientActivation)GetAccountData(BelviVo.QvxApp.AccountManager)).Mashinename = (string)GetEnvironmentMachineName();
            }
            LabelTextbox deviceTextbox = new LabelTextbox((string)GetDeviceNameText(), (string)GetDeviceMachineName(((LicenseManager)GetAccountManagerInstance()).GetActiveSession()), labelWidth, controlWidth, false, false, "");
            // Enabled state comes from the authentication check at build time.
            controls.RefreshButton = new ButtonWithProgress((string)GetVerifyText(), buttonWidth, true, false) { Enabled = IsAuthenticationOk(GetCpgData(GetAccountManagerInstance())) };
            controls.RefreshButton.Click += new EventHandler<EventArgs>(controls.RefreshButton_Click);
            // The demo and activate buttons are created hidden. The demo button becomes
            // SaveButton; the activate button goes to the static submitButton and runs
            // RefreshAsync when clicked.
            ButtonWithProgress demoButton = new ButtonWithProgress((string)GetActivateDemoText(), buttonWidth, true, false);
            SetVisible(demoButton, false);
            controls.SaveButton = demoButton;
            controls.SaveButton.Click += new EventHandler<EventArgs>(controls.SaveButton_Click);
            ButtonWithProgress activateButton = new ButtonWithProgress((string)GetActivateAppTitle(), buttonWidth, true, false);
            SetVisible(activateButton, false);
            submitButton = activateButton;
            ((ButtonWithProgress)submitButton).Click += new EventHandler<EventArgs>(controls.RefreshAsync);
            // BusyChanged must be assigned before the direct call two lines below, which would
            // throw NullReferenceException while it still held the null set earlier.
            controls.BusyChanged = new Action<bool>(controls.SetBusy);
            ((LicenseManager)GetAccountManagerInstance()).OnVerifying += new LicenseManager.BusyCallback(controls.RaiseBusyChanged);
            // Sets the initial busy state from IsGpiPresent instead of waiting for the first
            // OnVerifying callback.
            controls.BusyChanged(IsGpiPresent(GetAccountManagerInstance()));
            return StandardLayouts.CreateTableFromRows(new object[] { welcomeLabel, emailControl, passwordControl, controls.RefreshButton, controls.StatusLabel, deviceTextbox, controls.SaveButton, submitButton });
        }

        private Control BuildActionControl()
        {
            // The ModulesPresenter itself is the returned control. Its modules are reloaded once,
            // and activation changes go to SetModuleActivation.
            ActionControls controls = new ActionControls();
            controls.Owner = this;
            controls.DeactivateButton = new ButtonWithProgress((string)ConcatTwoStrings(GetResourceText(), StringTable.Lookup(32)), 0, true, false);
            controls.DeactivateButton.Click += new EventHandler<EventArgs>(controls.ShowDeactivateMenu);
            Action<ModuleLicense, bool> activationChanged = new Action<ModuleLicense, bool>(controls.SetModuleActivation);
            ModulesPresenter presenter = new ModulesPresenter(controls.DeactivateButton, activationChanged);
            presenter.ReloadModules(null);
            return presenter;
        }

        private Control BuildManualImportControl()
        {
            // Despite their names, EmailTextbox holds the article number box and
            // ConfirmCodeTextbox the serial number box.
            AccountLoader loader = new AccountLoader();
            loader.Owner = this;
            Label hintLabel = new Label();
            hintLabel.Text = LanraVia.Localization.AppResources.AccountManualImportHint1;
            SetLabelWrap(hintLabel, WrapMode.Word);
            SetWidth(hintLabel, contentWidth);
            Label verifyHintLabel = new Label();
            SetTextControlText(verifyHintLabel, "");
            loader.VerifyHintLabel = verifyHintLabel;
            Label emailStatusLabel = new Label();
            SetTextControlText(emailStatusLabel, "");
            loader.EmailStatusLabel = emailStatusLabel;
            int labelWidth = 80;
            loader.ActionButton = new ButtonWithProgress((string)GetImportLicenseText(), 0, true, false);
            LabelTextbox articleTextbox = new LabelTextbox((string)GetArticleNoText(), "", labelWidth, 130, false, true, "");
            // The article box is 130 wide and the serial box 320; their placeholders are the
            // CharSample text formatted with 6 and 35.
            SetPlaceholder(articleTextbox, FormatThreeArgs(LanraVia.Localization.AppResources.CharSample, 6, GetLocalizedText(17408)));
            loader.EmailTextbox = articleTextbox;
            LabelTextbox serialTextbox = new LabelTextbox((string)GetSerialNoText(), "", labelWidth, 320, false, true, "");
            SetPlaceholder(serialTextbox, string.Format((string)GetCharSampleText(), 35, GetLocalizedText(17424)));
            loader.ConfirmCodeTextbox = serialTextbox;
            loader.RefreshAction = new Action(loader.InvokeOnUiThread);
            AddNewValueHandler(loader.EmailTextbox, new LabelTextbox.ValueChangedDelegate(loader.OnEmailTextChanged));
            loader.ConfirmCodeTextbox.OnNewValue += new LabelTextbox.ValueChangedDelegate(loader.OnCodeTextChanged);
            // The loader's SetBusy is attached to the account manager's verifying callback, so the
            // import tab follows verification in progress.
            AddVerifyingHandler(GetAccountManagerInstance(), new LicenseManager.BusyCallback(loader.SetBusy));
            // Runs the refresh action once, after the handlers are wired, so the labels and button
            // start in a consistent state.
            InvokeAction(loader.RefreshAction);
            loader.ActionButton.Click += new EventHandler<EventArgs>(loader.OnRefreshRequested);
            return StandardLayouts.CreateTableFromRows(new object[] { hintLabel, StandardLayouts.CreateHorizontalStack(new object[] { loader.EmailTextbox, loader.EmailStatusLabel }), loader.ConfirmCodeTextbox, loader.ActionButton, loader.VerifyHintLabel });
        }

        /// <summary>
        /// Stores its controls on this panel instance, not on a local helper, so building the tab
        /// again replaces the previous references.
        /// </summary>
        private Control BuildLicenceControl()
        {
            AccountPanel workflow = this;
            Label hintLabel = new Label();
            hintLabel.Text = (string)GetImportHintText();
            SetLabelWrap(hintLabel, WrapMode.Word);
            SetWidth(hintLabel, contentWidth);
            workflow.HintLabel = new Label();
            Label statusLabel = new Label();
            // The status label is empty when the account data is already verified; otherwise it
            // shows the verify hint.
            SetTextControlText(statusLabel, ((ClientActivation)GetAccountData(GetAccountManagerInstance())).Verified ? "" : GetVerifyHintText());
            workflow.StatusLabel = statusLabel;
            workflow.Accounts = null;
            workflow.VerifyButton = new ButtonWithProgress((string)GetImportLicenseText(), 150, false, false);
            workflow.VerifyButton.Click += new EventHandler<EventArgs>(workflow.VerifyClicked);
            workflow.ContinueAction = new Action(workflow.ScheduleRefresh);
            AddVerifyingHandler(BelviVo.QvxApp.AccountManager, new LicenseManager.BusyCallback(workflow.SetBusy));
            // Runs the continue action once, right after the busy callback is attached.
            InvokeAction(workflow.ContinueAction);
            workflow.LoadButton = new ButtonWithProgress(LanraVia.Localization.AppResources.AccountReadLic7, 150, true, false);
            workflow.LoadButton.Click += new EventHandler<EventArgs>(workflow.OnLoaded);
            // The bare labels in the row list act as blank spacer rows.
            return StandardLayouts.CreateTableFromRows(new object[] { hintLabel, new Label(), workflow.LoadButton, workflow.HintLabel, new Label(), workflow.VerifyButton, workflow.StatusLabel });
        }

        /// <summary>
        /// Unlike the account tab, this tab binds to the pending authentication, and any edit to
        /// either field goes to OnLicenceAccepted.
        /// </summary>
        private Control BuildPasswordControl()
        {
            Action<object, object> valueChanged = new Action<object, object>(OnLicenceAccepted);
            Authentification authentication = ((LicenseManager)GetAccountManagerInstance()).GetPendingAuthentication();
            NumericSettingControl<string> userControl = new NumericSettingControl<string>((string)GetUsernameText(), authentication, StringTable.Lookup(17368), 0, 100, 200, false) { ValueChangedAction = valueChanged };
            NumericSettingControl<string> passwordControl = new NumericSettingControl<string>((string)GetPasswordText(), authentication, (string)GetLocalizedText(17388), 0, 100, 200, true) { ValueChangedAction = valueChanged };
            Label infoLabel = new Label();
            // The info text is text 17498, two line breaks, the subscription input text and a
            // trailing line break.
            SetTextControlText(infoLabel, ConcatStringArray(new string[] { StringTable.Lookup(17498), (string)GetNewLine(), (string)GetNewLine(), (string)GetAboInputText(), (string)GetNewLine() }));
            infoLabel.Width = contentWidth;
            LinkButton notifyLink = new LinkButton();
            notifyLink.Text = string.Concat((string)GetNewLine(), (string)GetLocalizedText(17554));
            notifyLink.Click += new EventHandler<EventArgs>(DelegateCache.ModuleDelegates.OnNotifyClicked);
            return StandardLayouts.CreateTableFromRows(new object[] { infoLabel, userControl, passwordControl, notifyLink });
        }

        /// <summary>
        /// Any change to the username or password marks the licence as acknowledged, which makes
        /// the next ShowLicenceViewer save the account.
        /// </summary>
        private void OnLicenceAccepted(object sender, object e)
        {
            AcceptLicence();
            IsAuthenticationOk(GetSpsData(GetAccountManagerInstance()));
        }
    }
}
