/*
 * Adapts the Windows Maps route finder to the app's navigation interface. It sends a list of route
 * waypoints to the service as a MapRoute request, then lazily turns the result into a point track
 * and a list of maneuver waypoints with running distance and time. The calculation entry points
 * filter or bound the waypoint count, fill NaviStatus fields and report through StatusAction.
 * JustCalc makes the service call and, on success, clears the cached track and directions so that
 * the ResultTrack and ResultDirectons getters rebuild them from the new route. Location updates go
 * through a DirectionsOnroad tracker built on first use from those results and the shared status.
 * A stored route passed to the constructor seeds the caches directly, with no service call.
 */
using System;
using System.Collections.Generic;

namespace QvxWin.Navi
{
    public class WindowsMapsNavi : LanraVia.Navi.INavi, IDisposable
    {
        /// <summary>
        /// Last successful service route. It is null until JustCalc succeeds and is reset to null
        /// for fewer than two stations; the lazy getters check it to decide whether to build from
        /// service data or fall back to a single station.
        /// </summary>
        private Windows.Services.Maps.MapRoute _route;
        /// <summary>
        /// Waypoints of the current calculation. ResultDirectons maps start, end and via maneuvers
        /// back to entries of this list, and uses it to build the reference track for
        /// nearest-station lookup.
        /// </summary>
        private List<LanraVia.Db.RouteWaypoint> Wps;
        private List<LanraVia.Db.RouteWaypoint> _calcWps;
        /// <summary>
        /// Cache behind ResultDirectons; null means the next read rebuilds it from _route or Wps.
        /// </summary>
        private List<LanraVia.Db.RouteWaypoint> _directions;
        /// <summary>
        /// Cache behind ResultTrack; null means the next read rebuilds it.
        /// </summary>
        private LanraVia.Geo.Segment _track;
        /// <summary>
        /// Tracker created on the first location update after a successful result; it is set to
        /// null whenever the route changes so the next update builds one on the new track and
        /// directions.
        /// </summary>
        private LanraVia.Navi.IDirections Det;
        /// <summary>
        /// Status object handed to the tracker and the callbacks. CalcRoute replaces it with a new
        /// instance, while CalcRouteAsync and JustCalc change fields on the existing one.
        /// </summary>
        private LanraVia.Navi.NaviStatus _status;
        private readonly LanraVia.Geo.Segments _alternativeSegments;

        /// <summary>
        /// Receives the status after each calculation stage, including the busy notice before the
        /// service request.
        /// </summary>
        public System.Action<LanraVia.Navi.NaviStatus> StatusAction { get; set; }

        public LanraVia.Navi.Profiles.OptionFlags Engine => LanraVia.Navi.Profiles.OptionFlags.Engine_Uwp;

        public void Dispose() { }
        /// <summary>
        /// Sets the process-wide MapService token before any request can be made, then casts _ws to
        /// Route. A non-Route argument throws InvalidCastException; null passes the cast and yields
        /// a status with ResultOk false.
        /// </summary>
        public static WindowsMapsNavi Create(object _ws, List<LanraVia.Db.RouteWaypoint> _wp)
        {
            Windows.Services.Maps.MapService.ServiceToken = "GemCPJD9_IEENPy4eT7j4w";
            return new WindowsMapsNavi((LanraVia.Db.Route)_ws, _wp);
        }
        /// <summary>
        /// Restores a precomputed route. Only when both the route and its Navitrack exist does it
        /// mark the status OK, copy the stored summary and seed the direction and track caches.
        /// Because _route stays null, the lazy getters return these seeded values instead of
        /// rebuilding them.
        /// </summary>
        public WindowsMapsNavi(LanraVia.Db.Route r, List<LanraVia.Db.RouteWaypoint> wpts)
        {
            _status = new LanraVia.Navi.NaviStatus();
            if (r != null && r.Navitrack != null)
            {
                Status.ResultOk = true;
                Status.ResultSummary = r.Summary;
                ResultDirectons = wpts;
                _track = new LanraVia.Geo.Segment(r.Navitrack);
            }
        }
        /// <summary>
        /// Returns the same three avoid options for every profile; JustCalc maps each one to a
        /// MapRouteRestrictions flag.
        /// </summary>
        public System.Collections.Generic.List<LanraVia.Navi.Profiles.MoreOptionFlags> GetSupportedOptions(LanraVia.Navi.Profiles.Profile p)
        {
            return new List<LanraVia.Navi.Profiles.MoreOptionFlags> { LanraVia.Navi.Profiles.MoreOptionFlags.Avoid_Ferry, LanraVia.Navi.Profiles.MoreOptionFlags.Avoid_Tollroad, LanraVia.Navi.Profiles.MoreOptionFlags.Avoid_Highway };
        }
        /// <summary>
        /// Car and bicycle carry WithProfile while pedestrian does not. JustCalc uses the walking
        /// API for pedestrian and optimises bicycle routes by distance.
        /// </summary>
        public System.Collections.Generic.List<LanraVia.Navi.Profiles.Profile> GetSupportedProfiles() => new List<LanraVia.Navi.Profiles.Profile> { new LanraVia.Navi.Profiles.Profile(Engine | LanraVia.Navi.Profiles.OptionFlags.WithProfile | LanraVia.Navi.Profiles.OptionFlags.Route_Car), new LanraVia.Navi.Profiles.Profile(Engine | LanraVia.Navi.Profiles.OptionFlags.WithProfile | LanraVia.Navi.Profiles.OptionFlags.Route_Bicycle), new LanraVia.Navi.Profiles.Profile(Engine | LanraVia.Navi.Profiles.OptionFlags.Route_Pedestrian) };
        public LanraVia.Navi.NaviStatus Status
        {
            get
            {
                return _status;
            }
        }

        /// <summary>
        /// Returns the shared status; without a successful result it returns that status unchanged
        /// and creates no tracker.
        /// </summary>
        public LanraVia.Navi.NaviStatus ProcessNewLocation(LanraVia.Geo.Coordinate c)
        {
            if (Status.ResultOk)
            {
                if (Det == null)
                {
                    // Passing ResultTrack and ResultDirectons here forces their lazy build if it
                    // has not happened yet.
                    Det = new LanraVia.Navi.DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                }

                Det.NewLocation(c);
            }

            return _status;
        }
        /// <summary>
        /// Same flow as ProcessNewLocation, but the result goes to the callback. The action is
        /// invoked even when there is no route, so it must not be null.
        /// </summary>
        public void NewLocation(LanraVia.Geo.Coordinate c, System.Action<LanraVia.Navi.NaviStatus> action)
        {
            if (Status.ResultOk)
            {
                if (Det == null)
                {
                    Det = new LanraVia.Navi.DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                }

                Det.NewLocation(c);
            }

            action(_status);
        }
        /// <summary>
        /// Reduces the input to stations with JustStations, then branches on their count: 0 gives
        /// an empty summary, 1 gives a single-point summary, 2 to 250 starts a calculation, and
        /// more than 250 gives a limit message. For example, 3 stations set IsBusy, publish the
        /// calculating text with "3", then call JustCalc.
        /// </summary>
        public void CalcRoute(List<LanraVia.Db.RouteWaypoint> rwps, LanraVia.Navi.Profiles.Profile profile)
        {
            int _maxStations = 250;
            // A fresh status each call, so an error, counts or summary from a previous calculation
            // do not carry over.
            _status = new LanraVia.Navi.NaviStatus { ResultOk = false };
            Wps = LanraVia.Db.RouteEx.JustStations(rwps);
            if (Wps.Count == 0)
            {
                _route = null;
                Det = null;
                _directions = null;
                _track = null;
                Status.ResultSummary = LanraVia.Localization.AppResources.TextEmpty;
                Status.ResultOk = true;
                StatusAction(Status);
                return;
            }
            else if (Wps.Count == 1)
            {
                _route = null;
                Det = null;
                _directions = null;
                _track = null;
                // Clearing the caches while Wps holds one point makes ResultTrack and
                // ResultDirectons each rebuild as that single waypoint.
                Status.ResultSummary = LanraVia.Db.DbHelper.CountRecords(LanraVia.Db.EnumsConsts.eDatatypes.RouteWaypoint, Wps.Count);
                Status.ResultOk = true;
                StatusAction(Status);
                return;
            }
            else if (Wps.Count <= _maxStations)
            {
                Status.IsBusy = true;
                Status.ResultSummary = string.Format(LanraVia.Localization.AppResources.NaviCalculating, Wps.Count.ToString(), "");
                StatusAction(Status);
                // The returned task is not awaited, so CalcRoute returns as soon as the request
                // starts; the outcome arrives later through StatusAction from JustCalc.
                JustCalc(Wps, profile);
                return;
            }
            else
            {
                Status.ResultSummary = string.Format("Routes are limited to {0} stations.", _maxStations);
                StatusAction(Status);
            }
        }
        /// <summary>
        /// Asynchronous variant with a limit of 100, applied to rwps as given without station
        /// filtering. Fewer than 2 points yields an OK count summary, more than 100 leaves ResultOk
        /// false with a message, and otherwise it calculates unless QuickCalc is set, in which case
        /// it only reports progress. It returns the same status object it mutates.
        /// </summary>
        public async System.Threading.Tasks.Task<LanraVia.Navi.NaviStatus> CalcRouteAsync(List<LanraVia.Db.RouteWaypoint> rwps, LanraVia.Navi.Profiles.Profile profile, LanraVia.ReportProgressDelegate progress)
        {
            Det = null;
            try
            {
                Status.ResultOk = false;
                Status.ResultSummary = LanraVia.Localization.AppResources.TextEmpty;
                // A null rwps throws here, and the catch below records and rethrows it.
                if (rwps.Count < 2)
                {
                    // Cannot create a proper route with one or less way points
                    _route = null;
                    _directions = null;
                    _track = null;
                    Wps = rwps;
                    Status.ResultSummary = LanraVia.Db.DbHelper.CountRecords(LanraVia.Db.EnumsConsts.eDatatypes.RouteWaypoint, rwps.Count);
                    Status.ResultOk = true;
                }
                else if (rwps.Count > 100)
                {
                    Status.ResultSummary = "Routing is supported up to a maximum of 100 stations.";
                }
                else
                {
                    Wps = rwps;
                    if (profile.QuickCalc)
                    {
                        progress?.Invoke(LanraVia.Localization.AppResources.NaviCalculating, LanraVia.eReportStatus.CommandContinue, 0);
                    }
                    else
                    {
                        await JustCalc(rwps, profile);
                    }
                }
                // Reading both result getters builds the caches inside the try, so a failure while
                // converting the route reaches the catch.
                if (Status.ResultOk)
                {
                    var ddd = ResultDirectons;
                    var eee = ResultTrack;
                }
                StatusAction?.Invoke(Status);
                return Status;
            }
            catch (Exception ex)
            {
                // The error is recorded and published before it propagates, and the finally block
                // clears IsBusy on both paths.
                Status.Error = ex;
                StatusAction?.Invoke(Status);
                throw ex;
            }
            finally
            {
                Status.IsBusy = false;
            }
        }
        /// <summary>
        /// Builds request options from the profile, calls the route finder and, on success, stores
        /// the route and resets the caches. Exceptions are caught and stored in Status.Error
        /// instead of propagating, and IsBusy is always cleared.
        /// </summary>
        private async System.Threading.Tasks.Task JustCalc(List<LanraVia.Db.RouteWaypoint> rwps, LanraVia.Navi.Profiles.Profile profile)
        {
            try
            {
                // Routes optimise for time by default and for distance on the bicycle profile. The
                // walking request takes neither this value nor the restrictions.
                var optim = Windows.Services.Maps.MapRouteOptimization.Time;
                if (profile.HasFlag(LanraVia.Navi.Profiles.OptionFlags.Route_Bicycle))
                {
                    optim = Windows.Services.Maps.MapRouteOptimization.Distance;
                }

                // Restrictions accumulate as flags; for example, avoiding ferries and toll roads
                // gives Ferries | TollRoads.
                Windows.Services.Maps.MapRouteRestrictions restrictions = Windows.Services.Maps.MapRouteRestrictions.None;
                if (profile.HasOption(LanraVia.Navi.Profiles.MoreOptionFlags.Avoid_Ferry))
                {
                    restrictions |= Windows.Services.Maps.MapRouteRestrictions.Ferries;
                }

                if (profile.HasOption(LanraVia.Navi.Profiles.MoreOptionFlags.Avoid_Tollroad))
                {
                    restrictions |= Windows.Services.Maps.MapRouteRestrictions.TollRoads;
                }

                if (profile.HasOption(LanraVia.Navi.Profiles.MoreOptionFlags.Avoid_Highway))
                {
                    restrictions |= Windows.Services.Maps.MapRouteRestrictions.Highways;
                }

                Windows.Services.Maps.MapRouteFinderResult res = null;
                Windows.Foundation.IAsyncOperation<Windows.Services.Maps.MapRouteFinderResult> trck = null;
                // Waypoints are converted in list order, and that order is the stop sequence of
                // the requested route.
                List<Windows.Devices.Geolocation.Geopoint> gpts = new List<Windows.Devices.Geolocation.Geopoint>();
                foreach (var wp in rwps)
                {
                    gpts.Add(wp.Coordinate.UwpGeoPoint());
                }

                if (profile.HasFlag(LanraVia.Navi.Profiles.OptionFlags.Route_Pedestrian))
                {
                    trck = Windows.Services.Maps.MapRouteFinder.GetWalkingRouteFromWaypointsAsync(gpts);
                }
                else
                {
                    trck = Windows.Services.Maps.MapRouteFinder.GetDrivingRouteFromWaypointsAsync(gpts, optim, restrictions);
                }

                res = await trck;
                // A non-success service status becomes the summary text, and ResultOk keeps
                // whatever value the caller set.
                if (res.Status != Windows.Services.Maps.MapRouteFinderStatus.Success)
                {
                    Status.ResultSummary = res.Status.ToString();
                }
                else
                {
                    _route = res.Route;
                    // Caches are cleared before ResultOk is set so the getters rebuild from the
                    // new route and not from a previous one.
                    Det = null;
                    _directions = null;
                    _track = null;
                    Status.ResultOk = true;
                    // Reading Summary also writes CountPoints, LengthMeters and DurationSeconds
                    // into the status.
                    Status.ResultSummary = Summary;
                    // The discards force both caches to be built now, during the calculation,
                    // instead of on first display.
                    _ = ResultTrack;
                    _ = ResultDirectons;
                }

                StatusAction?.Invoke(Status);
            }
            catch (Exception ex)
            {
                Status.Error = ex;
                StatusAction?.Invoke(Status);
            }
            finally
            {
                Status.IsBusy = false;
            }
        }
        /// <summary>
        /// Requires a non-null _route. The stop count is legs + 1: a route with 2 legs has 3 stops.
        /// </summary>
        string Summary
        {
            get
            {
                Status.CountPoints = _route.Legs.Count + 1;
                Status.LengthMeters = _route.LengthInMeters;
                Status.DurationSeconds = _route.EstimatedDuration.TotalSeconds;
                return string.Format(LanraVia.Localization.AppResources.TextRouteSummary, LanraVia.Geo.Units.ToStringDist(Status.LengthMeters, false, false, false, false), LanraVia.Geo.Units.ToStringDuration(Status.DurationSeconds, true), _route.Legs.Count + 1);
            }
        }
        /// <summary>
        /// Produces one waypoint per maneuver, carrying the distance and estimated time at the
        /// point where the maneuver starts. Time is derived from the leg's average speed, not from
        /// per-maneuver durations. Example: a 1200 m leg taking 120 s gives 10 m/s; with maneuvers
        /// of 300 m and 900 m, the second one starts at 300 m and 30 s.
        /// </summary>
        public List<LanraVia.Db.RouteWaypoint> ResultDirectons
        {
            get
            {
                if (_directions == null)
                {
                    _directions = new List<LanraVia.Db.RouteWaypoint>();
                    if (_route != null)
                    {
                        double dis = 0, dur = 0;
                        LanraVia.Db.RouteWaypoint wpt = null;
                        double dist2 = 0;
                        // A track built from the input stations, used to find which station a via
                        // maneuver belongs to.
                        LanraVia.Geo.Segment track = new LanraVia.Geo.Segment(Wps);
                        var cnt = _route.Legs.Count;
                        foreach (var ll in _route.Legs)
                        {
                            // A leg with zero duration gives NaN or infinity here, and both make
                            // the time added per maneuver 0 through the avgSpeed > 0 checks.
                            var avgSpeed = ll.LengthInMeters / ll.EstimatedDuration.TotalSeconds;
                            foreach (var m in ll.Maneuvers)
                            {
                                var mtyp = ManeuverFrom(m.Kind, m.InstructionText);
                                switch (mtyp)
                                {
                                    case LanraVia.Navi.eManeuver.ToFirstPoint:
                                        // Only the first Start maneuver becomes a waypoint; Start
                                        // maneuvers of later legs only add to the running totals
                                        // and are skipped by continue.
                                        if (_directions.Count == 0)
                                        {
                                            wpt = Wps[0];
                                        }
                                        else
                                        {
                                            dis += m.LengthInMeters;
                                            dur += avgSpeed > 0 ? m.LengthInMeters / avgSpeed : 0;
                                            continue;
                                        }

                                        break;
                                    case LanraVia.Navi.eManeuver.ToLastPoint:
                                        wpt = Wps[Wps.Count - 1];
                                        break;
                                    case LanraVia.Navi.eManeuver.ViaPoint:
                                        // Picks the station closest to where the stopover maneuver
                                        // starts; dist2 receives the distance but is not used
                                        // further.
                                        int pp = track.ClosestPoint(new LanraVia.Geo.Coordinate(m.StartingPoint.Position.Latitude, m.StartingPoint.Position.Longitude), out dist2);
                                        wpt = Wps[pp];
                                        break;
                                    default:
                                        // Ordinary maneuvers become new waypoints at the
                                        // maneuver's start position.
                                        wpt = new LanraVia.Db.RouteWaypoint
                                        {
                                            Lat = m.StartingPoint.Position.Latitude,
                                            Lon = m.StartingPoint.Position.Longitude,
                                            Flags = 262144
                                        };
                                        break;
                                }

                                // Totals are assigned before this maneuver's length is added, so
                                // each waypoint holds the distance and time to its own start.
                                wpt.TotalMeters = dis;
                                wpt.TotalSeconds = dur;
                                wpt.Info = string.Concat(mtyp == LanraVia.Navi.eManeuver.ToFirstPoint ? @"✚ " : "", m.InstructionText);
                                wpt.ManeuverType = mtyp;
                                // Start, end and via entries are the objects from Wps, so the
                                // writes above change those station waypoints in place.
                                _directions.Add(wpt);
                                dis += m.LengthInMeters;
                                dur += avgSpeed > 0 ? m.LengthInMeters / avgSpeed : 0;
                            }
                        }
                    }
                    else if (Wps?.Count == 1)
                    {
                        // Without a route, a lone station becomes the only direction entry; with
                        // no route and zero or several stations the list stays empty.
                        _directions.Add(Wps[0]);
                    }
                }

                return _directions;
            }

            // Replaces the cache; assigning null makes the next read rebuild it.
            set
            {
                {
                    _directions = value;
                }
            }
        }
        /// <summary>
        /// Converts the route path into trackpoints, keeping altitude. Without a route it falls
        /// back to the single station, and otherwise it yields an empty segment.
        /// </summary>
        public LanraVia.Geo.Segment ResultTrack
        {
            get
            {
                if (_track == null)
                {
                    _track = new LanraVia.Geo.Segment();
                    if (_route != null)
                    {
                        foreach (var tp in _route.Path.Positions)
                        {
                            var p = new LanraVia.Db.Trackpoint();
                            p.Lat = tp.Latitude;
                            p.Lon = tp.Longitude;
                            p.Alt = tp.Altitude;
                            _track.Add(p);
                        }
                    }
                    else if (Wps != null && Wps.Count == 1)
                    {
                        _track.Add(Wps[0]);
                    }
                }

                return _track;
            }

            set
            {
                {
                    _track = value;
                }
            }
        }
        /// <summary>
        /// Maps Windows maneuver kinds to the app's enum. Keep-left and keep-right map like plain
        /// turns, while freeway enter, freeway continue and stopover resume collapse to Straight,
        /// as do kinds not listed. For traffic circles the exit number comes from marker text in
        /// the instruction, so s must not be null for those kinds.
        /// </summary>
        LanraVia.Navi.eManeuver ManeuverFrom(Windows.Services.Maps.MapRouteManeuverKind k, string s)
        {
            switch (k)
            {
                case Windows.Services.Maps.MapRouteManeuverKind.Start:
                    return LanraVia.Navi.eManeuver.ToFirstPoint;
                case Windows.Services.Maps.MapRouteManeuverKind.Stopover:
                    return LanraVia.Navi.eManeuver.ViaPoint;
                case Windows.Services.Maps.MapRouteManeuverKind.StopoverResume:
                    return LanraVia.Navi.eManeuver.Straight;
                case Windows.Services.Maps.MapRouteManeuverKind.End:
                    return LanraVia.Navi.eManeuver.ToLastPoint;
                case Windows.Services.Maps.MapRouteManeuverKind.GoStraight:
                    return LanraVia.Navi.eManeuver.Straight;
                case Windows.Services.Maps.MapRouteManeuverKind.UTurnLeft:
                    return LanraVia.Navi.eManeuver.UTurnLeft;
                case Windows.Services.Maps.MapRouteManeuverKind.UTurnRight:
                    return LanraVia.Navi.eManeuver.UTurnRight;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnKeepLeft:
                    return LanraVia.Navi.eManeuver.Left;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnKeepRight:
                    return LanraVia.Navi.eManeuver.Right;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnLightLeft:
                    return LanraVia.Navi.eManeuver.SlightLeft;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnLightRight:
                    return LanraVia.Navi.eManeuver.SlightRight;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnLeft:
                    return LanraVia.Navi.eManeuver.Left;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnRight:
                    return LanraVia.Navi.eManeuver.Right;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnHardLeft:
                    return LanraVia.Navi.eManeuver.SharpLeft;
                case Windows.Services.Maps.MapRouteManeuverKind.TurnHardRight:
                    return LanraVia.Navi.eManeuver.SharpRight;
                case Windows.Services.Maps.MapRouteManeuverKind.FreewayEnterLeft:
                case Windows.Services.Maps.MapRouteManeuverKind.FreewayEnterRight:
                    return LanraVia.Navi.eManeuver.Straight;
                case Windows.Services.Maps.MapRouteManeuverKind.FreewayLeaveLeft:
                    return LanraVia.Navi.eManeuver.ExitLeft;
                case Windows.Services.Maps.MapRouteManeuverKind.FreewayLeaveRight:
                    return LanraVia.Navi.eManeuver.ExitRight;
                case Windows.Services.Maps.MapRouteManeuverKind.FreewayContinueLeft:
                case Windows.Services.Maps.MapRouteManeuverKind.FreewayContinueRight:
                    return LanraVia.Navi.eManeuver.Straight;
                case Windows.Services.Maps.MapRouteManeuverKind.TrafficCircleLeft:
                    // Markers are checked in order and the first match wins; each pair of markers
                    // maps to the same exit value.
                    if (s.Contains("RoundaboutText1"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit1;
                    if (s.Contains("RoundaboutText2"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit1;
                    if (s.Contains("RoundaboutText3"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit2;
                    if (s.Contains("RoundaboutText4"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit2;
                    if (s.Contains("RoundaboutText5"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit3;
                    if (s.Contains("RoundaboutText6"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit3;
                    return LanraVia.Navi.eManeuver.Roundabout;
                case Windows.Services.Maps.MapRouteManeuverKind.TrafficCircleRight:
                    if (s.Contains("RoundaboutText1"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit1;
                    if (s.Contains("RoundaboutText2"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit1;
                    if (s.Contains("RoundaboutText4"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit2;
                    if (s.Contains("RoundaboutText5"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit3;
                    if (s.Contains("RoundaboutText6"))
                        return LanraVia.Navi.eManeuver.RoundaboutExit3;
                    // With no marker text matching, right-hand circles fall back to the generic
                    // roundabout maneuver, as left-hand ones do.
                    return LanraVia.Navi.eManeuver.Roundabout;
                default:
                    return LanraVia.Navi.eManeuver.Straight;
            }
        }

        public void SetAlternativeRoute(int pozit)
        {
        }

        public LanraVia.Geo.Segments AlternativeSegments => _alternativeSegments;
    }
}
