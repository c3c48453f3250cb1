/*
 * Turns a list of waypoints into a route and turn-by-turn directions using the GeoBase routing
 * library, then follows the user's progress along that route. CalcRouteAsync stores the waypoints
 * and builds the route, choosing the strategy from the profile and using CustomCost to weight road
 * links. The resulting Directions object is then converted on demand into a RouteWaypoint list
 * (ResultDirectons) and a track segment (ResultTrack). ProcessNewLocation and NewLocation feed GPS
 * positions into a DirectionsOnroad built from those two lists. All results and errors are
 * reported through the shared NaviStatus instance.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Geo.Data;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Telogis.GeoBase;
using Telogis.GeoBase.Navigation;
using Telogis.GeoBase.Routing;

namespace SOLNOZO
{
    public class GeoBaseNavi : INavi, IDisposable
    {
        /// <summary>
        /// Maps compass abbreviations to localized heading text for TranslateInstructions. Order
        /// matters because the first pair that changes the text wins. The word-boundary match keeps
        /// "N" from hitting the N inside "NW".
        /// </summary>
        static List<string[]> HeadingReplacements = new List<string[]>()
        {
            new string[]{ "N", LocationHeading.North.GetText() },
            new string[]{ "NW", LocationHeading.NorthWest.GetText() },
            new string[]{ "W", LocationHeading.West.GetText() },
            new string[]{ "SW", LocationHeading.SouthWest.GetText() },
            new string[]{ "S", LocationHeading.South.GetText() },
            new string[]{ "SE", LocationHeading.SouthEast.GetText() },
            new string[]{ "E", LocationHeading.East.GetText() },
            new string[]{ "NE", LocationHeading.NorthEast.GetText() },
        };

        /// <summary>
        /// Used instead of the heading table when the resource language equals the string compared
        /// in TranslateInstructions. Each English phrase is replaced by its localized form.
        /// </summary>
        static List<string[]> TurnReplacements = new List<string[]>()
        {
            new string[]{ "right", Localizer.Get("right") },
            new string[]{ "left", Localizer.Get("left") },
            new string[]{ "straight", Localizer.Get("straight") },
            new string[]{ "and arrive at your destination", Localizer.Get("and arrive at your destination") },
        };

        public Action<NaviStatus> StatusAction { get; set; }
        List<RouteWaypoint> waypoints;
        Telogis.GeoBase.Routing.Route route;
        Directions directions;

        List<RouteWaypoint> resultDirections;
        /// <summary>
        /// Built lazily from directions and cached until CalculateRouteAsync clears it or the
        /// setter assigns a list. It needs waypoints to hold the caller's stops. Only the first
        /// departure is kept, because later ones are skipped once the list has entries.
        /// Intermediate arrivals take waypoints[1], waypoints[2] and so on, and the final arrival
        /// takes the last waypoint. Other movements become generated "Way to" points. For stops
        /// A,B,C and movements dep,move,arr,dep,move,arr the result is A, "Way to 2", B, "Way to
        /// 5", C. Meters and seconds accumulate along the list, and the waypoint objects themselves
        /// are modified.
        /// </summary>
        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                if (resultDirections == null)
                {
                    double totMeters = 0, totTime = 0;
                    var j = 0;
                    resultDirections = new List<RouteWaypoint>();
                    if (directions != null)
                    {
                        for (var i = 0; i < directions.Count; i++)
                        {
                            var d = directions[i] as Telogis.GeoBase.Routing.Movement;
                            if (d != null)
                            {
                                RouteWaypoint rwp = null;
                                if (d.IsDeparture)
                                {
                                    if (resultDirections.Count != 0)
                                        continue;
                                    rwp = waypoints.First();
                                }
                                else if (d.IsArrival)
                                {
                                    if (i < directions.Count - 1)
                                    {
                                        j++;
                                        rwp = waypoints[j];
                                    }
                                    else
                                        rwp = waypoints.Last();
                                }
                                else
                                    rwp = new RouteWaypoint() { Name = "Way to " + (i + 1), Lat = d.Location.Lat, Lon = d.Location.Lon, Flags = 262144 };

                                totMeters += d.Distance.Value;
                                totTime += d.Time.TotalSeconds;
                                rwp.TotalMeters = totMeters;
                                rwp.TotalSeconds = (int)totTime;
                                rwp.Info = TranslateInstructions(d.Instructions);
                                rwp.Maneuver = (int)GetManeuver(d.MovementType);
                                resultDirections.Add(rwp);
                            }
                        }
                    }
                    else if (waypoints?.Count == 1)
                        resultDirections.Add(waypoints[0]);
                }
                return resultDirections;
            }
            set
            {
                resultDirections = value;
            }
        }

        LanraVia.Geo.Segment resultTrack;
        /// <summary>
        /// Copies only latitude and longitude of each directions point into a cached segment. When
        /// there are no directions, an empty segment is returned without being cached.
        /// </summary>
        public LanraVia.Geo.Segment ResultTrack
        {
            get
            {
                if (resultTrack == null && directions != null)
                {
                    resultTrack = new LanraVia.Geo.Segment();
                    for (var i = 0; i < directions.Points?.Length; i++)
                    {
                        var p = directions.Points[i];
                        var tp = new Trackpoint() { Lat = p.Lat };
                        tp.Lon = p.Lon;
                        resultTrack.Add(tp);
                    }
                }
                return resultTrack ?? new LanraVia.Geo.Segment();
            }
            set
            {
                resultTrack = value;
            }
        }

        NaviStatus status;
        public NaviStatus Status => status;
        /// <summary>
        /// Reading this property also writes length, duration and movement count into status. It
        /// requires directions to be non-null, so it is only read after a successful calculation.
        /// </summary>
        string Summary
        {
            get
            {
                status.LengthMeters = directions.GetTotalDistance(DistanceUnit.METERS);
                status.DurationSeconds = directions.GetTotalTime().TotalSeconds;
                status.CountPoints = directions.Count;
                return string.Format(AppResources.TextRouteSummary, status.LengthMeters.ToStringDist(false, false, false, false), status.DurationSeconds.ToStringDuration(), status.CountPoints);
            }
        }

        IDirections directionsOnroad;
        bool avoidHighways, avoidUrban;
        public OptionFlags Engine => OptionFlags.GEOBASE;

        public static GeoBaseNavi Create(object route, List<RouteWaypoint> rwps)
        {
            return new GeoBaseNavi((LanraVia.Db.Route)route, rwps);
        }
        public void Dispose()
        { }

        /// <summary>
        /// Restores a previously stored route. When the route has a navigation track, the status is
        /// marked successful and the supplied waypoints and track are assigned directly, so the
        /// lazy builders never run for them. Otherwise the status stays unsuccessful until
        /// CalcRouteAsync runs.
        /// </summary>
        public GeoBaseNavi(LanraVia.Db.Route route, List<RouteWaypoint> rwps)
        {
            g3U.X6TCvz();
            status = new NaviStatus();
            if (route != null && route.Navitrack != null)
            {
                status.ResultOk = true;
                status.ResultSummary = route.Summary;
                ResultDirectons = rwps;
                resultTrack = new LanraVia.Geo.Segment(route.Navitrack);
            }
        }

        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            return new List<MoreOptionFlags>()
            {
                MoreOptionFlags.AVOID_FERRIES,
                MoreOptionFlags.AVOID_TOLLROADS,
                MoreOptionFlags.AVOID_HIGHWAYS,
                MoreOptionFlags.AVOID_URBAN,
            };
        }

        public List<Profile> GetSupportedProfiles()
        {
            return new List<Profile>()
            {
                new Profile(Engine|OptionFlags.CAR|OptionFlags.FASTEST),
                new Profile(Engine|OptionFlags.CAR|OptionFlags.SHORTEST),
                new Profile(Engine|OptionFlags.WALK)
            };
        }

        /// <summary>
        /// Creates the on-road tracker from the current track and directions on first use after a
        /// successful route. CalculateRouteAsync nulls it, so the next location after a
        /// recalculation builds a fresh tracker. Returns the shared status, updated or not.
        /// </summary>
        public NaviStatus ProcessNewLocation(LanraVia.Geo.Coordinate coor)
        {
            if (status.ResultOk)
            {
                if (directionsOnroad == null)
                {
                    directionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);
                }
                directionsOnroad.NewLocation(coor);
            }
            return status;
        }

        /// <summary>
        /// Same as ProcessNewLocation, but the callback receives the status even when no route is
        /// available.
        /// </summary>
        public void NewLocation(LanraVia.Geo.Coordinate coor, Action<NaviStatus> callback)
        {
            if (status.ResultOk)
            {
                if (directionsOnroad == null)
                    directionsOnroad = new DirectionsOnroad(ResultTrack, ResultDirectons, status);
                directionsOnroad.NewLocation(coor);
            }
            callback(status);
        }
        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Resets the status before calculating so callers never see a stale result. The inner
        /// method catches its own exceptions, so this catch only handles failures raised before it,
        /// such as from the progress delegate. That error is recorded only when StatusAction is
        /// set.
        /// </summary>
        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            try
            {
                status.IsBusy = true;
                status.ResultOk = false;
                status.ResultSummary = AppResources.TextEmpty;
                // Must be stored before the calculation, because the ResultDirectons getter maps
                // arrivals back onto this list.
                waypoints = rwps;
                progress(AppResources.NaviCalculating, eReportStatus.Progressing, 0);
                await CalculateRouteAsync(rwps, profile);
            }
            catch (Exception ex)
            {
                if (StatusAction != null)
                {
                    status.Error = ex;
                    StatusAction(status);
                }
            }
            finally
            {
                status.IsBusy = false;
            }
            return status;
        }

        private async Task CalculateRouteAsync(List<RouteWaypoint> rwps, Profile profile)
        {
            try
            {
                route = new Telogis.GeoBase.Routing.Route();
                directions = null;
                // First waypoint becomes the start, last becomes the end, and the rest are
                // intermediate stops. A single waypoint sets only the start.
                for (int i = 0; i < rwps.Count; i++)
                {
                    var rwp = rwps[i];
                    var stop = new RouteStop(rwp.Lat, rwp.Lon);
                    if (i == 0)
                        route.Start = stop;
                    else if (i == rwps.Count - 1)
                        route.End = stop;
                    else
                        route.AddStop(stop);
                }

                RoutingStrategy strategy;
                // Walking takes precedence. Car profiles need FASTEST or SHORTEST, and any other
                // combination fails the calculation through the catch below.
                if (profile.IsWalking)
                    strategy = new RoutingStrategyForPedestrian();
                else if (profile.HasFlag(OptionFlags.CAR) && profile.HasFlag(OptionFlags.FASTEST))
                    strategy = new RoutingStrategyFastest();
                else if (profile.HasFlag(OptionFlags.CAR) && profile.HasFlag(OptionFlags.SHORTEST))
                    strategy = new RoutingStrategyShortest();
                else
                    throw new Exception("Unknown TomTom routing option.");

                strategy.UseTollRoads = !profile.HasOption(MoreOptionFlags.AVOID_TOLLROADS);
                strategy.UseFerries = !profile.HasOption(MoreOptionFlags.AVOID_FERRIES);

                // Kept in fields because CustomCost reads them during the route calculation
                // triggered below.
                avoidHighways = profile.HasOption(MoreOptionFlags.AVOID_HIGHWAYS);
                avoidUrban = profile.HasOption(MoreOptionFlags.AVOID_URBAN);
                strategy.CustomCostFunction = new RouteCustomCostFunc(CustomCost);

                route.Strategy = strategy;
                var vehicleSpec = new VehicleSpec();
                vehicleSpec.VehicleType = VehicleType.PASSENGER_CAR;
                route.VehicleSpec = vehicleSpec;
                route.ForceRecalculate();

                // New directions invalidate the tracker and both cached result lists, so all three
                // are nulled for the getters to rebuild them.
                directions = route.GetDirections(UnitSystem.METRIC, AppResources.ResourceLanguage);
                directions.MessagesBundle = xxB.UuM();
                directionsOnroad = null;
                resultDirections = null;
                resultTrack = null;
                status.ResultOk = true;
                status.ResultSummary = Summary;
            }
            catch (Exception ex)
            {
                status.Error = ex;
                StatusAction?.Invoke(status);
            }
            finally
            {
                status.IsBusy = false;
            }
        }

        /// <summary>
        /// Adjusts each road link's cost during routing. A highway link (not pedestrian, functional
        /// class 2 or lower) is scaled by 4 when highways are avoided, and an urban link by 2 when
        /// urban areas are avoided. Both return early, so the ferry and unpaved adjustments are
        /// skipped for them. A ferry of type 'B' adds 60000 to time and is scaled by 2. An unpaved
        /// link adds ten times its length, so a 250-length link adds 2500.
        /// </summary>
        private void CustomCost(CustomRoutingInfo cri, ref LinkCost cost)
        {
            if (avoidHighways && !cri.Flags.AR_PEDEST && cri.Flags.FUNC_CLASS <= 2)
            {
                ScaleCost(ref cost, 4);
                return;
            }
            if (avoidUrban && cri.Flags.URBAN)
            {
                ScaleCost(ref cost, 2);
                return;
            }
            if (cri.Flags.FERRY_TYPE == 'B')
            {
                cost.addTime(60 * 1000);
                ScaleCost(ref cost, 2);
            }
            if (!cri.Flags.PAVED)
            {
                var unpavedTime = cri.Length * 10f;
                cost.addTime((int)unpavedTime);
            }
        }
        /// <summary>
        /// Multiplies the current cost, for example 1000 by 4 giving 4000, and passes it to
        /// addCost. A product at or above uint.MaxValue cannot be converted, so the link is marked
        /// undesirable instead.
        /// </summary>
        private void ScaleCost(ref LinkCost cost, float factor)
        {
            double scaled = (float)cost.Cost * factor;
            if (scaled < uint.MaxValue)
                cost.addCost(Convert.ToUInt32(scaled));
            else
                cost.UndesirableLink = true;
        }

        /// <summary>
        /// Strips a fixed substring, then tries each replacement pair as a whole-word,
        /// case-insensitive match against that stripped text. It stops at the first pair that
        /// changes something, so at most one pair is applied. For "Turn left" with the turn table,
        /// "right" does not match, and "left" is replaced and ends the loop.
        /// </summary>
        private string TranslateInstructions(string instructions)
        {
            var replacements = AppResources.ResourceLanguage == p31.wPlS(42328) ? TurnReplacements : HeadingReplacements;
            var text = instructions.Replace(p31.wPlS(181898), "");
            var result = text;
            foreach (string[] pair in replacements)
            {
                result = Regex.Replace(text, @"\b" + pair[0] + @"\b", pair[1], RegexOptions.IgnoreCase);
                if (result != text)
                    break;
            }
            return result.ToProperCase(false);
        }

        /// <summary>
        /// Runs a match and a replace on fixed inputs and discards their results. It then tries
        /// each heading pair on a sample until one changes it.
        /// </summary>
        public static void CheckReplacements()
        {
            string text = p31.wPlS(181904);
            string pattern = p31.wPlS(260);
            Regex.Match(text, pattern);
            Regex.Replace(text, pattern, "");
            var sample = p31.wPlS(182036);
            foreach (string[] pair in HeadingReplacements)
            {
                if (Regex.Replace(sample, pair[0], pair[1], RegexOptions.IgnoreCase) != sample)
                    break;
            }
        }

        /// <summary>
        /// The LEFT flag picks the left variant, otherwise the right one. Flags are tested in order
        /// TURN, FORK, KEEP, RAMP, EXIT, MERGE, so the first present flag decides. KEEP shares the
        /// fork values and RAMP shares the exit values. TURN|SHARP|LEFT gives SHARP_LEFT, while
        /// TURN|LEFT without SLIGHT or SHARP gives plain TURN.
        /// </summary>
        private eManeuver GetManeuver(MovementType type)
        {
            bool left = type.HasFlag(MovementType.LEFT);
            if (type.HasFlag(MovementType.TURN))
            {
                if (type.HasFlag(MovementType.SLIGHT))
                    return left ? eManeuver.SLIGHT_LEFT : eManeuver.SLIGHT_RIGHT;
                if (type.HasFlag(MovementType.SHARP))
                    return left ? eManeuver.SHARP_LEFT : eManeuver.SHARP_RIGHT;
                return eManeuver.TURN;
            }
            else if (type.HasFlag(MovementType.FORK))
            {
                return left ? eManeuver.FORK_LEFT : eManeuver.FORK_RIGHT;
            }
            else if (type.HasFlag(MovementType.KEEP))
            {
                return left ? eManeuver.FORK_LEFT : eManeuver.FORK_RIGHT;
            }
            else if (type.HasFlag(MovementType.RAMP))
            {
                return left ? eManeuver.EXIT_LEFT : eManeuver.EXIT_RIGHT;
            }
            else if (type.HasFlag(MovementType.EXIT))
            {
                return left ? eManeuver.EXIT_LEFT : eManeuver.EXIT_RIGHT;
            }
            else if (type.HasFlag(MovementType.MERGE))
            {
                return left ? eManeuver.MERGE_LEFT : eManeuver.MERGE_RIGHT;
            }
            else
            {
                return eManeuver.CONTINUE;
            }
        }
    }
}
