/*
 * Builds a tabbed account settings panel and runs the account-related prompts around it. The
 * constructor creates a LazyTabControl and adds page objects. Each page gets a content-building
 * method as a delegate, and those methods wire their controls to closure objects whose handlers do
 * the work. They also register callbacks on the object returned by SyT(). Static members hold the
 * prompts: module not allowed, version required and new modules. Static fields carry state across
 * all instances, such as the credentials flag set by the credentials page and read in
 * HandleAccountUpdate.
 */
using System;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using QNE = global::BelviVo.Qvx.Qvb2.HginElb;
using BelviVo;
using BelviVo.Settings.Controls;
using BelviVo.UI;
using LanraVia.Localization;

namespace cq
{
    public partial class EN1 : Panel
    {
        /// <summary>
        /// Shared by every instance; OnCredentialsChanged sets it, and HandleAccountUpdate checks
        /// it to decide whether dyd runs before the update continues.
        /// </summary>
        private static bool credentialsChanged;
        private static object pendingRequest;
        private static object extraButton;
        private static int counter;
        private static int labelWidth;
        /// <summary>
        /// Last positive module count that CheckForNewModules prompted for; starts at 0, so the
        /// first positive count always gets past the repeat check.
        /// </summary>
        private static int lastModuleCount;
        private static object state;

        /// <summary>
        /// Sets up the state machine's builder and its initial state of -1, starts it by reference,
        /// and returns the builder's Task, which completes when the machine finishes.
        /// </summary>
        internal static Task StartAsync()
        {
            var stateMachine = new fe();
            stateMachine.bwu = v1l();
            stateMachine.bwt = -1;
            stateMachine.bwu.Start(ref stateMachine);
            return stateMachine.bwu.Task;
        }

        public static void kto()
        {
            Y1K(s1Y(), new Action(ev.bwd.bwm));
        }

        private void SetCredentialsChanged()
        {
            credentialsChanged = true;
        }

        internal static void ShowModuleNotAllowed(object module, object feature, QvxUserShared.User.ModuleUsageAllowed usage, qqx mode = qqx.Navi)
        {
            // The template gets four values: module, feature, the usage enum name, and the mode
            // name, or an empty string when mode is Navi.
            string message = W1J(f1E(Q1h(), m1W(9592), J1u(), m1W(9622)), new object[] { module, feature, usage.ToString(), mode == qqx.Navi ? "" : mode.ToString() });
            if (Helper.AYz(message, null, MessageBoxDefaultButton.OK))
            {
                // Runs only when the message call returns true; module is cast to string, so any
                // non-string, non-null module throws InvalidCastException here.
                X1w(string.Concat(m1W(9652), (string)module));
            }
        }

        internal static void ShowVersionRequired(object module, object version, qqx mode = qqx.Navi)
        {
            // Same confirm-then-act shape as ShowModuleNotAllowed, but the follow-up goes through
            // Helper.kYg with kyU instead of X1w.
            if (Helper.AYz(myR(q1z(AppResources.AccountQvxVersionNeededForFunktion, m1W(6274), J1u()), mode, module, version), null, MessageBoxDefaultButton.OK))
            {
                Helper.kYg(kyU(m1W(9652), module));
            }
        }

        /// <summary>
        /// Returns early without prompting when the setting is off, the count is zero or less, or
        /// the count equals the last one prompted for.
        /// </summary>
        internal static void CheckForNewModules()
        {
            if (!QvxApp.Settings.General.AutomaticCheckForNewModules)
            {
                return;
            }

            int count = QyB(QvxApp.AccountManager);
            if (count <= 0)
            {
                return;
            }

            if (count == lastModuleCount)
            {
                return;
            }

            // Updated before the prompt, so declining still suppresses a repeat; e.g. count 3
            // prompts, a later 3 is ignored, and a later 4 prompts again.
            lastModuleCount = count;

            string countText;
            // Exactly one module uses the fixed singular text; any larger count is formatted into
            // KyI's text, e.g. 4 is passed as the number.
            if (count == 1)
            {
                countText = (string)byv();
            }
            else
            {
                countText = (string)KyI(Ky9(), count);
            }

            if (!Helper.AYz(string.Format((string)Ryg(), countText, cyq(SyT())), null, MessageBoxDefaultButton.OK))
            {
                return;
            }

            // Runs only after the user confirms the message box.
            OyP();
        }

        private static void HandleNewModules(object sender, object e)
        {
            if (QyB(SyT()) <= 0)
            {
                return;
            }

            lyj(SyT());
            string message = (string)oyy(Myf(), ((QNE)SyT()).FhA(), py1());
            // The flag passed to fye on e is the negation of the uYA result.
            fye(e, !Helper.uYA(message, null, MessageBoxDefaultButton.OK));
        }

        private static void HandleAccountUpdate(object sender, object e)
        {
            if (credentialsChanged)
            {
                dyd(SyT());
            }

            // When VhW() returns false, a prompt is shown and X1w gets the page built from Xy3()
            // only if it is confirmed.
            if (!((QNE)SyT()).VhW())
            {
                string page = m1W(9740);
                if (Helper.AYz((string)oyy(ryX(), dyQ(QvxApp.OemConfig), vyH(Xy3())), null, MessageBoxDefaultButton.OK))
                {
                    X1w(eyx(Xy3(), page));
                }
            }

            ((QNE)SyT()).shJ();
            pendingRequest = null;
        }

        /// <summary>
        /// Account and licenses pages are always added. When pyL(Xy3()) holds, the misc page
        /// follows, preceded by article, import and credentials unless ty7() is true, so the
        /// control ends with 2, 3 or 6 pages.
        /// </summary>
        public EN1()
        {
            var tabControl = new LazyTabControl();
            Yyb(tabControl, SystemColors.Control);
            tabControl.Pages.Add(CreateAccountPage());
            tabControl.Pages.Add(CreateLicensesPage());
            if (pyL(Xy3()))
            {
                if (!ty7())
                {
                    tabControl.Pages.Add(CreateArticlePage());
                    tabControl.Pages.Add(CreateImportPage());
                    tabControl.Pages.Add(CreateCredentialsPage());
                }

                tabControl.Pages.Add(CreateMiscPage());
            }

            Myn(tabControl, 0);
            Py2(this, tabControl);
            uyN(this, 6);
        }

        /// <summary>
        /// Page factories hand over the content method itself rather than a built control; only the
        /// licenses page passes false as the last argument.
        /// </summary>
        private LazyTabPage CreateAccountPage() => LazyTabPage.F2o(CreateAccountContent, ryk(), true);

        private LazyTabPage CreateLicensesPage() => LazyTabPage.F2o(CreateLicensesContent, AppResources.AccountMyLicenses, false);

        private LazyTabPage CreateArticlePage() => LazyTabPage.F2o(CreateArticleContent, UyV(), true);

        private LazyTabPage CreateImportPage() => LazyTabPage.F2o(CreateImportContent, QCu.rDrO(9764), true);

        private LazyTabPage CreateCredentialsPage() => LazyTabPage.F2o(CreateCredentialsContent, m1W(9788), true);

        private LazyTabPage CreateMiscPage() => LazyTabPage.F2o(Tti, m1W(9812), true);

        private Control CreateAccountContent()
        {
            // The closure holds this panel and the controls its handlers need after this method
            // returns.
            var closure = new ew();
            closure.gWw = this;

            int captionWidth = 100;
            int inputWidth = 200;
            int buttonWidth = 170;

            closure.KWO = null;
            closure.GWo = null;

            // Email and password share one change handler from the closure.
            var valueChanged = new Action<object, object>(closure.DW5);
            var authentification = (LanraVia.User.Authentification)NyA(SyT());

            var emailControl = new NumericSettingControl<string>(AppResources.TextLoginEmail, authentification, QCu.rDrO(9852), 0, captionWidth, inputWidth, false)
            {
                ValueChangedAction = valueChanged
            };

            var passwordControl = new NumericSettingControl<string>(AppResources.TextLoginPassword, authentification, m1W(9872), 0, captionWidth, inputWidth, true)
            {
                ValueChangedAction = valueChanged
            };

            var welcomeLabel = new Label();
            IyF(welcomeLabel, ((Gqm)Xy3()).ShopWelcome);
            PyC(welcomeLabel, labelWidth);

            var statusLabel = new Label();
            PyC(statusLabel, labelWidth);
            closure.rWZ = statusLabel;

            // The machine name is filled from Hy4() before the textbox below reads it, so the
            // textbox shows the filled-in value rather than the original one.
            if (Eym(((QNE)SyT()).bhb().Mashinename))
            {
                ((Kq5)WyM(SyT())).Mashinename = (string)Hy4();
            }

            var machineTextbox = new LabelTextbox((string)my6(), (string)Tya(WyM(SyT())), captionWidth, inputWidth, false, false, "");

            var loginButton = new ButtonWithProgress((string)Ry8(), buttonWidth, true, false);
            // The login button's state comes from hhc().IsOk at build time.
            Ey5(loginButton, ((QNE)SyT()).hhc().IsOk);
            closure.KWO = loginButton;
            closure.KWO.Click += new EventHandler<EventArgs>(closure.NWq);

            closure.EW2 = new ButtonWithProgress((string)Eyp(), buttonWidth, true, false) { Visible = false };
            closure.EW2.Click += new EventHandler<EventArgs>(closure.kWm);

            var button = new ButtonWithProgress((string)hyD(), buttonWidth, true, false);
            Xyo(button, false);
            // Stored in a static field, so it refers to the button from the most recently built
            // account page.
            extraButton = button;
            ((ButtonWithProgress)extraButton).Click += new EventHandler<EventArgs>(closure.LWf);

            // GWo is assigned before the QWj callback is registered, and is called once at once
            // with byi(SyT()) so the controls start out matching the current state without waiting
            // for a callback.
            closure.GWo = new Action<bool>(closure.gWJ);
            kyO(SyT(), new QNE.PEb(closure.QWj));
            closure.GWo.Invoke(byi(SyT()));

            return StandardLayouts.m24(new object[]
            {
                welcomeLabel, emailControl, passwordControl, closure.KWO, closure.rWZ, machineTextbox, closure.EW2, extraButton
            });
        }

        private Control CreateLicensesContent()
        {
            var closure = new ey();
            closure.eWS = this;
            // The closure keeps the button so the license-list action jWU can use it.
            closure.wWH = new ButtonWithProgress((string)kyU(QvLoc.Resources.Resources7.r6130, m1W(32)), 0, true, false);
            closure.wWH.Click += new EventHandler<EventArgs>(closure.SWy);

            var licenseAction = new Action<fn, bool>(closure.jWU);
            var licenseList = new oNC(closure.wWH, licenseAction);
            // The list is populated once here with a null argument before it is returned.
            licenseList.Nt6(null);
            return licenseList;
        }

        private Control CreateArticleContent()
        {
            var closure = new ez();
            closure.sWB = this;

            var hintLabel = new Label();
            IyF(hintLabel, py0());
            uyt(hintLabel, WrapMode.Word);
            PyC(hintLabel, labelWidth);

            var resultLabel = new Label();
            IyF(resultLabel, "");
            // Result and article info labels start empty and are kept in the closure for its
            // handlers to fill.
            closure.PWI = resultLabel;

            var articleInfoLabel = new Label();
            IyF(articleInfoLabel, "");
            closure.FWM = articleInfoLabel;

            int captionWidth = 80;

            closure.dWg = new ButtonWithProgress((string)JyZ(), 0, true, false);

            var articleTextbox = new LabelTextbox(AppResources.ArticleNo, "", captionWidth, 130, false, true, "");
            uyG(articleTextbox, oyy(Ryc(), 6, QCu.rDrO(9892)));
            closure.pWi = articleTextbox;

            closure.kWC = new LabelTextbox((string)Pys(), "", captionWidth, 320, false, true, "")
            {
                Placeholder = (string)oyy(Ryc(), 35, m1W(9908))
            };

            // Both textbox handlers and the BWl callback are wired before mWn is passed to fyl.
            closure.mWn = new Action(closure.dWV);
            tyr(closure.pWi, new LabelTextbox.ValueChangedDelegate(closure.QWb));
            closure.kWC.OnNewValue += new LabelTextbox.ValueChangedDelegate(closure.XWN);
            kyO(SyT(), new QNE.PEb(closure.BWl));
            fyl(closure.mWn);
            closure.dWg.Click += new EventHandler<EventArgs>(closure.tWR);

            // The article number box and its info label sit on one row; the rest stack below it.
            return StandardLayouts.m24(new object[]
            {
                hintLabel, StandardLayouts.I21(new object[] { closure.pWi, closure.FWM }), closure.kWC, closure.dWg, closure.PWI
            });
        }

        private Control CreateImportContent()
        {
            var closure = new fa();
            closure.lPt = this;

            var hintLabel = new Label();
            IyF(hintLabel, AppResources.AccountImportLic7Hint1);
            uyt(hintLabel, WrapMode.Word);
            PyC(hintLabel, labelWidth);

            closure.NPh = new Label();

            var infoLabel = new Label();
            // The info text stays empty when ByY on the account data is true; otherwise it shows
            // XyK().
            infoLabel.Text = ByY(WyM(SyT())) ? "" : (string)XyK();
            closure.sPX = infoLabel;

            // rPD starts null, and the closure's handlers may set it later.
            closure.rPD = null;

            closure.vPE = new ButtonWithProgress((string)JyZ(), 150, false, false);
            closure.vPE.Click += new EventHandler<EventArgs>(closure.wWK);

            // As on the article page, the MWA callback is registered before uPp is passed to fyl.
            closure.uPp = new Action(closure.VWW);
            kyO(SyT(), new QNE.PEb(closure.MWA));
            fyl(closure.uPp);

            closure.bP0 = new ButtonWithProgress(AppResources.AccountReadLic7, 150, true, false);
            closure.bP0.Click += new EventHandler<EventArgs>(closure.eWz);

            return StandardLayouts.m24(new object[]
            {
                hintLabel, new Label(), closure.bP0, closure.NPh, new Label(), closure.vPE, closure.sPX
            });
        }

        private Control CreateCredentialsContent()
        {
            // Unlike the account page, edits here go to an instance method that also marks the
            // credentials as changed, and the data comes from QvxApp.AccountManager through Syh.
            var valueChanged = new Action<object, object>(OnCredentialsChanged);
            var authentification = (LanraVia.User.Authentification)Syh(QvxApp.AccountManager);

            var emailControl = new NumericSettingControl<string>((string)zyW(), authentification, m1W(9852), 0, 100, 200, false)
            {
                ValueChangedAction = valueChanged
            };

            var passwordControl = new NumericSettingControl<string>((string)Uyu(), authentification, m1W(9872), 0, 100, 200, true)
            {
                ValueChangedAction = valueChanged
            };

            var infoLabel = new Label();
            IyF(infoLabel, Wyw(new string[] { m1W(9982), (string)UyE(), (string)UyE(), (string)fyJ(), (string)UyE() }));
            PyC(infoLabel, labelWidth);

            var linkButton = new LinkButton();
            IyF(linkButton, string.Concat((string)UyE(), m1W(10038)));
            // The link's click is handled by a static handler on ev.bwd, not by this instance.
            linkButton.Click += new EventHandler<EventArgs>(ev.bwd.bws);

            return StandardLayouts.m24(new object[] { infoLabel, emailControl, passwordControl, linkButton });
        }

        private void OnCredentialsChanged(object sender, object value)
        {
            // The flag is set before ryz runs, so HandleAccountUpdate sees it even if ryz starts
            // an update.
            SetCredentialsChanged();
            ryz(Syh(SyT()));
        }
    }
}
