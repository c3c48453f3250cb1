/*
 * Nested helpers of the cmJ panel drive its account controls: a two-choice deactivation context
 * menu, an account change with progress reporting, and class ec, whose fields hold controls that
 * handlers read and update. In ec, Honv recomputes a label, the enabled state of the sonm button
 * and a hint from the textboxes and the account's verification flag, while Kony, jonq and honB all
 * just invoke the stored kone action, so kone must be assigned before those handlers fire. TonV
 * sends a code pair to the account manager, calls tY7 on wonk, reports progress on sonm and shows
 * the returned text in Tona. Class ed only holds further controls and actions.
 */
using System;
using System.Collections.Generic;
using AR = LanraVia.Localization.AppResources;
using Eto.Forms;

namespace CALRIRO
{
    public partial class cmJ : Panel
    {
        private sealed partial class eb
        {
            /// <summary>
            /// Each call builds a fresh two-item menu; the first item's clicks go to JonF and the
            /// second's to eon1.
            /// </summary>
            internal async void ShowDeactivateMenu(object sender, System.EventArgs e)
            {
                Eto.Forms.ButtonMenuItem thisItem = new Eto.Forms.ButtonMenuItem
                {
                    Text = AR.LicDeactivateMenuThis
                };
                thisItem.Click += JonF;
                Eto.Forms.ButtonMenuItem allItem = new Eto.Forms.ButtonMenuItem
                {
                    Text = AR.LicDeactivateMenuAll
                };
                allItem.Click += eon1;
                // The menu is shown relative to the Ronu control.
                new Eto.Forms.ContextMenu(new Eto.Forms.MenuItem[] { thisItem, allItem }).Show(Ronu);
            }

            /// <summary>
            /// Ronu moves from Busy to Ok on success, or to Problem after the exception is logged;
            /// the method is async void, so a caller cannot await it or catch its exceptions, which
            /// is why all handling stays inside.
            /// </summary>
            internal async void ChangeAccount(Xs form, bool flag)
            {
                try
                {
                    Ronu.ReportProgress("", LanraVia.eReportStatus.Busy, 0);
                    await BelviVo.QvxApp.AccountManager.Cl6(form, flag);
                    // Runs only after Cl6 has completed without throwing; if Cl6 fails, this step
                    // is skipped and the catch reports Problem.
                    Bonw.tY7();
                    Ronu.ReportProgress("", LanraVia.eReportStatus.Ok, 0);
                }
                catch (System.Exception ex)
                {
                    BelviVo.Helper.Mhm(ex, false, null);
                    Ronu.ReportProgress(swa.Ko63(242062), LanraVia.eReportStatus.Problem, 0);
                }
            }
        }

        /// <summary>
        /// Event handlers are bound to an instance of this class, so they all share its control and
        /// action fields.
        /// </summary>
        private sealed class ec
        {
            public BelviVo.UI.LabelTextbox Uonx;
            public Eto.Forms.Label eonr;
            public BelviVo.UI.ButtonWithProgress sonm;
            public BelviVo.UI.LabelTextbox Ton0;
            public Eto.Forms.Label Tona;
            public System.Action kone;
            public cmJ wonk;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            public ec()
            {
                WwX.uelS4z();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal void Honv()
            {
                // Any exception ends the update silently: controls set before the failing step
                // keep their new values and the later ones keep their old values.
                try
                {
                    string text = ConvertText(GetText(Uonx));
                    SetText(eonr, text);
                    // Example: if the account is verified and text is non-empty, enabled equals
                    // iY.bCX applied to Ton0's text; if the account is unverified, enabled is
                    // false and bCX is never called because the conditional skips it.
                    SetEnabled(sonm, (IsVerified(GetAccount(GetAccountManager())) && !IsEmpty(text)) ? iY.bCX(GetText(Ton0)) : false);
                    // Verified accounts get an empty string, which clears any earlier hint.
                    SetText(Tona, IsVerified(GetAccount(GetAccountManager())) ? "" : GetVerifyHint());
                }
                catch (Exception)
                {
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal void Kony(Eto.Forms.TextControl s)
            {
                // The sender is ignored; this handler and jonq both just run kone.
                Run(kone);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal void jonq(Eto.Forms.TextControl s)
            {
                Run(kone);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal void honB(bool busy)
            {
                // Busy notifications are ignored; kone runs once the progress state is no longer
                // busy.
                if (!busy)
                {
                    Run(kone);
                }
            }

            internal async void TonV(object sender, System.EventArgs e)
            {
                try
                {
                    sonm.ReportProgress("", LanraVia.eReportStatus.Busy, 0);
                    // The list always holds exactly one tuple: Ton0's text first, Uonx's text
                    // second.
                    List<Tuple<string, string>> codes = new List<Tuple<string, string>>
                    {
                        new Tuple<string, string>(GetText(Ton0), Uonx.Text)
                    };
                    string result = await GetAccountManager().TlO(codes);
                    // The refresh happens before Ok is reported, so a throwing tY7 is reported as
                    // Problem even though TlO succeeded.
                    wonk.tY7();
                    sonm.ReportProgress("", LanraVia.eReportStatus.Ok, 0);
                    // The text returned by TlO replaces Tona's content only on success.
                    SetText(Tona, result);
                }
                catch (Exception ex)
                {
                    BelviVo.Helper.Mhm(ex, false, null);
                    sonm.ReportProgress(swa.Ko63(242062), LanraVia.eReportStatus.Problem, 0);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static string GetText(BelviVo.UI.LabelTextbox a)
            {
                return a.Text;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static string ConvertText(string a)
            {
                // The result of O5f is cast to string, so a non-string result throws
                // InvalidCastException.
                return (string)zFM.O5f(a);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static void SetText(Eto.Forms.TextControl a, string b)
            {
                a.Text = b;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static Qme GetAccountManager()
            {
                return BelviVo.QvxApp.AccountManager;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static bF2 GetAccount(Qme a)
            {
                return a.zlT();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static bool IsVerified(bF2 a)
            {
                return a.Verified;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static bool IsEmpty(string a)
            {
                return string.IsNullOrEmpty(a);
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static void SetEnabled(BelviVo.UI.ButtonWithProgress a, bool b)
            {
                a.Enabled = b;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static string GetVerifyHint()
            {
                return AR.AccountVerifyHint1;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            internal static void Run(System.Action a)
            {
                // A null delegate throws NullReferenceException here.
                a.Invoke();
            }
        }

        private sealed partial class ed
        {
            public BelviVo.UI.ButtonWithProgress Roo5;
            public List<Xs> tooX;
            public Eto.Forms.Label DooD;
            public System.Action @bool;
            public BelviVo.UI.ButtonWithProgress PooY;
            public Eto.Forms.Label uoos;
            public cmJ WooI;
            public System.Action yooN;
            /// <summary>
            /// Static field of type ed, shared by all instances rather than belonging to any one of
            /// them.
            /// </summary>
            internal static ed wdRa;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining
                )]
            public ed()
            {
                // The constructor's only step is a call to MdRr.
                MdRr();
            }
        }
    }
}
