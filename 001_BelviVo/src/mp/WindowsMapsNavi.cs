/*
 * Turns a list of route points into a route from the Windows map routing service, then serves the
 * result as a track and turn-by-turn directions for on-road guidance. CalcRoute sorts requests by
 * station count: zero or one station is answered at once, too many is refused, and anything in
 * between starts a background search. When the search finishes, it stores the MapRoute, clears the
 * cached track and directions, and rebuilds them. Every outcome is reported by updating the shared
 * NaviStatus and passing it to StatusAction. Location updates go to a DirectionsOnroad that is
 * created on first use from the current track, directions and status.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Geolocation;
using Windows.Services.Maps;

namespace mp
{
    /// <summary>   WindwosRuntime. </summary>
    public class WindowsMapsNavi : INavi, IDisposable
    {
        /// <summary>
        /// Route from the last successful search; null after a zero- or one-station request and
        /// when the instance was built from a stored track.
        /// </summary>
        private MapRoute mapRoute;
        /// <summary>
        /// Stations of the last CalcRoute request. ResultDirectons indexes into this list, and the
        /// getters use it for the single-station case.
        /// </summary>
        private List<RouteWaypoint> rwpsJustStations;

        /// <summary>
        /// Cache behind ResultDirectons; null means the getter rebuilds it from mapRoute on next
        /// access.
        /// </summary>
        private List<RouteWaypoint> mRouteWaypoints;
        private Segment mSegmentTrack;
        /// <summary>
        /// Holds the NaviStatus it was created with, so it is reset to null wherever a new route
        /// replaces the status or the route.
        /// </summary>
        private IDirections mDirectionsOnroad;
        /// <summary>
        /// Replaced with a new object on every CalcRoute, so a caller holding an earlier Status
        /// reference does not see later updates.
        /// </summary>
        private NaviStatus mNaviStatus;

        public Action<NaviStatus> StatusAction { get; set; }
        public NaviStatus Status { get { return mNaviStatus; } }

        /// <summary>
        /// Sets the map service token before construction, then casts the untyped argument to a
        /// Route; any other type throws InvalidCastException.
        /// </summary>
        public static WindowsMapsNavi TrN(object driving, List<RouteWaypoint> rwps)
        {
            MapService.ServiceToken = "YOUR_MAP_SERVICE_TOKEN";
            return new WindowsMapsNavi((LanraVia.Db.Route)driving, rwps);
        }

        public OptionFlags Engine { get { return OptionFlags.NaviEngineChinaPC82; } }

        public void Dispose()
        {
        }

        /// <summary>
        /// With a stored track, the instance is usable at once: the given waypoints become the
        /// directions and the track is wrapped in a Segment. Otherwise ResultOk stays false until
        /// CalcRoute succeeds.
        /// </summary>
        public WindowsMapsNavi(Route driving, List<RouteWaypoint> rwps)
        {
            mNaviStatus = new NaviStatus();
            if (driving != null && driving.Navitrack != null)
            {
                mNaviStatus.ResultOk = true;
                mNaviStatus.ResultSummary = driving.Summary;
                ResultDirectons = rwps;
                mSegmentTrack = new Segment(driving.Navitrack);
            }
        }

        /// <summary>
        /// The profile argument is not read; every profile gets the same three avoid options.
        /// </summary>
        public List<MoreOptionFlags> GetSupportedOptions(Profile prf)
        {
            var x = new List<MoreOptionFlags>{
                MoreOptionFlags.AvoidFerry,
                MoreOptionFlags.AvoidTolls,
                MoreOptionFlags.AvoidHighways
            };
            return x;
        }

        public List<Profile> GetSupportedProfiles()
        {
            // Each profile carries the Engine flag, so a profile can be matched back to this
            // engine.
            var x = new List<Profile>{
                 new Profile(Engine | OptionFlags.Car | OptionFlags.OptimizeTime),
                 new Profile(Engine | OptionFlags.Car | OptionFlags.OptimizeDistance),
                 new Profile(Engine | OptionFlags.Pedestrian)
            };
            return x;
        }

        /// <summary>
        /// Guidance runs only while ResultOk is true. The first call builds DirectionsOnroad from
        /// ResultTrack and ResultDirectons, which may trigger their lazy construction, and it
        /// updates the status in place.
        /// </summary>
        public NaviStatus ProcessNewLocation(Coordinate pt)
        {
            if (mNaviStatus.ResultOk)
            {
                if (mDirectionsOnroad == null)
                    mDirectionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, mNaviStatus);
                mDirectionsOnroad.NewLocation(pt);
            }
            return mNaviStatus;
        }

        /// <summary>
        /// Same work as ProcessNewLocation, but the status goes to the callback. The callback is
        /// invoked even when no route is loaded, in which case the status is left unchanged.
        /// </summary>
        public void NewLocation(Coordinate pt, Action<NaviStatus> callback)
        {
            if (mNaviStatus.ResultOk)
            {
                if (mDirectionsOnroad == null)
                    mDirectionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, mNaviStatus);
                mDirectionsOnroad.NewLocation(pt);
            }
            callback(mNaviStatus);
        }

        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            // A fresh status with ResultOk false, so any search still running for an earlier
            // request will see that it has been replaced.
            mNaviStatus = new NaviStatus { ResultOk = false };
            rwpsJustStations = RouteEx.JustStations(rwps);
            int maxStations = 250;

            // No stations: all route state is dropped and an empty result counts as success.
            if (rwpsJustStations.Count == 0)
            {
                mapRoute = null;
                mDirectionsOnroad = null;
                mRouteWaypoints = null;
                mSegmentTrack = null;
                mNaviStatus.ResultSummary = AppResources.TextEmpty;
                mNaviStatus.ResultOk = true;
                StatusAction(mNaviStatus);
                return;
            }

            // One station needs no search. State is cleared so the track and directions getters
            // fall back to that single station.
            if (rwpsJustStations.Count == 1)
            {
                mapRoute = null;
                mDirectionsOnroad = null;
                mRouteWaypoints = null;
                mSegmentTrack = null;
                mNaviStatus.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.Waypoints, rwpsJustStations.Count);
                mNaviStatus.ResultOk = true;
                StatusAction(mNaviStatus);
                return;
            }

            // From 2 to 250 stations, the listener is told the search is busy before the search
            // starts. The search is not awaited, so CalcRoute returns before the result arrives.
            if (rwpsJustStations.Count <= maxStations)
            {
                mNaviStatus.IsBusy = true;
                mNaviStatus.ResultSummary = string.Format(AppResources.NaviCalculating, rwpsJustStations.Count.ToString(), B6X.rmQz(191342));
                StatusAction(mNaviStatus);
                CalcRouteWindowsAsync(rwpsJustStations, profile);
                return;
            }

            // More than 250 stations: only a message with the limit is sent. ResultOk stays false
            // and IsBusy is never set.
            mNaviStatus.ResultSummary = string.Format(B6X.rmQz(191374), maxStations);
            StatusAction(mNaviStatus);
        }

        private async Task CalcRouteWindowsAsync(List<RouteWaypoint> rwps, Profile profile)
        {
            // Captures the status this search belongs to, so it can compare it after the await.
            var current = mNaviStatus;
            try
            {
                var waypoints = new List<Geopoint>();
                foreach (var wp in rwps)
                    waypoints.Add(I8K.Lij(wp.Coordinate));

                MapRouteFinderResult result;
                // The pedestrian flag takes priority; walking routes use neither the optimization
                // nor the avoid options.
                if (profile.HasFlag(OptionFlags.Pedestrian))
                {
                    result = await MapRouteFinder.GetWalkingRouteFromWaypointsAsync(waypoints);
                }
                else
                {
                    // Example: Car|OptimizeDistance with AvoidTolls and AvoidFerry gives Distance
                    // optimization with TollRoads|Ferries restrictions.
                    var optimization = MapRouteOptimization.Time;
                    if (profile.HasFlag(OptionFlags.OptimizeDistance))
                        optimization = MapRouteOptimization.Distance;

                    var restrictions = MapRouteRestrictions.None;
                    if (profile.HasOption(MoreOptionFlags.AvoidTolls))
                        restrictions |= MapRouteRestrictions.TollRoads;
                    if (profile.HasOption(MoreOptionFlags.AvoidFerry))
                        restrictions |= MapRouteRestrictions.Ferries;
                    if (profile.HasOption(MoreOptionFlags.AvoidHighways))
                        restrictions |= MapRouteRestrictions.Highways;

                    result = await MapRouteFinder.GetDrivingRouteFromWaypointsAsync(waypoints, optimization, restrictions);
                }

                // A newer calculation has replaced the status; its own search reports instead.
                if (current != mNaviStatus) return;

                if (result.Status == MapRouteFinderStatus.Success)
                {
                    mapRoute = result.Route;
                    // Clears the derived caches before Summary and the getters run, so they
                    // rebuild from the new route and DirectionsOnroad is recreated with the new
                    // status.
                    mDirectionsOnroad = null;
                    mRouteWaypoints = null;
                    mSegmentTrack = null;
                    mNaviStatus.ResultOk = true;
                    mNaviStatus.ResultSummary = Summary;
                    // Reading the getters builds the track and directions now, before the listener
                    // is notified.
                    _ = ResultTrack;
                    _ = ResultDirectons;
                }
                else
                {
                    // On a failed search, the status summary is the routing status name and
                    // ResultOk stays false.
                    mNaviStatus.ResultSummary = result.Status.ToString();
                }

                mNaviStatus.IsBusy = false;
                StatusAction?.Invoke(mNaviStatus);
            }
            catch (Exception ex)
            {
                // An error in a search that has been replaced is dropped without any notification.
                if (current != mNaviStatus) return;
                mNaviStatus.Error = ex;
                mNaviStatus.IsBusy = false;
                StatusAction?.Invoke(mNaviStatus);
            }
            finally
            {
                // IsBusy is also cleared before each callback, so the listener sees the final
                // state.
                current.IsBusy = false;
            }
        }

        /// <summary>
        /// Fills length, duration and point count into the status as a side effect. It requires
        /// mapRoute to be set, so it is read only after a successful search.
        /// </summary>
        private string Summary
        {
            get
            {
                mNaviStatus.LengthMeters = mapRoute.LengthInMeters;
                mNaviStatus.DurationSeconds = mapRoute.EstimatedDuration.TotalSeconds;
                // A route through N waypoints has N-1 legs, so adding one gives the waypoint
                // count. For example, 3 legs give 4.
                mNaviStatus.CountPoints = mapRoute.Legs.Count + 1;
                return string.Format(AppResources.TextRouteSummary,
                    Units.ToStringDist(mNaviStatus.LengthMeters, false, false, false, false),
                    Units.ToStringDuration(mNaviStatus.DurationSeconds),
                    mapRoute.Legs.Count + 1);
            }
        }

        /// <summary>
        /// Lazily flattens the maneuvers of every leg into one list. Station maneuvers reuse
        /// entries from rwpsJustStations and update them in place; other maneuvers get new
        /// waypoints.
        /// </summary>
        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                if (mRouteWaypoints == null)
                {
                    mRouteWaypoints = new List<RouteWaypoint>();
                    if (mapRoute != null)
                    {
                        // Running distance from the route start to the current maneuver. Each
                        // maneuver is stamped before its own length is added, so Start 100 m,
                        // TurnLeft 250 m, End gives 0, 100 and 350.
                        double totalMeters = 0d;
                        RouteWaypoint wp = null;
                        double distance = 0d;
                        var stations = new Segment(rwpsJustStations);

                        foreach (MapRouteLeg leg in mapRoute.Legs)
                        {
                            foreach (MapRouteManeuver maneuver in leg.Maneuvers)
                            {
                                eManeuver kind = ConvertManeuver(maneuver.Kind, maneuver.InstructionText);
                                if (kind == eManeuver.Start)
                                {
                                    // Only the first Start is kept. Start maneuvers of later legs
                                    // add their length but produce no entry, so the distances stay
                                    // continuous.
                                    if (mRouteWaypoints.Count != 0)
                                    {
                                        totalMeters += maneuver.LengthInMeters;
                                        continue;
                                    }
                                    wp = rwpsJustStations[0];
                                }
                                else if (kind == eManeuver.End)
                                {
                                    wp = rwpsJustStations[rwpsJustStations.Count - 1];
                                }
                                else if (kind == eManeuver.Via)
                                {
                                    // Maps a stopover to the nearest requested station. The index
                                    // is valid for rwpsJustStations because the Segment is built
                                    // from that list.
                                    int index = stations.ClosestPoint(new Coordinate(maneuver.StartingPoint.Position.Latitude, maneuver.StartingPoint.Position.Longitude), out distance, 0);
                                    wp = rwpsJustStations[index];
                                }
                                else
                                {
                                    wp = new RouteWaypoint();
                                    wp.Lat = maneuver.StartingPoint.Position.Latitude;
                                    wp.Lon = maneuver.StartingPoint.Position.Longitude;
                                    wp.Flags = 262144;
                                }

                                wp.TotalMeters = totalMeters;
                                // The service route only supplies distances here, so per-maneuver
                                // time is always zero.
                                wp.TotalSeconds = 0;
                                // Only the Start entry gets a fixed text prefix before the
                                // instruction.
                                wp.Info = string.Concat(kind == eManeuver.Start ? B6X.rmQz(191432) : "", maneuver.InstructionText);
                                wp.Maneuver = (int)kind;
                                mRouteWaypoints.Add(wp);
                                totalMeters += maneuver.LengthInMeters;
                            }
                        }
                    }
                    else if (rwpsJustStations?.Count == 1)
                    {
                        mRouteWaypoints.Add(rwpsJustStations[0]);
                    }
                }
                return mRouteWaypoints;
            }
            set
            {
                mRouteWaypoints = value;
            }
        }

        /// <summary>
        /// Lazily builds the track from the route geometry, keeping altitude. It falls back to the
        /// single station, or to an empty segment.
        /// </summary>
        public Segment ResultTrack
        {
            get
            {
                if (mSegmentTrack == null)
                {
                    mSegmentTrack = new Segment();
                    if (mapRoute != null)
                    {
                        foreach (BasicGeoposition pos in mapRoute.Path.Positions)
                        {
                            var pt = new Trackpoint { Lat = pos.Latitude, Lon = pos.Longitude, Alt = pos.Altitude };
                            mSegmentTrack.Add(pt);
                        }
                    }
                    else if (rwpsJustStations != null && rwpsJustStations.Count == 1)
                    {
                        mSegmentTrack.Add(rwpsJustStations[0]);
                    }
                }
                return mSegmentTrack;
            }
            set
            {
                mSegmentTrack = value;
            }
        }

        /// <summary>
        /// Keep turns are merged with plain turns. StopoverResume maps to None, so ResultDirectons
        /// records it as an ordinary point.
        /// </summary>
        private eManeuver ConvertManeuver(MapRouteManeuverKind kind, string instruction)
        {
            switch (kind)
            {
                case MapRouteManeuverKind.Start:
                    return eManeuver.Start;
                case MapRouteManeuverKind.Stopover:
                    return eManeuver.Via;
                case MapRouteManeuverKind.StopoverResume:
                    return eManeuver.None;
                case MapRouteManeuverKind.End:
                    return eManeuver.End;
                case MapRouteManeuverKind.UTurnLeft:
                    return eManeuver.UTurnLeft;
                case MapRouteManeuverKind.UTurnRight:
                    return eManeuver.UTurnRight;
                case MapRouteManeuverKind.TurnKeepLeft:
                case MapRouteManeuverKind.TurnLeft:
                    return eManeuver.TurnLeft;
                case MapRouteManeuverKind.TurnKeepRight:
                case MapRouteManeuverKind.TurnRight:
                    return eManeuver.TurnRight;
                case MapRouteManeuverKind.TurnLightLeft:
                    return eManeuver.TurnSlightLeft;
                case MapRouteManeuverKind.TurnHardLeft:
                    return eManeuver.TurnSharpLeft;
                case MapRouteManeuverKind.TurnLightRight:
                    return eManeuver.TurnSlightRight;
                case MapRouteManeuverKind.TurnHardRight:
                    return eManeuver.TurnSharpRight;
                case MapRouteManeuverKind.FreewayLeaveLeft:
                    return eManeuver.ExitLeft;
                case MapRouteManeuverKind.FreewayLeaveRight:
                    return eManeuver.ExitRight;
                case MapRouteManeuverKind.TrafficCircleLeft:
                case MapRouteManeuverKind.TrafficCircleRight:
                    // Roundabout exits are found by searching the instruction text. The checks run
                    // in order, so the first matching pair decides; if none matches, a generic
                    // roundabout is returned.
                    if (instruction.Contains(B6X.rmQz(55314)) || instruction.Contains(B6X.rmQz(191448)))
                        return eManeuver.RoundaboutExit1;
                    if (instruction.Contains(B6X.rmQz(55320)) || instruction.Contains(B6X.rmQz(191464)))
                        return eManeuver.RoundaboutExit2;
                    if (instruction.Contains(B6X.rmQz(191482)) || instruction.Contains(B6X.rmQz(191488)))
                        return eManeuver.RoundaboutExit3;
                    return eManeuver.Roundabout;
                default:
                    return eManeuver.None;
            }
        }
    }
}
