using Eto.Forms;
using LanraVia;
using BelviVo;
using System;

namespace SOLNOZO
{
    public partial class pXk : Panel
    {
        private sealed partial class cv
        {
            /// <summary>
            /// Marshals the busy-state change onto the UI thread through
            /// Application.Instance.Invoke, so it can be called from background work; the flag and
            /// this instance travel in a cw object.
            /// </summary>
            internal void bci(bool busy)
            {
                var uiCall = new cw();
                uiCall.ice = this;
                uiCall.jc6 = busy;
                Application.Instance.Invoke(uiCall.lcr);
            }

            /// <summary>
            /// Calls LcZ directly with no marshalling, so callers must already be on the UI thread.
            /// </summary>
            internal void fc9(bool busy)
            {
                LcZ(busy);
            }

            /// <summary>
            /// Async void, so the catch block is the only place a failure surfaces; nothing awaits
            /// this method.
            /// </summary>
            private async void RunAccountActionAsync()
            {
                try
                {
                    icB.ReportProgress("", eReportStatus.Start, 0);
                    await QvxApp.AccountManager.DUN();
                    // Refreshes the account list only after the awaited operation succeeds.
                    zcJ.v79();
                    icB.ReportProgress(p31.wPlS(30988), eReportStatus.Success, 0);
                }
                catch (Exception ex)
                {
                    Helper.TWI(ex.Message, MessageBoxType.Warning);
                    icB.ReportProgress(p31.wPlS(236168), eReportStatus.Error, 0);
                    // The busy state is cleared here only on failure; the success path leaves it
                    // to other code.
                    LcZ(false);
                }
            }

            private async void RunAccountActionReportingErrorsAsync()
            {
                try
                {
                    LcD.ReportProgress("", eReportStatus.Start, 0);
                    await QvxApp.AccountManager.qUY();
                    zcJ.v79();
                    LcD.ReportProgress(p31.wPlS(30988), eReportStatus.Success, 0);
                }
                catch (Exception ex)
                {
                    // A bug report is sent only when the user has enabled it in the settings; the
                    // error is logged either way.
                    if (QvxApp.Settings.General.SendBugReports)
                    {
                        JXz.Lql(HelperX.CreateExeptionMessage(ex, true, null), p31.wPlS(244228), true);
                    }
                    Helper.Obz(ex, false, null);
                    LcD.ReportProgress(p31.wPlS(236168), eReportStatus.Error, 0);
                    LcZ(false);
                }
            }

            private async void RunAccountActionOnSharedButtonAsync()
            {
                try
                {
                    XqU.ReportProgress("", eReportStatus.Start, 0);
                    await QvxApp.AccountManager.jUg();
                    // Unlike the other actions, no success progress is reported here.
                    zcJ.v79();
                }
                catch (Exception ex)
                {
                    Helper.Obz(ex, false, null);
                    XqU.ReportProgress(p31.wPlS(236168), eReportStatus.Error, 0);
                    LcZ(false);
                }
            }
        }

        private sealed partial class cw
        {
            public bool jc6;
            public cv ice;
        }
    }
}
