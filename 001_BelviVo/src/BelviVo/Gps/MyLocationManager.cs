/*
 * Keeps the application's current GPS position and runs a background loop that finds, connects and
 * disconnects GPS providers. Start launches RunLoop on a pool task, and other code sends it
 * requests by OR-ing RunLoopFlags in through Signal, which wakes the loop through an
 * AutoResetEvent; the loop consumes one-shot flags with TestFlag. While a provider is connected,
 * its location events go to LocationHandler, which updates Location, appends to the online
 * tracklog, feeds the dashboard and navigation, and recenters the active map. Commands built in
 * CreateCmds start and stop the loop, drop MOB waypoints, center the map and start navigation
 * through a lazily created NaviManager. Power suspend and device-list events disconnect the
 * provider and later restart the loop with the remembered one.
 */
using System.Linq;
using Eto.Forms;
using Eto.Drawing;
using System;
using System.Collections.Generic;
using LanraVia.Geo;
using LanraVia.Gps;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Db.Style;
using BelviVo.Settings;
using BelviVo.UI;
using ZensaLix.Usb;
using SylaNor.Maps;
using SylaNor.Maps.World;
using LanraVia.Maps;
using LanraVia.Navi;
using BelviVo.Native;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using LanraVia.Localization;
using Microsoft.Win32;
using BelviVo.Live;
using System.Threading.Tasks;
using System.Threading;
using Imaging;

namespace BelviVo.Gps
{
    /// <summary>
    /// One instance holds the GPS connection, the active tracklog, the navigation manager and the
    /// commands shown in the GPS menus; the dashboard toolbar handler reaches those commands
    /// through QvxApp.MyLocationManager.
    /// </summary>
    public class MyLocationManager
    {
        /// <summary>
        /// Connected provider, or null while disconnected. ConnectGps sets it and subscribes the
        /// handlers, DisconnectGps clears it, and RunLoop uses null to decide whether discovery is
        /// needed.
        /// </summary>
        private IGpsDataProvider _gps = null;
        /// <summary>
        /// Set only by CloseDevice on suspend; DiscoverGps looks it up by Name once and then clears
        /// it, and the device-list handlers use it to restart the loop.
        /// </summary>
        private IGpsDataProvider _resumeGps = null; // gps provider to reconnect after stand-by
        /// <summary>
        /// Passed to TrackEx.AppendPoint. It is set true on connect and while tracklog saving is
        /// off, and cleared after every point handled with saving on.
        /// </summary>
        private bool _nextIsFP = true; // the next track point is the first one of a new track

        /// <summary>
        /// Created on first use by the Dashboard property.
        /// </summary>
        private SylaNor.Maps.Dashboard.MapWindowDashboard _dashboard;

        /// <summary>
        /// Seeded in the constructor from the last position stored in settings, replaced on each
        /// provider event, and written back to settings by DisconnectGps.
        /// </summary>
        public Coordinate Location { get; private set; }
        public TrackEx TrackLog { get; private set; } // currently active tracklog

        /// <summary>
        /// Requests to RunLoop, combined bitwise. Stop and QuitApp are tested with HasFlag and are
        /// not cleared by TestFlag, while UpdateUI and NeedDevice are consumed once per request
        /// through TestFlag.
        /// </summary>
        [Flags]
        private enum RunLoopFlags
        {
            None = 0,
            NeedRecalc = 1,
            NeedReconnect = 2,
            NeedDevice = 4,
            UpdateUI = 2048,
            Stop = 4096,
            QuitApp = 8192
        };

        /// <summary>
        /// Pending requests, written by Signal from any thread and read and cleared by RunLoop.
        /// </summary>
        private RunLoopFlags _runLoopFlags = RunLoopFlags.None;
        /// <summary>
        /// Created in Start. A Set from Signal releases one WaitOne in RunLoop; a Set that comes
        /// before the wait makes the next wait return at once, so a request is not lost between
        /// checking the flags and waiting.
        /// </summary>
        private System.Threading.AutoResetEvent _signalLoop;
        /// <summary>
        /// True from Start until RunLoop handles Stop or QuitApp; exposed as IsActive and ends the
        /// loop when false.
        /// </summary>
        private bool _isRunning = false;
        /// <summary>
        /// Last HasLocation value seen by LocationHandler. It starts as null, so the first location
        /// event always counts as a change, and is set to false on Stop.
        /// </summary>
        bool? _hasLocation = null;
        /// <summary>
        /// Time of the last manual drag. AutoCenter resets it to DateTime(0), so later DragAuto
        /// checks pass the 30 second test at once and the map keeps following.
        /// </summary>
        private DateTime _lastManualDragged;
        /// <summary>
        /// Icon name now shown on CenterLocatonCommand; IconAutoCenterLocation loads a bitmap only
        /// when the name differs.
        /// </summary>
        string _lastname = "";

        public StatusButtonEx GpsOnlineCommand;
        public StatusButtonEx MOBCommand;
        public StatusButtonEx CenterLocatonCommand;
        public StatusButtonEx GpsInfosCommand;
        public StatusButtonEx StartNaviCommand;
        public StatusButtonEx StopGpsCommand;
        public StatusButtonEx GotoCursorCommand;
        public StatusButtonEx GotoSelectionCommand;
        public StatusButtonEx ActivelogInfoCommand;
        public StatusButtonEx ToggleAutocenterCommand;

        private NaviManager _naviManager;

        public bool IsActive { get { return _isRunning; } }

        /// <summary>
        /// Needs the loop running, a coordinate that passes IsCoordinateOk and a fix better than
        /// FixNone. For example, a running loop with a valid coordinate but Fix.FixNone gives
        /// false, and the GPS button shows Warning.
        /// </summary>
        public bool HasLocation
        {
            get
            {
                if (IsActive && Coordinate.IsCoordinateOk(Location) && (Location.More.Fix > Fix.FixNone)) return true;
                return false;
            }
        }

        public string ActiveGpsName
        {
            get
            {
                // When the loop is stopped, a localized resource string is returned instead of a
                // provider name.
                if (!IsActive) return GetStringById(25014);
                return _gps.Name;
            }
        }

        /// <summary>
        /// Commands are created first so their fields exist before anything else uses them.
        /// Location starts from the saved settings so maps have a position before the first fix.
        /// RestoreRoute is async void and is not awaited, so the constructor returns before any
        /// route calculation finishes.
        /// </summary>
        public MyLocationManager()
        {
            CreateCmds();
            Coordinate c = new Coordinate(QvxApp.Settings.Gps.LastLocLat, QvxApp.Settings.Gps.LastLocLon);
            c.Datetime = QvxApp.Settings.Gps.LastLocDate;
            Location = c;
            QvxApp.DeviceManager.OnDeviceListChanged += this.OnDeviceListChanged;
            QvxApp.DeviceManager.OnDeviceListChanging += this.OnDeviceListChanging;
            SystemEvents.PowerModeChanged += OnPowerModeChanged;
            RestoreRoute();
        }

        /// <summary>
        /// Navigation gets to handle arrival first. DisconnectGps then saves the last location and
        /// the tracklog, and QuitApp ends RunLoop on its next pass.
        /// </summary>
        public void Shutdown()
        {
            if (_naviManager != null) _naviManager.HandleArrival();
            this.DisconnectGps();
            this.Signal(RunLoopFlags.QuitApp);
        }

        /// <summary>
        /// Only the suspend case acts: the connected provider is kept in _resumeGps before
        /// disconnecting, so DiscoverGps and OnDeviceListChanged can pick it up again by name. With
        /// suspend false nothing happens here, and the loop keeps running with no provider.
        /// </summary>
        private void CloseDevice(bool suspend)
        {
            if (suspend)
            {
                if (this._isRunning)
                {
                    this._resumeGps = this._gps;
                    this.DisconnectGps();
                }
            }
        }

        /// <summary>
        /// Flags accumulate with OR until RunLoop consumes them. Before the first Start there is no
        /// event to set, and the flags stored then are discarded when Start resets them to None.
        /// </summary>
        void Signal(RunLoopFlags f)
        {
            this._runLoopFlags |= f;

            var s = this._signalLoop;

            if (s == null)
            {
                return;
            }

            s.Set();
        }

        /// <summary>
        /// Clears the flag only when it is set, so the XOR always turns bits off. For example, with
        /// UpdateUI|NeedDevice pending, TestFlag(UpdateUI) returns true and leaves NeedDevice
        /// pending.
        /// </summary>
        bool TestFlag(RunLoopFlags f)
        {
            if (!this._runLoopFlags.HasFlag(f))
            {
                return false;
            }

            this._runLoopFlags ^= f;
            return true;
        }

        /// <summary>
        /// When the loop is already running the flags are just forwarded. Otherwise a fresh event
        /// and empty flag set are made before the loop task starts, and the continuation resets the
        /// touchscreen GPS state whenever the loop task ends, faulted or not.
        /// </summary>
        void Start(RunLoopFlags startflags)
        {
            if (this._isRunning)
            {
                this.Signal(startflags);
                return;
            }

            Touchscreenmode.SetGpsRunning(true);
            this._isRunning = true;
            this._signalLoop = new AutoResetEvent(false);
            this._runLoopFlags = RunLoopFlags.None;
            this.Signal(startflags);
            Task.Run(this.RunLoop).ContinueWith(t => Touchscreenmode.SetGpsRunning(false));
        }

        /// <summary>
        /// Asks for device discovery and a UI refresh, and starts the loop first if it is stopped.
        /// </summary>
        internal void RestartRunLoop()
        {
            this.Start(RunLoopFlags.NeedDevice | RunLoopFlags.UpdateUI);
        }

        private void OnDeviceListChanging(bool add, string device)
        {
            // Shows a status message with the remembered provider's name while a device is being
            // added after a suspend.
            if (add && this._resumeGps != null)
            {
                this.ShowGpsStatus(GetStringById(25044) + this._resumeGps.Name);
            }
        }

        private void OnDeviceListChanged(List<IGpsDataProvider> added, List<IGpsDataProvider> removed)
        {
            // The connected provider has gone away: warn, disconnect (which saves the tracklog),
            // then request discovery of another provider. The loop is running here, so Start only
            // signals it.
            if (_isRunning && this._gps != null && removed.Contains(this._gps))
            {
                MessageBox.Show(GetStringById(25090) + _gps.Name, MessageBoxType.Warning);
                this.DisconnectGps();
                this.RestartRunLoop();
                return;
            }

            // Matching is by Name, because the provider object after resume may be a different
            // instance.
            if (this._resumeGps != null && added.Any(g => g.Name == this._resumeGps.Name))
            {
                this.RestartRunLoop();
            }
        }

        /// <summary>
        /// Picks a provider in this order: the one remembered from suspend, the explorer selection
        /// when it is a GPS device, the device name saved in settings (unless it equals resource
        /// 11434), the first provider that is neither WindowsLocationWatcher nor LocationSimulator,
        /// and then any provider. For example, with a watcher, a simulator and one serial receiver
        /// and no name match, the receiver is chosen.
        /// </summary>
        private async Task DiscoverGps()
        {
            IGpsDataProvider gps1 = null;

            if (this._resumeGps != null)
            {
                gps1 = QvxApp.DeviceManager.GetProviders(Capabilities.Gps).FirstOrDefault(g => g.Name == this._resumeGps.Name);
                // Cleared whether or not it was found, so a resume reconnect is tried only once.
                this._resumeGps = null;
            }

            if (gps1 == null)
            {
                var devices = QvxApp.DeviceManager.GetProviders(Capabilities.Gps);

                if (QvxApp.CommandManager.Selection != null && QvxApp.CommandManager.Selection.IsGpsDevice)
                {
                    gps1 = devices.FirstOrDefault(g => g.Name == QvxApp.CommandManager.Selection.MarkExFirstItem.Mark.Name);
                }

                if (gps1 == null && QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName != GetStringById(11434))
                {
                    gps1 = devices.FirstOrDefault(g => g.Name == QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName);
                }

                if (gps1 == null)
                {
                    gps1 = devices.FirstOrDefault(g => !(g is WindowsLocationWatcher) && !(g is LocationSimulator));
                }

                if (gps1 == null)
                {
                    gps1 = devices.FirstOrDefault();
                }
            }

            if (gps1 != null)
            {
                this.ConnectGps(gps1);
                return;
            }

            // No provider at all: show a status and refresh the device list. Refresh may raise
            // device-list events, and RunLoop also schedules RetryDiscovery because _gps stays
            // null.
            this.ShowGpsStatus(GetStringById(218160));
            await QvxApp.DeviceManager.Refresh();
        }

        /// <summary>
        /// Saving the name makes DiscoverGps prefer this device next time. The handlers are
        /// subscribed before GpsOnlineActive is set, so events raised once the provider is active
        /// reach them, and _nextIsFP makes the first point start a new track segment.
        /// </summary>
        private void ConnectGps(IGpsDataProvider gps)
        {
            QvxApp.Settings.Gps.CurrentGpsOnlineDeviceName = gps.Name;
            this._gps = gps;
            this._gps.OnGpsLocationChanged += this.LocationHandler;
            this._gps.OnGpsStatusChanged += this.OnGpsStatusChanged;
            this._gps.GpsOnlineActive = true;
            this._nextIsFP = true;
            this.ShowGpsStatus(GetStringById(25188) + gps.Name);
        }

        /// <summary>
        /// Does nothing when no provider is connected. TrackLog is kept, so a later reconnect keeps
        /// appending to the same tracklog with a new segment.
        /// </summary>
        private void DisconnectGps()
        {
            if (this._gps == null)
            {
                return;
            }

            // Unsubscribed before clearing _gps, because LocationHandler reads
            // _gps.Name.
            this._gps.GpsOnlineActive = false;
            this._gps.OnGpsLocationChanged -= this.LocationHandler;
            this._gps.OnGpsStatusChanged -= this.OnGpsStatusChanged;
            this._gps = null;

            // These are the values the constructor reads on the next start.
            QvxApp.Settings.Gps.LastLocLat = this.Location.Latitude;
            QvxApp.Settings.Gps.LastLocLon = this.Location.Longitude;
            QvxApp.Settings.Gps.LastLocDate = this.Location.Datetime;

            // Coordinate.Empty replaces the current position shown on the dashboard.
            Dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.NaviCurrent, new object[] { Coordinate.Empty });

            if (this.TrackLog == null)
            {
                return;
            }

            // Statistics are updated before saving, so the stored track carries current figures,
            // and then a content change is announced.
            StatsManager.UpdateTrackStatistic(this.TrackLog.Mark, this.TrackLog.Track);
            this.TrackLog.Save(false);
            QvxApp.CommandManager.UpdateAfterChange(new Selection(this.TrackLog), null, WhatsChanging.Content);
        }

        private void OnGpsStatusChanged(string status)
        {
            this.ShowGpsStatus(status);
        }

        /// <summary>
        /// The next location event with tracklog saving on fetches an online track again through
        /// GetOnlineTrack.
        /// </summary>
        public void CloseTrackLog()
        {
            this.TrackLog = null;
        }

        /// <summary>
        /// Runs on the provider's event thread. It is async void with a catch-all, so no exception
        /// reaches the provider; a failure drops the rest of that update. The tracklog is handled
        /// first, then the dashboard and navigation, and map updates happen only while HasLocation
        /// is true.
        /// </summary>
        private async void LocationHandler(Coordinate newlocation)
        {
            try
            {
                this.Location = newlocation;
                this.Location.More.GpsName = this._gps.Name;

                // Acts only when HasLocation flips, or on the first event, since _hasLocation
                // starts as null. A route that is waiting for a fix is calculated, and UpdateUI
                // lets the GPS button switch between Active and Warning.
                if (this._hasLocation != this.HasLocation)
                {
                    Hardware.SendMouseClick();
                    this._hasLocation = this.HasLocation;

                    if (this.Location.More.Fix > Fix.FixNone && this._naviManager != null)
                    {
                        await this._naviManager.CalculatePendingRouteAsync();
                    }

                    this.Signal(RunLoopFlags.UpdateUI);
                }

                if (QvxApp.Settings.Gps.TracklogSaveInDb)
                {
                    // NeedNewOnlineTrack decides, given the one-track-per-day setting, whether the
                    // current track is finished; dropping it makes the next block fetch a fresh
                    // one.
                    if (this.TrackLog != null && this.TrackLog.Viewmodel.NeedNewOnlineTrack(QvxApp.Settings.Gps.NewTracklogEachDay))
                    {
                        this.TrackLog = null;
                    }

                    if (this.TrackLog == null)
                    {
                        var curDb = QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.GpsOnline);
                        var track = curDb.GetOnlineTrack(QvxApp.Settings.Gps.TracklogPrefix, true);
                        this.TrackLog = new TrackEx(track, curDb);

                        // A Color1 of 0 is treated as an unstyled new track: the default tracklog
                        // style is applied, saved and announced as a new item.
                        if (track.Color1 == 0)
                        {
                            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.TracklogStyle, track);
                            this.TrackLog.Save(false);
                            await QvxApp.CommandManager.UpdateAfterNew(new Selection(this.TrackLog), false);
                        }

                        // EnsureActive makes sure there is an active map, but the null check still
                        // guards the add.
                        if (QvxApp.Settings.Gps.TracklogShowInMap)
                        {
                            QvxApp.MapsManager.EnsureActive();
                            var map = QvxApp.MapsManager.ActiveInstance;

                            if (map != null)
                            {
                                await map._mapControlQvm3.AddMark(this.TrackLog);
                            }
                        }
                    }

                    // A non-null result from AppendPoint triggers a properties change notification
                    // for the tracklog; the resolution setting is passed through.
                    if (this.TrackLog.AppendPoint(this.Location, this._nextIsFP, QvxApp.Settings.Gps.TracklogResolution, true, null) != null)
                    {
                        var n = new Selection(this.TrackLog);
                        await QvxApp.CommandManager.UpdateAfterChange(n, null, WhatsChanging.Properties);
                    }

                    this._nextIsFP = false; // reset first point of a new track
                }
                else
                {
                    // With saving off, the first point after saving is turned back on starts a new
                    // segment.
                    this._nextIsFP = true;
                }

                this.Dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.NaviCurrent, new object[] { this.Location });
                this.Dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.GpsTrip, new object[] { this.TrackLog });

                // ProcessLocationAsync is not awaited. While navigating it is handed the location,
                // and otherwise the compass gets the location and the view direction of the
                // dashboard's parent map control.
                if (this.IsNavigating)
                {
                    this._naviManager.ProcessLocationAsync();
                }
                else
                {
                    this.Dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.Compass, new object[] { this.Location, null, ((IMapControlQvx1)this.Dashboard.Parent).ViewDirection });
                }

                // _hasLocation is always set by now, because the first event finds null unequal to
                // any bool. Without a fix only a redraw is requested, so maps, live sharing and
                // auto-centering keep the last good position.
                if (!this._hasLocation.Value)
                {
                    QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
                    return;
                }

                foreach (var m in QvxApp.MapsManager)
                {
                    m._mapControlQvm3.MyLocation = this.Location;
                }

                QvxApp.LiveManager.UpdateLocation(this.Location);
                this.DragAuto();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reacts only to the setting with resource id 27116, and only when a tracklog and an
        /// active map exist, by adding or removing the tracklog mark on that map.
        /// </summary>
        internal async void ApplySettingAsync(string setting)
        {
            if (setting != GetStringById(27116) || this.TrackLog == null || QvxApp.MapsManager.ActiveInstance == null)
            {
                return;
            }

            if (QvxApp.Settings.Gps.TracklogShowInMap)
            {
                await QvxApp.MapsManager.ActiveInstance._mapControlQvm3.AddMark(this.TrackLog);
            }
            else
            {
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.RemoveMark(this.TrackLog);
            }
        }

        /// <summary>
        /// The NaviCurrent element takes different parameters: text here, a Coordinate in
        /// LocationHandler, Coordinate.Empty on disconnect, and a popup delegate when the dashboard
        /// is created.
        /// </summary>
        private void ShowGpsStatus(string status)
        {
            Dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.NaviCurrent, new object[] { status });
            QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
        }

        /// <summary>
        /// Created hidden on first access. Its popups are wired so NaviCurrent opens the GPS menu
        /// and Toolbar goes to OnDashboardToolbar, and maps are told the window count changed so
        /// they pick it up.
        /// </summary>
        public SylaNor.Maps.Dashboard.MapWindowDashboard Dashboard
        {
            get
            {
                if (this._dashboard == null)
                {
                    this._dashboard = SylaNor.Maps.Dashboard.MapWindowDashboard.GetNaviDashboard(QvxApp.Settings.Maps);
                    this._dashboard.Hidden = true;
                    this._dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.NaviCurrent, new object[] { new SylaNor.Maps.Dashboard.DashPopupDelegate(this.ShowGpsMenu) });
                    this._dashboard.SendElementParameters(SylaNor.Maps.Dashboard.DashElement.Toolbar, new object[] { new SylaNor.Maps.Dashboard.DashPopupDelegate(this.OnDashboardToolbar) });
                    QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.MapWindowCountChanged);
                }

                return this._dashboard;
            }
        }

        /// <summary>
        /// Called from the RunLoop thread; Invoke runs the update on the UI thread and blocks until
        /// it is done.
        /// </summary>
        private void UpdateDashboard()
        {
            Application.Instance.Invoke(this.UpdateDashboardOnUi);
        }

        private void UpdateDashboardOnUi()
        {
            this.Dashboard.ShowGpsCurrent = this._isRunning;
            this.Dashboard.ShowNaviInstructions = this.IsNavigating;
            // The dashboard stays visible while either GPS status or navigation instructions are
            // shown.
            this.Dashboard.Hidden = !this.Dashboard.ShowGpsCurrent && !this.Dashboard.ShowNaviInstructions;
            QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
        }

        private void UpdateGpsButton()
        {
            Application.Instance.Invoke(this.UpdateGpsButtonOnUi);
        }

        /// <summary>
        /// Normal when the loop is stopped, Active with a fix, and Warning while running without
        /// one.
        /// </summary>
        private void UpdateGpsButtonOnUi()
        {
            if (!this._isRunning)
            {
                this.GpsOnlineCommand.Button.Status = StatusButton.eStatus.Normal;
                return;
            }

            this.GpsOnlineCommand.Button.Status = this.HasLocation ? StatusButton.eStatus.Active : StatusButton.eStatus.Warning;
        }

        /// <summary>
        /// Skips repeated names so the bitmap is loaded only when the icon really changes; setting
        /// the image is marshalled to the UI thread.
        /// </summary>
        private void IconAutoCenterLocation(string name)
        {
            if (_lastname == name)
            {
                return;
            }

            _lastname = name;

            Application.Instance.Invoke<Image>(delegate
            {
                Image n = IconFactory.GetToolbarBitmap(name, 0, 2);
                CenterLocatonCommand.Button.Image = n;
                return n;
            });
        }

        /// <summary>
        /// decide if we started the manual dragging of the map or not.
        /// this is needed to implement the automatic jump back after we did not drag the map for 30 seconds
        /// </summary>
        public void MarkManualDrag()
        {
            // Switches the center button to the same icon used when auto-centering is off.
            this._lastManualDragged = DateTime.Now;
            this.IconAutoCenterLocation(GetStringById(25224));
        }

        /// <summary>
        /// used to check if too much time passed since last manual drag operation of the map
        /// jumps back to the current gps location in this case (if wanted)
        /// </summary>
        private void DragAuto()
        {
            if (!QvxApp.Settings.Gps.AutoCenterLocation)
            {
                this.IconAutoCenterLocation(GetStringById(25224));
                return;
            }

            // For example, a drag at 10:00:00 and a location at 10:00:31 gives 31 seconds, more
            // than 30, so the map recenters. The field starts at DateTime.MinValue, so the first
            // location recenters at once.
            TimeSpan sinceDrag = DateTime.Now - this._lastManualDragged;

            if (sinceDrag.TotalSeconds > 30)
            {
                this.AutoCenter();
            }
        }

        /// <summary>
        /// move the gps position to the center of the map
        /// </summary>
        private void AutoCenter()
        {
            try
            {
                if (!Coordinate.IsCoordinateOk(this.Location))
                {
                    return;
                }

                if (QvxApp.MapsManager.ActiveInstance == null)
                {
                    return;
                }

                float course = 0;

                // HeadingUpAlways uses the GPS course and RouteUp uses the next route bearing, or
                // 0 without navigation; any other orientation uses 0.
                if (QvxApp.Settings.Gps.MapOrientation == MapOrientation.HeadingUpAlways)
                {
                    course = (float)this.Location.Course;
                }
                else if (QvxApp.Settings.Gps.MapOrientation == MapOrientation.RouteUp)
                {
                    course = this._naviManager != null ? this._naviManager.GetNextBearing() : 0;
                }

                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.ViewDirection = (int)course;
                LocationArea detail = QvxApp.MapsManager.ActiveInstance._mapControlQvm3.CurrentVisibleMapDetail;

                Coordinate center = QvxApp.Settings.Gps.MapCenter == MapCenter.CenterForwardOnMap
                    ? Calculations.CenterForward(this.Location, this.Location.Course, detail)
                    : this.Location;

                // In navigation auto-zoom the map always follows. Otherwise it moves only when the
                // new center is more than 5 percent of the visible height away; with a height of
                // 0.1, a distance of 0.004 (4 percent) leaves the map still and 0.006 (6 percent)
                // moves it.
                if (this.IsNavigating && this._naviManager.IsInAutoZoom)
                {
                    QvxApp.MapsManager.ActiveInstance._mapControlQvm3.Center = center;
                }
                else if (!(Calculations.CalcDistanceDegree(QvxApp.MapsManager.ActiveInstance._mapControlQvm3.Center,
                      center) / detail.Height * 100.0 <= 5.0))
                {
                    QvxApp.MapsManager.ActiveInstance._mapControlQvm3.Center = center;
                }

                // Resetting the drag time keeps later DragAuto calls centering until the next
                // manual drag.
                this._lastManualDragged = new DateTime(0);
                this.IconAutoCenterLocation(GetStringById(25244));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Only these four commands have their permissions refreshed against the running version.
        /// </summary>
        public void ApplyButtonPermissions()
        {
            foreach (StatusButtonEx s in new List<StatusButtonEx>() { StartNaviCommand, GpsOnlineCommand, CenterLocatonCommand, MOBCommand })
            {
                s.SetAllowed(QvxApp.ActualVersion);
            }
        }

        /// <summary>
        /// Each command binds a handler in this class and, for most, the license feature that
        /// allows it.
        /// </summary>
        private void CreateCmds()
        {
            // register the available commands

            this.StopGpsCommand = new StatusButtonEx(this.StopGps)
            {
                Text = GetStringById(25274),
                Allowed = LicenseFeature.Navi
            };

            this.GpsOnlineCommand = new StatusButtonEx(this.Toggle);
            this.GpsOnlineCommand.Text = QvLoc.Resources.Resources7.r0897;
            this.GpsOnlineCommand.ToolTip = QvLoc.Resources.Resources7.r0897 + GetStringById(25308);
            this.GpsOnlineCommand.Shortcut = Keys.F4;
            this.GpsOnlineCommand.Image = IconFactory.GetToolbarBitmap(GetStringById(25322), 0, 2);
            this.GpsOnlineCommand.ToolbarGroup = GetStringById(25332);
            this.GpsOnlineCommand.Allowed = LicenseFeature.GpsOnline;

            this.MOBCommand = new StatusButtonEx(this.AddMobWaypoint);
            this.MOBCommand.MenuText = GetStringById(25352) + QvLoc.Resources.Resources7.r1591;
            this.MOBCommand.ToolTip = GetStringById(25352) + QvLoc.Resources.Resources7.r1591 + GetStringById(25368);
            this.MOBCommand.Shortcut = Keys.F6;
            this.MOBCommand.Image = IconFactory.GetToolbarBitmap(GetStringById(25382), 0, 2);
            this.MOBCommand.ToolbarGroup = GetStringById(25332);
            this.MOBCommand.Allowed = LicenseFeature.GpsOnline;

            this.CenterLocatonCommand = new StatusButtonEx(this.CenterLocation)
            {
                Text = QvLoc.Resources.Resources7.r0113
            };
            this.CenterLocatonCommand.Image = IconFactory.GetToolbarBitmap(GetStringById(25224), 0, 2);
            this.CenterLocatonCommand.ToolbarGroup = GetStringById(25332);
            this.CenterLocatonCommand.Allowed = LicenseFeature.GpsOnline;

            this.GpsInfosCommand = new StatusButtonEx(this.ShowGpsInfo);
            this.GpsInfosCommand.Text = AppResources.Properties + GetStringById(25402);
            this.GpsInfosCommand.Image = IconFactory.GetToolbarBitmap(GetStringById(25414), 0, 2);

            this.ActivelogInfoCommand = new StatusButtonEx(this.ShowActiveTrackInfo)
            {
                Text = AppResources.Properties + GetStringById(25426),
                Image = IconFactory.GetToolbarBitmap(GetStringById(25414), 0, 2)
            };
            // Stays disabled until ShowGpsMenu finds an active tracklog.
            this.ActivelogInfoCommand.Enabled = false;

            this.StartNaviCommand = new StatusButtonEx(this.StartNavigation);
            this.StartNaviCommand.Text = AppResources.NaviStartDest;
            this.StartNaviCommand.Image = IconFactory.GetToolbarBitmap(GetStringById(25448), 0, 2);
            this.StartNaviCommand.ToolbarGroup = GetStringById(25332);
            this.StartNaviCommand.Allowed = LicenseFeature.Navi;

            this.GotoCursorCommand = new StatusButtonEx(this.GotoCursor);
            this.GotoCursorCommand.Text = AppResources.NaviStartDest + GetStringById(25460);
            this.GotoCursorCommand.Image = IconFactory.GetToolbarBitmap(GetStringById(25448), 0, 2);
            this.GotoCursorCommand.Allowed = LicenseFeature.Navi;

            this.GotoSelectionCommand = new StatusButtonEx(this.GotoSelection)
            {
                Text = AppResources.NaviStartDest,
                Image = IconFactory.GetToolbarBitmap(GetStringById(25448), 0, 2)
            };
            this.GotoSelectionCommand.Allowed = LicenseFeature.Navi;

            // The lambda adapts ToggleAutoCenter, which takes no event arguments, to the command's
            // handler signature.
            this.ToggleAutocenterCommand = new StatusButtonEx(delegate (object a, EventArgs b)
            {
                this.ToggleAutoCenter();
            });
            this.ToggleAutocenterCommand.Text = GetStringById(25482);
            this.ToggleAutocenterCommand.Allowed = LicenseFeature.GpsOnline;
        }

        /// <summary>
        /// Enabled only when the selection can be navigated to.
        /// </summary>
        public void UpdateGotoSelection(Selection s)
        {
            var newval = s.CanNavigate;

            this.GotoSelectionCommand.Enabled = newval;
            this.GotoSelectionCommand.Text = AppResources.NaviStartDest;
        }

        /// <summary>
        /// Turning auto-centering on also centers at once through the command, which calls
        /// CenterLocation.
        /// </summary>
        private void ToggleAutoCenter()
        {
            if (QvxApp.Settings.Gps.AutoCenterLocation)
            {
                QvxApp.Settings.Gps.AutoCenterLocation = false;
                return;
            }

            QvxApp.Settings.Gps.AutoCenterLocation = true;
            this.CenterLocatonCommand.Execute();
        }

        /// <summary>
        /// Checks in order (no provider, provider off, no valid position), shows only the first
        /// failing reason and returns true; false means a position can be used.
        /// </summary>
        private bool IsGpsUnavailable()
        {
            if (this._gps == null)
            {
                MessageBox.Show(AppResources.GpsNotFound, MessageBoxType.Information);
                return true;
            }

            if (!this._gps.GpsOnlineActive)
            {
                MessageBox.Show(AppResources.TextGpsIsOff, MessageBoxType.Information);
                return true;
            }

            if (this.Location == null || !this.Location.IsOk)
            {
                MessageBox.Show(AppResources.TextNoGpsPosition, MessageBoxType.Information);
                return true;
            }

            return false;
        }

        /// <summary>
        /// While running, the button opens the GPS menu, which holds Stop; otherwise it starts the
        /// loop with discovery.
        /// </summary>
        private void Toggle(object sender, EventArgs e)
        {
            if (this._isRunning)
            {
                this.ShowGpsMenu(null);
                return;
            }

            this.Start(RunLoopFlags.NeedDevice | RunLoopFlags.UpdateUI);
        }

        private void OnDashboardToolbar(object Tag)
        {
            // The tag is expected to be a string; a tag of another type makes the cast throw.
            string tag = (string)Tag;

            if (tag == GetStringById(25520))
            {
                QvxApp.MapsManager.Active._mapControlQvm3.Zoom = 1003;
                return;
            }

            if (tag == GetStringById(25536))
            {
                QvxApp.MapsManager.Active._mapControlQvm3.Zoom = 997;
                return;
            }

            // center gps location on map
            if (tag == GetStringById(25552))
            {
                QvxApp.MyLocationManager.CenterLocatonCommand.Execute();
                return;
            }

            if (tag == GetStringById(25382))
            {
                QvxApp.MyLocationManager.MOBCommand.Execute();
                return;
            }

            if (tag == GetStringById(25568))
            {
                ContextMenuEx menu = new ContextMenuEx();
                menu.Items.Add(QvxApp.MainWindow.ProjectManagerCheckButton, 0);
                menu.Items.Add(QvxApp.MainWindow.SearchCheckButton, 0);
                menu.Items.Add(new SeparatorMenuItem());
                menu.Items.Add(QvxApp.MainWindow.SettingsCommand, 0);
                menu.Items.Add(Touchscreenmode.TouchscreenmodeCommand, 0);
                menu.ShowMenu(null);
            }
        }

        /// <summary>
        /// The info items are enabled from the current state just before the menu is built, so they
        /// match this moment.
        /// </summary>
        private void ShowGpsMenu(object Tag)
        {
            this.ActivelogInfoCommand.Enabled = this.TrackLog != null;
            this.GpsInfosCommand.Enabled = _gps != null;

            ContextMenuEx menu = new ContextMenuEx();
            menu.Items.Add(GpsInfosCommand, 0);
            menu.Items.Add(ActivelogInfoCommand, 0);
            menu.Items.Add(new SeparatorMenuItem());
            menu.Items.Add(MOBCommand, 0);
            menu.Items.Add(CenterLocatonCommand, 0);
            menu.Items.Add(new SeparatorMenuItem());
            menu.Items.Add(StopGpsCommand, 0);

            // we are away from keyboard here so we need a chance to toggle during navigation
            menu.Items.Add(new SeparatorMenuItem());
            menu.Items.Add(Touchscreenmode.TouchscreenmodeCommand, 0);
            menu.ShowMenu(null);
        }

        /// <summary>
        /// The waypoint takes the current location and the UTC time, gets its name from the
        /// settings, the MOB style and the GPS-online database table, and then opens the details
        /// dialog. The name counter goes up only in the dialog's completion callback, and only when
        /// MobNameMode is 1.
        /// </summary>
        private async void AddMobWaypoint(object sender, EventArgs args)
        {
            if (this.IsGpsUnavailable())
            {
                return;
            }

            Action<Selection> onCompleteEdit = s =>
            {
                QvxApp.MapsManager.Active.ShowSelectionInMap(s, MapSettings.ShowInMapParameters.JustAddToMapCurrent);

                if (QvxApp.Settings.Gps.MobNameMode == 1)
                {
                    var gps = QvxApp.Settings.Gps;
                    gps.MobNameNextNumber = gps.MobNameNextNumber + 1;
                }
            };

            Waypoint mob = new Waypoint();
            mob.Coordinate = this.Location;
            mob.Datetime = DateTime.UtcNow;
            await QvxApp.Settings.Gps.SetWaypointNameAsync(mob);
            DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.MobStyle, mob); // special style
            var n = new WaypointEx(mob, null);
            await QvxApp.DatabaseFactory.CheckStandardDbAndTable(n, DefaultDbs.DbType.GpsOnline, DefaultDbs.GetTable(DefaultDbs.TableType.Mobs));
            QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(n, onCompleteEdit, AppResources.NewMarkHintLocation, null, null, null);
        }

        /// <summary>
        /// AutoCenter returns silently without a valid location or map, so IsGpsUnavailable is
        /// called afterwards just to tell the user why; its result is not used.
        /// </summary>
        private void CenterLocation(object sender, EventArgs e)
        {
            this.AutoCenter();
            this.IsGpsUnavailable();
        }

        private void ShowGpsInfo(object sender, EventArgs e)
        {
            QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(new GpsDeviceEx(_gps), null, null, null, null, null);
        }

        private void ShowActiveTrackInfo(object sender, EventArgs e)
        {
            QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(this.TrackLog, null, null, null, null, null);
        }

        private bool IsNavigating { get { return this._naviManager != null && this._naviManager.IsNavigating; } }

        /// <summary>
        /// Creates the manager on first use and starts ProcessLocationAsync without awaiting it;
        /// StartNavigation, RestoreRoute and the goto commands all go through here.
        /// </summary>
        private NaviManager NaviManagerCreate
        {
            get
            {
                if (this._naviManager == null)
                {
                    this._naviManager = new NaviManager(this);
                    this._naviManager.ProcessLocationAsync();
                }

                return this._naviManager;
            }
        }

        private void StartNavigation(object sender, EventArgs e)
        {
            this.NaviManagerCreate.BuildNaviContextMenu(null);
        }

        /// <summary>
        /// Reloads the route whose uid was saved in the navigation settings and recalculates it.
        /// Nothing happens when no route can be created from that uid, and the error text is not
        /// used.
        /// </summary>
        private async void RestoreRoute()
        {
            string error;
            IMarkEx route = QvxApp.DatabaseFactory.CreateFromUid(UID.Create(QvxApp.Settings.Navi.ActiveRouteUid, QvxApp.DatabaseFactory), out error);

            if (route != null)
            {
                await this.NaviManagerCreate.CalculateRouteAsync(route, false);
            }
        }

        private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            // Only suspend changes anything; see CloseDevice.
            if (e.Mode == PowerModes.Suspend)
            {
                this.CloseDevice(true);
            }
            else if (e.Mode == PowerModes.Resume)
            {
                this.CloseDevice(false);
            }
        }

        /// <summary>
        /// Each pass works through the flags in order: QuitApp ends the loop; Stop disconnects,
        /// clears every map's location and leaves only UpdateUI, so the button and dashboard are
        /// refreshed once more before the loop exits. Then UpdateUI and NeedDevice are handled. The
        /// loop waits only while running with no flags left, otherwise it passes again at once.
        /// </summary>
        private async Task RunLoop()
        {
            while (this._isRunning)
            {
                if (this._runLoopFlags.HasFlag(RunLoopFlags.QuitApp))
                {
                    this._isRunning = false;
                }
                else if (this._runLoopFlags.HasFlag(RunLoopFlags.Stop))
                {
                    this.DisconnectGps();
                    this._isRunning = false;
                    this._hasLocation = false;
                    this._runLoopFlags = RunLoopFlags.UpdateUI;

                    foreach (var m in QvxApp.MapsManager)
                    {
                        m._mapControlQvm3.MyLocation = null;
                    }
                }

                if (this.TestFlag(RunLoopFlags.UpdateUI))
                {
                    this.UpdateGpsButton();
                    this.UpdateDashboard();
                }

                if (this.TestFlag(RunLoopFlags.NeedDevice))
                {
                    if (this._gps == null)
                    {
                        await this.DiscoverGps();
                    }

                    if (this._gps == null)
                    {
                        // Not awaited, so the loop goes on to wait; the retry signals NeedDevice
                        // again after a delay.
                        Task.Run(this.RetryDiscovery);
                    }
                }

                if (this._isRunning && this._runLoopFlags == RunLoopFlags.None)
                {
                    this._signalLoop.WaitOne();
                }
            }
        }

        /// <summary>
        /// Blocks a pool thread for 5000 ms and then asks for discovery again; if there is still no
        /// provider, RunLoop schedules another retry, so retries repeat every 5 seconds.
        /// </summary>
        private void RetryDiscovery()
        {
            Thread.Sleep(5000);
            this.Signal(RunLoopFlags.NeedDevice | RunLoopFlags.UpdateUI);
        }

        private void StopGps(object sender, EventArgs e)
        {
            // When navigation is active it must agree to stop first; a false result leaves GPS
            // running.
            if (this.IsNavigating && !this._naviManager.StopNavigation(GetStringById(25580)))
            {
                return;
            }

            this.Signal(RunLoopFlags.UpdateUI | RunLoopFlags.Stop);
        }

        /// <summary>
        /// The cursor location becomes a waypoint with the default style and is used as the route
        /// destination; any exception is swallowed, so a failure has no visible effect.
        /// </summary>
        private async void GotoCursor(object sender, EventArgs args)
        {
            try
            {
                Waypoint wp = QvxApp.MapsManager.Active._mapControlQvm3.CursorLocation.ToWp(GetStringById(33006));
                DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.WaypointStyle, wp);
                await this.NaviManagerCreate.CalculateRouteAsync(new WaypointEx(wp, null), false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Routes to the first item of the current selection; exceptions are swallowed as in
        /// GotoCursor.
        /// </summary>
        private async void GotoSelection(object sender, EventArgs args)
        {
            try
            {
                await this.NaviManagerCreate.CalculateRouteAsync(QvxApp.CommandManager.Selection.MarkExFirstItem, false);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks up a localized string by numeric resource id.
        /// </summary>
        private static string GetStringById(int id)
        {
            return StringResources.aJl2(id);
        }
    }
}
