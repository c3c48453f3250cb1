/*
 * Builds the offline activation page of the account panel and supplies small static wrappers. Each
 * wrapper casts its untyped arguments and forwards them to the license manager, the settings, the
 * app configuration, localized resources or Eto controls. BuildLayout creates the controls and
 * keeps the ones its handlers need on a LayoutContext. It then wires three buttons: one fills a
 * box with the active session's fingerprint, one copies that box to the clipboard, and one calls
 * ActivateAsync with the account name text and then AcceptLicence. Value changes in the two
 * setting controls, and the AccountSetupControls update handler, also lead to AcceptLicence.
 */
using Eto.Drawing;
using Eto.Forms;
using QvLoc.Resources;
using LanraVia.Localization;
using LanraVia.User;
using BelviVo;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using QvxUserShared.User;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace Imaging
{

    public partial class AccountPanel : Panel
    {


        /// <summary>
        /// Builds the page as table rows from top to bottom. Controls that handlers read or write
        /// after construction go on a LayoutContext; the rest stay local and live only inside the
        /// returned layout.
        /// </summary>
        private Control BuildLayout()
        {
            // The context outlives this method because its click handlers run later. OwnerPanel
            // lets the activation handler call back into AcceptLicence.
            var layout = new LayoutContext();
            layout.OwnerPanel = this;

            // Two NewLine values put one blank line between the two looked-up texts.
            var lblLogin = new Label
            {
                Text = StringTable.Lookup(17588) + Environment.NewLine + Environment.NewLine + StringTable.Lookup(17678)
            };

            // The account manager is cast to LicenseManager, so a manager of another type throws
            // InvalidCastException here. The initial value comes from the active session at build
            // time.
            layout.ServerSetting = new NumericSettingControl<string>(AppResources.Name, ((LicenseManager)QvxApp.AccountManager).GetActiveSession(),
                StringTable.Lookup(17874), 0, 90, 350, false)
            {
                // Any value change in this control re-runs AcceptLicence through OnValueChanged.
                ValueChangedAction = OnValueChanged
            };

            // Same shape and sizes as the control above, but seeded from GetAuthentication. It
            // stays local because no handler reads it back.
            var NichtAktiviertArticleNo = new NumericSettingControl<string>(AppResources.TextLoginEmail, ((LicenseManager)QvxApp.AccountManager).GetAuthentication(),
                StringTable.Lookup(17368), 0, 90, 350, false)
            {
                ValueChangedAction = OnValueChanged
            };

            // Clicking this button writes the active session's fingerprint into OutputBox, as
            // wired below.
            var TxtActivationNo = new Button { Text = StringTable.Lookup(17898) };



            // The leading NewLine adds vertical space above the text, in the same way as the label
            // further down.
            var LblNichtAktiviertArticleNo = new Label { Text = string.Concat(Environment.NewLine, StringTable.Lookup(17940)) };
            // Starts empty and is filled only by OnFillFromSource. OnCopyClick reads it, so
            // copying before filling copies the empty text.
            layout.OutputBox = new LabelTextbox(StringTable.Lookup(18092), "", 90, 400, true, false, "");


            var BtnActivate = new Button { Text = StringTable.Lookup(18120) };
            var lblNotActivated = new Label { Text = Environment.NewLine + StringTable.Lookup(18168) };
            // OnRefreshClick sends this text to ActivateAsync unchanged; nothing here checks it
            // for empty input.
            layout.AccountNameBox = new LabelTextbox(StringTable.Lookup(18312), "", 90, 400, true, true, "");


            var btnShop = new Button { Text = StringTable.Lookup(18346) };
            layout.StatusLabel = new Label { Text = StringTable.Lookup(1176) };

            // Handlers are attached only after every stored context field is assigned, so each
            // handler finds its controls set. The three buttons map to fill, copy and activate.
            TxtActivationNo.Click += layout.OnFillFromSource;
            BtnActivate.Click += layout.OnCopyClick;
            btnShop.Click += layout.OnRefreshClick;

            // The row order is the visual order. btnShop and StatusLabel share one horizontal row,
            // so the activation result appears next to the button that started it.
            return StandardLayouts.CreateTableFromRows(lblLogin, layout.ServerSetting, NichtAktiviertArticleNo, TxtActivationNo, LblNichtAktiviertArticleNo, layout.OutputBox, BtnActivate, lblNotActivated, layout.AccountNameBox, StandardLayouts.CreateHorizontalStack(btnShop, layout.StatusLabel));
        }
        /// <summary>
        /// Both arguments are ignored; the only effect is a fresh AcceptLicence.
        /// </summary>
        private void OnValueChanged(object a, object b)
        {
            AcceptLicence();
        }

        /// <summary>
        /// Each call returns a new builder; nothing is cached.
        /// </summary>
        internal static AsyncTaskMethodBuilder CreateTaskBuilder()
        {
            return AsyncTaskMethodBuilder.Create();
        }

        /// <summary>
        /// GetInstance casts the same field and returns null when it is unset, because casting null
        /// does not throw. Check this first to tell the two cases apart.
        /// </summary>
        internal static bool IsInstanceNull()
        {
            return cachedState == null;
        }

        internal static AccountPanel GetInstance()
        {
            return (AccountPanel)cachedState;
        }

        internal static object GetApplicationInstance()
        {
            return Application.Instance;
        }

        /// <summary>
        /// The first argument must be an Eto Application and the second an Action. Any other
        /// delegate type throws on the cast instead of being invoked.
        /// </summary>
        internal static void InvokeOnUiThread(object a, object b)
        {
            ((Application)a).Invoke((Action)b);
        }

        internal static object GetArticleNoLicFoundText()
        {
            return AppResources.AccountArticleNoLicFound;
        }

        internal static object GetGotoShopText()
        {
            return AppResources.AccountAskGotoShop;
        }

        internal static object GetLocalizedText(int a)
        {
            return StringTable.Lookup(a);
        }

        /// <summary>
        /// The arguments are cast to string, so a non-string argument throws. string.Concat treats
        /// null strings as empty.
        /// </summary>
        internal static object ConcatFourStrings(object a, object b, object c, object d)
        {
            return string.Concat((string)a, (string)b, (string)c, (string)d);
        }

        /// <summary>
        /// The second argument must be an object array and is used as the format arguments. A
        /// placeholder index beyond its length throws FormatException.
        /// </summary>
        internal static object FormatWithArray(object a, object b)
        {
            return string.Format((string)a, (object[])b);
        }

        /// <summary>
        /// Passes the value unchanged to Helper.OpenUrl.
        /// </summary>
        internal static void ShowError(object a)
        {
            Helper.OpenUrl(a);
        }

        internal static object GetVersionNeededText()
        {
            return AppResources.AccountQvxVersionNeededForFunktion;
        }

        internal static object ConcatThreeStrings(object a, object b, object c)
        {
            return string.Concat((string)a, (string)b, (string)c);
        }

        internal static object FormatFourArgs(object a, object b, object c, object d)
        {
            return string.Format((string)a, b, c, d);
        }

        internal static object ConcatTwoStrings(object a, object b)
        {
            return string.Concat((string)a, (string)b);
        }

        internal static object GetSettings()
        {
            return QvxApp.Settings;
        }

        internal static object GetGeneralSettings(object a)
        {
            return ((BelviVo.Settings.Settings)a).General;
        }

        internal static bool IsAutomaticCheckEnabled(object a)
        {
            return ((BelviVo.Settings.GeneralSettings)a).AutomaticCheckForNewModules;
        }

        /// <summary>
        /// Returns the manager's count of activated modules.
        /// </summary>
        internal static int GetPendingCount(object a)
        {
            return ((LicenseManager)a).CountActivatedModules();
        }

        internal static object GetArticlesAreNewText()
        {
            return AppResources.AccountTheseArticlesAreNew;
        }

        internal static object FormatOneArg(object a, object b)
        {
            return string.Format((string)a, b);
        }

        internal static object GetArticleIsNewText()
        {
            return AppResources.AccountThisArticleIsNew;
        }

        internal static object GetNotActivatedText()
        {
            return AppResources.AccountNewArticleNotActivated;
        }

        internal static object GetAccountManagerInstance()
        {
            return QvxApp.AccountManager;
        }

        /// <summary>
        /// Returns the manager's joined module names.
        /// </summary>
        internal static object GetSpeData(object a)
        {
            return ((LicenseManager)a).JoinModuleNames();
        }

        internal static object FormatThreeArgs(object a, object b, object c)
        {
            return string.Format((string)a, b, c);
        }

        internal static void InitializeStatics()
        {
            RegisterAccountHandlers();
        }

        internal static object GetNotActivatedHint()
        {
            return AppResources.AccountNotActivatedHint;
        }

        internal static object GetCancelText()
        {
            return AppResources.DialogCancel;
        }

        /// <summary>
        /// Setting Cancel to true tells the code that raised the event to stop the operation, if it
        /// checks the flag.
        /// </summary>
        internal static void SetCancelFlag(object a, bool b)
        {
            ((CancelEventArgs)a).Cancel = b;
        }

        internal static void SaveAccount(object a)
        {
            ((LicenseManager)a).Save();
        }

        /// <summary>
        /// The result is the manager's IsVersionSupported.
        /// </summary>
        internal static bool IsAccountValid(object a)
        {
            return ((LicenseManager)a).IsVersionSupported();
        }

        internal static object GetOemConfigInstance()
        {
            return QvxApp.OemConfig;
        }

        internal static object GetAppName(object a)
        {
            return ((IAppConfiguration)a).AppName;
        }

        internal static object GetShopName(object a)
        {
            return ((IAppConfiguration)a).ShopName;
        }

        internal static object GetOemValue(object a, object b)
        {
            // The key is cast to string before Localize, so a non-string key throws.
            return ((IAppConfiguration)a).Localize((string)b);
        }

        /// <summary>
        /// Calls Start on the manager.
        /// </summary>
        internal static void ResetAccount(object a)
        {
            ((LicenseManager)a).Start();
        }

        internal static void RunStartupInitializer()
        {
            Bootstrapper.Initialize();
        }

        internal static Color GetControlColor()
        {
            return SystemColors.Control;
        }

        internal static void SetBackgroundColor(object a, Color b)
        {
            ((Control)a).BackgroundColor = b;
        }

        internal static bool HasFullAccountDialog(object a)
        {
            return ((IAppConfiguration)a).FullAccountDialog;
        }

        internal static bool IsFeatureEnabled()
        {
            return ActivationCodec.kdW();
        }

        internal static void SelectTab(object a, int b)
        {
            ((LazyTabControl)a).SelectTabIndex(b);
        }

        internal static void SetPadding(object a, Padding b)
        {
            ((Panel)a).Padding = b;
        }

        internal static object GetAccountText()
        {
            return AppResources.TextAccount;
        }

        internal static object GetMyLicensesText()
        {
            return AppResources.AccountMyLicenses;
        }

        internal static object GetLoginEmailText()
        {
            return AppResources.TextLoginEmail;
        }

        /// <summary>
        /// A null value stays null after the cast; a non-string value throws.
        /// </summary>
        internal static void SetTextControlText(object a, object b)
        {
            ((TextControl)a).Text = (string)b;
        }

        internal static void SetWidth(object a, int b)
        {
            ((Control)a).Width = b;
        }

        internal static object GetAccountData(object a)
        {
            return ((LicenseManager)a).GetActiveSession();
        }

        internal static object GetDeviceMachineName(object a)
        {
            return ((ClientActivation)a).Mashinename;
        }

        internal static bool IsNullOrEmpty(object a)
        {
            return string.IsNullOrEmpty((string)a);
        }

        internal static object GetEnvironmentMachineName()
        {
            return Environment.MachineName;
        }

        internal static object GetDeviceNameText()
        {
            return AppResources.TextDeviceName;
        }

        internal static object GetVerifyText()
        {
            return AppResources.AccountVerify;
        }

        internal static object GetCpgData(object a)
        {
            return ((LicenseManager)a).GetAuthentication();
        }

        internal static bool IsAuthenticationOk(object a)
        {
            return ((Authentification)a).IsOk;
        }

        internal static object GetActivateDemoText()
        {
            return AppResources.AccountActivateDemo;
        }

        internal static void SetVisible(object a, bool b)
        {
            ((Control)a).Visible = b;
        }

        internal static object GetActivateAppTitle()
        {
            return AppResources.ActivateAppTitle;
        }

        internal static bool IsGpiPresent(object a)
        {
            return ((LicenseManager)a).GetEnabled();
        }

        internal static object GetResourceText()
        {
            return Resources7.r6130;
        }

        internal static void SetLabelWrap(object a, WrapMode b)
        {
            ((Label)a).Wrap = b;
        }

        internal static object GetImportLicenseText()
        {
            return AppResources.AccountImportLic;
        }

        internal static object GetArticleNoText()
        {
            return AppResources.ArticleNo;
        }

        internal static void SetPlaceholder(object a, object b)
        {
            ((LabelTextbox)a).Placeholder = (string)b;
        }

        internal static object GetSerialNoText()
        {
            return AppResources.SerialNo;
        }

        internal static object GetCharSampleText()
        {
            return AppResources.CharSample;
        }

        /// <summary>
        /// Uses +=, so registering the same delegate twice makes it run twice for each new value.
        /// </summary>
        internal static void AddNewValueHandler(object a, object b)
        {
            ((LabelTextbox)a).OnNewValue += (LabelTextbox.ValueChangedDelegate)b;
        }

        /// <summary>
        /// Same += rule as above, for the manager's verifying callback.
        /// </summary>
        internal static void AddVerifyingHandler(object a, object b)
        {
            ((LicenseManager)a).OnVerifying += (LicenseManager.BusyCallback)b;
        }

        internal static void InvokeAction(object a)
        {
            ((Action)a).Invoke();
        }

        internal static object GetImportHintText()
        {
            return AppResources.AccountImportLic7Hint1;
        }

        internal static object GetVerifyHintText()
        {
            return AppResources.AccountVerifyHint1;
        }

        internal static object GetUsernameText()
        {
            return AppResources.TextLoginUsername;
        }

        internal static object GetPasswordText()
        {
            return AppResources.TextLoginPassword;
        }

        internal static object GetNewLine()
        {
            return Environment.NewLine;
        }

        internal static object GetAboInputText()
        {
            return AppResources.TourenfahrerAboInput;
        }

        /// <summary>
        /// The argument must be a string array; a plain object array throws on the cast.
        /// </summary>
        internal static object ConcatStringArray(object a)
        {
            return string.Concat((string[])a);
        }

        internal static object GetSpsData(object a)
        {
            return ((LicenseManager)a).GetPendingAuthentication();
        }

        internal static object GetNameText()
        {
            return AppResources.Name;
        }

        [Serializable]
        /// <summary>
        /// The controls of the offline activation page and its three buttons: the ids of this
        /// device to give the shop, a copy of them, and the activation with the code the shop
        /// sends back.
        /// </summary>
        private sealed class LayoutContext
        {
            public AccountPanel OwnerPanel;
            public NumericSettingControl<string> ServerSetting;
            public LabelTextbox OutputBox;
            public LabelTextbox AccountNameBox;
            public Label StatusLabel;

            /// <summary>
            /// Replaces the box text on every click. It reads the fingerprint of the session that
            /// is active at click time, not at build time.
            /// </summary>
            internal void OnFillFromSource(object sender, EventArgs e)
            {
                OutputBox.Text = ((LicenseManager)GetAccountManagerInstance()).GetActiveSession().Fingerprint;
            }

            internal void OnCopyClick(object sender, EventArgs e)
            {
                // Copies whatever the box holds at click time, including edits made by the user.
                new Clipboard().Text = OutputBox.Text;
            }

            /// <summary>
            /// Because this handler is async void, no caller can observe its exceptions, so the
            /// catch shows every failure in StatusLabel. The first argument of ActivateAsync is
            /// always null here.
            /// </summary>
            internal async void OnRefreshClick(object sender, EventArgs e)
            {
                try
                {
                    StatusLabel.Text = await ((LicenseManager)GetAccountManagerInstance()).ActivateAsync(null, AccountNameBox.Text);
                    // Runs only when ActivateAsync completes without throwing.
                    OwnerPanel.AcceptLicence();
                }
                catch (Exception ex)
                {
                    // Exceptions from AcceptLicence also end up here. In that case the success
                    // text set just before is replaced by the error message.
                    StatusLabel.Text = ex.Message;
                }
            }
        }

        private sealed class DelegateCache
        {
            public static readonly DelegateCache ModuleDelegates;
            public static Action ReloadAction;
            public static Func<ModuleLicense, bool> IsModuleActivatedFilter;
            public static Func<ModuleLicense, Tuple<string, string>> SerialArticleSelector;
            public static Func<ModuleLicense, bool> IsArticleValidFilter;
            public static Action<ModuleLicense> OrderPendingAction;
            public static Func<ModuleLicense, string> DescribeSelector;
            public static EventHandler<EventArgs> NotifyClickHandler;

            /// <summary>
            /// Bootstrapper.Initialize runs before the singleton is created, and the instance
            /// constructor runs it again. On first use of the type it therefore runs twice.
            /// </summary>
            static DelegateCache()
            {
                EnsureInitialized();
                ModuleDelegates = new DelegateCache();
            }

            public DelegateCache()
            {
                EnsureInitialized();
            }

            internal void RefreshPanel()
            {
                AccountPanel.ShowAccountDialogAsync();
            }

            /// <summary>
            /// Returns true only for modules whose status is Activated and for which IsTrialArticle
            /// is false. For example, an activated trial module yields false, and a non-activated
            /// module yields false without the trial check.
            /// </summary>
            internal bool IsModuleActivated(ModuleLicense m)
            {
                if (m.ActivationStatus != ModuleActivationStatus.Activated)
                {
                    return false;
                }
                return !IsModuleLicensed(m);
            }

            /// <summary>
            /// The pair holds the serial first and the article number second.
            /// </summary>
            internal Tuple<string, string> GetSerialAndArticle(ModuleLicense m)
            {
                return new Tuple<string, string>(m.Serial, m.QvArticleNo);
            }

            /// <summary>
            /// Passes the module's article number to ModuleLicenseChecker.HasImportedModule as an
            /// untyped object.
            /// </summary>
            internal bool IsArticleValid(ModuleLicense m)
            {
                return IsValidArticleNo(GetArticleNo(m));
            }

            /// <summary>
            /// Overwrites OrderStatus with a localized string; the previous value is lost.
            /// </summary>
            internal void SetOrderPending(ModuleLicense m)
            {
                m.OrderStatus = StringTable.Lookup(14020);
            }

            internal string DescribeModule(ModuleLicense m)
            {
                return m.ToString();
            }

            /// <summary>
            /// Both arguments are ignored. The looked-up text goes to Helper.OpenUrl through
            /// ShowMessage.
            /// </summary>
            internal void OnNotifyClicked(object a, EventArgs b)
            {
                ShowMessage(StringTable.Lookup(216070));
            }

            internal static void EnsureInitialized()
            {
                Bootstrapper.Initialize();
            }

            internal static bool IsModuleLicensed(object a)
            {
                return ((ModuleLicense)a).IsTrialArticle();
            }

            internal static object GetArticleNo(object a)
            {
                return ((ModuleLicense)a).QvArticleNo;
            }

            internal static bool IsValidArticleNo(object a)
            {
                return ModuleLicenseChecker.HasImportedModule(a);
            }

            internal static void ShowMessage(object a)
            {
                Helper.OpenUrl(a);
            }
        }

        private sealed partial class AccountSetupControls
        {
            public ButtonWithProgress RefreshButton;
            public Action<bool> BusyChanged;
            public ButtonWithProgress SaveButton;
            public Label StatusLabel;
            public AccountPanel Owner;
            internal static AccountSetupControls Instance;

            /// <summary>
            /// Runs the same Bootstrapper.Initialize step as DelegateCache before any field is set.
            /// </summary>
            public AccountSetupControls()
            {
                Bootstrapper.Initialize();
            }

            /// <summary>
            /// AcceptLicence runs first. RefreshButton is then enabled only when the current
            /// authentication reports IsOk. Owner and RefreshButton must both be assigned before
            /// this runs, or it throws NullReferenceException.
            /// </summary>
            internal void UpdateAccountLabel(object s, object v)
            {
                Owner.AcceptLicence();
                RefreshButton.Enabled = IsAuthenticationOk(((LicenseManager)GetAccountManagerInstance()).GetAuthentication());
            }
        }
    }
}
