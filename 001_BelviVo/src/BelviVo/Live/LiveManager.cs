/*
 * Runs live location sharing in two directions from thread-pool timers. A share timer uploads the
 * last position given to UpdateLocation through a REST client created on first use. A poll timer
 * walks a list of shared-location waypoints, asks each waypoint's server for changes, and
 * refreshes the UI on the UI thread when one changes. UpdateLocation feeds the share side, while
 * UpdateWaypointList and UpdateWaypointsForSelection add and remove poll targets, starting the
 * poll timer or stopping it once the list empties. The constructor also builds the two toolbar
 * buttons that open the sharing settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text;
using LanraVia.Db;
using LanraVia.Live.Azure;
using LanraVia.Geo;
using LanraVia.Live;
using LanraVia;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Icons;
using Eto.Forms;
using System.Threading;
using LanraVia.Localization;
using Imaging;

namespace BelviVo.Live
{
	#pragma warning disable
	public  class LiveManager 
	{
		public LiveManager()	{
			
			// Guards adds and removes on _wps, which come from UI callers while the poll timer
			// reads the same list.
			_lock = new System.Object();
			this.createControls();
		}

		private void createControls()
		{
			this.SharedDialogCommand = new StatusButtonEx(
				(obj, arg) => { SharedControl.OpenSettings();  }
			);
			this.SharedDialogCommand.Text = AppResources.TextShared;
			this.SharedDialogCommand.ToolTip = AppResources.TextShared;
			this.SharedDialogCommand.Image = IconFactory.GetToolbarBitmap("need_help", 0, 2);
			this.SharedDialogCommand.Allowed = (LicenseFeature.Live);

			this.ShareDialogCommand = new StatusButtonEx(
				(obj, arg) => { ShareControl.OpenSettings(); }
			);
			this.ShareDialogCommand.Text = AppResources.TextShare;
			this.ShareDialogCommand.ToolTip = AppResources.TextShare;
			this.ShareDialogCommand.Image = IconFactory.GetToolbarBitmap("drawing_freehand", 0, 2);
			this.ShareDialogCommand.Allowed = (LicenseFeature.Live);
		}

		public AzureRestClient ShareClient
		{
			get
			{
				// Created on first access and reused for every later upload.
				if (_azure == null)
				{
					_azure = new AzureRestClient();
				}
				return _azure;
			}
		}

		public void UpdateLocation(Coordinate location)
		{
			// Only the newest position is kept for the next timer tick; with sharing turned off,
			// any running share timer is disposed instead.
			if (QvxApp.Settings.Live.ShareMyLocation)
			{
				this._location = location;
				this.StartShareTimer();
				return;
			}

			if (_shareTimer != null)
				this.StopShareTimer();
		}

		public void StopShareTimer()
		{
			if (_shareTimer != null)
				_shareTimer.Dispose();

			_shareTimer = null;
		}

		public void StartShareTimer()
		{
			// A changed interval setting disposes the old timer so a new one is built below with
			// the new period; an unchanged one leaves a running timer alone. Example: a setting of
			// 30 gives a 30000 ms period, with the first tick at once.
			if (_shareTimerIntervall != QvxApp.Settings.Live.ShareIntervallSeconds)
			{
				this.StopShareTimer();
				_shareTimerIntervall = QvxApp.Settings.Live.ShareIntervallSeconds;
			}

			if (_shareTimer != null)
				return;

			_shareTimer = new System.Threading.Timer(OnShareTimer, null, 0, _shareTimerIntervall * 1000);
		}

		private async void OnShareTimer(object state)
		{
			if (_location == null)
				return;

			// The position is cleared only after a successful upload, so a failed one is retried
			// on the next tick unless UpdateLocation has replaced it.
			if (await this.ShareLocationAsync(_location, QvxApp.Settings.Live, null))
				_location = null;
		}

		public async Task<bool> ShareLocationAsync(Coordinate location, BelviVo.Settings.LiveSettings livesettings, ReportProgressDelegate reportprogress)
		{
			// Set only inside the callback, so the method returns false unless the callback ran
			// and reported Ok.
			var ret = false;

			await this.ShareClient.ShareMyLocation(
				livesettings.ShareMyUID,
				location,
				livesettings.ShareMyID,
				livesettings.SharedKeys,
				(result) =>
				{
					// A record id issued by the server is stored and saved so later uploads send
					// it as ShareMyUID.
					var hasNewId = !string.IsNullOrEmpty(result.NewRecordId);
					if (hasNewId)
					{
						QvxApp.Settings.Live.ShareMyUID = result.NewRecordId;
						QvxApp.SaveAllSettings(false);
					}

					// Without a caller-supplied reporter, messages go to the main window's status
					// bar.
					var report = reportprogress ?? new ReportProgressDelegate((QvxApp.MainWindow as BelviVo.UI.MainWindow).ShowStatus);
					string status = result.Status;

					// Results that are not done are progress; done results are reported as an
					// error or a success, and a success adds the new id when one was issued.
					if (!result.Done)
					{
						report(status, eReportStatus.Info, 0);
					}
					else if (!result.Ok)
					{
						status = AppResources.TextShare + StringResources.GetString(217788) + result.Status;
						report(status, eReportStatus.Error, 0);
					}
					else
					{
						status = AppResources.TextShare + StringResources.GetString(217750) + result.Status + (hasNewId ? StringResources.GetString(217764) + QvxApp.Settings.Live.ShareMyUID : "");
						report(status, eReportStatus.Success, 0);
					}

					ret = result.Ok;
				}, livesettings.ShareMessage);

			return ret;
		}

		private void StartPollTimer()
		{
			if (_pollTimer != null)
				return;

			if (this._wps == null)
				this._wps = new List<WaypointEx>();

			// Caps the period at 10 s: a setting of 5 gives 5000 ms, while 60 gives 60000, which
			// is cut to 10000.
			_intervallMilliseconds = Math.Min(QvxApp.Settings.Live.SharedPollingIntervallSeconds * 1000, 10000);
			_pollTimer = new System.Threading.Timer(OnPollTimer, null, 0, _intervallMilliseconds);
		}

		public void StopPollTimer()
		{
			if (_pollTimer != null)
				_pollTimer.Dispose();

			_pollTimer = null;
		}

		public void UpdateWaypointList(IMarkEx markex)
		{
			if (!DbExtensions.IsSharedLocation(markex))
				return;

			this.StartPollTimer();

			lock (_lock)
			{
				// Any entry that IsSame treats as equal is dropped first, so each shared waypoint
				// sits in the list once, at the end.
				var idx = this._wps.Find((w) => DbExtensions.IsSame(w, markex));

				if (idx != null)
					this._wps.Remove(idx);

				this._wps.Add(markex as WaypointEx);
			}
		}

		public void UpdateWaypointsForSelection(Selection selection)
		{
			// The list only exists after polling has started once.
			if (this._wps == null)
				return;

			foreach (var markex in selection)
			{
				if (!(markex is WaypointEx))
					continue;

				lock (_lock)
				{
					this._wps.Remove(markex as WaypointEx);
				}
			}

			if (this._wps.Count == 0)
				this.StopPollTimer();
		}

		private async void OnPollTimer(object state)
		{
			var mainWindow = QvxApp.MainWindow as BelviVo.UI.MainWindow;

			// Without feature access or internet, this tick only sets the status; the timer keeps
			// running.
			if (!AppInfo.HasFeatureAccess())
			{
				mainWindow.ShowStatus("", eReportStatus.None, 0);
				return;
			}

			if (!BelviVo.Native.Network.IsInternetAvailable())
			{
				mainWindow.ShowStatus(AppResources.TextNoInternet, eReportStatus.Error, 0);
				return;
			}

			// Waypoints are polled one at a time, 500 ms apart, and an exception on one is
			// swallowed so the others still run.
			for (int ifrom = 0; ifrom < _wps.Count; ifrom++)
			{
				try
				{
					var waypoint = this._wps[ifrom];

					await this.UpdateWaypointAsync(waypoint, mainWindow.ShowStatus);

					// StopPollTimer sets the field to null, which ends the pass early.
					if (_pollTimer == null)
						return;

					Thread.Sleep(500);
				}
				catch (Exception)
				{
				}
			}

			mainWindow.ShowStatus("", eReportStatus.Success, 0);
		}

		public async Task DownloadTrackAsync(WaypointEx wpex, TrackEx trackex, DateTime fromdate, ReportProgressDelegate reportprogress)
		{
			await LiveLocation.GetServer((wpex.Mark as Waypoint).Source).DownloadTrack(wpex, trackex, fromdate, reportprogress);
		}

		public async Task UpdateWaypointAsync(WaypointEx wayPoint, ReportProgressDelegate reportprogress)
		{
			var mark = wayPoint.Mark as Waypoint;
			// The server is chosen from the waypoint's Source.
			var server = LiveLocation.GetServer(mark.Source);

			// After an update the waypoint is saved, zoomed to when flag value 8 is set and its
			// name spoken when flag value 131072 is set.
			if (await server.UpdateWaypoint(wayPoint, reportprogress))
			{
				wayPoint.Save(true);

				if (HelperX.IsFlagSet(mark.Flags, 8))
					QvxApp.MapsManager.ZoomToMark(wayPoint);

				if (HelperX.IsFlagSet(mark.Flags, 131072))
					BelviVo.Native.Speech.Speak(mark.Name, true);

				// The refresh runs on the UI thread and its task is awaited; an attached shared
				// track is refreshed the same way.
				await Eto.Forms.Application.Instance.Invoke<Task>(() => {
					return (QvxApp.CommandManager as CommandManager).UpdateAfterChange(new Selection(wayPoint), null, WhatsChanging.Hidden);
				});

				if (wayPoint.SharedLocationTrackEx != null)
				{
					await Eto.Forms.Application.Instance.Invoke<Task>(() => {
						return (QvxApp.CommandManager as CommandManager).UpdateAfterChange(new Selection(wayPoint.SharedLocationTrackEx), null, WhatsChanging.Hidden);
					});
				}

				return;
			}

			var label = wayPoint.SharedLabel;

			// With no update, a refresh happens only when the label computed against the server
			// differs from the current one.
			if (wayPoint.GetSharedLabel(server) != label)
			{
				await Eto.Forms.Application.Instance.Invoke<Task>(() => {
					return (QvxApp.CommandManager as CommandManager).UpdateAfterChange(new Selection(wayPoint), null, WhatsChanging.Hidden);
				});
			}
		}

		/// <summary>
		/// Poll period, read only when the poll timer is created.
		/// </summary>
		private int _intervallMilliseconds;
		private object _lock;

		public StatusButtonEx ShareDialogCommand;

		public StatusButtonEx SharedDialogCommand;
		private System.Threading.Timer _shareTimer;
		/// <summary>
		/// Share period in seconds that the current share timer was built with, compared with the
		/// setting to detect a change.
		/// </summary>
		private int _shareTimerIntervall;
		private Coordinate _location;
		private AzureRestClient _azure;
		private System.Collections.Generic.List<WaypointEx> _wps;
		private System.Threading.Timer _pollTimer;
	}
	#pragma warning restore
}
