/*
 * Wraps the GeoBase routing library behind INavi: CalcRouteAsync turns a waypoint list into a
 * GeoBase route and picks a routing strategy from the profile. It adds a custom per-link cost,
 * then stores the resulting directions and a summary in one shared NaviStatus. The ResultDirectons
 * and ResultTrack properties build a waypoint list and a track from those directions on first read
 * and cache them. Each new calculation clears those caches. The constructor can instead restore a
 * stored route, filling both caches directly. Location updates through ProcessNewLocation or
 * NewLocation do nothing until ResultOk is set by one of these two paths; after that they feed a
 * DirectionsOnroad built lazily from the cached results.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telogis.GeoBase;
using Telogis.GeoBase.Routing;

namespace cq
    {
    public class GeoBaseNavi : INavi, IDisposable
        {
        /// <summary>
        /// Bit values tested with HasFlag in ToManeuver; the three exit values overlap, because 3
        /// contains both 1 and 2, so the order of those tests matters.
        /// </summary>
        private const Telogis.GeoBase.Routing.MovementType LeftFlag = (Telogis.GeoBase.Routing.MovementType)32;
        private const Telogis.GeoBase.Routing.MovementType RoundaboutFlag = (Telogis.GeoBase.Routing.MovementType)8192;
        private const Telogis.GeoBase.Routing.MovementType FirstExitFlag = (Telogis.GeoBase.Routing.MovementType)1;
        private const Telogis.GeoBase.Routing.MovementType SecondExitFlag = (Telogis.GeoBase.Routing.MovementType)2;
        private const Telogis.GeoBase.Routing.MovementType ThirdExitFlag = (Telogis.GeoBase.Routing.MovementType)3;
        private const Telogis.GeoBase.Routing.MovementType TurnFlag = (Telogis.GeoBase.Routing.MovementType)2048;
        private const Telogis.GeoBase.Routing.MovementType SharpTurnFlag = (Telogis.GeoBase.Routing.MovementType)262144;
        private const Telogis.GeoBase.Routing.MovementType BearFlag = (Telogis.GeoBase.Routing.MovementType)524288;
        private const Telogis.GeoBase.Routing.MovementType RampFlag = (Telogis.GeoBase.Routing.MovementType)131072;
        private const Telogis.GeoBase.Routing.MovementType ExitFlag = (Telogis.GeoBase.Routing.MovementType)4194304;
        private const Telogis.GeoBase.Routing.VehicleType CarVehicle = (Telogis.GeoBase.Routing.VehicleType)1;
        private const Telogis.GeoBase.Navigation.UnitSystem DirectionUnits = (Telogis.GeoBase.Navigation.UnitSystem)1;
        private const DistanceUnit MetersUnit = (DistanceUnit)8;
        /// <summary>
        /// Flags value for waypoints created in ResultDirectons for intermediate movements;
        /// waypoints taken from ResultPoints keep their own flags.
        /// </summary>
        private const int SimpleMarkFlag = 262144;

        private Telogis.GeoBase.Routing.Route rInfoRoute;
        private Telogis.GeoBase.Routing.Directions rInfoDirections;
        /// <summary>
        /// Waypoints passed to the last CalcRouteAsync call; ResultDirectons maps departure and
        /// arrival movements back onto these by position.
        /// </summary>
        private List<RouteWaypoint> ResultPoints;
        /// <summary>
        /// Cache behind ResultDirectons; null means the list is rebuilt on the next read.
        /// </summary>
        private List<RouteWaypoint> rInfoDirectionsCache;
        private Segment? rInfoTrackCache;
        /// <summary>
        /// Built on the first location update from the cached track and waypoints, and cleared
        /// after each calculation so the next update rebuilds it for the new route.
        /// </summary>
        private IDirections rloc;
        /// <summary>
        /// The one status object handed to callers and to DirectionsOnroad; the shown code only
        /// changes its fields and never replaces it after construction.
        /// </summary>
        private NaviStatus rInfo;
        /// <summary>
        /// Set before each calculation and read by RouteLinkCost while the router evaluates links.
        /// </summary>
        private bool rBestRouting;
        private bool rPedestrian;
        private bool rAvoidTollRoad;
        private bool rAvoidFerry;

        public Action<NaviStatus> StatusAction { get; set; }
        public NaviStatus Status => rInfo;
        public Profiles.OptionFlags Engine => Profiles.OptionFlags.ENGINE_TELOGIS;

        /// <summary>
        /// Casts r directly, so an object that is not a LanraVia.Db.Route throws
        /// InvalidCastException; a null passes through and yields a navigator without a result.
        /// </summary>
        public static GeoBaseNavi RsU(object r, List<RouteWaypoint> w) => new GeoBaseNavi((LanraVia.Db.Route)r, w);

        public void Dispose()
            {
            }

        /// <summary>
        /// Restores a stored route. When it has a track, status is marked successful and the given
        /// waypoints and track go into the caches, so location updates work without CalcRouteAsync;
        /// otherwise ResultOk is left as NaviStatus sets it.
        /// </summary>
        public GeoBaseNavi(LanraVia.Db.Route r, List<RouteWaypoint> rwps)
            {
            rInfo = new NaviStatus();

            if (r?.Navitrack != null)
                {
                rInfo.ResultOk = true;
                rInfo.ResultSummary = r.Summary;
                // Assigning the property only sets the cache, so later reads return this list
                // instead of building one from rInfoDirections, which is still null here.
                ResultDirectons = rwps;
                rInfoTrackCache = new Segment(r.Navitrack);
                }
            }

        public List<Profiles.MoreOptionFlags> GetSupportedOptions(Profiles.Profile p) => new List<Profiles.MoreOptionFlags>()
            {
            Profiles.MoreOptionFlags.AVOID_FERRIES, Profiles.MoreOptionFlags.AVOID_TOLL, Profiles.MoreOptionFlags.BEST_ROUTING, Profiles.MoreOptionFlags.PEDESTRIAN,
            };

        public List<Profiles.Profile> GetSupportedProfiles() => new List<Profiles.Profile>()
            {
            new Profiles.Profile(Engine | Profiles.OptionFlags.TYPE_CAR | Profiles.OptionFlags.PREFERRED ),
            new Profiles.Profile(Engine | Profiles.OptionFlags.TYPE_CAR | Profiles.OptionFlags.UNPREFERRED ),
            new Profiles.Profile(Engine| Profiles.OptionFlags.TYPE_WALKING ),
            };

        /// <summary>
        /// Passes the coordinate on once a result exists; DirectionsOnroad gets the same rInfo
        /// instance that is returned here.
        /// </summary>
        public NaviStatus ProcessNewLocation(Coordinate c)
            {
            if (rInfo.ResultOk)
                {
                if (rloc == null)
                    rloc = new DirectionsOnroad(ResultTrack, ResultDirectons, rInfo);
                rloc.NewLocation(c);
                }

            return rInfo;
            }

        /// <summary>
        /// Same steps as ProcessNewLocation, but the status goes to the callback, which is called
        /// even when there is no result yet.
        /// </summary>
        public void NewLocation(Coordinate current, Action<NaviStatus> result)
            {
            if (rInfo.ResultOk)
                {
                if (rloc == null)
                    rloc = new DirectionsOnroad(ResultTrack, ResultDirectons, rInfo);

                rloc.NewLocation(current);
                }

            result(rInfo);
            }

        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profiles.Profile profile, ReportProgressDelegate? progress)
            {
            ResultPoints = rwps;
            // ResultOk is cleared first, so location updates are ignored while a calculation runs
            // or after it fails.
            rInfo.IsBusy = true;
            rInfo.ResultOk = false;

            if (profile.RouterDb != null)
                {
                var fn = Path.GetFileName(profile.RouterDb);
                // The callback is consulted only when one was given; returning false cancels
                // before routing, with IsBusy cleared and ResultOk false.
                if (progress != null && !progress(QCu.rDrO(196710) + fn, eReportStatus.TITLE, 5))
                    {
                    rInfo.IsBusy = false;
                    return rInfo;
                    }
                }

            // Failures are recorded in rInfo.Error rather than thrown, so callers must check
            // ResultOk on the returned status.
            await askMAPs_RouteAsync(rwps, profile);

            // done
            return rInfo;
            }

        private async Task askMAPs_RouteAsync(List<RouteWaypoint> rwps, Profiles.Profile p)
            {
            try
                {
                rInfoRoute = new Telogis.GeoBase.Routing.Route();
                rInfoDirections = null;

                // Set source, stops and destination
                for (int i = 0; i < rwps.Count; i++)
                    {
                    var wp = rwps[i];
                    Telogis.GeoBase.RouteStop stop = new(wp.Lat, wp.Lon);
                    // With one waypoint only Start is set; with two, the second becomes End.
                    // Example: four waypoints give Start, two stops in input order, then End.
                    if (i == 0)
                        rInfoRoute.Start = stop;
                    else if (i == rwps.Count - 1)
                        rInfoRoute.End = stop;
                    else
                        rInfoRoute.AddStop(stop);
                    }

                Telogis.GeoBase.Routing.RoutingStrategy routingType;

                // Walking wins over the car flags. A car profile with neither PREFERRED nor
                // UNPREFERRED, or any other profile, throws and ends in the catch block.
                if (p.IsWalking)
                    routingType = new RoutingStrategyForPedestrian();
                else if (p.HasFlag(Profiles.OptionFlags.TYPE_CAR) && p.HasFlag(Profiles.OptionFlags.PREFERRED))
                    routingType = new RoutingStrategyFastest();
                else if (p.HasFlag(Profiles.OptionFlags.TYPE_CAR) && p.HasFlag(Profiles.OptionFlags.UNPREFERRED))
                    routingType = new RoutingStrategyShortest();
                else
                    throw new Exception(QCu.rDrO(228906));

                // Toll and ferry avoidance go straight to the strategy. BEST_ROUTING and
                // PEDESTRIAN are kept in fields for RouteLinkCost, which the router calls per
                // link.
                routingType.UseTollRoads = !p.HasOption(Profiles.MoreOptionFlags.AVOID_TOLL);
                routingType.UseFerries = !p.HasOption(Profiles.MoreOptionFlags.AVOID_FERRIES);
                rBestRouting = p.HasOption(Profiles.MoreOptionFlags.BEST_ROUTING);
                rPedestrian = p.HasOption(Profiles.MoreOptionFlags.PEDESTRIAN);
                routingType.CustomCostFunction = RouteLinkCost; // update the cost of each route link
                rInfoRoute.Strategy = routingType;

                Telogis.GeoBase.Routing.VehicleSpec spec = default(Telogis.GeoBase.Routing.VehicleSpec);
                spec.VehicleType = CarVehicle;
                rInfoRoute.VehicleSpec = spec;
                rInfoRoute.ForceRecalculate();

                // do the calculation
                rInfoDirections = rInfoRoute.GetDirections(DirectionUnits, AppResources.ResourceLanguage);

                rInfoDirections.MessagesBundle = JGp.oKx();

                // Without this reset the next location update and the next reads of
                // ResultDirectons and ResultTrack would still serve the previous route.
                rloc = null;
                rInfoDirectionsCache = null;
                rInfoTrackCache = null;

                rInfo.ResultOk = true;
                // Reading Summary also writes length, duration and point count into rInfo.
                rInfo.ResultSummary = Summary;
                }
            catch (Exception e)
                {
                rInfo.Error = e;

                // Listeners are notified here only on failure; success is visible through the
                // returned status.
                StatusAction?.Invoke(rInfo);
                }
            finally
                {
                // Runs after success and failure alike, so a failed calculation still clears
                // IsBusy.
                rInfo.IsBusy = false;
                }
            }

        /// <summary>
        /// Rules are ordered and the first two return early. With best routing, non-pedestrian
        /// links of FUNC_CLASS 2 or lower get cost times four and nothing else; otherwise, with
        /// pedestrian set, urban links get cost times two. Remaining links add 60000 time and
        /// double the cost when FERRY_TYPE is 'B'. Unpaved links then add ten time units per length
        /// unit, so a link of length 250 adds 2500.
        /// </summary>
        private void RouteLinkCost(Telogis.GeoBase.Routing.CustomRoutingInfo info, ref LinkCost cost)
            {
            int travelTimeMod = 60000;

            if (rBestRouting)
                {
                if (!info.Flags.AR_PEDEST && info.Flags.FUNC_CLASS <= 2)
                    {
                    IncreaseCost(ref cost, 4.0f);
                    return;
                    }
                }

            if (rPedestrian && info.Flags.URBAN)
                {
                IncreaseCost(ref cost, 2.0f);
                return;
                }

            if (info.Flags.FERRY_TYPE == 'B')
                {
                cost.addTime(travelTimeMod);
                IncreaseCost(ref cost, 2.0f);
                }

            if (info.Flags.PAVED == false)
                cost.addTime((int)(info.Length * 10f));
            }

        /// <summary>
        /// Increse LinkCost by multiplication
        /// </summary>
        private void IncreaseCost(ref LinkCost L, float pen)
            {
            double dd = (float)L.Cost * pen;
            if (dd < 4_294_967_295.0d)
                L.addCost(Convert.ToUInt32(dd));
            else
                L.UndesirableLink = true;
            }

        /// <summary>
        /// Each read writes meters, seconds and the direction count into rInfo before formatting
        /// them. It dereferences rInfoDirections, so it is read only after GetDirections succeeded.
        /// </summary>
        private string? Summary
            {
            get
                {
                rInfo.LengthMeters = rInfoDirections.GetTotalDistance(MetersUnit);
                rInfo.DurationSeconds = rInfoDirections.GetTotalTime().TotalSeconds;
                rInfo.CountPoints = rInfoDirections.Count;
                return string.Format(AppResources.TextRouteSummary, Units.ToStringDist(rInfo.LengthMeters, false, false, false, false), Units.ToStringDuration(rInfo.DurationSeconds, true), rInfo.CountPoints); ;
                }
            }

        /// <summary>
        /// Builds one waypoint per Movement with running totals. A departure reuses the first input
        /// waypoint, an arrival before the last item takes the next input waypoint in turn, and the
        /// final arrival takes the last one. Other movements get a new waypoint named by a fixed
        /// text plus their 1-based index. Reused input waypoints are modified in place.
        /// </summary>
        public List<RouteWaypoint>? ResultDirectons
            {
            set => rInfoDirectionsCache = value;
            get
                {
                if (rInfoDirectionsCache == null)
                    {
                    double dist = 0;
                    double time = 0;
                    int future_waypoints_count = 0;

                    rInfoDirectionsCache = new List<RouteWaypoint>();
                    if (rInfoDirections != null)
                        {
                        for (int i = 0; i < rInfoDirections.Count; i++)
                            {
                            if (rInfoDirections[i] is Movement m)
                                {
                                RouteWaypoint rwp = null;
                                if (m.IsDeparture)
                                    {
                                    // Only the first departure is kept; a skipped departure adds
                                    // no distance or time to the totals.
                                    if (rInfoDirectionsCache.Count > 0)
                                        continue;
                                    rwp = ResultPoints.First();
                                    }
                                else if (m.IsArrival)
                                    {
                                    // Example: with inputs A, B, C, an arrival before the final
                                    // item maps to B at index 1, and the final arrival maps to C.
                                    if (i < rInfoDirections.Count - 1)
                                        {
                                        future_waypoints_count += 1;
                                        rwp = ResultPoints[future_waypoints_count];
                                        }
                                    else
                                        rwp = ResultPoints.Last();
                                    }
                                else
                                    {
                                    rwp = new RouteWaypoint
                                        {
                                        Name = QCu.rDrO(165788) + (i + 1),
                                        Lat = m.Location.Lat,
                                        Lon = m.Location.Lon,
                                        Flags = SimpleMarkFlag,
                                        };
                                    }

                                // Totals run from the start, so each waypoint holds the distance
                                // and time up to the end of its own movement; seconds are
                                // truncated only when stored, not while summing.
                                dist += m.Distance.Value;
                                time += m.Time.TotalSeconds;
                                rwp.TotalMeters = dist;
                                rwp.TotalSeconds = (int)time;
                                rwp.Info = TranslateInstructions(m.Instructions);
                                rwp.ManeuverType = ToManeuver(m.MovementType);
                                rInfoDirectionsCache.Add(rwp);
                                }
                            }
                        }
                    else if (ResultPoints?.Count == 1)
                        rInfoDirectionsCache.Add(ResultPoints[0]);
                    }

                return rInfoDirectionsCache;
                }
            }

        public Segment ResultTrack
            {
            get
                {
                // Copies only Lat and Lon of each direction point, once. Without directions or a
                // cache, a fresh empty Segment is returned on each read and not cached.
                if (rInfoTrackCache == null && rInfoDirections != null)
                    {
                    rInfoTrackCache = new Segment();
                    for (int i = 0; i < rInfoDirections.Points.Length; i++)
                        {
                        var point = rInfoDirections.Points[i];
                        Trackpoint p = new Trackpoint();
                        p.Lat = point.Lat;
                        p.Lon = point.Lon;
                        rInfoTrackCache.Add(p);
                        }
                    }

                return rInfoTrackCache ?? new Segment();
                }
            set
                {
                rInfoTrackCache = value;
                }
            }

        /// <summary>
        /// Only the first matching check decides, in this order: roundabout, turn, sharp turn,
        /// bear, ramp, exit. Sharp turns map like turns, and bears and ramps both map to forks.
        /// Value 3 is tested before 1 and 2 because HasFlag(1) and HasFlag(2) are both true for 3;
        /// testing 1 first would report a third exit as the first.
        /// </summary>
        private eManeuver ToManeuver(Telogis.GeoBase.Routing.MovementType mt)
            {
            // Computed once for all branches; without the left bit every maneuver is reported as
            // right.
            var isLeft = mt.HasFlag(LeftFlag);

            if (mt.HasFlag(RoundaboutFlag))
                {
                if (mt.HasFlag(ThirdExitFlag))
                    return isLeft ? eManeuver.ROUND_LEFT_EXIT_3 : eManeuver.ROUND_RIGHT_EXIT_3;

                if (mt.HasFlag(FirstExitFlag))
                    return isLeft ? eManeuver.ROUND_LEFT_EXIT_1 : eManeuver.ROUND_RIGHT_EXIT_1;

                if (mt.HasFlag(SecondExitFlag))
                    return isLeft ? eManeuver.ROUND_LEFT_EXIT_2 : eManeuver.ROUND_RIGHT_EXIT_2;

                return eManeuver.ROUNDABOUT;
                }

            if (mt.HasFlag(TurnFlag))
                return isLeft ? eManeuver.TURN_LEFT : eManeuver.TURN_RIGHT;

            if (mt.HasFlag(SharpTurnFlag))
                return isLeft ? eManeuver.TURN_LEFT : eManeuver.TURN_RIGHT;

            if (mt.HasFlag(BearFlag))
                return isLeft ? eManeuver.FORK_LEFT : eManeuver.FORK_RIGHT;

            if (mt.HasFlag(RampFlag))
                return isLeft ? eManeuver.FORK_LEFT : eManeuver.FORK_RIGHT;

            if (mt.HasFlag(ExitFlag))
                return isLeft ? eManeuver.EXIT_LEFT : eManeuver.EXIT_RIGHT;

            return eManeuver.NONE;
            }

        /// <summary>
        /// Built once for the type; each entry is a regex pattern followed by its replacement.
        /// </summary>
        private static List<string[]> InstructionPairs = CreateInstructionPairs();

        /// <summary>
        /// Patterns match case-insensitively. If no pair changes the text, the loop ends with the
        /// stripped text itself, which is returned proper-cased.
        /// </summary>
        private string TranslateInstructions(string t)
            {
            // Each pair is applied to this stripped text, not to the result of an earlier pair, so
            // pairs never chain. The first pair whose result differs from this text is the one
            // returned, proper-cased.
            var Instructions = t.Replace(QCu.rDrO(165800), "");

            string final = Instructions;

            // LanguagePairs is used only when the resource language equals one specific string;
            // all other languages get InstructionPairs.
            var swapPairs = AppResources.ResourceLanguage == QCu.rDrO(25020) ? LanguagePairs : InstructionPairs;

            foreach (var pair in swapPairs)
                {
                final = System.Text.RegularExpressions.Regex.Replace(Instructions, pair[0], pair[1], RegexOptions.IgnoreCase);

                // the first pair that changes the text wins
                if (final != Instructions)
                    break;
                }

            return final.ToProperCase(false);
            }

        public static void osl()
            {
            var Instructions = QCu.rDrO(165806);
            string final = QCu.rDrO(5442);

            System.Text.RegularExpressions.Regex.Match(Instructions, final);

            System.Text.RegularExpressions.Regex.Replace(Instructions, final, "");

            var sample = QCu.rDrO(165938);
            foreach (var pair in InstructionPairs)
                {
                // stop at the first pair that matches
                if (System.Text.RegularExpressions.Regex.Replace(sample, pair[0], pair[1], RegexOptions.IgnoreCase) != sample)
                    break;
                }
            }

        public void SetAlternativeRoute(int newrouteid)
            {
            }

        public Segments AlternativeSegments => rAlternativeSegments;

        /// <summary>
        /// Pattern and replacement pairs used by TranslateInstructions for that one resource
        /// language.
        /// </summary>
        private static List<string[]> LanguagePairs = CreateLanguagePairs();

        private readonly Segments rAlternativeSegments;

        /// <summary>
        /// Order sets priority, since TranslateInstructions stops at the first pair that changes
        /// the text. The first pair deletes its match, and five patterns share one replacement.
        /// </summary>
        private static List<string[]> CreateInstructionPairs()
            {
            List<string[]> pairs = new List<string[]>();
            pairs.Add(new string[] { QCu.rDrO(166018), "" });
            pairs.Add(new string[] { QCu.rDrO(166046), QCu.rDrO(166078) });
            pairs.Add(new string[] { QCu.rDrO(166090), QCu.rDrO(166078) });
            pairs.Add(new string[] { QCu.rDrO(166124), QCu.rDrO(166078) });
            pairs.Add(new string[] { QCu.rDrO(166156), QCu.rDrO(166078) });
            pairs.Add(new string[] { QCu.rDrO(166188), QCu.rDrO(166078) });
            pairs.Add(new string[] { QCu.rDrO(166220), QCu.rDrO(166252) });
            return pairs;
            }

        /// <summary>
        /// Six of the eight pairs delete what they match; as in CreateInstructionPairs, earlier
        /// entries win.
        /// </summary>
        private static List<string[]> CreateLanguagePairs()
            {
            List<string[]> pairs = new List<string[]>();
            pairs.Add(new string[] { QCu.rDrO(166264), "" });
            pairs.Add(new string[] { QCu.rDrO(166282), "" });
            pairs.Add(new string[] { QCu.rDrO(166320), "" });
            pairs.Add(new string[] { QCu.rDrO(166360), "" });
            pairs.Add(new string[] { QCu.rDrO(166400), "" });
            pairs.Add(new string[] { QCu.rDrO(166440), "" });
            pairs.Add(new string[] { QCu.rDrO(166480), QCu.rDrO(166524) });
            pairs.Add(new string[] { QCu.rDrO(166538), QCu.rDrO(166588) });
            return pairs;
            }
        }
    }
