/*
 * Drives a license-activation panel: it refreshes control state and handles deactivation and
 * module-activation requests. aWT sets visibility and enablement from the waiting count, the PW8
 * flag, the authentication result and the demo setting. ey shows a two-item deactivation menu
 * anchored on wWH, and each item starts its own asynchronous routine. jWU toggles a module through
 * the account manager, refreshes the owning EN1 via Wt2 and reports progress or failure on wWH.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace cq
{
    public partial class EN1 : Eto.Forms.Panel
    {
        private sealed partial class ex
        {
            internal void aWT()
            {
                BelviVo.UI.ButtonWithProgress activateButton = (BelviVo.UI.ButtonWithProgress)EN1.EtI;

                // The button appears only when FhA returns a positive count; for example, a count
                // of 3 makes it visible, and its label is formatted with 3.
                int waitingCount = ((QNE)BelviVo.QvxApp.AccountManager).FhA();
                activateButton.Visible = waitingCount > 0;
                activateButton.Enabled = !PW8;

                // While PW8 is set, the buttons are disabled and the progress text is left
                // untouched.
                if (!PW8)
                {
                    // A zero count gives empty text, and the button is hidden in that case anyway.
                    string text = waitingCount == 0
                        ? ""
                        : string.Format(LanraVia.Localization.AppResources.ActivateCountWaiting, waitingCount);
                    activateButton.ReportProgress(text, LanraVia.eReportStatus.Done, 0);
                }

                // The non-short-circuit & means hhc() is still called when PW8 is true.
                QWL.KWO.Enabled = !PW8 & ((LanraVia.User.Authentification)((QNE)BelviVo.QvxApp.AccountManager).hhc()).IsOk;

                BelviVo.UI.ButtonWithProgress demoButton = QWL.EW2;
                // The demo button appears only when the OEM configuration allows demos and the
                // running version is a VqP.
                demoButton.Visible = ((Gqm)BelviVo.QvxApp.OemConfig).AllowDemo && BelviVo.QvxApp.ActualVersion is VqP;
                QWL.EW2.Enabled = !PW8;

                ((Eto.Forms.TextControl)QWL.rWZ).Text = ((QNE)BelviVo.QvxApp.AccountManager).whR();
            }
        }

        private sealed partial class ey
        {
            public BelviVo.UI.ButtonWithProgress wWH;

            public EN1 eWS;

            /// <summary>
            /// A new menu and new items are built on each click, so handlers never pile up on the
            /// same items.
            /// </summary>
            internal async void SWy(object a, EventArgs b)
            {
                Eto.Forms.ButtonMenuItem deactivateThisItem = new Eto.Forms.ButtonMenuItem { Text = LanraVia.Localization.AppResources.LicDeactivateMenuThis };
                deactivateThisItem.Click += TWk;

                Eto.Forms.ButtonMenuItem deactivateAllItem = new Eto.Forms.ButtonMenuItem();
                deactivateAllItem.Text = LanraVia.Localization.AppResources.LicDeactivateMenuAll;
                deactivateAllItem.Click += MWc;

                BelviVo.UI.ContextMenuEx menu = new BelviVo.UI.ContextMenuEx();
                menu.Items.Add(deactivateThisItem);
                menu.Items.Add(deactivateAllItem);
                menu.AJF(wWH);
            }

            internal void TWk(object a, EventArgs b)
            {
                // mDv2 = -1 marks the routine as not yet started, and Start runs it synchronously
                // up to its first await; GDvw carries this instance.
                TC7 stateMachine = default(TC7);
                stateMachine.XDvZ = AsyncVoidMethodBuilder.Create();
                stateMachine.GDvw = this;
                stateMachine.mDv2 = -1;
                stateMachine.XDvZ.Start(ref stateMachine);
            }

            internal void MWc(object a, EventArgs b)
            {
                pCc stateMachine = default(pCc);
                stateMachine.BDvL = AsyncVoidMethodBuilder.Create();
                stateMachine.FDvy = this;
                stateMachine.pDv8 = -1;
                stateMachine.BDvL.Start(ref stateMachine);
            }

            /// <summary>
            /// If kh9 or Wt2 throws, the Done report is skipped, the error is passed to Q5D and wWH
            /// shows an error status instead.
            /// </summary>
            internal async void jWU(fn module, bool activate)
            {
                try
                {
                    wWH.ReportProgress("", LanraVia.eReportStatus.Start, 0);
                    await BelviVo.QvxApp.AccountManager.kh9(module, activate);
                    eWS.Wt2();
                    wWH.ReportProgress("", LanraVia.eReportStatus.Done, 0);
                }
                catch (Exception error)
                {
                    BelviVo.Helper.Q5D(error, false, null);
                    wWH.ReportProgress(QCu.rDrO(220972), LanraVia.eReportStatus.Error, 0);
                }
            }

            [StructLayout(LayoutKind.Auto)]
            private partial struct TC7 : IAsyncStateMachine
            {
                public int mDv2;

                public AsyncVoidMethodBuilder XDvZ;

                public object GDvw;

                private TaskAwaiter oDvT;

                internal static object SvSD;
            }
        }
    }
}
