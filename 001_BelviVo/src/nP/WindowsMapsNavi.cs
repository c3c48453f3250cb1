/*
 * Computes routes between waypoints with the Windows map service and turns the result into a
 * track, a list of maneuver waypoints and a summary for the navigation interface. A calculation
 * starts in CalcRoute or CalcRouteAsync. These filter the stations, replace the shared status
 * object and hand two to 250 stations to FindRouteAsync, whose result is kept in mapRoute and
 * reported through StatusAction. ResultTrack and ResultDirectons build their lists lazily from
 * mapRoute and cache them until a new result clears them. Location updates go to a
 * DirectionsOnroad created on first use from those cached lists and the current status.
 */
using System;
using System.Collections.Generic;
using Windows.Services.Maps;
using Windows.Devices.Geolocation;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.EnumsConsts;
using LanraVia.Localization;
using LanraVia.Geo;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;


namespace nP
{
    public class WindowsMapsNavi : INavi, IDisposable
    {
        /// <summary>
        /// Route from the last successful search; null after construction or after a zero- or
        /// one-station calculation, which makes the Result properties fall back to their other
        /// sources.
        /// </summary>
        MapRoute mapRoute;
        /// <summary>
        /// Stations of the latest calculation, as returned by RouteEx.JustStations; direction
        /// waypoints reuse these objects and overwrite their totals, info and maneuver type.
        /// </summary>
        List<RouteWaypoint> stations;
        /// <summary>
        /// directions and track cache ResultDirectons and ResultTrack; setting them to null forces
        /// a rebuild from mapRoute on the next read.
        /// </summary>
        List<RouteWaypoint> directions;
        Segment track;
        /// <summary>
        /// Created lazily by the location methods and dropped when a new result clears the caches,
        /// so the next location update builds it from the new track and directions.
        /// </summary>
        IDirections directionsOnroad;
        /// <summary>
        /// Replaced by a new object at the start of each calculation; FindRouteAsync compares
        /// against it to tell whether its result is still wanted.
        /// </summary>
        NaviStatus status;
        readonly Segments alternativeSegments;

        public Action<NaviStatus> StatusAction { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public NaviStatus Status { [MethodImpl(MethodImplOptions.NoInlining)] get { return status; } }
        public OptionFlags Engine { [MethodImpl(MethodImplOptions.NoInlining)] get { return OptionFlags.WindowsOnline; } }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static WindowsMapsNavi Create(object engine, List<RouteWaypoint> directions)
        {
            // The service token is set before any MapRouteFinder call can run; a non-null engine
            // of a type other than Route makes the cast throw.
            MapService.ServiceToken = GqN.tDvw(165428);
            return new WindowsMapsNavi((Route)engine, directions);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary> Constructor </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WindowsMapsNavi(Route route, List<RouteWaypoint> directions)
        {
            status = new NaviStatus();
            // With a precomputed route, the directions passed in become the cache and the track is
            // built from its Navitrack. mapRoute stays null, so ResultDirectons returns those
            // directions, or an empty list if they were null.
            if (route != null && route.Navitrack != null)
            {
                status.ResultOk = true;
                status.ResultSummary = route.Summary;
                ResultDirectons = directions;
                track = new Segment(route.Navitrack);
            }
        }

        /// <summary> List of all Option Flags supported by engine. Not supported flags have no effect. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            // FindRouteAsync translates these avoid options into MapRouteRestrictions for driving
            // routes; walking searches ignore them.
            return new List<MoreOptionFlags> { MoreOptionFlags.FerryAvoids, MoreOptionFlags.TollsAvoids, MoreOptionFlags.HighwayAvoids };
        }
        /// <summary> List of all Engine profiles supported by engine. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Profile> GetSupportedProfiles()
        {
            // Each profile carries the Engine flag; FindRouteAsync picks walking for VehicleFoot
            // and uses OptimalShortest to choose distance over time for the car.
            return new List<Profile>
            { new Profile(Engine|OptionFlags.VehicleCar|OptionFlags.OptimalFastest) , 
              new Profile(Engine|OptionFlags.VehicleCar|OptionFlags.OptimalShortest), 
              new Profile(Engine|OptionFlags.VehicleFoot) };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaviStatus ProcessNewLocation(Coordinate newlocation)
        {
            // Nothing is tracked until a result is ready; the helper is built from the cached
            // track and directions and holds this status object.
            if (status.ResultOk)
            {
                if (directionsOnroad == null) directionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);
                directionsOnroad.NewLocation(newlocation);
            }
            return status;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NewLocation(Coordinate newlocation, Action<NaviStatus> statusfunc)
        {
            // Works like ProcessNewLocation, but hands the status to the callback, which is called
            // even when no result is ready.
            if (status.ResultOk)
            {
                if (directionsOnroad == null)
                    directionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);
                directionsOnroad.NewLocation(newlocation);
            }
            statusfunc(status);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalcRoute(List<RouteWaypoint> directions, Profile profile)
        {
            // A fresh status object marks any search still running as stale.
            status = new NaviStatus { ResultOk = false };
            stations = RouteEx.JustStations(directions);
            // More stations than the limit leave ResultOk false and only report a message
            // formatted with the limit, e.g. 300 stations report 250.
            int limit = 250;
            if (stations.Count == 0)
            {
                // With no route to search, caches and the helper are cleared so the Result
                // properties return empty lists.
                mapRoute = null; directionsOnroad = null; this.directions = null; track = null;
                status.ResultSummary = AppResources.TextEmpty;
                status.ResultOk = true;
                StatusAction(status);
            }
            else if (stations.Count == 1)
            {
                // A single station needs no search; the cleared caches make ResultTrack and
                // ResultDirectons fall back to that station alone.
                mapRoute = null; directionsOnroad = null; this.directions = null; track = null;
                status.ResultSummary = DbHelper.CountRecords(eDatatypes.RouteWaypoints, stations.Count);
                status.ResultOk = true;
                StatusAction(status);
            }
            else if (stations.Count <= limit)
            {
                status.IsBusy = true;
                status.ResultSummary = string.Format(AppResources.NaviCalculating, stations.Count.ToString(), GqN.tDvw(165648));
                StatusAction(status);
                // The search is started without waiting, so this method returns while IsBusy is
                // still true; the outcome arrives through StatusAction.
                FindRouteAsync(stations, profile);
            }
            else
            {
                status.ResultSummary = string.Format(GqN.tDvw(165680), limit);
                StatusAction(status);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            // Mirrors CalcRoute's branches, but waits for the search and returns the status.
            status = new NaviStatus { ResultOk = false };
            stations = RouteEx.JustStations(rwps);
            int limit = 250;
            if (stations.Count == 0)
            {
                mapRoute = null; directionsOnroad = null; directions = null; track = null;
                status.ResultSummary = AppResources.TextEmpty;
                status.ResultOk = true;
                StatusAction(status);
            }
            else if (stations.Count == 1)
            {
                mapRoute = null; directionsOnroad = null; directions = null; track = null;
                status.ResultSummary = DbHelper.CountRecords(eDatatypes.RouteWaypoints, stations.Count);
                status.ResultOk = true;
                StatusAction(status);
            }
            else if (stations.Count <= limit)
            {
                status.IsBusy = true;
                status.ResultSummary = string.Format(AppResources.NaviCalculating, stations.Count.ToString(), GqN.tDvw(165648));
                StatusAction(status);
                await FindRouteAsync(stations, profile); // must async to avoid start drawing the route befor calculated
            }
            else
            {
                status.ResultSummary = string.Format(GqN.tDvw(165680), limit);
                StatusAction(status);
            }
            // Reads the field after the await, so if another calculation replaced the status
            // meanwhile, that newer object is returned.
            return status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        async Task FindRouteAsync(List<RouteWaypoint> rwps, Profile profile)
        {
            // Keeps the status this search belongs to; the finally block clears IsBusy on it even
            // when a newer calculation has taken over.
            var current = status;
            try
            {
                List<Geopoint> list = new List<Geopoint>();
                foreach (RouteWaypoint rwp in rwps)
                    list.Add((Geopoint)pcI.aIk(rwp.Coordinate));
                MapRouteFinderResult res;
                if (profile.HasFlag(OptionFlags.VehicleFoot))
                {
                    res = await MapRouteFinder.GetWalkingRouteFromWaypointsAsync(list);
                }
                else
                {
                    // Avoid options combine as flags, e.g. TollsAvoids and FerryAvoids give
                    // TollRoads | Ferries. Time is the default optimization and OptimalShortest
                    // switches to Distance.
                    MapRouteRestrictions avoid = MapRouteRestrictions.None;
                    if (profile.HasOption(MoreOptionFlags.TollsAvoids)) avoid |= MapRouteRestrictions.TollRoads;
                    if (profile.HasOption(MoreOptionFlags.FerryAvoids)) avoid |= MapRouteRestrictions.Ferries;
                    if (profile.HasOption(MoreOptionFlags.HighwayAvoids)) avoid |= MapRouteRestrictions.Highways;
                    MapRouteOptimization mode = MapRouteOptimization.Time;
                    if (profile.HasFlag(OptionFlags.OptimalShortest)) mode = MapRouteOptimization.Distance;
                    res = await MapRouteFinder.GetDrivingRouteFromWaypointsAsync(list, mode, avoid);
                }
                // A newer calculation has replaced the status; its own search reports instead.
                if (current != status) return;
                if (res.Status == MapRouteFinderStatus.Success)
                {
                    // Caches are cleared after mapRoute is set, so the getters read below rebuild
                    // from the new route instead of returning old lists.
                    mapRoute = res.Route;
                    directionsOnroad = null;
                    directions = null;
                    track = null;
                    // Reading Summary fills length, duration and point count into the status.
                    // Reading ResultTrack and ResultDirectons builds both caches now, so they are
                    // ready before StatusAction reports the result.
                    status.ResultOk = true;

                    //set summary
                    status.ResultSummary = Summary;

                    //set track
                    var tre = ResultTrack;

                    //set directions
                    var dire = ResultDirectons;
                }
                else
                {
                    // On failure the service status name becomes the summary and ResultOk stays
                    // false.
                    status.ResultSummary = res.Status.ToString();
                }
                status.IsBusy = false;
                StatusAction?.Invoke(status);
            }
            catch (Exception x)
            {
                // Errors from a stale search are dropped; otherwise the exception is stored in the
                // status for the callback.
                if (current != status) return;
                status.Error = x;
                status.IsBusy = false;
                var callback = StatusAction;
                if (callback != null) callback(status);
            }
            finally { current.IsBusy = false; }
        }

        private string Summary
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Needs mapRoute set and writes the figures into status as well as returning the
                // text. The point count is legs plus one, e.g. three stations give two legs and a
                // count of 3.
                status.LengthMeters = mapRoute.LengthInMeters;
                var dur = mapRoute.EstimatedDuration;
                status.DurationSeconds = dur.TotalSeconds;
                status.CountPoints = mapRoute.Legs.Count + 1;
                return string.Format(AppResources.TextRouteSummary,
                    Units.ToStringDist(status.LengthMeters, false, false, false, false),
                    Units.ToStringDuration(status.DurationSeconds, true),
                    mapRoute.Legs.Count + 1);
            }
        }

        public List<RouteWaypoint> ResultDirectons
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Built once per result: with a route there is one entry per kept maneuver;
                // without one, only a lone station is added if there is exactly one.
                if (directions == null)
                {
                    directions = new List<RouteWaypoint>();
                    if (mapRoute != null)
                    {
                        // Running totals of meters and seconds up to the start of the current
                        // maneuver.
                        double tm = 0;
                        double secs = 0;
                        RouteWaypoint rwp = null;
                        Segment stationTrack = new Segment(stations);
                        foreach (var leg in mapRoute.Legs)
                        {
                            // Time per maneuver is estimated from the leg's average speed: a 1000
                            // m leg taking 100 s gives 10 m/s, so a 200 m maneuver adds 20 s. A
                            // speed that is not positive adds no time.
                            var avgSpeed = leg.LengthInMeters / leg.EstimatedDuration.TotalSeconds;
                            foreach (var mnv in leg.Maneuvers)
                            {
                                var ttype = ManeuverOf(mnv.Kind, mnv.InstructionText);
                                // Only the first start maneuver is kept and tied to the first
                                // station; start maneuvers of later legs are skipped, but their
                                // length and time still count.
                                if (ttype == eManeuver.StartNavi)
                                {
                                    if (directions.Count == 0)
                                    { rwp = stations[0]; }
                                    else
                                    {
                                        tm += mnv.LengthInMeters;
                                        secs += avgSpeed > 0 ? mnv.LengthInMeters / avgSpeed : 0;
                                        continue;
                                    }
                                }
                                else if (ttype == eManeuver.Destination) rwp = stations[stations.Count - 1];
                                else if (ttype == eManeuver.Waypoint)
                                {
                                    double n;
                                    // A stopover is matched to the station nearest its starting
                                    // point, so the existing station object is reused.
                                    int index = stationTrack.ClosestPoint(new Coordinate(mnv.StartingPoint.Position.Latitude, mnv.StartingPoint.Position.Longitude), out n, 0, 0d);
                                    rwp = stations[index];
                                }
                                else { rwp = new RouteWaypoint { Lat = mnv.StartingPoint.Position.Latitude, Lon = mnv.StartingPoint.Position.Longitude, Flags = 262144 }; }
                                // Totals are taken before this maneuver's own length is added, so
                                // each entry holds the distance and time needed to reach it; the
                                // first entry holds 0.
                                rwp.TotalMeters = tm;
                                rwp.TotalSeconds = secs;
                                rwp.Info = (ttype == eManeuver.StartNavi ? GqN.tDvw(165738) : "") + mnv.InstructionText;
                                rwp.ManeuverType = ttype;
                                directions.Add(rwp);
                                tm += mnv.LengthInMeters;
                                secs += avgSpeed > 0 ? mnv.LengthInMeters / avgSpeed : 0;
                            }
                        }
                    }
                    else if (stations?.Count == 1) directions.Add(stations[0]);
                }
                return directions;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { directions = value; }
        }
        public Segment ResultTrack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (track == null)
                {
                    track = new Segment();
                    if (mapRoute != null)
                    {
                        IEnumerable<BasicGeoposition> points;
                        // Each path position becomes a trackpoint with latitude, longitude and
                        // altitude.
                        points = mapRoute.Path.Positions;
                        foreach (var point in points) track.Add(new Trackpoint { Lat = point.Latitude, Lon = point.Longitude, Alt = point.Altitude });
                    }
                    else if (stations?.Count == 1) track.Add(stations[0]);
                }
                return track;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { track = value; }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private eManeuver ManeuverOf(MapRouteManeuverKind maneuverKind, string InstructionText)
        {
            // Keep and freeway kinds fold into plain turns, exits or Straight; kinds not listed
            // also fall through to Straight.
            switch (maneuverKind)
            {
                case MapRouteManeuverKind.Start: return eManeuver.StartNavi;
                case MapRouteManeuverKind.Stopover: return eManeuver.Waypoint;
                case MapRouteManeuverKind.StopoverResume: return eManeuver.Straight;
                case MapRouteManeuverKind.End: return eManeuver.Destination;
                case MapRouteManeuverKind.GoStraight: return eManeuver.Straight;
                case MapRouteManeuverKind.UTurnLeft: return eManeuver.UTurnLeft;
                case MapRouteManeuverKind.UTurnRight: return eManeuver.UTurnRight;
                case MapRouteManeuverKind.TurnKeepLeft: return eManeuver.TurnLeft;
                case MapRouteManeuverKind.TurnKeepRight: return eManeuver.TurnRight;
                case MapRouteManeuverKind.TurnLightLeft: return eManeuver.TurnSlightLeft;
                case MapRouteManeuverKind.TurnLightRight: return eManeuver.TurnSlightRight;
                case MapRouteManeuverKind.TurnLeft: return eManeuver.TurnLeft;
                case MapRouteManeuverKind.TurnRight: return eManeuver.TurnRight;
                case MapRouteManeuverKind.TurnHardLeft: return eManeuver.TurnSharpLeft;
                case MapRouteManeuverKind.TurnHardRight: return eManeuver.TurnSharpRight;
                case MapRouteManeuverKind.FreewayEnterLeft: return eManeuver.Straight;
                case MapRouteManeuverKind.FreewayEnterRight: return eManeuver.Straight;
                case MapRouteManeuverKind.FreewayLeaveLeft: return eManeuver.ExitLeft;
                case MapRouteManeuverKind.FreewayLeaveRight: return eManeuver.ExitRight;
                case MapRouteManeuverKind.FreewayContinueLeft: return eManeuver.Straight;
                case MapRouteManeuverKind.FreewayContinueRight: return eManeuver.Straight;
                // The roundabout exit is chosen by text found in the instruction, checked in order
                // so the first match wins; with no match the generic Roundabout is returned.
                case MapRouteManeuverKind.TrafficCircleLeft:
                    if (InstructionText.Contains(GqN.tDvw(159908))) return eManeuver.RoundaboutExit1;
                    if (InstructionText.Contains(GqN.tDvw(165754))) return eManeuver.RoundaboutExit1;
                    if (InstructionText.Contains(GqN.tDvw(159914))) return eManeuver.RoundaboutExit2;
                    if (InstructionText.Contains(GqN.tDvw(165770))) return eManeuver.RoundaboutExit2;
                    if (InstructionText.Contains(GqN.tDvw(165788))) return eManeuver.RoundaboutExit3;
                    if (InstructionText.Contains(GqN.tDvw(165794))) return eManeuver.RoundaboutExit3;
                    return eManeuver.Roundabout;
                // Right-hand roundabouts use the same approach with their own list of markers.
                case MapRouteManeuverKind.TrafficCircleRight:
                    if (InstructionText.Contains(GqN.tDvw(159908))) return eManeuver.RoundaboutExit1;
                    if (InstructionText.Contains(GqN.tDvw(165754))) return eManeuver.RoundaboutExit1;
                    if (InstructionText.Contains(GqN.tDvw(165770))) return eManeuver.RoundaboutExit2;
                    if (InstructionText.Contains(GqN.tDvw(165788))) return eManeuver.RoundaboutExit3;
                    if (InstructionText.Contains(GqN.tDvw(165794))) return eManeuver.RoundaboutExit3;
                    return eManeuver.Roundabout;
            }
            return eManeuver.Straight;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlternativeRoute(int index)
        {
        }
        public Segments AlternativeSegments { [MethodImpl(MethodImplOptions.NoInlining)] get { return alternativeSegments; } }   // not implemented
    }
}
