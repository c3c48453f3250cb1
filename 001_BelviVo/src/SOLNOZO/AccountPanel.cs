/*
 * Builds and shows an account dialog on top of Eto.Forms. CreateLoginContent assembles a login
 * form: a hint label, user-name and password controls bound to the account manager's current
 * Authentification, and a link. Each edit in those controls calls OnLoginValueChanged, which runs
 * v79 and then reads IsOk again. ShowAccountDialogAsync keeps at most one dialog open through the
 * static field rqs: while rqs is set, a call only focuses the open dialog. Most static members are
 * small wrappers that cast object arguments and forward them to Eto, AppResources, string methods
 * or uXm members, and nested Handlers caches shared delegates.
 */
namespace SOLNOZO
{
    public partial class AccountPanel : Eto.Forms.Panel
    {
        /// <summary>
        /// Returns the login layout and registers no state of its own beyond wiring
        /// OnLoginValueChanged into both input controls and caching the link's click delegate in
        /// Handlers.ClickHandler. The returned control must still be placed by the caller, for
        /// example through SetContent.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Eto.Forms.Control CreateLoginContent()
        {
            // One delegate instance is shared by both input controls, so user-name and password
            // edits take exactly the same path.
            System.Action<object, object> onValueChanged = new System.Action<object, object>(OnLoginValueChanged);
            // Fetched once and handed to both controls, so both edit the same Authentification
            // object that OnLoginValueChanged later reads IsOk from. The cast throws
            // InvalidCastException if HUc returns some other type.
            LanraVia.User.Authentification authentification = (LanraVia.User.Authentification)GetAuthentification(GetAccountManager());

            // Both controls get the same numeric arguments 0, 100 and 200. They differ only in
            // their texts and in the last flag, which is false here and true for the password
            // control.
            BelviVo.Settings.Controls.NumericSettingControl<string> userName = new BelviVo.Settings.Controls.NumericSettingControl<string>(LanraVia.Localization.AppResources.TextLoginUsername, authentification, (string)GetString(27998), 0, 100, 200, false)
            {
                ValueChangedAction = onValueChanged
            };
            // The label text comes from a wrapper method, while the user-name control above reads
            // AppResources directly; both resolve to AppResources strings.
            BelviVo.Settings.Controls.NumericSettingControl<string> password = new BelviVo.Settings.Controls.NumericSettingControl<string>((string)GetLoginPasswordText(), authentification, (string)GetString(28018), 0, 100, 200, true)
            {
                ValueChangedAction = onValueChanged
            };

            // The label is sized by width only, so its text is expected to wrap or lay out within
            // Kqq.
            Eto.Forms.Label hintLabel = new Eto.Forms.Label();
            // The hint is joined in this order: string 28138, a blank line made of two newlines,
            // the Tourenfahrer subscription input text, and one trailing newline. Each newline is
            // Environment.NewLine, so the line endings depend on the platform.
            SetText(hintLabel, ConcatAll(new string[]{(string)GetString(28138),
            (string)GetNewLine(),
            (string)GetNewLine(),
            (string)GetTourenfahrerAboInputText(),
            (string)GetNewLine()}));
            // Fixing the width here keeps the hint from stretching the layout to the full length
            // of its text.
            SetWidth(hintLabel, Kqq);

            Eto.Forms.LinkButton link = new Eto.Forms.LinkButton();
            // The leading newline puts vertical space between the password control and the link
            // text.
            link.Text = (string)GetNewLine() + (string)p31.wPlS(28194);
            // The ?? assignment creates the click delegate on the first build only and stores it,
            // so every later login form reuses the same delegate bound to Handlers.Instance.bmu.
            // Removing the cache would still work, but each build would then allocate a new
            // delegate.
            link.Click += Handlers.ClickHandler ?? (Handlers.ClickHandler = new System.EventHandler<System.EventArgs>(Handlers.Instance.bmu));

            // The array order sets the on-screen order: hint, user name, password, link.
            // Reordering the array reorders the form.
            return BelviVo.UI.StandardLayouts.Ldl(new object[]{hintLabel,
            userName,
            password,
            link});
        }
        /// <summary>
        /// Runs on every value change of either login control. It first runs v79, then asks the
        /// account manager for its Authentification again and reads IsOk. That means it reads
        /// whatever HUc returns at that moment, not the object captured when the form was built.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnLoginValueChanged(object sender, object value)
        {
            v79();
            // The cast to uXm throws if QvxApp.AccountManager is of another type.
            IsAuthentificationOk(((uXm)GetAccountManager()).HUc());
        }
        /// <summary>
        /// Reports whether uJs is unset. Callers can check this before GetInstance to avoid working
        /// with a null panel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsInstanceNull()
        {
            return uJs == null;
        }
        /// <summary>
        /// Returns null while uJs is null and throws InvalidCastException if uJs holds something
        /// other than an AccountPanel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static AccountPanel GetInstance()
        {
            return (AccountPanel)uJs;
        }
        /// <summary>
        /// Returned as object, so callers pass it back into InvokeOnApplication, which casts it
        /// again.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetApplication()
        {
            return Eto.Forms.Application.Instance;
        }
        /// <summary>
        /// Expects a to be the Eto Application and b a System.Action. Eto's Invoke runs the action
        /// on the UI thread and returns after it has run. A b of any other delegate type throws
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeOnApplication(object a, object b)
        {
            ((Eto.Forms.Application)a).Invoke((System.Action)b);
        }
        /// <summary>
        /// Each parameterless Get…Text method returns one AppResources string as object, which
        /// callers cast back to string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetArticleNoLicFoundText()
        {
            return LanraVia.Localization.AppResources.AccountArticleNoLicFound;
        }
        /// <summary>
        /// Central lookup for numeric string ids. It forwards the id unchanged to p31.wPlS, the
        /// same call the link text and ShowAccountDialogAsync make directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetString(int a)
        {
            return p31.wPlS(a);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAskGotoShopText()
        {
            return LanraVia.Localization.AppResources.AccountAskGotoShop;
        }
        /// <summary>
        /// Every argument must be a string or null. A null adds nothing, for example ("a", null,
        /// "b", "c") gives "abc". Any other type throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concat4(object a, object b, object c, object d)
        {
            return (string)a + (string)b + (string)c + (string)d;
        }
        /// <summary>
        /// b must be an object[] whose items fill {0}, {1} and so on in a. A placeholder index at
        /// or beyond the array length throws FormatException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object FormatArgs(object a, object b)
        {
            return string.Format((string)a, (object[])b);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallHelper(object a)
        {
            // Passes its argument unchanged to BelviVo.Helper.vbx.
            BelviVo.Helper.vbx(a);
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetQvxVersionNeededText()
        {
            return LanraVia.Localization.AppResources.AccountQvxVersionNeededForFunktion;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concat3(object a, object b, object c)
        {
            return (string)a + (string)b + (string)c;
        }
        /// <summary>
        /// b, c and d fill {0}, {1} and {2} of the format string a in that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Format3(object a, object b, object c, object d)
        {
            return string.Format((string)a, b, c, d);
        }
        /// <summary>
        /// Expects a BelviVo.Settings.Settings and returns its General part. That part is the input
        /// GetAutomaticCheckForNewModules expects.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetGeneralSettings(object a)
        {
            return ((BelviVo.Settings.Settings)a).General;
        }
        /// <summary>
        /// Together with GetGeneralSettings this reads settings.General.AutomaticCheckForNewModules
        /// in two steps.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool GetAutomaticCheckForNewModules(object a)
        {
            return ((BelviVo.Settings.GeneralSettings)a).AutomaticCheckForNewModules;
        }
        /// <summary>
        /// Like every Call… wrapper here, it casts a to uXm, so passing GetAccountManager()'s
        /// result fits, and any other type throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int CallV73(object a)
        {
            return ((uXm)a).V73();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetNewArticleNotActivatedText()
        {
            return LanraVia.Localization.AppResources.AccountNewArticleNotActivated;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAccountManager()
        {
            return BelviVo.QvxApp.AccountManager;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CallRU8(object a)
        {
            return ((uXm)a).rU8();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool CallA7m(object a)
        {
            return ((uXm)a).A7m();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetNotActivatedHintText()
        {
            return LanraVia.Localization.AppResources.AccountNotActivatedHint;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDialogCancelText()
        {
            return LanraVia.Localization.AppResources.DialogCancel;
        }
        /// <summary>
        /// b fills {0} and c fills {1}. A format string that uses {2} or higher throws
        /// FormatException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Format2(object a, object b, object c)
        {
            return string.Format((string)a, b, c);
        }
        /// <summary>
        /// Setting Cancel to true on the CancelEventArgs of a Closing event keeps the window open.
        /// Setting it to false lets the close go ahead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetCancel(object a, bool b)
        {
            ((System.ComponentModel.CancelEventArgs)a).Cancel = b;
        }
        /// <summary>
        /// Saves the account manager's current state through uXm.Save.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SaveAccountManager(object a)
        {
            ((uXm)a).Save();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetNoLicenceViewerHintText()
        {
            return LanraVia.Localization.AppResources.NoLicenceViewerHint;
        }
        /// <summary>
        /// Null arguments add nothing, so Concat2(null, null) yields an empty string rather than
        /// null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object Concat2(object a, object b)
        {
            return (string)a + (string)b;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallBUX(object a)
        {
            ((uXm)a).bUX();
        }
        /// <summary>
        /// Takes no argument and calls g3U.X6TCvz.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CallG3U()
        {
            g3U.X6TCvz();
        }
        /// <summary>
        /// Used with SetBackgroundColor to give a control the platform's standard control
        /// background.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Eto.Drawing.Color GetControlColor()
        {
            return Eto.Drawing.SystemColors.Control;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetBackgroundColor(object a, Eto.Drawing.Color b)
        {
            ((Eto.Forms.Control)a).BackgroundColor = b;
        }
        /// <summary>
        /// Replaces the panel's single child control. a must be a Panel, such as this AccountPanel,
        /// and b any Eto Control.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetContent(object a, object b)
        {
            ((Eto.Forms.Panel)a).Content = (Eto.Forms.Control)b;
        }
        /// <summary>
        /// Eto converts an int into a Padding with that value on all four sides, so 10 gives left,
        /// top, right and bottom of 10 each.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Eto.Drawing.Padding ToPadding(int a)
        {
            return (Eto.Drawing.Padding)a;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPadding(object a, Eto.Drawing.Padding b)
        {
            ((Eto.Forms.Panel)a).Padding = b;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAccountText()
        {
            return LanraVia.Localization.AppResources.TextAccount;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetMyLicensesText()
        {
            return LanraVia.Localization.AppResources.AccountMyLicenses;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetManualImportText()
        {
            return LanraVia.Localization.AppResources.AccountManualImport;
        }
        /// <summary>
        /// Works on any Eto Control. It is the same setter CreateLoginContent uses to fix the hint
        /// label at Kqq.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetWidth(object a, int b)
        {
            ((Eto.Forms.Control)a).Width = b;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CallQU2(object a)
        {
            return ((uXm)a).qU2();
        }
        /// <summary>
        /// Reads Mashinename from a jy and returns it as object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetMachineName(object a)
        {
            return ((jy)a).Mashinename;
        }
        /// <summary>
        /// Treats both null and "" as empty. Any non-string argument throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsNullOrEmpty(object a)
        {
            return string.IsNullOrEmpty((string)a);
        }
        /// <summary>
        /// Returns the local computer's name, in the form that SetMachineName can store into a jy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetEnvironmentMachineName()
        {
            return System.Environment.MachineName;
        }
        /// <summary>
        /// b must be a string or null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetMachineName(object a, object b)
        {
            ((jy)a).Mashinename = (string)b;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetDeviceNameText()
        {
            return LanraVia.Localization.AppResources.TextDeviceName;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetActivateDemoText()
        {
            return LanraVia.Localization.AppResources.AccountActivateDemo;
        }
        /// <summary>
        /// Shows or hides any Eto Control without removing it from its layout.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetVisible(object a, bool b)
        {
            ((Eto.Forms.Control)a).Visible = b;
        }
        /// <summary>
        /// Adds b to OnVerifying. Each call adds another subscription, so registering the same
        /// handler twice makes it run twice per event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddVerifyingHandler(object a, object b)
        {
            ((uXm)a).OnVerifying += (uXm.pxh)b;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CallSUe(object a)
        {
            return ((uXm)a).SUe();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLoginEmailText()
        {
            return LanraVia.Localization.AppResources.TextLoginEmail;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetLoginPasswordText()
        {
            return LanraVia.Localization.AppResources.TextLoginPassword;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetWelcomeText()
        {
            return LanraVia.Localization.AppResources.AccountWelcome;
        }
        /// <summary>
        /// Works on any Eto TextControl, which includes the Label used for the login hint. A null b
        /// clears the text.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetText(object a, object b)
        {
            ((Eto.Forms.TextControl)a).Text = (string)b;
        }
        /// <summary>
        /// Expects the Authentification returned by HUc. OnLoginValueChanged calls it in that way.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsAuthentificationOk(object a)
        {
            return ((LanraVia.User.Authentification)a).IsOk;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetActivateAppTitleText()
        {
            return LanraVia.Localization.AppResources.ActivateAppTitle;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResource6130()
        {
            return QvLoc.Resources.Resources7.r6130;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetManualImportHint1Text()
        {
            return LanraVia.Localization.AppResources.AccountManualImportHint1;
        }
        /// <summary>
        /// Controls how a Label breaks text that is longer than its width.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetWrap(object a, Eto.Forms.WrapMode b)
        {
            ((Eto.Forms.Label)a).Wrap = b;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetImportLicText()
        {
            return LanraVia.Localization.AppResources.AccountImportLic;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetArticleNoText()
        {
            return LanraVia.Localization.AppResources.ArticleNo;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetCharSampleText()
        {
            return LanraVia.Localization.AppResources.CharSample;
        }
        /// <summary>
        /// Sets the hint text a BelviVo LabelTextbox shows while it is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetPlaceholder(object a, object b)
        {
            ((BelviVo.UI.LabelTextbox)a).Placeholder = (string)b;
        }
        /// <summary>
        /// Like AddVerifyingHandler, this adds another subscription on each call, so repeated calls
        /// stack handlers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddNewValueHandler(object a, object b)
        {
            ((BelviVo.UI.LabelTextbox)a).OnNewValue += (BelviVo.UI.LabelTextbox.ValueChangedDelegate)b;
        }
        /// <summary>
        /// A null a throws NullReferenceException, and a delegate of another type throws
        /// InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InvokeAction(object a)
        {
            ((System.Action)a).Invoke();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetImportLic7Hint1Text()
        {
            return LanraVia.Localization.AppResources.AccountImportLic7Hint1;
        }
        /// <summary>
        /// Reads the Verified flag of a jy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool IsVerified(object a)
        {
            return ((jy)a).Verified;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetVerifyHint1Text()
        {
            return LanraVia.Localization.AppResources.AccountVerifyHint1;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetReadLic7Text()
        {
            return LanraVia.Localization.AppResources.AccountReadLic7;
        }
        /// <summary>
        /// Returns the account manager's current Authentification from uXm.HUc. It is the object
        /// that CreateLoginContent binds to its two input controls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetAuthentification(object a)
        {
            return ((uXm)a).HUc();
        }
        /// <summary>
        /// This is "\r\n" on Windows and "\n" on other platforms.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetNewLine()
        {
            return System.Environment.NewLine;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetTourenfahrerAboInputText()
        {
            return LanraVia.Localization.AppResources.TourenfahrerAboInput;
        }
        /// <summary>
        /// Joins the array in order, and null items count as empty. A null array throws
        /// ArgumentNullException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConcatAll(object a)
        {
            return string.Concat((string[])a);
        }

        /// <summary>
        /// Opens the account dialog, or focuses it if it is already open. sq1 is reset and
        /// AccountManager.IUh runs on every call, even when the call only focuses an open dialog.
        /// </summary>
        public static async System.Threading.Tasks.Task ShowAccountDialogAsync()
        {
            // Reset first, before the early return below, so both paths leave sq1 false.
            sq1 = false;
            BelviVo.QvxApp.AccountManager.IUh();
            // A non-null rqs is taken to mean the dialog is still open. Until something sets rqs
            // back to null, every call just focuses the old dialog and never builds a new one.
            if (rqs != null)
            {
                ((Eto.Forms.Control)rqs).Focus();
                return;
            }

            // A fresh panel becomes the dialog's content, so each newly opened dialog starts from
            // a new panel.
            AccountPanel content = new AccountPanel();
            // The title suffix is string 27594 followed by the version of the assembly running
            // this code.
            string version = (string)GetString(27594) + (string)LanraVia.HelperX.GetAssemblyVersion(System.Reflection.Assembly.GetExecutingAssembly());
            // The dialog title joins the localized account text with the version suffix. The
            // subtitle is AccountManage, and the last argument is string 227426.
            BelviVo.UI.DialogEx dialog = new BelviVo.UI.DialogEx(LanraVia.Localization.AppResources.TextAccount + version, LanraVia.Localization.AppResources.AccountManage, content, (string)GetString(227426));
            // rqs is stored before the modal await, so a call made while the dialog is open sees
            // it and only focuses it.
            rqs = dialog;

            // The language check picks one of two path strings: 227552 for German and 227524
            // otherwise. The chosen path is then joined to the base string 227470.
            string shopPath = LanraVia.Localization.LocalizedStrings.IsGerman ? p31.wPlS(227552) : p31.wPlS(227524);
            dialog.G4F(LanraVia.Localization.AppResources.TextVisitQvShop, (string)GetString(227470) + shopPath);
            // The width comes from dq7 and the height is fixed at 600. Resizable lets the user
            // change both afterwards.
            dialog.Size = new Eto.Drawing.Size(dq7, 600);
            dialog.Resizable = true;
            dialog.f45();
            // The dialog's abort button is relabelled with the localized close text.
            dialog.AbortButton.Text = LanraVia.Localization.AppResources.CloseButton;
            // a7J runs after the window has closed, and C7x runs before it closes. C7x receives
            // CancelEventArgs and can therefore keep the dialog open, for example through
            // SetCancel.
            dialog.Closed += new System.EventHandler<System.EventArgs>(a7J);
            dialog.Closing += new System.EventHandler<System.ComponentModel.CancelEventArgs>(C7x);

            // The task finishes only once the modal dialog has closed, so callers that await this
            // method resume after the user leaves the dialog.
            await dialog.ShowModalAsync();
        }

        [System.Serializable]
        private sealed partial class Handlers
        {
            /// <summary>
            /// The object whose bmu method the cached link-click delegate is bound to.
            /// </summary>
            public static readonly AccountPanel.Handlers Instance;
            /// <summary>
            /// Slots for cached delegates. They are shared statically by every AccountPanel, so any
            /// delegate stored here is reused across panels and dialogs.
            /// </summary>
            public static System.Action CachedAction;
            public static System.Func<Dg, bool> BoolSelector;
            public static System.Func<Dg, System.Tuple<string, string>> TupleSelector;
            public static System.Func<Dg, bool> SecondBoolSelector;
            public static System.Action<Dg> DgAction;
            public static System.Func<Dg, string> StringSelector;
            /// <summary>
            /// Stays null until the first CreateLoginContent call stores the link-click delegate
            /// here, and that one delegate is reused on every later call.
            /// </summary>
            public static System.EventHandler<System.EventArgs> ClickHandler;
            internal static AccountPanel.Handlers Default;
        }
    }
}
