/*
 * Keeps the account panel's license buttons in step with the account manager and runs module
 * activation and deactivation from them. Refresh sets each button's visibility, enabled state and
 * progress text from the activated-module count and the busy flag. The deactivate menu leads to
 * two handlers, and each asks for confirmation first. Every handler reports progress on
 * DeactivateButton, awaits the account manager, then calls Owner.AcceptLicence.
 */
using LanraVia;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using System;
using System.Linq;

namespace Imaging
{
	public partial class AccountPanel : Eto.Forms.Panel
	{
		private sealed partial class BusyUpdate
		{
			internal void Refresh()
			{
				// The count sets both visibility and text: at 0 the button is hidden and its text
				// cleared; at 3 the text is ActivateCountWaiting formatted with 3.
				int waiting = QvxApp.AccountManager.CountActivatedModules();
				submitButton.Visible = waiting > 0;
				submitButton.Enabled = !IsBusy;
				// Text is rewritten only while idle, so a running operation keeps its own status.
				if (!IsBusy)
				{
					submitButton.ReportProgress(waiting == 0 ? "" : string.Format(AppResources.ActivateCountWaiting, waiting), eReportStatus.Idle, 0);
				}
				// The non-short-circuit & means GetAuthentication is called even while busy.
				Owner.RefreshButton.Enabled = !IsBusy & QvxApp.AccountManager.GetAuthentication().IsOk;
				// SaveButton appears only when demos are allowed and the running edition is
				// BasicEdition2.
				Owner.SaveButton.Visible = QvxApp.OemConfig.AllowDemo && (QvxApp.ActualVersion is BasicEdition2);
				Owner.SaveButton.Enabled = !IsBusy;
				Owner.StatusLabel.Text = QvxApp.AccountManager.GetServerAddress();
			}
		}

		private sealed partial class ActionControls
		{
			public ButtonWithProgress DeactivateButton;
			public AccountPanel Owner;

			internal async void ShowDeactivateMenu(object sender, EventArgs e)
			{
				var strDeacLicensesForThisTerrain = new Eto.Forms.ButtonMenuItem();
				strDeacLicensesForThisTerrain.Text = AppResources.LicDeactivateMenuThis;
				strDeacLicensesForThisTerrain.Click += OnDeactivateThisClick;

				var btnShowDeacLicenses = new Eto.Forms.ButtonMenuItem();
				btnShowDeacLicenses.Text = AppResources.LicDeactivateMenuAll;
				btnShowDeacLicenses.Click += OnDeactivateAllClick;

				// Both items go into one context menu shown at DeactivateButton.
				var ctx = new ContextMenuEx();
				ctx.Items.Add(strDeacLicensesForThisTerrain);
				ctx.Items.Add(btnShowDeacLicenses);
				ctx.ShowMenu(DeactivateButton);
			}

			/// <summary>Deactivates the activated modules of this device, once the user confirms.</summary>
			internal async void OnDeactivateThisClick(object sender, EventArgs e)
			{
				// Cancel is the default choice in the confirmation.
				if (!Helper.ConfirmAction(AppResources.LicDeactivateAllThisDevice, null, Eto.Forms.MessageBoxDefaultButton.Cancel))
					return;
				try
				{
					DeactivateButton.ReportProgress("", eReportStatus.Start, 0);
					// Only modules of the active session that pass IsModuleActivated are sent, and
					// the list is built before the await.
					var modules = QvxApp.AccountManager.GetActiveSession().Modules.Where(DelegateCache.ModuleDelegates.IsModuleActivated).ToList();
					await QvxApp.AccountManager.RegisterModulesAsync(modules);
					Owner.AcceptLicence();
					DeactivateButton.ReportProgress("", eReportStatus.Done, 0);
				}
				catch (Exception ex)
				{
					// Because the method is async void, failures must be caught here; they are
					// shown, and the button gets an error status.
					Helper.ShowException(ex, false, null);
					DeactivateButton.ReportProgress(StringTable.Lookup(35442), eReportStatus.Error, 0);
				}
			}

			/// <summary>Deactivates the modules on every device of the account, once the user confirms.</summary>
			internal async void OnDeactivateAllClick(object sender, EventArgs e)
			{
				if (!Helper.ConfirmAction(AppResources.LicDeactivateAllDevices, null, Eto.Forms.MessageBoxDefaultButton.Cancel))
					return;
				try
				{
					DeactivateButton.ReportProgress("", eReportStatus.Start, 0);
					// No module list is passed here, unlike the this-device handler.
					await QvxApp.AccountManager.SyncModulesAsync();
					Owner.AcceptLicence();
					DeactivateButton.ReportProgress("", eReportStatus.Done, 0);
				}
				catch (Exception ex)
				{
					Helper.ShowException(ex, false, null);
					DeactivateButton.ReportProgress(StringTable.Lookup(35442), eReportStatus.Error, 0);
				}
			}

			internal async void SetModuleActivation(ModuleLicense module, bool activate)
			{
				try
				{
					// Reports Busy then Idle, not Start and Done as the deactivate handlers do.
					DeactivateButton.ReportProgress("", eReportStatus.Busy, 0);
					await QvxApp.AccountManager.ActivateModuleAsync(module, activate);
					Owner.AcceptLicence();
					DeactivateButton.ReportProgress("", eReportStatus.Idle, 0);
				}
				catch (Exception ex)
				{
					Helper.ShowException(ex, false, null);
					DeactivateButton.ReportProgress(StringTable.Lookup(35442), eReportStatus.Error, 0);
				}
			}
		}
	}
}
