/*
 * Computes routes through the Windows map service and turns them into the app's station list,
 * maneuver list and track for turn-by-turn guidance. CalcRoute or CalcRouteAsync keeps only the
 * station waypoints, asks MapRouteFinder for a walking or driving route, and stores the resulting
 * MapRoute in place of the previous one. The ResultDirectons and ResultTrack properties lazily
 * convert that route and cache the result until the next calculation clears it. Position updates
 * then feed a DirectionsOnroad built from those caches. A NaviStatus object is shared with
 * callers, and its identity tells a finished request whether it is still the current one.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using Windows.Services.Maps;
using Windows.Devices.Geolocation;

namespace CALRIRO
{
    /// <summary>
    /// Directions by the Windows map service
    /// </summary>
    public class WindowsMapsNavi : INavi, IDisposable
    {
        /// <summary>
        /// Route returned by the map service for the latest successful calculation. It stays null
        /// after the constructor, for zero or one station, and while a request is pending.
        /// </summary>
        MapRoute Route;
        /// <summary>
        /// Station waypoints of the current request. The index of each entry is used to match
        /// Stopover maneuvers back to the stations.
        /// </summary>
        List<RouteWaypoint> JustStationDirs;
        /// <summary>
        /// Cached result of ResultDirectons, reset to null whenever Route changes so the getter
        /// rebuilds it.
        /// </summary>
        List<RouteWaypoint> MergedDirections;
        Segment TrackResult;
        /// <summary>
        /// Replaced by a new object at the start of every calculation. CalcRouteCore compares its
        /// captured reference with this field to detect that a newer request has started.
        /// </summary>
        NaviStatus LastStatus;

        /// <summary>
        /// Created lazily on the first position update after a route is ready, and set back to null
        /// whenever a new route arrives so it is rebuilt from fresh data.
        /// </summary>
        IDirections Guidance;
        public Action<NaviStatus>  StatusAction { get; set; }
        public NaviStatus      Status    => LastStatus;
        /// <summary>
        /// Combined with the routing flags in GetSupportedProfiles, so every profile offered here
        /// carries this engine flag.
        /// </summary>
        public OptionFlags     Engine    => OptionFlags.BingMaps;

        // texts of the roundabout exits within the instruction text
        const string CircleText1 = "CIRCLE_TEXT_1";
        const string CircleText2 = "CIRCLE_TEXT_2";
        const string CircleText3 = "CIRCLE_TEXT_3";
        const string CircleText4 = "CIRCLE_TEXT_4";
        const string CircleText5 = "CIRCLE_TEXT_5";
        const string CircleText6 = "CIRCLE_TEXT_6";

        /// <summary>
        /// Sets the map service token before constructing, so the service calls made later in
        /// CalcRouteCore already have it. The object argument must be a Route or null, otherwise
        /// the cast throws.
        /// </summary>
        public static WindowsMapsNavi Create(object obj, List<RouteWaypoint> directions) {
            MapService.ServiceToken = "YOUR_MAPS_SERVICE_TOKEN";
            return new WindowsMapsNavi((Route)obj, directions);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Adopts a route that was already computed. Its directions go straight into the directions
        /// cache and its Navitrack becomes the track, so position updates can run without calling
        /// the service. Without a Navitrack, the status stays not-ok and position updates are
        /// ignored.
        /// </summary>
        public WindowsMapsNavi(Route result, List<RouteWaypoint> directions)
        {
            LastStatus = new NaviStatus();
            if (result != null && result.Navitrack != null)
            {
                LastStatus.ResultOk = true;
                LastStatus.ResultSummary = result.Summary;
                ResultDirectons = directions;
                ResultTrack = new Segment(result.Navitrack);
            }
        }

        /// <summary>
        /// Flags for Menu-Options-Buttons
        /// </summary>
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            // These three avoid options take effect only for driving routes, where CalcRouteCore
            // turns each one into a MapRouteRestrictions flag. Walking routes ignore them.
            return new List<MoreOptionFlags>() { MoreOptionFlags.Ferry, MoreOptionFlags.Tolls, MoreOptionFlags.Highways };
        }

        /// <summary>
        /// Flags for Routing-Buttons
        /// </summary>
        public List<Profile> GetSupportedProfiles()
        {
            // CalcRouteCore reads IsSlow to pick distance over time optimization and IsWalker to
            // request a walking route. The first profile has neither flag, so it gets a
            // time-optimized driving route.
            return new List<Profile>() { new Profile(Engine | OptionFlags.RouteHasStations | OptionFlags.IsQuickCalc),
                                          new Profile(Engine | OptionFlags.RouteHasStations | OptionFlags.IsSlow),
                                          new Profile(Engine | OptionFlags.IsWalker) };
        }

        /// <summary>
        /// neue Position
        /// </summary>
        public NaviStatus ProcessNewLocation(Coordinate location)
        {
            // Until a calculation has succeeded, the location is ignored and the unchanged status
            // is returned.
            if (LastStatus.ResultOk)
            {
                if (Guidance == null)
                {
                    // The guidance receives the same status object that this method returns, and
                    // ResultTrack and ResultDirectons are built here if they are not cached yet.
                    Guidance = new DirectionsOnroad(ResultTrack, ResultDirectons, LastStatus);
                }
                Guidance.NewLocation(location);
            }
            return LastStatus;
        }

        /// <summary>
        /// neue Position
        /// </summary>
        public void NewLocation(Coordinate location, Action<NaviStatus> ProcessResult)
        {
            // Same flow as ProcessNewLocation, but the status is handed to the callback instead of
            // being returned. The callback runs even when no route is ready.
            if (LastStatus.ResultOk)
            {
                if (Guidance == null)
                {
                    Guidance = new DirectionsOnroad(ResultTrack, ResultDirectons, LastStatus);
                }
                Guidance.NewLocation(location);
            }
            ProcessResult(LastStatus);
        }

        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            // A fresh status object is created on every call, which marks any request still in
            // flight as stale.
            LastStatus = new NaviStatus { ResultOk = false };
            JustStationDirs = RouteEx.JustStations(rwps);
            // Limit on stations per request. For example, 3 stations go to the service, while 251
            // stop with a message and leave ResultOk false.
            int maxpoints = 250;

            // With no stations, everything is cleared and the result is reported as an ok empty
            // route. StatusAction must be set beforehand, since these branches call it without a
            // null check.
            if (JustStationDirs.Count == 0)
            {
                Route = null;
                Guidance = null;
                MergedDirections = null;
                TrackResult = null;
                LastStatus.ResultSummary = AppResources.TextEmpty;
                LastStatus.ResultOk = true;
                StatusAction(LastStatus);
            }
            else if (JustStationDirs.Count == 1)
            {
                Route = null;
                Guidance = null;
                MergedDirections = null;
                TrackResult = null;
                // A single station yields no service call. The summary holds a record count, and
                // the ResultDirectons and ResultTrack getters fall back to that one station.
                LastStatus.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.Station, JustStationDirs.Count);
                LastStatus.ResultOk = true;
                StatusAction(LastStatus);
            }
            else if (JustStationDirs.Count <= maxpoints)
            {
                LastStatus.IsBusy = true;
                LastStatus.ResultSummary = string.Format(AppResources.NaviCalculating,
                                            JustStationDirs.Count.ToString(),
                                            EnumsConsts.eDatatypes.Station.TXT());
                StatusAction(LastStatus);

                // Runs in the background without being awaited. The outcome arrives later through
                // StatusAction from CalcRouteCore, and the busy state shown here is cleared there.
                _ = CalcRouteCore(JustStationDirs, profile);
            }
            else
            {
                LastStatus.ResultSummary = string.Format("Max {0} waypoints for MS-Maps.", maxpoints);
                StatusAction(LastStatus);
            }
        }

        /// <summary>
        /// Skips the station-count checks of CalcRoute and passes any number of stations to the
        /// service. The result is the status that CalcRouteCore filled in for this call.
        /// </summary>
        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            LastStatus = new NaviStatus { ResultOk = false };
            JustStationDirs = RouteEx.JustStations(rwps);
            await CalcRouteCore(JustStationDirs, profile);
            return LastStatus;
        }

        private async Task CalcRouteCore(List<RouteWaypoint> rwps, Profile profile)
        {
            // Captured so that, after the awaits, the method can tell whether CalcRoute or
            // CalcRouteAsync has since replaced LastStatus.
            var status = LastStatus;
            try
            {
                List<Geopoint> geopoints = new List<Geopoint>();

                foreach (var w in rwps)
                {
                    geopoints.Add(w.Coordinate.ToGeopoint());
                }

                MapRouteFinderResult routeResult = null;

                if (profile.HasFlag(OptionFlags.IsWalker))
                {
                    routeResult = await MapRouteFinder.GetWalkingRouteFromWaypointsAsync(geopoints);
                }
                else
                {
                    MapRouteOptimization optimization = MapRouteOptimization.Time;
                    MapRouteRestrictions restrictions = MapRouteRestrictions.None;

                    // Slow profiles minimize distance. All other driving profiles keep the default
                    // of minimizing travel time.
                    if (profile.HasFlag(OptionFlags.IsSlow))
                        optimization = MapRouteOptimization.Distance;

                    if (profile.HasOption(MoreOptionFlags.Highways))
                        restrictions |= MapRouteRestrictions.Highways;

                    if (profile.HasOption(MoreOptionFlags.Tolls))
                        restrictions |= MapRouteRestrictions.TollRoads;

                    if (profile.HasOption(MoreOptionFlags.Ferry))
                        restrictions |= MapRouteRestrictions.Ferries;

                    routeResult = await MapRouteFinder.GetDrivingRouteFromWaypointsAsync(geopoints, optimization, restrictions);
                }

                // A newer request has started during the await, so this result is dropped without
                // touching the new status or the cached route.
                if (status != LastStatus) return;

                if (routeResult.Status != MapRouteFinderStatus.Success)
                {
                    // A failed lookup reports the service status name as the summary and leaves
                    // ResultOk false.
                    LastStatus.ResultSummary = routeResult.Status.ToString();
                }
                else
                {
                    Route = routeResult.Route;
                    Guidance = null;
                    MergedDirections = null;
                    TrackResult = null;
                    LastStatus.ResultOk = true;
                    // Summary also copies length, duration and point count into LastStatus while
                    // formatting the text.
                    LastStatus.ResultSummary = Summary;

                    // Reading both properties builds the track and direction caches now, from the
                    // route that was just stored.
                    _ = ResultTrack;
                    _ = ResultDirectons;
                }

                LastStatus.IsBusy = false;
                var tmp = StatusAction;
                if (tmp != null) tmp(LastStatus);
            }
            catch (Exception ex)
            {
                // The same stale-request check applies to errors, so an exception from an outdated
                // request is never reported.
                if (status != LastStatus) return;
                LastStatus.Error = ex;

                LastStatus.IsBusy = false;
                var tmp = StatusAction;
                if (tmp != null) tmp(LastStatus);
            }
            finally
            {
                // Busy is also cleared before each callback, so the callback sees the final state.
                status.IsBusy = false;
            }
        }

        /// <summary>
        /// Needs a non-null Route. The point count is the number of legs plus one; for example, a
        /// route through 4 stations has 3 legs and reports 4 points.
        /// </summary>
        string Summary => string.Format(AppResources.TextRouteSummary,
                                        (LastStatus.LengthMeters = Route.LengthInMeters).ToStringDist(),
                                        (LastStatus.DurationSeconds = Route.EstimatedDuration.TotalSeconds).ToStringDuration(),
                                        LastStatus.CountPoints = Route.Legs.Count + 1);

        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                // Built once per route. The result is the combined list of maneuvers and stations,
                // each stamped with the cumulative distance and time at the point where it starts.
                if (MergedDirections == null)
                {
                    double i;
                    double totalMeters;
                    // directions
                    MergedDirections = new List<RouteWaypoint>();
                    if (Route != null)
                    {
                        totalMeters = 0;

                        i = 0;
                        RouteWaypoint sta = null;
                        double dummy = 0;
                        // The stations are put into a Segment so ClosestPoint can map a Stopover
                        // position to an index that is also valid for JustStationDirs.
                        Segment helper = new Segment(JustStationDirs);

                        foreach (var leg in Route.Legs)
                        {
                            // Duration is spread over maneuvers by length at the leg's average
                            // speed. For example, a 1200 m leg taking 120 s gives 10 m/s, so a 300
                            // m maneuver adds 30 s. A zero-duration leg makes this NaN or
                            // infinity, and the guards below then add 0 s.
                            var avgSpeed = leg.LengthInMeters / leg.EstimatedDuration.TotalSeconds;
                            foreach (var man in leg.Maneuvers)
                            {
                                eManeuver m = ToManeuver(man.Kind, man.InstructionText);

                                if (m == eManeuver.Start)
                                {
                                    // Every leg begins with a Start maneuver. Only the first one
                                    // becomes an entry; later ones just add their distance and
                                    // time.
                                    if (MergedDirections.Count != 0)
                                    {
                                        totalMeters += man.LengthInMeters;
                                        i += avgSpeed > 0 ? man.LengthInMeters / avgSpeed : 0;
                                        continue;
                                    }
                                    // section Start only a link in Maneuvers list
                                    sta = JustStationDirs[0];
                                }
                                else if (m == eManeuver.Finish)
                                {
                                    sta = JustStationDirs[JustStationDirs.Count - 1];
                                }
                                else if (m == eManeuver.Station)
                                {
                                    int found = helper.ClosestPoint(new Coordinate(man.StartingPoint.Position.Latitude, man.StartingPoint.Position.Longitude), out dummy);
                                    // Entries taken from JustStationDirs are updated in place
                                    // below, so those station objects carry the route totals
                                    // afterwards.
                                    sta = JustStationDirs[found];
                                }
                                else
                                {
                                    sta = new RouteWaypoint();
                                    sta.Lat = man.StartingPoint.Position.Latitude;
                                    sta.Lon = man.StartingPoint.Position.Longitude;
                                    // Turns between stations become new waypoints flagged as
                                    // navigation stations, so they are told apart from the user's
                                    // stations.
                                    sta.Flags = (int)WaypointFlags.NaviStation;
                                }

                                // Set before this maneuver's own length is added, so the totals
                                // describe the distance and time to the start of the maneuver.
                                sta.TotalMeters = totalMeters;
                                sta.TotalSeconds = i;
                                sta.Info = (m == eManeuver.Start ? "start of route, " : "") + man.InstructionText;
                                sta.Maneuver = (int)m;

                                MergedDirections.Add(sta);
                                totalMeters += man.LengthInMeters;
                                i += avgSpeed > 0 ? man.LengthInMeters / avgSpeed : 0;
                            }
                        }
                    }
                    else if (JustStationDirs?.Count == 1)
                    {
                        MergedDirections.Add(JustStationDirs[0]);
                    }
                }
                return MergedDirections;
            }
            set
            {
                // Used by the constructor to install directions computed elsewhere. The next route
                // calculation discards them.
                MergedDirections = value;
            }
        }
        
        public Segment ResultTrack
        {
            get
            {
                // Built once per route from the service path, copying latitude, longitude and
                // altitude into each track point. Without a route, a single station becomes a
                // one-point track.
                if (TrackResult == null)
                {
                    TrackResult = new Segment();
                    if (Route != null)
                    {
                        foreach (var p in Route.Path.Positions)
                        {
                            var tp = new Trackpoint();
                            tp.Lat = p.Latitude;
                            tp.Lon = p.Longitude;
                            tp.Alt = p.Altitude;
                            TrackResult.Add(tp);
                        }
                    }
                    else if (JustStationDirs != null && JustStationDirs.Count == 1)
                    {
                        TrackResult.Add(JustStationDirs[0]);
                    }
                }
                return TrackResult;
            }
            set
            {
                TrackResult = value;
            }
        }

        /// <summary>
        /// The instruction text must be non-null for roundabout kinds, because Contains is called
        /// on it.
        /// </summary>
        eManeuver ToManeuver(MapRouteManeuverKind kind, string txt)
        {
            switch (kind)
            {
                case MapRouteManeuverKind.Start:
                    return eManeuver.Start;

                case MapRouteManeuverKind.Stopover:
                    return eManeuver.Station;

                case MapRouteManeuverKind.StopoverResume:
                    return eManeuver.Continue;

                case MapRouteManeuverKind.End:
                    return eManeuver.Finish;

                case MapRouteManeuverKind.UTurnLeft:
                    return eManeuver.U_Turn_Left;

                case MapRouteManeuverKind.UTurnRight:
                    return eManeuver.U_Turn_Right;

                case MapRouteManeuverKind.TurnKeepLeft:
                case MapRouteManeuverKind.TurnLeft:
                    return eManeuver.Left;

                case MapRouteManeuverKind.TurnKeepRight:
                case MapRouteManeuverKind.TurnRight:
                    return eManeuver.Right;

                case MapRouteManeuverKind.TurnLightLeft:
                    return eManeuver.Slight_Left;

                case MapRouteManeuverKind.TurnHardLeft:
                    return eManeuver.Sharp_Left;

                case MapRouteManeuverKind.TurnLightRight:
                    return eManeuver.Slight_Right;

                case MapRouteManeuverKind.TurnHardRight:
                    return eManeuver.Sharp_Right;

                case MapRouteManeuverKind.FreewayLeaveLeft:
                    return eManeuver.Ramp_Left;

                case MapRouteManeuverKind.FreewayLeaveRight:
                    return eManeuver.Ramp_Right;

                case MapRouteManeuverKind.TrafficCircleLeft:
                case MapRouteManeuverKind.TrafficCircleRight:
                    // The six markers are checked in order and the first match wins, with two
                    // markers leading to each exit value. Text without any marker yields a plain
                    // Circle.
                    if (txt.Contains(CircleText1))
                        return eManeuver.Circle_Exit1;
                    else if (txt.Contains(CircleText2))
                        return eManeuver.Circle_Exit1;
                    else if (txt.Contains(CircleText3))
                        return eManeuver.Circle_Exit2;
                    else if (txt.Contains(CircleText4))
                        return eManeuver.Circle_Exit2;
                    else if (txt.Contains(CircleText5))
                        return eManeuver.Circle_Exit3;
                    else if (txt.Contains(CircleText6))
                        return eManeuver.Circle_Exit3;
                    return eManeuver.Circle;

                // Straight-on, freeway entry and continuation, ferry, and any unlisted kinds all
                // fall back to Continue.
                case MapRouteManeuverKind.GoStraight:
                case MapRouteManeuverKind.FreewayEnterLeft:
                case MapRouteManeuverKind.FreewayEnterRight:
                case MapRouteManeuverKind.FreewayContinueLeft:
                case MapRouteManeuverKind.FreewayContinueRight:
                case MapRouteManeuverKind.None:
                case MapRouteManeuverKind.TakeFerry:
                default:
                    return eManeuver.Continue;
            }
        }
    }
}
