using Eto.Forms;
using LanraVia;
using BelviVo;
using BelviVo.UI;
using System;

namespace CALRIRO {
	public partial class cmJ : Panel {
		private sealed partial class dw {
			/// <summary>
			/// Invoke runs zonp on the UI thread and waits for it to return; ea carries the flag
			/// and owner.
			/// </summary>
			internal void SetBusyOnUiThread (bool busy) {
				var state = new ea ();
				state.busy = busy;
				state.owner = this;
				Application. Instance. Invoke (new Action (state.zonp));
			}

			internal void SetBusy (bool busy) => donH (busy);

			/// <summary>
			/// Busy is cleared here only when the operation fails.
			/// </summary>
			internal async void RunWithWarningOnError () {
				try {
					gonW. ReportProgress ("", eReportStatus.Inactive, 0);
					await QvxApp. AccountManager. LlS ();
					// Reached only if the awaited call did not throw.
					Lonc. tY7 ();
					gonW. ReportProgress (swa.Ko63(35878), eReportStatus.Completed, 0);
				} catch (Exception ex) {
					Helper. Wh0 (ex.Message, MessageBoxType.Warning);
					gonW. ReportProgress (swa.Ko63(242062), eReportStatus.Error, 0);
					donH (false);
				}
			}

			internal async void RunWithBugReportOnError () {
				try {
					nonZ. ReportProgress ("", eReportStatus.Inactive, 0);
					await QvxApp. AccountManager. GlJ ();
					Lonc. tY7 ();
					nonZ. ReportProgress (swa.Ko63(35878), eReportStatus.Completed, 0);
				} catch (Exception ex) {
					// A bug report is filed only when the user's setting allows; the error is
					// logged either way.
					if (QvxApp.Settings. General. SendBugReports) omw.yYa (HelperX.CreateExeptionMessage (ex, true, null), swa.Ko63(250504), true);
					Helper. Mhm (ex, false, null);
					nonZ. ReportProgress (swa.Ko63(242062), eReportStatus.Error, 0);
					donH (false);
				}
			}

			internal async void RunWithLogOnError () {
				try {
					// This variant reports no Completed status on success.
					cmJ.DYV. ReportProgress ("", eReportStatus.Inactive, 0);
					await QvxApp. AccountManager. hlf ();
					Lonc. tY7 ();
				} catch (Exception ex) {
					Helper. Mhm (ex, false, null);
					cmJ.DYV. ReportProgress (swa.Ko63(242062), eReportStatus.Error, 0);
					donH (false);
				}
			}
		}

		private sealed partial class ea {
			public bool busy;
			public cmJ.dw owner;
		}
	}
}
