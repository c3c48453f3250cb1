/*
 * Runs turn-by-turn navigation for the location manager. A destination mark or route goes through
 * CalculateRouteAsync. Without a GPS fix it is held as pending. With a fix, a working copy
 * starting at the current position is built, saved to the active-route table and handed to
 * StartNavigationAsync. Each later fix goes through ProcessLocationAsync, which feeds the active
 * route's navigator, pushes the status to the dashboard and compass, and may start an automatic
 * recalculation or auto zoom. The fields _active, _pendingDest, _originalDest and _gobackRoute
 * hold the shared state, which StopNavigation clears and UpdateStartButtonStatus maps onto the
 * start button.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Maps;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using BelviVo.Native;
using BelviVo.Settings;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.World;

namespace BelviVo.Gps
{
    public class NaviManager
    {
        /// <summary>
        /// Mark flag bit set on each working copy built by CalculateRouteAsync; a destination that
        /// already carries it is reused as is instead of being cloned again, so recalculations do
        /// not wrap copies in copies.
        /// </summary>
        const int RecalcRouteFlag = 4096;
        /// <summary>
        /// Mark flag bit set on a route built by NaviBack; NaviBack refuses to start another back
        /// route while the active route carries it.
        /// </summary>
        const int BackRouteFlag = 16777216;

        IMarkEx _originalDest; // to reset destination mark to non hidden when finished
        IMarkEx _pendingDest; // if route calculation did not start, this is the pending destination
        RouteEx _gobackRoute; // for navi back feature
        /// <summary>
        /// The saved working copy being navigated; null while idle or while a destination is only
        /// pending.
        /// </summary>
        RouteEx _active;
        /// <summary>
        /// Last lost-route state seen by UpdateNaviStatus, so the click and button refresh fire
        /// only when it changes.
        /// </summary>
        bool _lostRoute;
        int _lastDistMeter;
        bool _busyRecalc;

        MyLocationManager _locationManager { get; set; }

        /// <summary>
        /// Both properties cast on each access, so the location manager's dashboard and location
        /// must be of these types.
        /// </summary>
        MapWindowDashboard _dashboard => (MapWindowDashboard) _locationManager.Dashboard;

        Coordinate _location => (Coordinate)_locationManager.Location;

        /// <summary>
        /// True as soon as a destination is pending, even before any route exists.
        /// </summary>
        public bool IsNavigating
        {
            get { return _active != null || _pendingDest != null; }
        }

        public NaviManager(MyLocationManager lm)
        {
            _locationManager = lm;
            _active = null;
        }

        /// <summary>
        /// Stops only when the active navigator reports arrival, and StopNavigation still asks the
        /// user to confirm.
        /// </summary>
        internal void HandleArrival()
        {
            if (_active == null)
                return;

            if (_active.Navi.Status.Arrived)
                StopNavigation("");
        }

        /// <summary>
        /// The dashboard as a whole stays visible while either the GPS readout or the navigation
        /// panel is on. The panel is also handed BuildNaviContextMenu as its popup handler, and a
        /// full render is requested so the change shows at once.
        /// </summary>
        void ShowNaviInfo(bool active)
        {
            _dashboard.ShowNaviInstructions = active;
            _dashboard.Hidden = !_dashboard.ShowGpsCurrent && !_dashboard.ShowNaviInstructions;

            _dashboard.SendElementParameters(DashElement.NaviInstructions, new object[] { new DashPopupDelegate(BuildNaviContextMenu) });

            QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
        }

        /// <summary>
        /// While navigating or pending, offers properties, recalc, go back and stop, with the first
        /// three enabled only once a route is active; otherwise offers a single go-to command for
        /// the selection or, failing that, the cursor.
        /// </summary>
        public void BuildNaviContextMenu(object o)
        {
            var cm = new ContextMenuEx();

            if (_active != null || _pendingDest != null)
            {
                var nav = new ButtonMenuItem(NaviStopClick);
                nav.Text = AppResources.NaviStop;

                var recalc = new ButtonMenuItem(NaviRecalcClick) { Text = AppResources.NaviRecalc, Enabled = _active != null };

                var naviback = new ButtonMenuItem(NaviBackClick);
                naviback.Text = AppResources.NaviGoBack;
                naviback.Enabled = _active != null;

                var properties = new ButtonMenuItem(NaviPropertiesClick);
                properties.Text = AppResources.Properties;
                properties.Image = IconFactory.GetToolbarBitmap("GPS-zurueck.png", 0, 2);
                properties.Enabled = _active != null;

                cm.Items.Add(new SeparatorMenuItem());
                cm.Items.Add(properties);
                cm.Items.Add(recalc);
                cm.Items.Add(naviback);
                cm.Items.Add(new SeparatorMenuItem());
                cm.Items.Add(nav);
            }
            else if (QvxApp.CommandManager.Selection.CanNavigate)
            {
                cm.Items.Add(_locationManager.GotoSelectionCommand.CreateMenuItem());
            }
            else
            {
                cm.Items.Add(_locationManager.GotoCursorCommand.CreateMenuItem());
            }

            // A one-item menu runs its command directly instead of popping up; for example, while
            // idle only the go-to command is added, so tapping the panel starts it at once.
            if (cm.Items.Count==1)
                cm.Items.First().Command.Execute(null);
            else
                cm.ShowMenu(null);
        }

        /// <summary>
        /// Runs the button update through the Eto application's Invoke so it executes on the UI
        /// thread whichever thread calls this.
        /// </summary>
        void UpdateStartButton()
        {
            Application.Instance.Invoke(new Action(UpdateStartButtonStatus));
        }

        /// <summary>
        /// Returns false and changes nothing if the user declines; forceinfo is appended to the
        /// question. Otherwise unhides the original destination, deletes the navigated route unless
        /// it is the pending mark itself, and resets all state, the stored route id and the
        /// compass.
        /// </summary>
        internal bool StopNavigation(string forceinfo = "")
        {
            IMarkEx RouteOrMarkBeingNavigated;
            if (_active != null)
                RouteOrMarkBeingNavigated = _active;
            else if (_pendingDest != null)
                RouteOrMarkBeingNavigated = _pendingDest;
            else
                RouteOrMarkBeingNavigated = null;

            string stop = AppResources.NaviStop;
            if (!Helper.AskYesNo(stop + " - " + RouteOrMarkBeingNavigated.Mark.Name + forceinfo, stop, MessageBoxDefaultButton.OK))
                return false;

            if (_originalDest != null)
            {
                _originalDest.Hidden = false; // unhide other mark again
                QvxApp.MapsManager.Active._mapControlQvm3.UpdateMark(_originalDest, WhatsChanging.Hidden | WhatsChanging.Position);
            }
            _originalDest = null;

            // When only a destination is pending, the object being navigated is that pending mark,
            // so this comparison keeps the user's own mark from being deleted.
            if (!DbExtensions.IsSame(RouteOrMarkBeingNavigated, _pendingDest))
                _ = Delete.DeleteObjectAsync(RouteOrMarkBeingNavigated, DeleteMode.Normal);

            ShowNaviInfo(false);

            _active = null;
            _pendingDest = null;
            _gobackRoute = null;

            UpdateStartButton();

            QvxApp.Settings.Navi.ActiveRouteUid = "";

            // Sends the compass the location and view direction with no navigation status.
            _dashboard.SendElementParameters(DashElement.Compass, new object[] { _locationManager.Location, null, ((IMapControlQvx1)_dashboard.Parent).ViewDirection });

            return true;
        }

        /// <summary>
        /// Builds a recalculation route from the active one, so _active must be set; auto_recalc
        /// true calculates and starts directly, false may open the details dialog first.
        /// </summary>
        async Task RecalcAsync(bool auto_recalc)
        {
            if (_busyRecalc)
                return;

            _busyRecalc = true; // we do not want recursive calls happening here
            RouteEx recalc = (RouteEx)_active.GetRecalcRoute(null);
            await CalculateRouteAsync(recalc, auto_recalc);
            // CalculateRouteAsync catches exceptions from its body, so a failed calculation still
            // reaches this reset.
            _busyRecalc = false;
        }

        /// <summary>
        /// Uses the reversed route stored at the first calculation when navigating, otherwise the
        /// reversed track log labelled as a track back route.
        /// </summary>
        void NaviBack()
        {
            if (_active.Navi.Status.IsBusy)
                return;

            if (HelperX.IsFlagSet(_active.Mark.Flags, BackRouteFlag))
            {
                Helper.ShowMessage(AppResources.NaviBackAlready, MessageBoxType.Information); // wir fahren bereits dorthin
                return;
            }

            RouteEx back = null;
            if (IsNavigating && _gobackRoute != null)
            {
                back = _gobackRoute;
            }
            else if (_locationManager.TrackLog != null)
            {
                back = (RouteEx)new RouteEx(_locationManager.TrackLog.Mark, _locationManager.TrackLog.Viewmodel, 0, 0, "", null).GetBackRoute(true);
                back.Destination = AppResources.NaviTrackBack;
            }

            // The back route's last waypoint is where it ends; closer than 100 meters to the
            // current fix leaves nothing to go back to, so a start point 60 m away stops here with
            // a message.
            if (back.RWPs.Count == 0 || Calculations.CalcDistanceMeter(back.RWPs[back.RWPs.Count - 1].Coordinate, _location) < 100)
            {
                Helper.ShowMessage(AppResources.NaviBackStillAtStart, MessageBoxType.Information); // wir sind bereits am Start
                return;
            }

            // NaviBack checks this flag on the active route to refuse a second back route.
            back.Mark.Flags |= BackRouteFlag;

            // Not auto-calculated, so CalculateRouteAsync may show the details dialog before
            // starting.
            _ = CalculateRouteAsync(back, false);
        }

        /// <summary>
        /// async void, so callers cannot await it. Deletes a different previous active route, hides
        /// the original destination so only the route shows, adds the route to the map and panel,
        /// feeds it the current fix and stores its id in the settings.
        /// </summary>
        internal async void StartNavigationAsync(RouteEx active)
        {
            if (_active != null && !DbExtensions.IsSame(_active, active))
                await Delete.DeleteObjectAsync(_active, DeleteMode.Normal);

            if (_originalDest != null)
            {
                _originalDest.Hidden = true;
                QvxApp.MapsManager.Active._mapControlQvm3.UpdateMark(_originalDest, WhatsChanging.Hidden | WhatsChanging.Position);
            }

            _active = active;

            await QvxApp.MapsManager.Active._mapControlQvm3.AddMark(_active);

            ShowNaviInfo(true);

            // Processing the current fix at once gives the panel a first instruction without
            // waiting for the next location update.
            if (_location != null)
            {
                NaviStatus status = _active.Navi.ProcessNewLocation(_location);
                UpdateNaviStatus(status);
            }

            UpdateStartButton();

            QvxApp.Settings.Navi.ActiveRouteUid = UID.Create(_active).ToStringRelativePath(QvxApp.DatabaseFactory);
        }

        /// <summary>
        /// Opens the details dialog for the route with a callback that starts navigation with the
        /// first item of the selection it receives and closes the dialog when closeonsuccess is
        /// set.
        /// </summary>
        void Info(RouteEx routeex, string infomessage, Type selectedtab, bool closeonsuccess)
        {
            Action<Selection> wasreallysaved = delegate(Selection s)
            {
                StartNavigationAsync(s.MarkExFirstItem as RouteEx);

                if (closeonsuccess)
                    QvxApp.XplorerManager.InfoDialogs.CloseDetailsForm(s.MarkExFirstItem);
            };

            QvxApp.XplorerManager.InfoDialogs.ShowDetailsFor(routeex, wasreallysaved, infomessage, selectedtab, null, null).ShowPreviewOnMap();
        }

        /// <summary>
        /// Holds a destination until a fix arrives: restarts the location run loop, shows a waiting
        /// message naming the destination, and the button goes to its preparing state because
        /// _pendingDest is now set.
        /// </summary>
        public void SetPendingDestination(IMarkEx destination)
        {
            _pendingDest = destination;

            _locationManager.RestartRunLoop();

            _dashboard.SendElementParameters(DashElement.NaviInstructions, new object[] { AppResources.NaviWaitingFix + AppResources.MarkGoTo + destination.Mark.Name });

            UpdateStartButton();

            ShowNaviInfo(true);
        }

        /// <summary>
        /// The button is refreshed afterwards because CalculateRouteAsync clears _pendingDest.
        /// </summary>
        public async Task CalculatePendingRouteAsync()
        {
            if (_pendingDest != null)
            {
                await CalculateRouteAsync(_pendingDest, true);
                UpdateStartButton();
            }
        }

        /// <summary>
        /// A copy flagged as recalc is reused; otherwise a route is cloned or a plain mark wrapped
        /// in a new route built from the navigation profile settings. The current fix becomes the
        /// first waypoint. The copy is then calculated and started, sent to the details dialog when
        /// it needs calculation, or saved and started as is.
        /// </summary>
        public async Task CalculateRouteAsync(IMarkEx dest, bool auto_calculate = false)
        {
            try
            {
                // Cleared first so an early return or exception leaves nothing pending; the no-fix
                // branch sets it again.
                _pendingDest = null;

                RouteEx activecopy = null;

                if (HelperX.IsFlagSet(dest.Mark.Flags, RecalcRouteFlag))
                {
                    _originalDest = null;
                    activecopy = dest as RouteEx;
                }
                else
                {
                    // Kept only if none is set yet, so a later destination that is not a recalc
                    // copy, such as a back route, does not replace it.
                    if (_originalDest == null)
                        _originalDest = dest;

                    if (dest is RouteEx)
                        activecopy = (RouteEx)dest.Clone;
                    else
                        activecopy = new RouteEx(dest.Mark, (ViewModel)dest.Viewmodel, QvxApp.Settings.Navi.ProfileFlags, (int)QvxApp.Settings.Navi.ProfileMoreOptions, QvxApp.Settings.Navi.RouterDb, QvxApp.Settings.Navi.Truck);
                }

                if (activecopy.PointsCount == 0)
                {
                    Helper.ShowMessage(AppResources.MessNoPointsNav, MessageBoxType.Information);
                    return;
                }

                if (!_locationManager.HasLocation)
                {
                    SetPendingDestination(dest);
                    return;
                }

                var start = new RouteWaypoint();
                start.Name = AppResources.NaviStart;
                start.Coordinate = _location;
                start.Datetime = DateTime.UtcNow;
                start.Visible = true;

                // Runs before the start waypoint is inserted, so it sees only the destination's
                // own waypoints.
                activecopy.ModifyStartIfAlreadyHalfway(dest, _location, true);

                activecopy.RWPs.Insert(0,start);

                activecopy.SetStartInstruction();

                // Taken only from the first calculation. Reversing moves the inserted start to the
                // end, and removing index 0 drops the reversed first point, which was the copy's
                // last waypoint.
                if (_gobackRoute == null)
                {
                    _gobackRoute = activecopy.CloneReverted();
                    _gobackRoute.RWPs.RemoveAt(0);
                }

                await QvxApp.DatabaseFactory.CheckStandardDbAndTable(activecopy, DefaultDbs.DbType.GpsOnline, DefaultDbs.GetTable(DefaultDbs.TableType.ActiveRoute));

                // The prefix is stripped before being added, so repeated recalculations keep one:
                // "(@Recalc) Home" stays "(@Recalc) Home".
                activecopy.Mark.Name = "(@Recalc) " + dest.Mark.Name.Replace("(@Recalc) ", "");
                activecopy.Mark.Flags |= RecalcRouteFlag; // mark as recalc for now
                DefaultStyles.ApplyDefaultStyle(DefaultStyles.StyleTypes.ActiveRouteStyle, activecopy.Mark);

                if (auto_calculate)
                {
                    // On a failed result the copy is neither saved nor started, and navigation
                    // stays as it was.
                    NaviStatus status = await activecopy.CalculateAsync(ReportProgress, false);

                    if (status.ResultOk)
                    {
                        await activecopy.Save(true);
                        StartNavigationAsync(activecopy);
                    }
                }
                else if (activecopy.NeedRecalc)
                {
                    // A copy that still needs calculation goes to the details dialog with a hint
                    // naming the active GPS source; navigation then starts from the dialog's
                    // callback.
                    string info = string.Format(AppResources.NaviStartHint, _locationManager.ActiveGpsName);
                    Info(activecopy, info, typeof (InfoDialogDescription), true);
                }
                else
                {
                    await activecopy.Save(true);
                    StartNavigationAsync(activecopy);
                }
            }
            catch (Exception)
            {
                // a failed calculation leaves the navigation as it was
            }
        }

        /// <summary>
        /// Progress callback for route calculation: shows each text in the navigation panel,
        /// requests a render and returns true.
        /// </summary>
        bool ReportProgress(string text, eReportStatus status = default(eReportStatus), int progress = 0)
        {
            _dashboard.SendElementParameters(DashElement.NaviInstructions, new object[] { text });
            QvxApp.MapsManager.RequestRenderAll(eRenderLoopFlags.Render);
            return true;
        }

        /// <summary>
        /// Returns 0 while nothing is active, otherwise the navigator's next bearing in degrees.
        /// </summary>
        internal float GetNextBearing()
        {
            if (_active == null)
                return 0f;

            return (float)_active.Navi.Status.NextBearingDegree;
        }

        /// <summary>
        /// Filters fixes before they reach the navigator. It rejects them while idle or
        /// mid-calculation, when a successful result has no directions or no track, and when the
        /// fix is invalid or its speed is below 0.1.
        /// </summary>
        bool AcceptNewLocation
        {
            get
            {
                if (_active == null || _active.Navi.Status.IsBusy)
                    return false;

                if (_active.Navi.Status.ResultOk && (_active.Navi.ResultDirectons.Count == 0 || _active.Navi.ResultTrack.Count == 0))
                    return false;

                if (!_location.IsOk || _location.Speed < 0.1)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// On a lost route with auto recalc on, RecalcAsync drops the request if a recalculation is
        /// already running.
        /// </summary>
        public async Task ProcessLocationAsync()
        {
            if (!AcceptNewLocation)
                return;

            NaviStatus status = _active.Navi.ProcessNewLocation(_location);

            UpdateNaviStatus(status);

            if (status.LostRoute && QvxApp.Settings.Navi.AutoRecalc && status.ResultOk)
                await RecalcAsync(true);

            if (QvxApp.Settings.Navi.AutoZoom)
                UpdateAutoZoom(status);
        }

        /// <summary>
        /// Returns without showing anything unless the status equals the active navigator's current
        /// one, which also covers no route being active.
        /// </summary>
        void UpdateNaviStatus(NaviStatus status)
        {
            if (!status.Equals(_active?.Navi.Status))
                return;

            if (status.Arrived)
                QvxApp.Settings.Navi.ActiveRouteUid = "";

            if (status.LostRoute)
            {
                // all wrong, force resetting values
                status.Symbol = eManeuver.LOST;
                status.NextInfo2 = AppResources.NaviMessRouteLost;
                status.NextInfo3 = "";
                status.DestDistanceText = string.Empty;
                status.DestArrivalText = string.Empty;

                if (QvxApp.Settings.Navi.AutoRecalc)
                    status.NextDirectionText = AppResources.NaviMessRecalc;
                else
                    status.NextDirectionText = AppResources.NaviMessRouteNeedRecalc;

                status.SpeechText = status.NextDirectionText;
            }

            // The hardware click and button refresh fire only when the lost state changes, not on
            // every fix while lost.
            if (_lostRoute != status.LostRoute)
            {
                Hardware.SendMouseClick();
                _lostRoute = status.LostRoute;
                UpdateStartButton();
            }

            // Also clicks on each fix while the next maneuver is under 30 seconds away and the
            // speed is above 5.
            if (status.NextSeconds < 30 && _location.Speed > 5)
                Hardware.SendMouseClick();

            if (!_location.IsOk)
                status.NextInfo2 = AppResources.TextNoGpsPosition;

            _dashboard.SendElementParameters(DashElement.NaviInstructions, new object[] { status, _location });
            _dashboard.SendElementParameters(DashElement.Compass, new object[] { _location, status, ((IMapControlQvx1)_dashboard.Parent).ViewDirection });
        }

        /// <summary>
        /// _alt holds the camera altitude saved before auto zoom took over; nonzero means auto zoom
        /// is active.
        /// </summary>
        float _alt;
        Timer autozoomResetTimer;

        internal bool IsInAutoZoom
        {
            get { return _alt > 0; }
        }

        /// <summary>
        /// On an area request, saves the altitude once and fits the map to that width around the
        /// map center; further requests while zoomed are ignored. When the area drops to zero while
        /// zoomed, a one-shot timer calls ResetAlt after 2000 ms.
        /// </summary>
        void UpdateAutoZoom(NaviStatus status)
        {
            if (status.AutozoomAreaWidth > 0)
            {
                if (_alt != 0)
                    return;

                _alt = QvxApp.MapsManager.ActiveInstance._mapControlQvm3.AltWorld;

                var area = new LocationArea((Coordinate)QvxApp.MapsManager.ActiveInstance._mapControlQvm3.Center, status.AutozoomAreaWidth);
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.CurrentVisibleMapDetail = area;

                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.UpdateMark(_active, WhatsChanging.CameraAuto | WhatsChanging.Position);

                autozoomResetTimer?.Dispose();
            }
            else if (_alt != 0)
            {
                autozoomResetTimer = new Timer(new TimerCallback(ResetAlt), null, 2000, Timeout.Infinite);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread from the timer; restores the saved altitude and clears _alt
        /// so the next auto-zoom request saves a fresh one.
        /// </summary>
        void ResetAlt(object state)
        {
            autozoomResetTimer.Dispose();

            if (_alt != 0)
            {
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.AltWorld = _alt;
                QvxApp.MapsManager.ActiveInstance._mapControlQvm3.UpdateMark(_active, WhatsChanging.CameraAuto);
            }
            _alt = 0;
        }

        void NaviStopClick(object sender, EventArgs e)
        {
            StopNavigation("");
        }

        async void NaviRecalcClick(object sender, EventArgs e)
        {
            await RecalcAsync(false);
        }

        void NaviBackClick(object sender, EventArgs e)
        {
            NaviBack();
        }

        /// <summary>
        /// Opens the details dialog on the navigation tab; false keeps the dialog open after its
        /// callback restarts navigation.
        /// </summary>
        void NaviPropertiesClick(object sender, EventArgs e)
        {
            Info(_active, "", typeof (InfoDialogNavigation), false);
        }

        /// <summary>
        /// Pending or lost takes precedence, so a lost route shows the preparing state even while a
        /// route is active.
        /// </summary>
        void UpdateStartButtonStatus()
        {
            if (_pendingDest != null || _lostRoute)
                _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Preparing;
            else if (_active != null)
                _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Active;
            else
                _locationManager.StartNaviCommand.Button.Status = StatusButton.eStatus.Normal;
        }
    }
}
