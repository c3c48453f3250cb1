/*
 * Plans and follows routes with the GeoBase routing library behind the INavi interface.
 * CalcRouteAsync turns a waypoint list and a Profile into a GeoBase route, using a chosen strategy
 * and a custom link-cost callback. It keeps the resulting directions in res and fills the shared
 * NaviStatus. The directions list and the track geometry are built from res only when first read
 * and cached until the next calculation clears them; the constructor can instead seed both from a
 * saved route. Location updates go to a DirectionsOnroad tracker, built on first use from that
 * track and those directions, which writes into the same NaviStatus object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using LanraVia;

using LanraVia.Db;
using LanraVia.Db.EnumsConsts;

using LanraVia.Navi;
using LanraVia.Navi.Profiles;

using LanraVia.Geo;
using LanraVia.Localization;

using Telogis.GeoBase;
using Telogis.GeoBase.Internationalization;
using Telogis.GeoBase.Routing;
using Telogis.GeoBase.Navigation;
using Telogis.GeoBase.Net;

using Route = LanraVia.Db.Route;


namespace mp
{
    /// <summary>
    /// One instance holds one route at a time: each calculation replaces res and drops the cached
    /// directions, track and tracker. Dispose releases nothing.
    /// </summary>
    public class GeoBaseNavi : INavi, IDisposable
    {
        //----------------------------------------------------------------------
        #region Init

        public NaviStatus Status => rws;
        /// <summary>
        /// In the code shown, this callback is invoked only when a route calculation throws.
        /// </summary>
        public Action<NaviStatus> StatusAction { get; set; }

        public OptionFlags Engine => OptionFlags.GeoBase;

        /// <summary>
        /// The cast throws InvalidCastException for a non-Route object; a null route passes through
        /// and leaves the status not ok.
        /// </summary>
        public static GeoBaseNavi Create(object route, List<RouteWaypoint> rwps)
        {
            return new GeoBaseNavi((Route)route, rwps);
        }

        /// <summary>
        /// A saved route counts only if it has a Navitrack. Assigning through the ResultDirectons
        /// and ResultTrack setters fills their caches, so both getters return these values without
        /// needing res. Without a Navitrack, rws stays new, with ResultOk not set.
        /// </summary>
        public GeoBaseNavi(Route rt, List<RouteWaypoint> rwps)     // implicit with saved result route
        {
            rws = new NaviStatus();
            if (rt != null && rt.Navitrack != null)
            {
                rws.ResultOk = true;
                rws.ResultSummary = rt.Summary;
                ResultDirectons = rwps;
                ResultTrack = new Segment(rt.Navitrack);
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Each option listed here is read in CalcRouteInternalAsync, either as a strategy switch
        /// or as a flag for CalcCustomCost.
        /// </summary>
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile) => new List<MoreOptionFlags>
{
            MoreOptionFlags.AvoidFerries,
            MoreOptionFlags.AvoidTolls,
            MoreOptionFlags.CalcEcoOn,
            MoreOptionFlags.AvoidMorningRush,
        };

        /// <summary>
        /// Each profile is combined with Engine. These three are the only combinations the strategy
        /// selection in CalcRouteInternalAsync accepts without throwing.
        /// </summary>
        public List<Profile> GetSupportedProfiles()
        {
            return new List<Profile>
            {
                new Profile(Engine | OptionFlags.Car | OptionFlags.Fastest),
                new Profile(Engine | OptionFlags.Car | OptionFlags.Shortest),
                new Profile(Engine | OptionFlags.Walking ), 
            };
        }

        #endregion Init


        //----------------------------------------------------------------------
        #region ProcessNewLocation
        public NaviStatus ProcessNewLocation(Coordinate c)
        {
            // Locations are ignored until a route exists. The tracker is created lazily, so the
            // first update after each calculation builds it from the fresh track and directions.
            // Passing rws lets the tracker update the same status object that is returned here.
            if (rws.ResultOk)
            {
                if (navinfo == null)
                    navinfo = new DirectionsOnroad(ResultTrack, ResultDirectons, rws);

                navinfo.NewLocation(c);
            }

            return rws;
        }

        public void NewLocation(Coordinate c, Action<NaviStatus> act)
        {
            // Same lazy tracker setup as ProcessNewLocation, but the status is handed to the
            // callback instead of returned. The callback runs even when no route exists.
            if (rws.ResultOk)
            {
                if (navinfo == null)
                    navinfo = new DirectionsOnroad(ResultTrack, ResultDirectons, rws);

                navinfo.NewLocation(c);
            }

            act(rws);
        }

        #endregion ProcessNewLocation

        //----------------------------------------------------------------------
        #region CalcRoute

        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            // The waypoints are kept because ResultDirectons maps departure and arrival movements
            // back onto these objects. ResultOk is cleared first so callers see no stale route
            // while the calculation runs.
            __wp = rwps;
            rws.ResultOk = false;
            rws.IsBusy = true;

            // The progress delegate is not passed on.
            await CalcRouteInternalAsync(rwps, profile);

            return rws;
        }

        private async Task CalcRouteInternalAsync(List<RouteWaypoint> rwps, Profile profile)
        {
            try
            {
                try
                {
                    route = new Telogis.GeoBase.Routing.Route();
                    res = null;

                    // The first waypoint becomes the start, the last the end and every one between
                    // an intermediate stop. With a single waypoint only Start is set; with two
                    // there are no intermediate stops.
                    for (int i = 0; i < rwps.Count; i++)
                    {
                        var wp = rwps[i];
                        var stop = new RouteStop(wp.Lat, wp.Lon);

                        if (i == 0)
                            route.Start = stop;
                        else if (i == rwps.Count - 1)
                            route.End = stop;
                        else
                            route.AddStop(stop);
                    }

                    RoutingStrategy strategy = null;

                    // Walking is tested first. A car profile must also carry Fastest or Shortest;
                    // any other profile throws, the catch below records the error, and ResultOk
                    // stays false.
                    if (profile.IsWalking)
                        strategy = new RoutingStrategyForPedestrian();
                    else if (profile.HasFlag(OptionFlags.Car) && profile.HasFlag(OptionFlags.Fastest))
                        strategy = new RoutingStrategyFastest();
                    else if (profile.HasFlag(OptionFlags.Car) && profile.HasFlag(OptionFlags.Shortest))
                        strategy = new RoutingStrategyShortest();
                    else
                        throw new Exception("Profile not supported");

                    strategy.UseTollRoads = !profile.HasOption(MoreOptionFlags.AvoidTolls);
                    strategy.UseFerries = !profile.HasOption(MoreOptionFlags.AvoidFerries);
                    // These two flags are stored in fields because CalcCustomCost reads them while
                    // GetDirections runs.
                    ecoRoute = profile.HasOption(MoreOptionFlags.CalcEcoOn);
                    avoidMorningRush = profile.HasOption(MoreOptionFlags.AvoidMorningRush);
                    strategy.CustomCostFunction = new RouteCustomCostFunc(CalcCustomCost);
                    route.Strategy = strategy;

                    // The spec starts from default values, and only the vehicle type is set.
                    var spec = default(VehicleSpec);
                    spec.VehicleType = DefaultVehicleType;
                    route.VehicleSpec = spec;

                    route.ForceRecalculate();
                    res = route.GetDirections(DirectionsUnitSystem, AppResources.ResourceLanguage);
                    res.MessagesBundle = n8s.lip();

                    // Clearing these caches makes the tracker, directions list and track rebuild
                    // from the new res on next use.
                    navinfo = null;
                    __directions = null;
                    rt = null;

                    rws.ResultOk = true;
                    rws.ResultSummary = Summary;
                }
                catch (Exception ex)
                {
                    // On failure the exception is kept in the status and the callback is notified;
                    // res may be null or partial.
                    rws.Error = ex;
                    StatusAction?.Invoke(rws);
                }
            }
            finally
            {
                // IsBusy is reset whether the calculation succeeded or threw.
                rws.IsBusy = false;
            }
        }

        #endregion CalcRoute

        //----------------------------------------------------------------------
        #region CalcCustomCost

        private void CalcCustomCost(CustomRoutingInfo li,
                                    ref LinkCost co)
        {
            // The rules are tried in order. An eco hit on a non-pedestrian link with functional
            // class 2 or lower scales the cost by 4 and returns, so a link that matches both eco
            // and rush hour is only scaled by 4, never by 2. Ferry and unpaved penalties apply
            // only when neither early return fires.
            var flag = li.Flags;

            if (ecoRoute && !flag.AR_PEDEST && flag.FUNC_CLASS <= 2)
            {
                ScaleCost(ref co, 4);
                return;
            }

            if (avoidMorningRush && flag.URBAN)
            {
                ScaleCost(ref co, 2);
                return;
            }

            // A ferry of type 'B' gets 60000 added through addTime and its cost scaled by 2.
            if (flag.FERRY_TYPE == 'B')
            {
                const int ferryDelay = 60 * 1000;
                co.addTime(ferryDelay);
                ScaleCost(ref co, 2);
            }

            // The time added grows with link length: a link of Length 250 gets 2500 added.
            if (!flag.PAVED)
                co.addTime((int)(li.Length * 10));
        }

        /// <summary>
        /// Adds a modified cost value to a link's existing cost
        /// </summary>
        /// <param name="c">Existing cost</param>
        /// <param name="m">multiplier</param>
        private void ScaleCost(ref LinkCost c, float m)
        {
            // The product is computed in double, so it cannot wrap. For example, a Cost of 1000
            // with m = 4 passes 4000 to addCost. A product at or above uint.MaxValue marks the
            // link undesirable instead of adding a cost.
            double cost = c.Cost * m;
            if (cost >= uint.MaxValue)
                c.UndesirableLink = true;
            else
                c.addCost(Convert.ToUInt32(cost));
        }

        #endregion CalcCustomCost


        //----------------------------------------------------------------------
        #region Summary

        private string Summary
        {
            get
            {
                // This getter also writes length, duration and point count into rws as a side
                // effect. It needs a non-null res.
                rws.LengthMeters = res.GetTotalDistance(DistanceUnitMeters);
                rws.DurationSeconds = res.GetTotalTime().TotalSeconds;
                rws.CountPoints = res.Count;

                return string.Format(
                    AppResources.TextRouteSummary,
                    Units.ToStringDist(rws.LengthMeters, false, false, false, false),
                    Units.ToStringDuration(rws.DurationSeconds),
                    rws.CountPoints);
            }
        }

        #endregion Summary

        //----------------------------------------------------------------------
        #region Some Member Variables

        /// <summary>
        /// The list of directions (route description)
        /// </summary>
        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                // Built once per result. Each Movement becomes a waypoint carrying the running
                // totals of distance and time, a processed instruction text and a maneuver code.
                if (__directions == null)
                {
                    double dist = 0, time = 0;
                    int iend = 0;
                    __directions = new List<RouteWaypoint>();

                    if (res != null)
                    {
                        for (int qr = 0; qr < res.Count; qr++)
                        {
                            var dir = res[qr] as Movement;
                            if (dir != null)
                            {
                                RouteWaypoint rwp = null;

                                if (dir.IsDeparture)
                                {
                                    // Only a departure at the very start maps to the first input
                                    // waypoint; any later departure is skipped.
                                    if (__directions.Count != 0)
                                        continue;
                                    else
                                        rwp = __wp.First();
                                }
                                else if (dir.IsArrival)
                                {
                                    // An arrival before the last entry maps to the next input
                                    // waypoint in order. For waypoints A, B and C, the first such
                                    // arrival raises iend from 0 to 1 and uses B, while the final
                                    // arrival uses C. These are the caller's own objects, so their
                                    // totals, Info and Maneuver get overwritten.
                                    if (qr < res.Count - 1)
                                    {
                                        iend += 1;
                                        rwp = __wp[iend];
                                    }
                                    else
                                        rwp = __wp.Last();
                                }
                                else
                                {
                                    // Movements that are neither departure nor arrival get a new
                                    // waypoint, named from their 1-based position in res.
                                    rwp = new RouteWaypoint()
                                    {
                                        Name = "mp " + (qr + 1).ToString(),
                                        Lat = dir.Location.Lat,
                                        Lon = dir.Location.Lon,
                                        Flags = 262144
                                    };
                                }

                                dist += dir.Distance.Value;
                                time += dir.Time.TotalSeconds;
                                rwp.TotalMeters = dist;
                                rwp.TotalSeconds = (int)time;
                                rwp.Info = ProcessDirectionsText(dir.Instructions);
                                rwp.Maneuver = (int)ConvertRwManeuver(dir.MovementType);
                                __directions.Add(rwp);
                            }
                        }
                    }
                    else if (__wp != null && __wp.Count == 1)
                        __directions.Add(__wp[0]);
                }

                return __directions;
            }
            set
            {
                __directions = value;
            }
        }

        /// <summary>
        /// Route geometry 
        /// </summary>
        public Segment ResultTrack
        {
            get
            {
                // The track is copied point by point from res.Points into a Segment and cached.
                // With no res and no cached track, an empty Segment is returned and not cached.
                if (rt == null)
                {
                    if (res != null)
                    {
                        rt = new Segment();
                        for (int i = 0; i < res.Points.Length; i++)
                        {
                            LatLon p = res.Points[i];
                            var tp = new Trackpoint()
                            {
                                Lat = p.Lat,
                                Lon = p.Lon,
                            };

                            rt.Add(tp);
                        }
                    }
                    else
                        return new Segment();
                }

                return rt;
            }
            set
            {
                rt = value;
            }
        }
        #endregion Some Member Variables

        #region converters and helpers
        private eManeuver ConvertRwManeuver(MovementType mt)
        {
            // The slight flag only picks the Slight variant of whichever maneuver matches.
            bool slight = mt.HasFlag(MtSlight);

            // Tests run in this order and the first match wins. A turn with no direction flag maps
            // to Straight; ramp and exit both map to Exit, join and merge both to Merge.
            if (mt.HasFlag(MtTurn))
            {
                if (mt.HasFlag(MtRight))
                    return slight ? eManeuver.SlightRight : eManeuver.Right;
                if (mt.HasFlag(MtLeft))
                    return slight ? eManeuver.SlightLeft : eManeuver.Left;
                if (mt.HasFlag(MtUTurn))
                    return slight ? eManeuver.SlightUTurn : eManeuver.UTurn;

                return eManeuver.Straight;
            }

            if (mt.HasFlag(MtRamp))
                return slight ? eManeuver.SlightExit : eManeuver.Exit;

            if (mt.HasFlag(MtExit))
                return slight ? eManeuver.SlightExit : eManeuver.Exit;

            if (mt.HasFlag(MtJoin))
                return slight ? eManeuver.SlightMerge : eManeuver.Merge;

            if (mt.HasFlag(MtMerge))
                return slight ? eManeuver.SlightMerge : eManeuver.Merge;

            if (mt.HasFlag(MtFork))
                return slight ? eManeuver.SlightFork : eManeuver.Fork;

            return eManeuver.None;
        }
        #endregion converters and helpers

        #region Internal Data, work vars
        private string ProcessDirectionsText(string instructions)
        {
            // The German list is used only for exactly "de-DE"; every other language uses
            // Directions.
            List<string[]> patterns = AppResources.ResourceLanguage == "de-DE"
                ? DirectionsDE
                : Directions;

            string s0 = instructions.Replace("\n", "");
            string result = s0;

            // Each pattern is applied to the original text, not to the previous result. The first
            // one that changes it wins. If none changes it, the result equals the text with
            // newlines removed.
            foreach (var rr in patterns)
            {
                result = Regex.Replace(s0, rr[0], rr[1], RegexOptions.IgnoreCase);

                if (result != s0)
                    break;
            }

            return result.ToProperCase(false);
        }

        /// <summary>
        /// Runs a match and a replace, then the English pattern list against a fixed string, and
        /// discards every result.
        /// </summary>
        public static void TestDirectionsPatterns()
        {
            string sample = "sample text";
            string pattern = "sample pattern";
            Regex.Match(sample, pattern);
            Regex.Replace(sample, pattern, "");

            string s0 = "svete What about kvj qq";

            foreach (var rr in Directions)
            {
                string instr = Regex.Replace(s0, rr[0], rr[1], RegexOptions.IgnoreCase);
                if (instr != s0)
                    break;
            }
        }

        /// <summary>
        /// These are raw numeric values cast to the library's enum types. The MovementType ones are
        /// tested as bit flags by ConvertRwManeuver.
        /// </summary>
        private const DistanceUnit DistanceUnitMeters = (DistanceUnit)8;
        private const UnitSystem DirectionsUnitSystem = (UnitSystem)1;
        private const VehicleType DefaultVehicleType = (VehicleType)1;

        private const MovementType MtRight = (MovementType)1;
        private const MovementType MtLeft = (MovementType)2;
        private const MovementType MtUTurn = (MovementType)3;
        private const MovementType MtSlight = (MovementType)32;
        private const MovementType MtRamp = (MovementType)2048;
        private const MovementType MtTurn = (MovementType)8192;
        private const MovementType MtMerge = (MovementType)131072;
        private const MovementType MtExit = (MovementType)262144;
        private const MovementType MtJoin = (MovementType)524288;
        private const MovementType MtFork = (MovementType)4194304;

        /// <summary>
        /// Pairs of regex pattern and replacement, tried in list order by ProcessDirectionsText. An
        /// empty replacement deletes the matched text.
        /// </summary>
        private static List<string[]> Directions = new List<string[]>
        {
            new[] { "pattern 1", "" },
            new[] { "pattern 2", "replacement 1" },
            new[] { "pattern 3", "replacement 1" },
            new[] { "pattern 4", "replacement 1" },
            new[] { "pattern 5", "replacement 1" },
            new[] { "pattern 6", "replacement 1" },
            new[] { "pattern 7", "replacement 2" },
        };

        private static List<string[]> DirectionsDE = new List<string[]>
        {
            new[] { "pattern de 1", "" },
            new[] { "pattern de 2", "" },
            new[] { "pattern de 3", "" },
            new[] { "pattern de 4", "" },
            new[] { "pattern de 5", "" },
            new[] { "pattern de 6", "" },
            new[] { "pattern de 7", "replacement de 1" },
            new[] { "pattern de 8", "replacement de 2" },
        };

        /// <summary>
        /// The route object is rebuilt on every calculation.
        /// </summary>
        private Telogis.GeoBase.Routing.Route route;
        /// <summary>
        /// The directions result is set to null at the start of each calculation. Summary and the
        /// lazy properties read it.
        /// </summary>
        private Directions res;
        /// <summary>
        /// These are the waypoints from the last CalcRouteAsync call; they are null until one is
        /// made.
        /// </summary>
        private List<RouteWaypoint> __wp;
        /// <summary>
        /// This cache, rt and navinfo are reset to null after each successful calculation.
        /// </summary>
        private List<RouteWaypoint> __directions;
        private Segment rt;
        private IDirections navinfo;
        /// <summary>
        /// This is the single status object that every public call returns or passes on, and that
        /// the tracker updates.
        /// </summary>
        private NaviStatus rws;
        /// <summary>
        /// These flags are set per calculation and read by CalcCustomCost.
        /// </summary>
        private bool ecoRoute;
        private bool avoidMorningRush;
        #endregion Internal Data, work vars

    }
}
