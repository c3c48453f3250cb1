/*
 * Keeps one map cursor position and the text shown for it, and refreshes its address, distance,
 * elevation and time zone details when the position moves. SetLocation checks and stores the
 * position, raises the static OnCursorChanged event, then UpdateOnline runs the enabled lookups,
 * and each one reports again when it yields something. While paused, lookups are put off and
 * resumed by SetOnlinePaused(false). The address search runs on a background task and writes
 * _address under _addressLock, and it discards a result whose position has since been replaced.
 * LocationText and ToWaypoint put the latest results together for display or storage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Portal;

namespace LanraVia.Geo
{
    // existing as single, semi-global instance
    public class MapCursor
    {
        // #############################################################################################
        // event for cursor changed
        public delegate void CursorChangedDelegate(Coordinate location, double cursor_width_degree);
        /// <summary>
        /// Static, so every instance raises the same event and subscribers need no reference to the
        /// instance.
        /// </summary>
        static public event CursorChangedDelegate OnCursorChanged;
        // ################################### OnCursorChanged #########################################

        // #############################################################################################
        // what needs to be calculated
        public LanraVia.Portal.eSearchWhere RequestCursorAddressSearchEngine = LanraVia.Portal.eSearchWhere.NominatimReverse;
        /// <summary>
        /// These flags can only be set from outside; UpdateOnline reads them on each run to choose
        /// which lookups to start, and only the distance lookup is on by default.
        /// </summary>
        public bool RequestCursorAddress { private get; set; }
        public bool RequestCursorElevation { private get; set; }
        public bool RequestTimezone { private get; set; }
        public bool RequestDistFromMe { private get; set; } = true;
        // ################################### _engine #########################################

        // #############################################################################################
        // Results for String();
        string _lineInfo;
        public string LineInfo
        {
            get => _lineInfo;
            // Only a changed value raises a report, so setting the same text again causes no extra
            // notification.
            set
            {
                if (_lineInfo != value)
                {
                    _lineInfo = value;
                    ReportCursorChanged();
                }
            }
        }

        /// <summary>
        /// SetLocation replaces this with a fresh empty Address, and a finished search overwrites
        /// it; both do so under _addressLock, so a late search result cannot land after the cursor
        /// has moved.
        /// </summary>
        Address _address = new Address();
        readonly object _addressLock = new object();

        // #############################################################################################
        // the main location and all of its states
        Coordinate _cursorLocation = new Coordinate();
        /// <summary>
        /// Holds the position from before the last SetLocation, which DistCourseFromPrevious
        /// measures from.
        /// </summary>
        Coordinate _previousCursorLocation = new Coordinate();

        public Coordinate Location => _cursorLocation;

        // #############################################################################################
        // force new calcs
        public void Refresh()
        {
            // The cursor is first set to Coordinate.Empty, so the following SetLocation records
            // Empty as the previous position instead of the same point; the returned task is not
            // awaited, so Refresh returns once SetLocation reaches its first unfinished await.
            var g = _cursorLocation.Clone();
            _cursorLocation = Coordinate.Empty;
            SetLocation(g, _zoom);
        }
        // ################################### Refresh #########################################

        // #############################################################################################
        // access the cursor as waypoint
        LanraVia.Db.IMarkEx _wpex;
        public LanraVia.Db.IMarkEx WaypointEx
        {
            get
            {
                // The wrapper is built once, and each read points its mark at the current cursor
                // coordinate, so every read returns the same object holding the latest position.
                if (_wpex == null)
                {
                    _wpex = new WaypointEx(new Waypoint { Name = "(cursorpoint?)" }, null);
                }
                (_wpex.Mark as IMarkPoint).Coordinate = _cursorLocation;
                return _wpex;
            }
        }
        // ################################### WaypointEx #########################################

        // #############################################################################################
        // calculate the distance from current point
        string _distText = "";
        public string DistCourseFromPrevious
        {
            get
            {
                if (_previousCursorLocation.IsOk)
                {
                    var dist = Calculations.CalcDistanceMeter(_previousCursorLocation, _cursorLocation);
                    // Moves of 5.0 or less give an empty string; for example, a calculated
                    // distance of 3.0 skips the course calculation entirely.
                    if (dist > 5.0)
                    {
                        var course = Calculations.CalcCourse(_previousCursorLocation, _cursorLocation);
                        return Units.ToStringDistCourse(dist, course);

                    }
                }
                return "";
            }
        }

        int _naviOptions;
        int _moreOptions;
        // navi is set, so we can set _currentLocation
        public void SetNaviOption(int navioptions, int moreoptions, Coordinate currentlocation)
        {
            // Clearing _distText drops a distance computed with the old options; the next
            // UpdateOnline with RequestDistFromMe set recomputes it.
            _naviOptions = navioptions;
            _moreOptions = moreoptions;
            _currentLocation = currentlocation;
            _distText = "";
        }
        /// <summary>
        /// The own position used for distance measuring; a value that fails IsCoordinateOk makes
        /// UpdateOnline clear the distance text.
        /// </summary>
        Coordinate _currentLocation;
        // ################################### DistCourseFromPrevious #########################################

        // #############################################################################################
        // wait for user
        bool _paused;
        bool _needResume;
        /// <summary>
        /// Unpausing replays one deferred UpdateOnline if any was skipped while paused, so several
        /// skipped updates collapse into a single run at the current cursor location; that call is
        /// not awaited.
        /// </summary>
        public void SetOnlinePaused(bool pause)
        {
            _paused = pause;
            if (!_paused && _needResume)
            {
                UpdateOnline();
            }
        }
        // ################################### Pause #########################################

        // #############################################################################################
        // set the main location, zoom and update
        // zoom does not change anything but should be plausible (ellipse max 300 km)
        public async Task SetLocation(Coordinate location, float zoom)
        {
            if (!Coordinate.IsCoordinateOk(location))
            {
                return;
            }
            // Resetting the address and swapping positions under the same lock that SearchAddress
            // takes means a search started for the old position sees a different reference and
            // drops its result.
            lock (_addressLock)
            {
                _address = new Address();

                _previousCursorLocation = _cursorLocation;
                _cursorLocation = location;
            }
            _zoom = zoom;
            ReportCursorChanged();
            // Awaiting here means the caller's task completes after the distance, elevation and
            // time zone lookups, but not after the address search, which is started without
            // awaiting.
            await UpdateOnline();
            return;
        }
        float _zoom;

        async Task UpdateOnline()
        {
            // While paused nothing is computed; _needResume records that SetOnlinePaused(false)
            // must run this again.
            if (_paused)
            {
                _needResume = true;
                return;
            }
            _needResume = false;

            if (RequestCursorAddress)
            {
                // The address search keeps running in the background and reports on its own if it
                // succeeds, so the lookups below do not wait for it.
                Task.Run(async () => { await UpdateAddress(); });
            }

            if (RequestDistFromMe)
            {
                // Without a known own position or navi options there is nothing to measure; the
                // elevation and time zone steps below still run.
                if (!Coordinate.IsCoordinateOk(_currentLocation) || _naviOptions == 0)
                {
                    _distText = "";
                }
                else
                {
                    var dist = await RouteEx.Distance(_naviOptions, _moreOptions, "#FF007FFF", _currentLocation, _cursorLocation);
                    // The returned value picks the label: for example, 2500 is shown as direct
                    // distance, while 1000000 or more is shown as route distance; both use the
                    // same formatting.
                    if (dist < 1000000)
                    {
                        _distText = $"(direct distance) {Units.ToStringDist(dist)}";
                    }
                    else
                    {
                        _distText = $"(route distance) {Units.ToStringDist(dist)}";
                    }
                }
                ReportCursorChanged();
            }

            if (RequestCursorElevation)
            {
                // The boolean result decides whether a report is sent, so a false result sends no
                // notification for the elevation step.
                if (await Dems.DemTools.GetElevation(_cursorLocation))
                {
                    ReportCursorChanged();
                }
            }

            // RequestTimezone is taken once and then reset to false, so a true value set by a
            // caller runs the time zone lookup below on the next update.
            var requestTimezone = RequestTimezone;
            RequestTimezone = false;
            if (requestTimezone)
            {
                if (await Portal.Geonames.GeoNamesTimezones.GetTimezone(_cursorLocation))
                {
                    ReportCursorChanged();
                }
            }
        }

        // ################################### SetLocation #########################################

        // #############################################################################################
        // just return the address.
        public async Task<Address> SearchAddress(Coordinate location, float zoom)
        {
            // Unlike SetLocation, this sets the cursor without the lock, without updating the
            // previous position and without reporting; it returns the shared _address object on
            // success and null when the search finds nothing or the cursor was replaced meanwhile.
            _cursorLocation = location;
            _zoom = zoom;
            if (await SearchAddress())
            {
                return _address;
            }
            return null;
        }
        // ################################### SearchAddress #########################################

        // #############################################################################################
        // handle loading by user
        private async Task UpdateAddress()
        {
            if (await SearchAddress())
            {
                ReportCursorChanged();
            }
        }
        // ################################### UpdateAddress #########################################

        // #############################################################################################
        // do search
        // search with place searcher
        async Task<bool> SearchAddress()
        {
            // The reference captured here is compared after the search, so if SetLocation or
            // Refresh has stored a different object in the meantime, the result returns false and
            // leaves _address untouched.
            var center = _cursorLocation;
            var sj = new SearchJob(RequestCursorAddressSearchEngine)
            {
                Center = center,
                Phrase = null,
                ZoomLevel = (int)_zoom,
            };
            var result = await MultiSearch.AsyncSearchJob(sj, null);
            if (result.HasResult)
            {
                lock (_addressLock)
                {
                    if (!ReferenceEquals(center, _cursorLocation))
                    {
                        return false;
                    }
                    _address = result.Address;
                }
                return true;
            }
            return false;
        }

        // ################################### SearchAddress #########################################

        // #############################################################################################
        // get a waypoint equivalent
        public Db.Waypoint ToWaypoint
        {
            get
            {
                // Falls back to the name "point" when no short address is known; Info stays null
                // when there is no address.
                var waypoint = new Waypoint()
                {
                    Name = (!string.IsNullOrEmpty(_address?.Short)) ? _address.Short : "point",
                    Info = _address?.Long,
                    Coordinate = Location,
                    Datetime = DateTime.UtcNow,
                };
                LanraVia.Db.Style.DefaultStyles.ApplyDefaultStyle(waypoint);
                return waypoint;
            }
        }
        // ################################### ToWaypoint #########################################

        // #############################################################################################
        // GetText
        public string LocationText
        {
            get
            {
                var s = "";
                if (Location.IsOk)
                {
                    // Altitude and time zone lines are only added when nonzero; for example,
                    // altitude 0 with offset 2 gives the coordinate line plus one offset line.
                    s = Coordinatesystems.ToStringCoo(Location) +
                        ((Location.Altitude != 0) ? "\n" + Units.ToStringAlt(Location.Altitude, false, false) : "") +
                        ((Location.More.CurrentTimezomeOffset != 0) ? "\n" + Units.ToStringTimeOffset(Location.More.CurrentTimezomeOffset) : "");
                }
                else
                {
                    s = AppResources.MessageSetCursor1;
                }
                // A known long address is placed above the coordinate text, and the distance text
                // and LineInfo are added below it.
                if (_address != null && !string.IsNullOrEmpty(_address.Long))
                {
                    s = _address.Long + "\n" + s;
                }

                if (!string.IsNullOrEmpty(_distText))
                {
                    HelperX.AddLine(ref s, _distText);
                }
                HelperX.AddToString(ref s, "[XX] ", LineInfo);
                return s;
            }
        }
        // ################################### LocationText #########################################

        // #############################################################################################
        // trigger a refresh
        object _lock;
        void ReportCursorChanged()
        {
            // TryEnter does not wait, so if another thread is reporting, this notification is
            // dropped rather than queued; Monitor is reentrant, so a handler that triggers another
            // report on the same thread still gets through.
            if (Monitor.TryEnter(_lock))
            {
                try
                {
                    // Refreshed on each report, so listeners reading the coordinate see the
                    // current address, or the empty one set by SetLocation until a search
                    // completes.
                    Location.More.Address = _address;
                    OnCursorChanged?.Invoke(Location, 0);
                }
                catch (Exception)
                {
                    // maybe channel is closed.
                    return;
                }
                finally
                {
                    // This also runs after the catch returns, so the lock is released even when a
                    // handler throws; handler exceptions are swallowed.
                    Monitor.Exit(_lock);
                }
            }
        }

        /// <summary>
        /// Lets other code raise the shared event directly with its own cursor width, bypassing the
        /// lock and the address assignment done by ReportCursorChanged.
        /// </summary>
        public static void InvokeOnCursorChanged(Coordinate location, double cursor_width_degree)
        {
            OnCursorChanged?.Invoke(location, cursor_width_degree);
        }
        // ################################### ReportCursorChanged #########################################

        public MapCursor()
        {
            // ReportCursorChanged locks on this object, so it must exist before any report, since
            // Monitor.TryEnter throws on a null object.
            _lock = new object();
        }
    }
}
