/*
 * Nested helper classes for the l4T panel that connect module objects and account buttons to the
 * account manager. The et class casts module objects to k0 to read their status, check result and
 * article number. It also turns numeric ids into text through B6X.rmQz and shows that text.
 * AccountArea and ew hold a login button, an action or sync button, an account label, the owner
 * panel and a busy callback, all set from outside. When the account changes they refresh the owner
 * and re-enable login according to the authentication result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.User;
using BelviVo;
using QvxUserShared.User;

namespace mp
{
	public partial class l4T : Panel
	{
		private sealed partial class et
		{
			internal void SetOrderStatus(k0 m)
			{
				// Overwrites any earlier status on the module with the text produced for id 4734.
				m.OrderStatus = B6X.rmQz(4734);
			}

			internal string ModuleToText(k0 m)
			{
				return m.ToString();
			}

			internal void OnInfoClick(object sender, EventArgs e)
			{
				ShowText(GetString(237450));
			}

			internal static void InitializeRuntime()
			{
				A6T.UDGQfz();
			}

			internal static bool IsInstanceMissing()
			{
				// GetInstance returns this same static field, so callers can test for null here
				// first.
				return GFMH == null;
			}

			internal static et GetInstance()
			{
				return GFMH;
			}

			internal static object GetItems()
			{
				return l4T.K0y();
			}

			internal static ModuleActivationStatus GetActivationStatus(object module)
			{
				// Each object accessor casts to k0, so any other argument type throws
				// InvalidCastException.
				return ((k0)module).ActivationStatus;
			}

			internal static bool CheckModule(object module)
			{
				return ((k0)module).CM();
			}

			internal static object GetArticleNo(object module)
			{
				return ((k0)module).QvArticleNo;
			}

			internal static string GetString(int id)
			{
				return B6X.rmQz(id);
			}

			internal static void ShowText(string text)
			{
				BelviVo.Helper.VLl(text);
			}
		}

		private sealed class AccountArea
		{
			public BelviVo.UI.ButtonWithProgress loginButton;

			public BelviVo.UI.ButtonWithProgress syncButton;

			public Action<bool> setBusy;

			public Label accountLabel;

			public l4T owner;

			public AccountArea()
			{
				A6T.UDGQfz();
			}

			internal void OnAccountChanged(object sender, object e)
			{
				this.owner.V0D();
				// Login stays enabled only while the authentication object reports IsOk.
				this.loginButton.Enabled = ((Authentification)((j4A)QvxApp.AccountManager).O1s()).IsOk;
			}

			internal async void OnSyncClick(object sender, EventArgs e)
			{
				try
				{
					// The button is marked as running before the two awaited account calls. They
					// run in order, and the owner refreshes only after both finish.
					this.syncButton.ReportProgress("", eReportStatus.Running, 0);
					await (Task)((j4A)QvxApp.AccountManager).T1G();
					await ((j4A)QvxApp.AccountManager).i1U();
					this.owner.V0D();
					this.syncButton.ReportProgress(B6X.rmQz(35926), eReportStatus.Done, 0);
				}
				catch (Exception ex)
				{
					// A bug report goes out only when the setting allows it, but the exception is
					// logged either way.
					if (QvxApp.Settings.General.SendBugReports)
					{
						c4z.Hxu(HelperX.CreateExeptionMessage(ex, true, null), B6X.rmQz(254278), true);
					}
					BelviVo.Helper.dwk(ex, false, null);
					this.syncButton.ReportProgress(B6X.rmQz(246136), eReportStatus.Fatal, 0);
					// Only the failure path calls setBusy(false).
					this.setBusy(false);
				}
			}

			internal void UpdateState(bool busy)
			{
				// The work is passed to Application.Instance.Invoke, so callers on a background
				// thread can use this method. The sync button is visible only when ActualVersion
				// is an Spo.
				Application.Instance.Invoke(new Action(() =>
				{
					((j4A)QvxApp.AccountManager).i02();
					((Control)this.syncButton).Visible = QvxApp.ActualVersion is Spo;
					this.syncButton.Enabled = !busy;
					this.accountLabel.Text = (string)((j4A)QvxApp.AccountManager).q0m();
				}));
			}

			internal void SetBusy(bool busy)
			{
				this.setBusy(busy);
			}
		}

		private sealed partial class ew
		{
			public BelviVo.UI.ButtonWithProgress loginButton;

			public Action<bool> setBusy;

			public BelviVo.UI.ButtonWithProgress actionButton;

			public Label accountLabel;

			public l4T owner;

			public ew()
			{
				A6T.UDGQfz();
			}

			internal void OnAccountChanged(object sender, object e)
			{
				this.owner.V0D();
				this.loginButton.Enabled = ((Authentification)((j4A)QvxApp.AccountManager).O1s()).IsOk;
			}

			[AsyncStateMachine(typeof(l4T.ew.l6I))]
			internal void OnLoginClick(object sender, EventArgs e)
			{
				l4T.ew.l6I stateMachine = default(l4T.ew.l6I);
				stateMachine.Vmk8 = xFHi();
				stateMachine.Wmkn = this;
				stateMachine.bmkD = -1;
				// The handler stores this instance and the value -1 in an l6I struct and starts
				// it, so the click's work runs inside l6I.
				stateMachine.Vmk8.Start(ref stateMachine);
			}

			[AsyncStateMachine(typeof(l4T.ew.M6i))]
			internal void OnActivateClick(object sender, EventArgs e)
			{
				l4T.ew.M6i stateMachine = default(l4T.ew.M6i);
				stateMachine.TmkT = AsyncVoidMethodBuilder.Create();
				stateMachine.YmkB = this;
				stateMachine.Smkd = -1;
				stateMachine.TmkT.Start(ref stateMachine);
			}

			[AsyncStateMachine(typeof(l4T.ew.p6e))]
			internal void OnSwitchAccountClick(object sender, EventArgs e)
			{
				l4T.ew.p6e stateMachine = default(l4T.ew.p6e);
				stateMachine.fmkr = xFHi();
				stateMachine.ymki = this;
				stateMachine.bmks = -1;
				stateMachine.fmkr.Start(ref stateMachine);
			}

			internal void UpdateState(bool busy)
			{
				l4T.ex state = new l4T.ex();
				state.qgX = this;
				state.bgU = busy;
				// This instance and busy are stored on an ex object so that Pg5 can read them when
				// XFHB runs it with the result of dFHb.
				XFHB(dFHb(), new Action(state.Pg5));
			}

			internal void SetBusy(bool busy)
			{
				this.setBusy(busy);
			}
		}
	}
}
