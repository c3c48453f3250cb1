/*
 * Hosts an account and licence panel in a modal dialog and supplies many small static accessors
 * used while the panel runs. ShowDialog keeps at most one dialog while Dx1 is set: it focuses an
 * existing dialog, or builds a new AccountView, wraps it in a DialogEx titled with the account
 * text and the executing assembly's version, adds a shop link, sets size and close handlers, and
 * awaits modal display. Each accessor takes and returns object and casts to one concrete type (the
 * account manager j4A, the account o3, settings, Eto controls or resource strings), so passing a
 * value of another type throws InvalidCastException. The nested Callbacks class holds shared
 * delegate slots and a singleton whose methods filter and project k0 modules.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Localization;
using BelviVo.UI;

namespace mp
{
    public partial class AccountView : Eto.Forms.Panel
    {
        /// <summary>
        /// Returns once the modal dialog closes, or right away when a dialog already exists and is
        /// only focused.
        /// </summary>
        public static async Task ShowDialog()
        {
            // hxF is reset on every call, including calls that only refocus an open dialog.
            hxF = false;
            // Runs before the reuse check, so the account manager gets this call even when no new
            // dialog is built.
            BelviVo.QvxApp.AccountManager.I1y();
            // A non-null Dx1 stops a second dialog from being created; the existing one is brought
            // forward instead.
            if (Dx1 != null)
            {
                Dx1.Focus();
                return;
            }

            var view = new AccountView();
            // The title suffix is a looked-up prefix plus the version of the assembly running this
            // code, so the title shows the application build and not a library's.
            string version = B6X.rmQz(32542) + LanraVia.HelperX.GetAssemblyVersion(Assembly.GetExecutingAssembly());
            Dx1 = new DialogEx(AppResources.TextAccount + version, AppResources.AccountManage, view, B6X.rmQz(237300));
            // The link target is one shared looked-up prefix plus one of two looked-up suffixes,
            // chosen by LocalizedStrings.IsGerman.
            Dx1.PPG(AppResources.TextVisitQvShop, B6X.rmQz(237344) + (LocalizedStrings.IsGerman ? B6X.rmQz(237426) : B6X.rmQz(237398)));
            // Width comes from lxx; the height starts at 600 and can change because the dialog is
            // resizable.
            Dx1.Size = new Size(lxx, 600);
            Dx1.Resizable = true;
            Dx1.KPt();
            Dx1.AbortButton.Text = AppResources.CloseButton;
            // Both handlers are attached before ShowModalAsync, so they are in place for every way
            // this dialog can close.
            Dx1.Closed += O0T;
            Dx1.Closing += x0d;
            await Dx1.ShowModalAsync();
        }

        /// <summary>
        /// Runs V0D first, then reads the account manager's authentication and evaluates its IsOk
        /// flag through the static helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAccountRefreshed(object sender, object e)
        {
            V0D();
            IsAuthenticationOk(GetAccountAuthentication(GetAccountManager()));
        }

        /// <summary>
        /// True while xnE is null; GetInstance returns null in that state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsInstanceMissing()
        {
            return xnE == null;
        }

        /// <summary>
        /// The cast throws InvalidCastException if xnE holds anything other than an AccountView.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static AccountView GetInstance()
        {
            return (AccountView)xnE;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetApplication()
        {
            return Application.Instance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArticleNoLicFoundText()
        {
            return AppResources.AccountArticleNoLicFound;
        }

        /// <summary>
        /// Returns the localized string that B6X.rmQz looks up for the given numeric id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id)
        {
            return B6X.rmQz(id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAskGotoShopText()
        {
            return AppResources.AccountAskGotoShop;
        }

        /// <summary>
        /// Each argument must be a string or null; string.Concat treats null as empty, so (\"a\",
        /// null, \"b\", \"c\") gives \"abc\".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat4(object first, object second, object third, object fourth)
        {
            return string.Concat((string)first, (string)second, (string)third, (string)fourth);
        }

        /// <summary>
        /// args must be an object[]; a placeholder such as {2} with only two elements throws
        /// FormatException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatArray(object format, object args)
        {
            return string.Format((string)format, (object[])args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat2(object first, object second)
        {
            return string.Concat((string)first, (string)second);
        }

        /// <summary>
        /// Passes the value unchanged to BelviVo.Helper.VLl.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeHelper(object value)
        {
            BelviVo.Helper.VLl(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVersionNeededText()
        {
            return AppResources.AccountQvxVersionNeededForFunktion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Concat3(object first, object second, object third)
        {
            return string.Concat((string)first, (string)second, (string)third);
        }

        /// <summary>
        /// Arguments are boxed objects and go into string.Format as they are; for example
        /// \"{0}-{1}-{2}\" with 1, 2, 3 gives \"1-2-3\".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Format3(object format, object arg0, object arg1, object arg2)
        {
            return string.Format((string)format, arg0, arg1, arg2);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSettings()
        {
            return BelviVo.QvxApp.Settings;
        }

        /// <summary>
        /// settings must be a BelviVo.Settings.Settings instance; the returned General object is
        /// what GetAutomaticCheckForNewModules expects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetGeneralSettings(object settings)
        {
            return ((BelviVo.Settings.Settings)settings).General;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool GetAutomaticCheckForNewModules(object general)
        {
            return ((BelviVo.Settings.GeneralSettings)general).AutomaticCheckForNewModules;
        }

        /// <summary>
        /// Casts to j4A and returns the int from i02; every j4A helper below uses the same cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int QueryAccountManagerNumber(object manager)
        {
            return ((j4A)manager).i02();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetTheseArticlesAreNewText()
        {
            return AppResources.AccountTheseArticlesAreNew;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetThisArticleIsNewText()
        {
            return AppResources.AccountThisArticleIsNew;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewArticleNotActivatedText()
        {
            return AppResources.AccountNewArticleNotActivated;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountManager()
        {
            return BelviVo.QvxApp.AccountManager;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Format2(object format, object arg0, object arg1)
        {
            return string.Format((string)format, arg0, arg1);
        }

        /// <summary>
        /// Static wrapper that calls F0E with no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TriggerUpdate()
        {
            F0E();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryAccountManagerState(object manager)
        {
            return ((j4A)manager).s0I();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNotActivatedHintText()
        {
            return AppResources.AccountNotActivatedHint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDialogCancelText()
        {
            return AppResources.DialogCancel;
        }

        /// <summary>
        /// On a Closing event, setting Cancel to true keeps the window open; false lets it close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetCancel(object args, bool cancel)
        {
            ((CancelEventArgs)args).Cancel = cancel;
        }

        /// <summary>
        /// Casts to j4A and calls Save on the account manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveAccountManager(object manager)
        {
            ((j4A)manager).Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNoLicenceViewerHintText()
        {
            return AppResources.NoLicenceViewerHint;
        }

        /// <summary>
        /// Casts to j4A and calls W1Z.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void UpdateAccountManager(object manager)
        {
            ((j4A)manager).W1Z();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Color GetControlColor()
        {
            return SystemColors.Control;
        }

        /// <summary>
        /// color is a struct passed by value, so only control is cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetBackgroundColor(object control, Color color)
        {
            ((Control)control).BackgroundColor = color;
        }

        /// <summary>
        /// Forwards index to the LazyTabControl's xS4 method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabIndex(object tab, int index)
        {
            ((LazyTabControl)tab).xS4(index);
        }

        /// <summary>
        /// content must be an Eto Control; setting it replaces whatever the panel showed before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetContent(object panel, object content)
        {
            ((Panel)panel).Content = (Control)content;
        }

        /// <summary>
        /// Eto's int-to-Padding conversion applies the same value to all four sides, so 10 gives 10
        /// on left, top, right and bottom.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Padding ToPadding(int value)
        {
            return (Padding)value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPadding(object panel, Padding padding)
        {
            ((Panel)panel).Padding = padding;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountText()
        {
            return AppResources.TextAccount;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMyLicensesText()
        {
            return AppResources.AccountMyLicenses;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManualImportText()
        {
            return AppResources.AccountManualImport;
        }

        /// <summary>
        /// Calls A6T.UDGQfz with no arguments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RuntimeInit()
        {
            A6T.UDGQfz();
        }

        /// <summary>
        /// Works for any Eto TextControl, such as a Label or Button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetText(object control, object text)
        {
            ((TextControl)control).Text = (string)text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetWidth(object control, int width)
        {
            ((Control)control).Width = width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountManagerMessage(object manager)
        {
            return ((j4A)manager).f1O();
        }

        /// <summary>
        /// Writes the machine name onto the o3 account via its Mashinename property; GetMachineName
        /// reads the same property.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMachineName(object account, object name)
        {
            ((o3)account).Mashinename = (string)name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetDeviceNameText()
        {
            return AppResources.TextDeviceName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetMachineName(object account)
        {
            return ((o3)account).Mashinename;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetActivateDemoText()
        {
            return AppResources.AccountActivateDemo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisible(object control, bool visible)
        {
            ((Control)control).Visible = visible;
        }

        /// <summary>
        /// handler must be a j4A.o8A delegate; it is added to OnVerifying, not replacing handlers
        /// already attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddVerifyingHandler(object manager, object handler)
        {
            ((j4A)manager).OnVerifying += (j4A.o8A)handler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool QueryAccountManagerFlag(object manager)
        {
            return ((j4A)manager).C1T();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPasswordText()
        {
            return AppResources.TextLoginPassword;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetWelcomeText()
        {
            return AppResources.AccountWelcome;
        }

        /// <summary>
        /// A null argument returns true, the same as an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmpty(object value)
        {
            return string.IsNullOrEmpty((string)value);
        }

        /// <summary>
        /// Returns the local computer's NetBIOS name, which differs from the name stored on the
        /// account through SetMachineName.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetEnvironmentMachineName()
        {
            return Environment.MachineName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVerifyText()
        {
            return AppResources.AccountVerify;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountManagerResult(object manager)
        {
            return ((j4A)manager).O1s();
        }

        /// <summary>
        /// The argument must be a LanraVia.User.Authentification, such as the object
        /// GetAccountAuthentication returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsAuthenticationOk(object authentification)
        {
            return ((LanraVia.User.Authentification)authentification).IsOk;
        }

        /// <summary>
        /// Requires a ButtonWithProgress; a plain Button throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetButtonEnabled(object button, bool enabled)
        {
            ((ButtonWithProgress)button).Enabled = enabled;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetManualImportHintText()
        {
            return AppResources.AccountManualImportHint1;
        }

        /// <summary>
        /// Requires an Eto Label; the WrapMode decides how long text breaks across lines.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetWrap(object label, WrapMode wrap)
        {
            ((Label)label).Wrap = wrap;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetImportLicText()
        {
            return AppResources.AccountImportLic;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetArticleNoText()
        {
            return AppResources.ArticleNo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetCharSampleText()
        {
            return AppResources.CharSample;
        }

        /// <summary>
        /// Sets the hint text shown in an empty LabelTextbox.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPlaceholder(object textbox, object placeholder)
        {
            ((BelviVo.UI.LabelTextbox)textbox).Placeholder = (string)placeholder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSerialNoText()
        {
            return AppResources.SerialNo;
        }

        /// <summary>
        /// handler must be a LabelTextbox.ValueChangedDelegate; it is added to OnNewValue alongside
        /// any existing handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddNewValueHandler(object textbox, object handler)
        {
            ((BelviVo.UI.LabelTextbox)textbox).OnNewValue += (BelviVo.UI.LabelTextbox.ValueChangedDelegate)handler;
        }

        /// <summary>
        /// Runs the Action synchronously on the calling thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeAction(object action)
        {
            ((Action)action).Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetImportLic7HintText()
        {
            return AppResources.AccountImportLic7Hint1;
        }

        /// <summary>
        /// Reads the Verified flag of an o3 account.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsVerified(object account)
        {
            return ((o3)account).Verified;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetVerifyHintText()
        {
            return AppResources.AccountVerifyHint1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetReadLic7Text()
        {
            return AppResources.AccountReadLic7;
        }

        /// <summary>
        /// Returns what j4A.o1g yields, which OnAccountRefreshed passes to IsAuthenticationOk.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetAccountAuthentication(object manager)
        {
            return ((j4A)manager).o1g();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetUsernameText()
        {
            return AppResources.TextLoginUsername;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetNewLine()
        {
            return Environment.NewLine;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSubscriptionInputText()
        {
            return AppResources.TourenfahrerAboInput;
        }

        /// <summary>
        /// The array must be string[]; null elements add nothing, so {\"a\", null, \"b\"} gives
        /// \"ab\".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ConcatArray(object values)
        {
            return string.Concat((string[])values);
        }

        [Serializable]
        private sealed partial class Callbacks
        {
            /// <summary>
            /// Created once in the static constructor; readonly, so it never changes afterwards.
            /// </summary>
            public static readonly AccountView.Callbacks Instance;
            public static Action RefreshAction;
            /// <summary>
            /// Has the same signature as IsActivated, so that method can be stored here as a
            /// delegate.
            /// </summary>
            public static Func<k0, bool> IsActivatedFilter;
            /// <summary>
            /// Has the same signature as ToSerialAndArticle.
            /// </summary>
            public static Func<k0, Tuple<string, string>> SerialArticleSelector;
            /// <summary>
            /// Has the same signature as Matches.
            /// </summary>
            public static Func<k0, bool> MatchFilter;
            public static Action<k0> ModuleAction;
            public static Func<k0, string> ModuleTextSelector;
            public static EventHandler<EventArgs> ClosedHandler;
            /// <summary>
            /// Unlike Instance, this slot is writable.
            /// </summary>
            internal static AccountView.Callbacks Current;

            [MethodImpl(MethodImplOptions.NoInlining)]
            static Callbacks()
            {
                // LFHR runs before Instance is built, so it has already run when the instance
                // constructor calls it a second time.
                LFHR();
                Instance = new AccountView.Callbacks();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Callbacks()
            {
                LFHR();
            }

            /// <summary>
            /// Calls fFHF with no arguments; its signature matches the RefreshAction slot.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void Refresh()
            {
                fFHF();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool IsActivated(k0 m)
            {
                // True only if the module's status from pFHa is Activated and rFHS returns false;
                // any other status, or rFHS true, gives false.
                return pFHa(m) == QvxUserShared.User.ModuleActivationStatus.Activated && !rFHS(m);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal Tuple<string, string> ToSerialAndArticle(k0 m)
            {
                // Item1 is the module's Serial and Item2 its QvArticleNo, so a module with serial
                // \"S1\" and article \"A9\" gives (\"S1\", \"A9\").
                return new Tuple<string, string>(m.Serial, m.QvArticleNo);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool Matches(k0 m)
            {
                // Takes the value that lFHv derives from the module and returns whatever Ou.Pm5
                // decides for it.
                return Ou.Pm5(lFHv(m));
            }
        }
    }
}
