/*
 * Builds an Eto.Forms panel whose body is a LazyTabControl with five pages, each made by
 * LazyTabPage.Tdb from a Func<Control> builder method. Static helpers Q7B and D7Z format a message
 * from user details and show it through Helper.qb2. When that call returns true, they pass a
 * string ending in realName to BJZ. y7D raises a prompt when an account-manager count changes, and
 * C7x and a7J run as (sender, args)-style handlers. The content builders keep their controls and
 * callbacks in fields, subscribe handlers to the account manager, and then call the stored
 * callback once so the current state shows at build time.
 */
using Eto.Forms;
using System;
using uGShared;
using BelviVo.UI;
using BelviVo;
using QvxUserShared;
using p31 = GC.gcb5f2a3be84ad464;
using SOLNOZO;

namespace SOLNOZO
{
    public partial class pXk : Eto.Forms.Panel
    {
        /// <summary>
        /// Set only by v79. When true, it makes a7J call BGg on the account manager before anything
        /// else. Being static, it is shared by every pXk.
        /// </summary>
        private static bool sq1;

        /// <summary>
        /// Reset to null at the end of a7J.
        /// </summary>
        private static object rqs;

        /// <summary>
        /// Holds the connect button from BuildAccountContent. It is typed object, so it is cast
        /// back to ButtonWithProgress to subscribe Click.
        /// </summary>
        private static object XqU;

        private static int dq7;

        /// <summary>
        /// Set to 600 in the static constructor and used as the width of labels on the login,
        /// account, serial and verification pages.
        /// </summary>
        private static int Kqq;

        /// <summary>
        /// Last count announced by y7D. It starts at 0.
        /// </summary>
        private static int sqH;

        internal static object uJs;

        private void v79()
        {
            sq1 = true;
        }

        /// <summary>
        /// The fourth format argument is empty for ADI.Navi, so the default reason adds no text to
        /// the message.
        /// </summary>
        internal static void Q7B(object realName, object phone, QvxUserShared.User.ModuleUsageAllowed module, ADI reason = ADI.Navi)
        {
            if (BelviVo.Helper.qb2(NJ8(DJ5(mJS(), PJI(27648), dJP(), p31.wPlS(27678)), new object[]
            {
                realName,
                phone,
                module.ToString(),
                reason == ADI.Navi ? "" : reason.ToString()
            }), null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                // realName is cast to string here, so a non-string argument throws
                // InvalidCastException only after the prompt returns true.
                BJZ(string.Concat(p31.wPlS(25680), (string)realName));
            }
        }

        internal static void D7Z(object realName, object phone, ADI reason = ADI.Navi)
        {
            // The same flow as Q7B, but reason is passed as an object ahead of realName and phone,
            // so the format receives the enum value itself.
            if (BelviVo.Helper.qb2(JJo(rJY(hJV(), PJI(25672), dJP()), (object)reason, realName, phone), null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                BJZ(string.Concat((string)PJI(25680), (string)realName));
            }
        }

        internal static void y7D()
        {
            // Nothing happens unless the settings check passes.
            if (!zJM(PJW(BelviVo.QvxApp.Settings)))
            {
                return;
            }
            int n = cJz(BelviVo.QvxApp.AccountManager);
            // Non-positive counts and repeats of the last announced count are ignored. For
            // example, a count of 3 prompts once, a later 3 is skipped, and 4 prompts again.
            if (n <= 0 || n == sqH)
            {
                return;
            }
            // sqH is stored before the prompt, so declining it still suppresses a repeat for the
            // same count.
            sqH = n;
            string message;
            // A count of exactly 1 uses the singular resource. Any other positive count is
            // formatted into the plural text.
            if (n != 1)
            {
                message = string.Format(LanraVia.Localization.AppResources.AccountTheseArticlesAreNew, (object)n);
            }
            else
            {
                message = LanraVia.Localization.AppResources.AccountThisArticleIsNew;
            }
            if (BelviVo.Helper.qb2(string.Format((string)YGH(), (object)message, qGU(JGA())), null, Eto.Forms.MessageBoxDefaultButton.OK))
            {
                g7i();
            }
        }

        private static void C7x(object aa, object ba)
        {
            if (cJz(JGA()) <= 0)
            {
                return;
            }
            // The count is read again after kGq runs, so the message uses the value as it stands
            // after that call.
            kGq(JGA());
            string text = (string)SGJ(hGf(), (object)cJz(JGA()), WGi());
            // eGG receives the second handler argument and the negation of the SbA result.
            eGG(ba, !BelviVo.Helper.SbA(text, null, Eto.Forms.MessageBoxDefaultButton.OK));
        }

        private static void a7J(object aa, object ba)
        {
            if (sq1)
            {
                BGg(BelviVo.QvxApp.AccountManager);
            }
            // The prompt and the vbx call happen only when kGq returns false, and vbx runs only if
            // qb2 then returns true.
            if (!kGq(JGA()))
            {
                string text = (string)PJI(27708);
                if (BelviVo.Helper.qb2(XGT(), null, Eto.Forms.MessageBoxDefaultButton.OK))
                {
                    BelviVo.Helper.vbx(VGN(PJI(25680), text));
                }
            }
            // iGt and clearing rqs run on every path, whatever kGq or the prompt returned.
            iGt(BelviVo.QvxApp.AccountManager);
            rqs = null;
        }

        public pXk()
        {
            // TGj runs before any page is created.
            TGj();
            LazyTabControl lazyTabControl = new LazyTabControl();
            jG1(lazyTabControl, UGc());
            lazyTabControl.Pages.Add(this.CreateAccountPage());
            lazyTabControl.Pages.Add(this.CreateMaintenancePage());
            lazyTabControl.Pages.Add(this.CreateSerialPage());
            lazyTabControl.Pages.Add(this.CreateVerificationPage());
            lazyTabControl.Pages.Add(this.CreateExtraPage());
            // Called only after all five pages are added. The account page is at index 0.
            lazyTabControl.vdT(0);
            QGe(this, lazyTabControl);
            MGn(this, oGl(6));
        }

        private LazyTabPage L7r()
        {
            return LazyTabPage.Tdb(new Func<Eto.Forms.Control>(this.BuildLoginContent), hG0(), true);
        }

        private LazyTabPage CreateAccountPage()
        {
            return LazyTabPage.Tdb(new Func<Eto.Forms.Control>(this.BuildAccountContent), hG0(), true);
        }

        private LazyTabPage CreateMaintenancePage()
        {
            // The maintenance page is the only page built with false as the third argument.
            return LazyTabPage.Tdb(new Func<Eto.Forms.Control>(this.BuildMaintenanceContent), EGL(), false);
        }

        private LazyTabPage CreateSerialPage()
        {
            return LazyTabPage.Tdb(new Func<Eto.Forms.Control>(this.BuildSerialContent), QGa(), true);
        }

        private LazyTabPage CreateVerificationPage()
        {
            return LazyTabPage.Tdb(new Func<Eto.Forms.Control>(this.BuildVerificationContent), p31.wPlS(27732), true);
        }

        private LazyTabPage CreateExtraPage()
        {
            return LazyTabPage.Tdb(new Func<Eto.Forms.Control>(this.JqI), PJI(27756), true);
        }

        static pXk()
        {
            // g3U.X6TCvz runs before the static fields are assigned.
            g3U.X6TCvz();
            dq7 = 700;
            Kqq = 600;
            sqH = 0;
        }

        private Eto.Forms.Control BuildLoginContent()
        {
            // Clearing fcg and Uca first means a rebuild starts without stale references. fcg is
            // still placed in the layout below.
            fcg = null;
            Uca = null;
            Label label = new Label();
            label.Text = (string)PJI(27780);
            iG4(label, Kqq);
            UcN = new Label
            {
                Width = Kqq
            };
            // IGQ runs only when fG2 returns true for the stored name.
            if (fG2(nG3(XGv(JGA()))))
            {
                IGQ(((uXm)JGA()).qU2(), sGE());
            }
            LabelTextbox labelTextbox = new LabelTextbox((string)BG9(), (string)nG3(XGv(JGA())), 100, 200, false, false, "");
            ButtonWithProgress buttonWithProgress = new ButtonWithProgress((string)PGX(), 170, true, false);
            kGh(buttonWithProgress, false);
            fcY = buttonWithProgress;
            fcY.Click += qc4;
            Uca = new Action<bool>(vcd);
            // The handler is subscribed before Uca is invoked, so the page applies the current pUJ
            // state once here and later changes through ScO.
            uGy(BelviVo.QvxApp.AccountManager, new uXm.pxh(ScO));
            Uca(((uXm)JGA()).pUJ());
            return BelviVo.UI.StandardLayouts.Ldl(new object[]
            {
                label,
                fcg,
                UcN,
                labelTextbox,
                fcY
            });
        }

        private Eto.Forms.Control BuildAccountContent()
        {
            // Text boxes use a width of 200 and buttons use 170.
            int num = 200;
            int num2 = 170;
            icB = null;
            LcZ = null;
            Action<object, object> action = new Action<object, object>(Kc8);
            LanraVia.User.Authentification userInfo = (LanraVia.User.Authentification)aGu(BelviVo.QvxApp.AccountManager);
            // Both numeric controls share the Kc8 action and the range 0 to 100. They differ only
            // in their final flag.
            BelviVo.Settings.Controls.NumericSettingControl<string> numericSettingControl = new BelviVo.Settings.Controls.NumericSettingControl<string>((string)WGr(), userInfo, (string)PJI(27998), 0, 100, num, false)
            {
                ValueChangedAction = action
            };
            BelviVo.Settings.Controls.NumericSettingControl<string> numericSettingControl2 = new BelviVo.Settings.Controls.NumericSettingControl<string>((string)DGB(), userInfo, (string)PJI(28018), 0, 100, num, true)
            {
                ValueChangedAction = action
            };
            Label label = new Label();
            MGm(label, RGb());
            iG4(label, Kqq);
            Tcx = new Label();
            iG4(Tcx, Kqq);
            // When fG2 accepts the current Mashinename, it is replaced with the value from sGE
            // before the text box reads the name.
            if (fG2(((jy)XGv(JGA())).Mashinename))
            {
                ((jy)XGv(JGA())).Mashinename = (string)sGE();
            }
            LabelTextbox labelTextbox = new LabelTextbox((string)BG9(), (string)nG3(XGv(JGA())), 100, num, false, false, "");
            icB = new ButtonWithProgress(LanraVia.Localization.AppResources.AccountVerify, num2, true, false)
            {
                Enabled = pGx(aGu(JGA()))
            };
            icB.Click += NcX;
            // This button starts hidden.
            LcD = new ButtonWithProgress((string)PGX(), num2, true, false)
            {
                Visible = false
            };
            LcD.Click += Jcj;
            ButtonWithProgress connectButton = new ButtonWithProgress((string)mGF(), num2, true, false);
            kGh(connectButton, false);
            XqU = connectButton;
            ((ButtonWithProgress)XqU).Click += Lch;
            LcZ = new Action<bool>(bci);
            uGy(JGA(), new uXm.pxh(fc9));
            // As on the login page, LcZ is applied once with the current pUJ state after fc9 is
            // subscribed.
            LcZ(((uXm)JGA()).pUJ());
            return BelviVo.UI.StandardLayouts.Ldl(new object[]
            {
                label,
                numericSettingControl,
                numericSettingControl2,
                icB,
                Tcx,
                labelTextbox,
                LcD,
                XqU
            });
        }

        private Eto.Forms.Control BuildMaintenanceContent()
        {
            // A width of 0 is passed here, unlike the fixed widths on other pages.
            PcA = new ButtonWithProgress((string)VGN(pGO(), PJI(28038)), 0, true, false);
            PcA.Click += GcE;
            Action<Dg, bool> Wc = new Action<Dg, bool>(pck);
            // JX2 wraps the button together with the pck callback, and q7d(null) is called on it
            // before it is returned as the page content.
            JX2 jX = new JX2(PcA, Wc);
            jX.q7d(null);
            return jX;
        }

        private Eto.Forms.Control BuildSerialContent()
        {
            Label label = new Label();
            ((Eto.Forms.TextControl)label).Text = (string)nGk();
            wGw(label, Eto.Forms.WrapMode.Word);
            iG4(label, Kqq);
            tkH = new Label();
            MGm(tkH, "");
            EkU = new Label();
            MGm(EkU, "");
            // Label width shared by both serial text boxes.
            int num = 80;
            Ak7 = new ButtonWithProgress((string)lGR(), 0, true, false);
            jks = new LabelTextbox((string)RGD(), "", num, 130, false, true, "")
            {
                Placeholder = (string)SGJ(xGd(), (object)6, PJI(28048))
            };
            bkq = new LabelTextbox(LanraVia.Localization.AppResources.SerialNo, "", num, 320, false, true, "");
            uG7(bkq, SGJ(LanraVia.Localization.AppResources.CharSample, (object)35, p31.wPlS(28064)));
            lkC = new Action(Ucn);
            jks.OnNewValue += new LabelTextbox.ValueChangedDelegate(xcz);
            zGs(bkq, new LabelTextbox.ValueChangedDelegate(ukI));
            uGy(JGA(), new uXm.pxh(FkP));
            // lkC is registered through mG6 only after the value handlers and the FkP account
            // handler are attached.
            mG6(lkC);
            Ak7.Click += Jk1;
            return BelviVo.UI.StandardLayouts.Ldl(new object[]
            {
                label,
                BelviVo.UI.StandardLayouts.rd3(new object[]
                {
                    jks,
                    EkU
                }),
                bkq,
                Ak7,
                tkH
            });
        }

        private Eto.Forms.Control BuildVerificationContent()
        {
            Label label = new Label();
            ((Eto.Forms.TextControl)label).Text = (string)hGp();
            wGw(label, Eto.Forms.WrapMode.Word);
            ((Eto.Forms.Control)label).Width = Kqq;
            wkG = new Label();
            Gko = new Label();
            // Gko's text is empty when VGC accepts the qU2 value, and otherwise it comes from wGK.
            MGm(Gko, VGC(((uXm)JGA()).qU2()) ? "" : (string)wGK());
            RkS = null;
            SkV = new ButtonWithProgress((string)lGR(), 150, false, false);
            SkV.Click += Akm;
            wkw = new Action(tkp);
            // Okv is attached directly to the OnVerifying event rather than through uGy.
            BelviVo.QvxApp.AccountManager.OnVerifying += new uXm.pxh(Okv);
            mG6(wkw);
            ukF = new ButtonWithProgress((string)WGS(), 150, true, false);
            ukF.Click += bkT;
            // The bare Label instances act as spacers between the button groups.
            return BelviVo.UI.StandardLayouts.Ldl(new object[]
            {
                label,
                new Label(),
                ukF,
                wkG,
                new Label(),
                SkV,
                Gko
            });
        }
    }
}
