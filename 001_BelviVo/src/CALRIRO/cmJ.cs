/*
 * Builds a settings panel from five tab pages (login, modules, verification, license, additional),
 * and adds static handlers that show a prompt and run a follow-up call only when the user
 * confirms. Each Create…Control method builds its controls, stores the ones that change later in a
 * per-page scope object, wires that object's handlers to clicks and value changes, and returns a
 * StandardLayouts arrangement. The static fields are shared by all instances: a dialog reference,
 * the second login button, the label width 170, the last addtime acted on, and a flag that makes
 * dYZ save first. gYt moves cYW onto the UI thread.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Eto.Forms;
using BelviVo.Settings.Controls;
using BelviVo.UI;

namespace CALRIRO
{
    public partial class cmJ : Panel
    {
        /// <summary>
        /// Set by tY7; while true, dYZ calls Save on the object from AIi before its other steps.
        /// </summary>
        static bool iYq = false;

        /// <summary>
        /// DYV is overwritten each time CreateLoginControl runs, so it refers to the login page
        /// built last.
        /// </summary>
        static DialogEx dYB; static ButtonWithProgress DYV;
        /// <summary>
        /// UYr (170) is the width xIw applies to labels on the account, login, verification and
        /// license pages.
        /// </summary>
        static int yYx, UYr = 170;
        /// <summary>
        /// Last positive addtime that cYW prompted for, kept so the same value does not prompt
        /// twice in a row.
        /// </summary>
        static int YYm;
        static object MIP;

        /// <summary>
        /// Runs the body held in the ds struct: the builder from zIQ is stored, the state starts at
        /// -1, Start receives the struct by reference so its state stays in one place, and the
        /// builder's Task is returned for callers to await.
        /// </summary>
        internal static Task pYi()
        {
            ds stateMachine = default;
            stateMachine.bpm = zIQ();
            stateMachine.bpl = -1;
            stateMachine.bpm.Start(ref stateMachine);
            return stateMachine.bpm.Task;
        }

        public static void gYt()
        {
            // Eto's Application.Instance.Invoke runs cYW on the UI thread and waits for it, so gYt
            // may be called from a background thread.
            Application.Instance.Invoke(() => cYW());
        }

        void tY7()
        {
            iYq = true;
        }

        internal static void FYK(object Absender, object args, QvxUserShared.User.ModuleUsageAllowed Gültigkeit, jF6 errors = jF6.Navi)
        {
            // jF6.Navi counts as no error, so the fourth format value becomes an empty string
            // instead of the enum name.
            var message = kIc(dIe(bIB(), swa.Ko63(32548), hII(), swa.Ko63(32578)), new object[] { Absender, args, Gültigkeit.ToString(), errors == jF6.Navi ? "" : errors.ToString() });
            // Jhx gets the text with OK as the default button; NhF runs only when Jhx returns
            // true.
            if (BelviVo.Helper.Jhx(message, null, MessageBoxDefaultButton.OK))
                BelviVo.Helper.NhF(QIa(aIb(30514), Absender));
        }

        /// <summary>
        /// Same confirm-then-act pattern as FYK without the validity value; the follow-up goes
        /// through mIo instead of NhF.
        /// </summary>
        internal static void lYj(object Absender, object args, jF6 errors = jF6.Navi)
        {
            if (BelviVo.Helper.Jhx(VIr(rIZ(uI9(), swa.Ko63(30506), hII()), errors, Absender, args), null, MessageBoxDefaultButton.OK))
                mIo(QIa(aIb(30514), Absender));
        }

        /// <summary>
        /// Example: when YIX passes and VIU returns 3 with YYm already 3, nothing happens; when it
        /// returns 4, YYm becomes 4 and the text comes from hIn(jIL(), 4).
        /// </summary>
        internal static void cYW()
        {
            if (!YIX(hIy(lIt()))) return;

            int addtime = VIU(AIi());
            // Zero or negative values never prompt, and neither does a repeat of the last value.
            if (addtime <= 0 || addtime == YYm)
                return;

            // YYm is updated before the prompt, so declining does not bring the same prompt back
            // on the next call.
            YYm = addtime;

            string ping;
            // A value of exactly 1 uses the single text from bI8; any larger value is formatted in
            // through hIn.
            if (addtime == 1)
            {
                ping = (string)bI8();
            }
            else
            {
                ping = (string)hIn(jIL(), addtime);
            }

            if (BelviVo.Helper.Jhx(yIp(KIC(), ping, BelviVo.QvxApp.AccountManager.wlM()), null, MessageBoxDefaultButton.OK))
            {
                SI1();
            }
        }

        /// <summary>
        /// Handler for a cancellable event; args must be a CancelEventArgs, or the cast fails.
        /// </summary>
        static void WYH(object sender, object args)
        {
            // When elz() is zero or less, the event is left as it is.
            if (BelviVo.QvxApp.AccountManager.elz() <= 0)
                return;

            // The result of PIS is discarded here; the call simply runs before the hint text is
            // built.
            PIS(AIi());
            // Cancel is the inverse of MhV's result, so a false answer from MhV cancels the event.
            var text = string.Format(LanraVia.Localization.AppResources.AccountNotActivatedHint, VIU(AIi()), qI2());
            ((CancelEventArgs)args).Cancel = !BelviVo.Helper.MhV(text, null, MessageBoxDefaultButton.OK);
        }

        private static void dYZ(object Absender, object @event)
        {
            if (iYq)
            {
                ((Qme)AIi()).Save();
            }

            // The prompt appears only when PIS returns false for the account manager.
            if (!PIS(BelviVo.QvxApp.AccountManager))
            {
                string text = (string)aIb(32608);
                if (BelviVo.Helper.Jhx(rIu(), null, MessageBoxDefaultButton.OK))
                {
                    // The text from aIb(32608) is appended to the value of swa.Ko63(30514) and
                    // passed to mIo.
                    mIo(string.Concat(swa.Ko63(30514), text));
                }
            }

            // IIW runs whatever the prompt outcome; dYB is cleared afterwards.
            IIW(AIi());
            dYB = null;
        }

        public cmJ()
        {
            // QIA runs before any page is built.
            QIA();

            var tab = new LazyTabControl();
            uIk(tab, xIF());

            // The order of these Add calls sets the order of the tabs.
            tab.Pages.Add(CreateLoginPage());
            tab.Pages.Add(CreateModulePage());
            tab.Pages.Add(CreateVerificationPage());
            tab.Pages.Add(CreateLicensePage());
            tab.Pages.Add(CreateAdditionalPage());

            GIK(tab, 0);
            Content = tab;
            oI0(this, OI4(6));
        }

        /// <summary>
        /// Builds an account page from CreateAccountControl with the same title source, eIE(), as
        /// the login page.
        /// </summary>
        LazyTabPage XYb()
        {
            return LazyTabPage.VKL(new Func<Control>(CreateAccountControl), eIE(), true);
        }

        LazyTabPage CreateLoginPage()
        {
            return LazyTabPage.VKL(new Func<Control>(CreateLoginControl), eIE(), true);
        }

        LazyTabPage CreateModulePage()
        {
            // The module page alone passes false as the third argument.
            return LazyTabPage.VKL(new Func<Control>(CreateModuleControl), rIj(), false);
        }

        LazyTabPage CreateVerificationPage()
        {
            return LazyTabPage.VKL(new Func<Control>(CreateVerificationControl), hIf(), true);
        }

        LazyTabPage CreateLicensePage()
        {
            return LazyTabPage.VKL(new Func<Control>(CreateLicenseControl), aIb(32632), true);
        }

        LazyTabPage CreateAdditionalPage()
        {
            return LazyTabPage.VKL(new Func<Control>(KYv), aIb(32656), true);
        }

        Control CreateAccountControl()
        {
            // The scope object keeps this panel, the state label and the button so its handlers
            // can update them after the method returns.
            var scope = new du();
            scope.ton2 = this;

            const int W = 100;
            const int W_1 = 200;
            int buttonWidth = 170;

            string title = (string)aIb(32680);
            var labelTitle = new Label();
            labelTitle.Text = title;
            xIw(labelTitle, UYr);

            var labelState = new Label();
            xIw(labelState, UYr);
            scope.ronh = labelState;

            // When DIN returns true for the current value, YIM stores Environment.MachineName.
            if (DIN(cIY(bIT(BelviVo.QvxApp.AccountManager))))
            {
                YIM(bIT(BelviVo.QvxApp.AccountManager), System.Environment.MachineName);
            }

            // W and W_1 (100 and 200) are the two width arguments for the caption and the field.
            var textboxAccount = new LabelTextbox((string)AI5(), (string)cIY(((Qme)AIi()).zlT()), W, W_1, false, false, "");

            var button = new ButtonWithProgress((string)DID(), buttonWidth, true, false);
            GIO(button, false);
            scope.QonS = button;
            scope.QonS.Click += scope.fonP;

            scope.zonL = scope.Eonf;
            // GIv registers a Qme.rLc delegate over scope.ronJ; zonL is then invoked once with
            // iIl(AIi()) so the page gets its state at creation.
            GIv(AIi(), new Qme.rLc(scope.ronJ));
            scope.zonL.Invoke(iIl(AIi()));

            return StandardLayouts.IKN(new object[] { labelTitle, scope.Won8, scope.ronh, textboxAccount, scope.QonS });
        }

        Control CreateLoginControl()
        {
            var scope = new dw();
            scope.Lonc = this;

            const int W = 100;
            const int W_1 = 200;
            int buttonWidth = 170;

            // Both credential controls share this action, so a change to either one runs
            // scope.Jond.
            Action<object, object> _value_changed = scope.Jond;

            var authentification = (LanraVia.User.Authentification)fI3(AIi());

            var bindingUsername = new NumericSettingControl<string>(LanraVia.Localization.AppResources.TextLoginEmail, authentification, (string)aIb(32898), 0, W, W_1, false) { ValueChangedAction = _value_changed };
            // The password control differs from the user-name control only in its key and in
            // passing true as the last argument.
            var bindingPassword = new NumericSettingControl<string>(LanraVia.Localization.AppResources.TextLoginPassword, authentification, (string)aIb(32918), 0, W, W_1, true) { ValueChangedAction = _value_changed };

            var labelLogin = new Label();
            rIm(labelLogin, RIg());
            xIw(labelLogin, UYr);

            var labelState = new Label();
            xIw(labelState, UYr);
            scope.vonb = labelState;

            if (DIN(cIY(BelviVo.QvxApp.AccountManager.zlT())))
            {
                YIM(bIT(BelviVo.QvxApp.AccountManager), System.Environment.MachineName);
            }

            var uiMachineName = new LabelTextbox((string)AI5(), ((bF2)bIT(AIi())).Mashinename, W, W_1, false, false, "");

            // Enabled reflects IsOk only as it stands when the page is created.
            scope.gonW = new ButtonWithProgress((string)TIV(), buttonWidth, true, false) { Enabled = ((LanraVia.User.Authentification)fI3(BelviVo.QvxApp.AccountManager)).IsOk };
            scope.gonW.Click += scope.soni;

            var btnAccountCreateResendEmail = new ButtonWithProgress((string)DID(), buttonWidth, true, false);
            GIO(btnAccountCreateResendEmail, false);
            scope.nonZ = btnAccountCreateResendEmail;
            scope.nonZ.Click += scope.wont;

            var btnSecond = new ButtonWithProgress((string)mI6(), buttonWidth, true, false);
            GIO(btnSecond, false);
            DYV = btnSecond;
            ((ButtonWithProgress)DYV).Click += scope.Uon7;

            scope.donH = scope.FonK;
            GIv(AIi(), new Qme.rLc(scope.Tonj));
            // donH is called once with RlZ() right after the GIv registration to set the page's
            // initial state.
            scope.donH.Invoke(BelviVo.QvxApp.AccountManager.RlZ());

            return StandardLayouts.IKN(new object[] { labelLogin, bindingUsername, bindingPassword, scope.gonW, scope.vonb, uiMachineName, scope.nonZ, DYV });
        }

        Control CreateModuleControl()
        {
            var scope = new eb();
            scope.Bonw = this;

            scope.Ronu = new ButtonWithProgress((string)QIa(rIR(), aIb(162)), 0, true, false);
            scope.Ronu.Click += scope.tonU;

            Action<Xs, bool> moduleChanged = scope.conT;

            // SmM gets the button and the conT callback; VYR(null) runs before the control is
            // returned.
            var control = new SmM(scope.Ronu, moduleChanged);
            control.VYR(null);
            return control;
        }

        Control CreateVerificationControl()
        {
            var scope = new ec();
            scope.wonk = this;

            var labelInfo = new Label();
            rIm(labelInfo, jIJ());
            sIz(labelInfo, WrapMode.Word);
            xIw(labelInfo, UYr);

            var labelResult = new Label();
            rIm(labelResult, "");
            scope.Tona = labelResult;

            var labelCode = new Label();
            labelCode.Text = "";
            scope.eonr = labelCode;

            int labelWidth = 80;

            scope.sonm = new ButtonWithProgress((string)fes(), 0, true, false);

            // Placeholder text comes from yIp with sed(), a number and a text from aIb.
            scope.Uonx = new LabelTextbox((string)Uex(), "", labelWidth, 130, false, true, "") { Placeholder = (string)yIp(sed(), 6, aIb(32938)) };

            var textboxCode = new LabelTextbox((string)SeH(), "", labelWidth, 320, false, true, "");
            me7(textboxCode, yIp(sed(), 35, aIb(32954)));
            scope.Ton0 = textboxCode;

            // kone is assigned before seG gets it, and every handler is attached before the layout
            // is returned.
            scope.kone = scope.Honv;
            scope.Uonx.OnNewValue += scope.Kony;
            CeP(scope.Ton0, new LabelTextbox.ValueChangedDelegate(scope.jonq));
            ((Qme)AIi()).OnVerifying += scope.honB;
            seG(scope.kone);
            scope.sonm.Click += scope.TonV;

            return StandardLayouts.IKN(new object[] { labelInfo, StandardLayouts.TKE(new object[] { scope.Uonx, scope.eonr }), scope.Ton0, scope.sonm, scope.Tona });
        }

        Control CreateLicenseControl()
        {
            var scope = new ed();
            scope.WooI = this;

            var labelInfo = new Label();
            labelInfo.Text = (string)Ueq();
            labelInfo.Wrap = WrapMode.Word;
            xIw(labelInfo, UYr);

            scope.uoos = new Label();

            var labelState = new Label();
            object stateText;
            // The state label is empty when PeQ returns true, and otherwise shows Weh().
            if (PeQ(bIT(AIi())))
                stateText = "";
            else
                stateText = Weh();
            rIm(labelState, stateText);
            scope.DooD = labelState;

            scope.Roo5 = new ButtonWithProgress((string)fes(), 150, false, false);
            scope.Roo5.Click += scope.Eonz;

            scope.@bool = scope.loon;
            BelviVo.QvxApp.AccountManager.OnVerifying += scope.uoo3;
            // @bool is invoked right after the OnVerifying subscription, so the page gets its
            // state at creation.
            scope.@bool.Invoke();

            scope.PooY = new ButtonWithProgress((string)IeB(), 150, true, false);
            scope.PooY.Click += scope.yooC;

            // The plain new Label() entries are empty rows that space the layout.
            return StandardLayouts.IKN(new object[] { labelInfo, new Label(), scope.PooY, scope.uoos, new Label(), scope.Roo5, scope.DooD });
        }
    }
}
