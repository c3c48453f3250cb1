/*
 * Builds the tab pages of an account settings panel and shows the account and module message boxes
 * that go with them. Each LTP4 method passes one Load method as a delegate to LazyTabPage.aS6,
 * together with a title and a flag. Most loaders read or change QvxApp.AccountManager, register a
 * callback on it through tdf, and then run that callback once so the new controls start in the
 * current state. Static fields carry state between calls and instances, so RequestRefresh affects
 * the next OnStartupFinished and lastUserCount stops CheckAccountCount from repeating itself.
 */
using System;
using System.Threading.Tasks;

using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using OpenTK;
using System.Collections.Concurrent;
using LanraVia.User;
using LanraVia.OutputDevice;
using LanraVia.InputDevice;
using LanraVia.Localization;
using BelviVo.UI;
using BelviVo.Settings.Controls;
using BelviVo;
using BelviVo.Settings;
using BelviVo.Updates;

namespace mp
{
    public partial class l4T : Eto.Forms.Panel
    {
        /// <summary>
        /// Set only by RequestRefresh; OnStartupFinished reads it to decide whether to call Cd2 on
        /// the account manager first.
        /// </summary>
        private static bool forceRefresh;
        /// <summary>
        /// Set to null at the end of OnStartupFinished.
        /// </summary>
        private static object startupState;
        /// <summary>
        /// Holds the activate button from the most recent LoadLogin call, so each rebuild of that
        /// page replaces it for every instance.
        /// </summary>
        private static object activateButton;
        private static int wideTextWidth = 700;
        /// <summary>
        /// Shared width for the title and status labels on every page.
        /// </summary>
        private static int textWidth = 600;
        /// <summary>
        /// The account count of the last message CheckAccountCount showed. It starts at 0, and
        /// counts of 0 or less return early, so the first positive count always gets a message.
        /// </summary>
        private static int lastUserCount = 0;
        private static object sharedState;

        /// <summary>
        /// Polls kij() and yields after each non-null result until it returns null. Task.Yield
        /// hands control back between checks, so awaiting this on the UI thread keeps the loop
        /// running without blocking the UI.
        /// </summary>
        internal async static Task WaitForIdleAsync()
        {
            while(QvxApp.Helper.kij() != null)
            {
                await Task.Yield();
            }
        }

        /// <summary>
        /// Application.Instance.Invoke runs Oij on the UI thread and makes the caller wait until it
        /// finishes, so calling it from a worker thread is fine.
        /// </summary>
        public static void F0E()
        {
            Application.Instance.Invoke(() =>
            {
                QvxApp.Helper.Oij();
            });
        }

        private void RequestRefresh()
        {
            forceRefresh = true;
        }

        /// <summary>
        /// The format gets Text, Headline, the name of Purchased and the module name, with an empty
        /// string for dpI.Navi. When kwx returns true, mda is called with the value LdF builds from
        /// CnH(30298) and Text.
        /// </summary>
        internal static void ShowModuleUsageMessage(object Text, object Headline, QvxUserShared.User.ModuleUsageAllowed Purchased, dpI Module = dpI.Navi)
        {
            if (BelviVo.Helper.kwx(ldR(qdU(TnM(), CnH(32596), pnz(), B6X.rmQz(32626)), new object[] { Text, Headline, Purchased.ToString(), Module == dpI.Navi ? "" : Module.ToString() }), null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                mda(LdF(CnH(30298), Text));
            }
        }

        /// <summary>
        /// Same steps as ShowModuleUsageMessage, but the format comes from Ldl with the module
        /// itself, and mda runs only when kwx returns true.
        /// </summary>
        internal static void ShowModuleExpiredMessage(object Text, object Headline, dpI Module = dpI.Navi)
        {
            if (!BelviVo.Helper.kwx(Ldl(zdv(hdS(), CnH(30290), pnz()), Module, Text, Headline), null, Eto.Forms.MessageBoxDefaultButton.OK))
                return;

            mda(LdF(CnH(30298), Text));
        }

        /// <summary>
        /// Shows a message only when the account count has changed since the last one shown.
        /// Example: counts 1, 3, 3 give the single-account text TdT, then gdd formatted with 3,
        /// then nothing. A true result from kwx leads to gdW.
        /// </summary>
        internal static void CheckAccountCount()
        {
            if (!kdy(sdr(NdV())))
                return;

            string MessageText;
            int AccountCount = sdn(QvxApp.AccountManager);
            // Returning before lastUserCount is updated means a count of 0 does not reset it, so
            // going from 2 to 0 and back to 2 shows no second message.
            if (AccountCount <= 0 || AccountCount == lastUserCount)
                return;

            lastUserCount = AccountCount;
            if (AccountCount == 1)
            {
                MessageText = (string)TdT();
            }
            else
            {
                MessageText = string.Format((string)gdd(), AccountCount);
            }

            if (BelviVo.Helper.kwx(Cdq(gdD(), MessageText, ((j4A)QvxApp.AccountManager).o1C()), null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                gdW();
            }
        }

        /// <summary>
        /// Does nothing when there are no accounts. Otherwise it calls edg, builds the question
        /// from i02() and Odw(), and passes the negation of Tw0's answer to xd9 on Args.
        /// </summary>
        private static void OnAccountQuestion(object Sender, object Args)
        {
            if (sdn(QvxApp.AccountManager) <= 0)
                return;

            edg(QvxApp.AccountManager);
            string Text = string.Format((string)bdo(), QvxApp.AccountManager.i02(), Odw());
            xd9(Args, !BelviVo.Helper.Tw0(Text, null, Eto.Forms.MessageBoxDefaultButton.OK));
        }

        /// <summary>
        /// Order matters: the optional Cd2 refresh runs first, then the s0I check and its message
        /// box, and only after that gdm and the clearing of startupState.
        /// </summary>
        private static void OnStartupFinished(object Sender, object Args)
        {
            if (forceRefresh)
                Cd2(QvxApp.AccountManager);

            // When s0I() is false, the value from CnH(32656) is passed to mda only if the user
            // confirms the kwx box.
            if (!((j4A)QvxApp.AccountManager).s0I())
            {
                string Url = (string)CnH(32656);
                if (BelviVo.Helper.kwx(Fdh(), null, Eto.Forms.MessageBoxDefaultButton.OK))
                {
                    mda(LdF(CnH(30298), Url));
                }
            }

            gdm(QvxApp.AccountManager);
            startupState = null;
        }

        private LazyTabPage LTP4Category()
        {
            return LazyTabPage.aS6(LoadCategory, AppResources.TextAccount, true);
        }

        private LazyTabPage LTP4Login()
        {
            return LazyTabPage.aS6(LoadLogin, (string)Sds(), true);
        }

        private LazyTabPage LTP4Privacy()
        {
            return LazyTabPage.aS6(LoadPrivacy, (string)Dd7(), false);
        }

        private LazyTabPage LTP4Info()
        {
            return LazyTabPage.aS6(LoadInfo, (string)Sdi(), true);
        }

        private LazyTabPage LTP4Help()
        {
            return LazyTabPage.aS6(LoadHelp, B6X.rmQz(32680), true);
        }

        private LazyTabPage LTP4Travel()
        {
            return LazyTabPage.aS6(LoadTravel, (string)CnH(32704), true);
        }

        /// <summary>
        /// The machine name is filled with Environment.MachineName before the LabelTextbox is
        /// built, because the textbox takes its initial text from gdG at construction.
        /// </summary>
        private Control LoadCategory()
        {
            int TextBoxWidth = 100;
            int Height = 200;
            int ButtonWidth = 170;
            Control Extra = null;
            Action<bool> BA = null;
            string TitleText = (string)CnH(32728);

            Eto.Forms.Label LTitle = new Eto.Forms.Label() { Text = TitleText };
            LTitle.Width = textWidth;
            Label LMachineName = new Label() { Width = textWidth };

            if (string.IsNullOrEmpty(((o3)Ude(QvxApp.AccountManager)).Mashinename))
            {
                dd4(Ude(QvxApp.AccountManager), Environment.MachineName);
            }
            BelviVo.UI.LabelTextbox Ms = new BelviVo.UI.LabelTextbox((string)ddx(), (string)gdG(Ude(QvxApp.AccountManager)), TextBoxWidth, Height, false, false, "");

            ButtonWithProgress Authentification = new ButtonWithProgress((string)Sd8(), ButtonWidth, true, false);
            // Starts disabled, and BA then sets it from MdK, so it is never enabled before the
            // account state has been read.
            Authentification.Enabled = false;
            Authentification.Click
                += (s, a) =>
                {

                    // The fields are taken when the button is clicked, then RetrieveData runs on
                    // the UI thread through Invoke.
                    LanraVia.User.AllFields af = QvxApp.AccountManager.ToAllFields();
                    Eto.Forms.Application.Instance.Invoke(() =>
                        QvxApp.AccountManager.Callback.RetrieveData(af));

                };

            BA = (r) =>
            {
                Authentification.Enabled = r;
            };
            // The callback is registered with tdf and then run once right away. Without that first
            // call the button stays disabled until the first callback arrives.
            tdf(QvxApp.AccountManager, new j4A.o8A(delegate { BA(MdK(QvxApp.AccountManager)); }));
            BA.Invoke(MdK(QvxApp.AccountManager));

            return StandardLayouts.ESN(new object[] { LTitle, Extra, LMachineName, Ms, Authentification });
        }

        private Control LoadLogin()
        {
            int TextBoxWidth = 100;
            int Height = 200;
            int ButtonWidth = 170;
            ButtonWithProgress Logout = null;
            Action<bool> UpdateState = null;
            // Both setting controls share this one handler, so a change to either field reaches
            // rxa.
            Action<object, object> a1 = (r, a) => rxa(r, a);

            LanraVia.User.Authentification Auth = ((j4A)QvxApp.AccountManager).O1s();
            NumericSettingControl<string> Name = new NumericSettingControl<string>(AppResources.TextLoginEmail, Auth, B6X.rmQz(32946), 0, TextBoxWidth, Height, false)
            {
                ValueChangedAction = a1
            };

            NumericSettingControl<string> Rest = new NumericSettingControl<string>((string)WdI(), Auth, (string)CnH(32966), 0, TextBoxWidth, Height, true)
            {
                ValueChangedAction = a1
            };

            Label LTitle = new Label();
            LTitle.Text = (string)sdO();
            LTitle.Width = textWidth;
            Label LState = new Label() { Width = textWidth };

            // When FdN returns true for the current name, it is replaced with Bdu() before the
            // textbox reads it.
            if (FdN(gdG(Ude(QvxApp.AccountManager))))
            {
                ((o3)Ude(QvxApp.AccountManager)).Mashinename = (string)Bdu();
            }
            BelviVo.UI.LabelTextbox Ms = new BelviVo.UI.LabelTextbox((string)ddx(), (string)gdG(Ude(QvxApp.AccountManager)), TextBoxWidth, Height, false, false, "");

            Logout = new ButtonWithProgress((string)Gdc(), ButtonWidth, true, false);
            // Logout's state is set through Ld1 from SdC applied to nd0 of the account manager.
            Ld1(Logout, SdC(nd0(QvxApp.AccountManager)));
            Logout.Click += (s, a) => { };

            ButtonWithProgress Authentification = new ButtonWithProgress((string)Sd8(), ButtonWidth, true, false);
            Authentification.Enabled = false;
            Authentification.Click
                += (s, a) =>
                {

                    LanraVia.User.AllFields af = QvxApp.AccountManager.ToAllFields();
                    Eto.Forms.Application.Instance.Invoke(() =>
                        QvxApp.AccountManager.Callback.RetrieveData(af));

                };

            ButtonWithProgress BT5 = new ButtonWithProgress(AppResources.ActivateAppTitle, ButtonWidth, true, false);
            BT5.Enabled = false;
            // The layout below adds the static activateButton, which at this point is BT5.
            activateButton = BT5;
            BT5.Click += (r, a) => QvxApp.Helper.openUrl(QvxApp.Helper.ActivateApp);

            UpdateState = (r) =>
            {
                Authentification.Enabled = r;
            };
            tdf(QvxApp.AccountManager, new j4A.o8A(delegate { UpdateState(MdK(QvxApp.AccountManager)); }));
            UpdateState.Invoke(MdK(QvxApp.AccountManager));

            return StandardLayouts.ESN(new object[] { LTitle, Name, Rest, Logout, LState, Ms, Authentification, activateButton });
        }

        /// <summary>
        /// The action and the button are passed to h4u, and W04(null) is called on it before it is
        /// returned as the page's control.
        /// </summary>
        private Control LoadPrivacy()
        {
            Action<k0,bool> A= (r, a) => { r.LoadPrivacy(a); r.LoadCaches(a); };
            ButtonWithProgress PS = new ButtonWithProgress((string)LdF(QvLoc.Resources.Resources7.r6130, B6X.rmQz(32)), 0, true, false);
            PS.Click += (r,e)=> { };


            h4u G = new h4u(PS, A);
            G.W04(null);
            return G;
        }

        private Control LoadInfo()
        {
            int TextBoxWidth = 80;
            Action Update = null;

            Label LTitle = new Label();
            LTitle.Text = (string)KdJ();
            LTitle.Wrap = Eto.Forms.WrapMode.Word;
            LTitle.Width = textWidth;

            Eto.Forms.Label LTSSText = new Label();
            LTSSText.Text = "";

            Label LState = new Label();
            LState.Text = "";

            ButtonWithProgress TB4 = new ButtonWithProgress((string)Qd3(), 0, true, false);

            BelviVo.UI.LabelTextbox SenS = new BelviVo.UI.LabelTextbox((string)PdE(), "", TextBoxWidth, 130, false, true, "");
            // SenS gets its text from NdX formatted with 6 and CnH(32986). Tss below uses Cdq with
            // 35 and CnH(33002).
            SdZ(SenS, string.Format((string)NdX(), 6, CnH(32986)));

            BelviVo.UI.LabelTextbox Tss = new BelviVo.UI.LabelTextbox((string)hdP(), "", TextBoxWidth, 320, false, true, "");
            SdZ(Tss, Cdq(NdX(), 35, CnH(33002)));

            Update = () => { };
            // Edits to either textbox and the account-manager callback all go through the same
            // Update, and HdH runs it once at build time as well.
            zdM(SenS, new BelviVo.UI.LabelTextbox.ValueChangedDelegate(delegate { Update(); }));
            zdM(Tss, new BelviVo.UI.LabelTextbox.ValueChangedDelegate(delegate { Update(); }));
            tdf(QvxApp.AccountManager, new j4A.o8A(delegate { HdH(Update); }));
            HdH(Update);

            TB4.Click
                += (r, a) =>
                {
                };

            return StandardLayouts.ESN(new object[] { LTitle, StandardLayouts.CSP(new object[] { SenS, LState }), Tss, TB4, LTSSText });
        }

        private Control LoadHelp()
        {
            Eto.Forms.Label L = new Eto.Forms.Label();
            {
                L.Text = (string)Kdz();
                L.Wrap = Eto.Forms.WrapMode.Word;
                L.Width = textWidth;
            }

            Label LInfo = new Label();

            Label LStatus = new Label();
            // The status label stays empty when dTU returns true for the account data; otherwise
            // it shows YTR().
            LStatus.Text = dTU(Ude(QvxApp.AccountManager)) ? "" : (string)YTR();

            ButtonWithProgress Reset = new ButtonWithProgress((string)Qd3(), 150, false, false);
            Reset.Click += (s, a) => { };

            Action Update = () => { };
            tdf(QvxApp.AccountManager, new j4A.o8A(delegate { HdH(Update); }));
            HdH(Update);

            ButtonWithProgress Check = new ButtonWithProgress((string)ETF(), 150, true, false);
            Check.Click += (s, a) => { };

            return StandardLayouts.ESN(new object[] { L, new Label(), Check, LInfo, new Label(), Reset, LStatus });
        }

        private Control LoadTravel()
        {
            Action<object, object> a1 = rxa;

            // Uses the same two field keys as LoadLogin, but the authentication object comes from
            // ATa and is cast here.
            LanraVia.User.Authentification Auth = (LanraVia.User.Authentification)ATa(QvxApp.AccountManager);

            NumericSettingControl<string> Name = new NumericSettingControl<string>((string)GTS(), Auth, B6X.rmQz(32946), 0, 100, 200, false)
            {
                ValueChangedAction = a1
            };

            NumericSettingControl<string> Rest = new NumericSettingControl<string>((string)WdI(), Auth, (string)CnH(32966), 0, 100, 200, true)
            {
                ValueChangedAction = a1
            };

            Label LM = new Label();
            // The label text is xTV applied to five parts in this order, so moving an element
            // changes the text shown.
            LM.Text = (string)xTV(new string[] { B6X.rmQz(33076), (string)xTv(), (string)xTv(), (string)pTl(), (string)xTv() });
            LM.Width = textWidth;

            Eto.Forms.LinkButton LBT56 = new Eto.Forms.LinkButton();
            LBT56.Click += (r, a) => QvxApp.Helper.openUrl(QvxApp.Helper.InternationalSupport);
            // The leading newline adds a blank line above the link text.
            LBT56.Text = Environment.NewLine + B6X.rmQz(33132);

            return StandardLayouts.ESN(new object[] { LM, Name, Rest, LBT56 });
        }
    }

}
