/*
 * Wraps a Telogis GeoBase on-device router behind the INavi interface. CalcRouteAsync turns a
 * waypoint list and a Profile into a GeoBase route with a matching strategy and a custom cost
 * callback, then stores the resulting directions and a summary in one shared NaviStatus.
 * ResultDirectons and ResultTrack build the turn list and the polyline from those directions on
 * first read and are cleared on each new calculation. Location updates then feed a
 * DirectionsOnroad built from those two results and the same status object. The constructor can
 * instead load a stored route, supplying track and directions directly without any calculation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telogis.GeoBase.Routing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;

namespace CALRIRO
{
    /// <summary>
    /// QV built-in Local, on-device routing provider.
    /// </summary>
    public class GeoBaseNavi : LanraVia.Navi.INavi, IDisposable
    {
        /// <summary>
        /// GeoBase route rebuilt from scratch on every CalculateAsync call.
        /// </summary>
        private Telogis.GeoBase.Routing.Route route;

        /// <summary>
        /// Directions from the last successful calculation. ResultDirectons, ResultTrack and
        /// Summary all read it, and it stays null for a route loaded through the constructor.
        /// </summary>
        private Directions directions;

        /// <summary>
        /// The caller's input list, kept so ResultDirectons can map departure and arrival movements
        /// back to these same objects.
        /// </summary>
        private List<RouteWaypoint> waypoints;

        private List<RouteWaypoint> resultDirections;

        private Segment track;

        /// <summary>
        /// Created on the first location update and set back to null after each recalculation, so
        /// the next update rebuilds it against the new results.
        /// </summary>
        private IDirections onroad;

        /// <summary>
        /// One instance is reused across calculations and handed to DirectionsOnroad, so anyone
        /// holding it sees later changes made here.
        /// </summary>
        private NaviStatus status;

        private Action<NaviStatus> statusAction;

        /// <summary>
        /// Set per calculation and read by CustomCost while GeoBase evaluates links.
        /// </summary>
        private bool avoidHighways;

        private bool avoidCities;

        /// <summary>
        /// Each entry holds a regex pattern at [0] and its replacement at [1]. CleanInstruction
        /// picks one of the two lists by UI language.
        /// </summary>
        private static List<string[]> instructionRules;

        private static List<string[]> localizedRules;

        public Action<NaviStatus> StatusAction
        {
            get
            {
                return statusAction;
            }
            set
            {
                statusAction = value;
            }
        }

        public NaviStatus Status => status;

        public OptionFlags Engine => (OptionFlags)4;

        /// <summary>
        /// Casts a to the stored route type, so passing any other object throws
        /// InvalidCastException.
        /// </summary>
        public static GeoBaseNavi AaY(object a, List<RouteWaypoint> b)
        {
            return new GeoBaseNavi((LanraVia.Db.Route)a, b);
        }

        public void Dispose()
        {
        }

        public GeoBaseNavi(LanraVia.Db.Route a, List<RouteWaypoint> b)
        {
            WwX.uelS4z();
            status = new NaviStatus();
            // A stored route becomes usable only when it carries a Navitrack; otherwise the status
            // is left as newly constructed.
            if (a != null && a.Navitrack != null)
            {
                status.ResultOk = true;
                status.ResultSummary = a.Summary;
                // directions is still null here, so the ResultDirectons getter hands back this
                // list as given instead of deriving one.
                ResultDirectons = b;
                track = new Segment(a.Navitrack);
            }
        }

        public List<MoreOptionFlags> GetSupportedOptions(Profile a)
        {
            return new List<MoreOptionFlags>
        {
            MoreOptionFlags.AvoidFerries,
            MoreOptionFlags.AvoidTolls,
            MoreOptionFlags.AvoidHighways,
            MoreOptionFlags.AvoidCities
        };
        }

        public List<Profile> GetSupportedProfiles()
        {
            // All three profiles carry this provider's Engine flag. CalculateAsync accepts exactly
            // these flag combinations.
            return new List<Profile>
        {
            new Profile(Engine | OptionFlags.Car | OptionFlags.Fastest),
            new Profile(Engine | OptionFlags.Car | OptionFlags.Shortest),
            new Profile(Engine | OptionFlags.Walking)
        };
        }

        /// <summary>
        /// Returns the same status object that DirectionsOnroad receives; locations are ignored
        /// until a route has succeeded.
        /// </summary>
        public NaviStatus ProcessNewLocation(Coordinate a)
        {
            if (Status.ResultOk)
            {
                if (onroad == null)
                {
                    onroad = new DirectionsOnroad(ResultTrack, ResultDirectons, Status);
                }
                onroad.NewLocation(a);
            }
            return Status;
        }

        /// <summary>
        /// Same as ProcessNewLocation, but hands the status to b on every call, including when no
        /// route is available.
        /// </summary>
        public void NewLocation(Coordinate a, Action<NaviStatus> b)
        {
            if (Status.ResultOk)
            {
                if (onroad == null)
                {
                    onroad = new DirectionsOnroad(ResultTrack, ResultDirectons, Status);
                }
                onroad.NewLocation(a);
            }
            b(Status);
        }

        /// <summary>
        /// Synchronous calculation is not offered; use CalcRouteAsync.
        /// </summary>
        public void CalcRoute(List<RouteWaypoint> a, Profile b)
        {
            throw new NotSupportedException();
        }

        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> a, Profile b, LanraVia.ReportProgressDelegate c)
        {
            // Stored first because ResultDirectons indexes into this list when it builds the turn
            // list.
            waypoints = a;
            status.ResultOk = false;
            status.IsBusy = true;
            if (c != null)
            {
                c(AppResources.NaviCalculating, (LanraVia.eReportStatus)3, 0);
            }
            // CalculateAsync catches its own exceptions, so 100% progress is reported and the
            // status returned even on failure; check status.Error.
            await CalculateAsync(a, b);
            if (c != null)
            {
                c(AppResources.NaviCalculating, (LanraVia.eReportStatus)3, 100);
            }
            return status;
        }

        private async Task CalculateAsync(List<RouteWaypoint> a, Profile b)
        {
            try
            {
                route = new Telogis.GeoBase.Routing.Route();
                directions = null;
                // Waypoints A, B, C, D become Start = A, stops B and C, End = D. A single waypoint
                // sets only Start.
                for (int i = 0; i < a.Count; i++)
                {
                    RouteWaypoint waypoint = a[i];
                    Telogis.GeoBase.RouteStop stop = new Telogis.GeoBase.RouteStop(waypoint.Lat, waypoint.Lon);
                    if (i == 0)
                    {
                        route.Start = stop;
                    }
                    else if (i == a.Count - 1)
                    {
                        route.End = stop;
                    }
                    else
                    {
                        route.AddStop(stop);
                    }
                }
                RoutingStrategy routingStrategy;
                // Walking is tested before the car flags, so a walking profile wins regardless of
                // Fastest or Shortest.
                if (b.IsWalking)
                {
                    routingStrategy = new RoutingStrategyForPedestrian();
                }
                else if (b.HasFlag(OptionFlags.Car) && b.HasFlag(OptionFlags.Fastest))
                {
                    routingStrategy = new RoutingStrategyFastest();
                }
                else if (b.HasFlag(OptionFlags.Car) && b.HasFlag(OptionFlags.Shortest))
                {
                    routingStrategy = new RoutingStrategyShortest();
                }
                else
                {
                    // Caught below, so an unsupported profile shows up as status.Error with
                    // ResultOk still false.
                    throw new Exception(swa.Ko63(249902));
                }
                routingStrategy.UseTollRoads = !b.HasOption(MoreOptionFlags.AvoidTolls);
                routingStrategy.UseFerries = !b.HasOption(MoreOptionFlags.AvoidFerries);
                avoidHighways = b.HasOption(MoreOptionFlags.AvoidHighways);
                avoidCities = b.HasOption(MoreOptionFlags.AvoidCities);
                // GeoBase calls CustomCost per link, and it reads the avoid fields assigned just
                // above, so they must be set before ForceRecalculate.
                routingStrategy.CustomCostFunction = new RouteCustomCostFunc(CustomCost);
                route.Strategy = routingStrategy;
                VehicleSpec vehicleSpec = default(VehicleSpec);
                vehicleSpec.VehicleType = (VehicleType)1;
                route.VehicleSpec = vehicleSpec;
                route.ForceRecalculate();
                directions = route.GetDirections((Telogis.GeoBase.Navigation.UnitSystem)1, AppResources.ResourceLanguage);
                directions.MessagesBundle = iLQ.gab();
                // Clearing these cached results makes ResultDirectons, ResultTrack and the next
                // location update rebuild from the new directions.
                onroad = null;
                resultDirections = null;
                track = null;
                status.ResultOk = true;
                // Reading Summary also fills LengthMeters, DurationSeconds and CountPoints on the
                // status.
                status.ResultSummary = Summary;
            }
            catch (Exception ex)
            {
                // StatusAction is raised only on this failure path; success is reported through
                // the returned status.
                status.Error = ex;
                if (StatusAction != null)
                {
                    StatusAction(status);
                }
            }
            finally
            {
                status.IsBusy = false;
            }
        }

        private void CustomCost(CustomRoutingInfo a, ref LinkCost b)
        {
            // Highway avoidance applies only to non-pedestrian links of functional class 2 or
            // lower. Its early return, like the city check's, skips the ferry and unpaved
            // adjustments for that link.
            if (avoidHighways && !a.Flags.AR_PEDEST && a.Flags.FUNC_CLASS <= 2)
            {
                AddCost(ref b, 4f);
                return;
            }
            if (avoidCities && a.Flags.URBAN)
            {
                AddCost(ref b, 2f);
                return;
            }
            if (a.Flags.FERRY_TYPE == 'B')
            {
                // A ferry of type 'B' gets both a fixed time penalty and a doubled cost.
                b.addTime(60000);
                AddCost(ref b, 2f);
            }
            if (!a.Flags.PAVED)
            {
                // Unpaved links gain time in proportion to length: a Length of 120 adds 1200.
                float num = a.Length * 10f;
                b.addTime((int)num);
            }
        }

        private void AddCost(ref LinkCost a, float b)
        {
            // The product is computed in float before widening, so a cost of 1000 with factor 4
            // adds 4000. A product reaching the uint maximum marks the link undesirable instead of
            // overflowing Convert.ToUInt32.
            double num = (float)a.Cost * b;
            if (num >= 4294967295.0)
            {
                a.UndesirableLink = true;
                return;
            }
            a.addCost(Convert.ToUInt32(num));
        }

        private string Summary
        {
            get
            {
                // Requires directions to be non-null. As a side effect, the getter writes the
                // totals onto the shared status.
                status.LengthMeters = directions.GetTotalDistance((Telogis.GeoBase.DistanceUnit)8);
                status.DurationSeconds = directions.GetTotalTime().TotalSeconds;
                status.CountPoints = directions.Count;
                return string.Format(AppResources.TextRouteSummary, LanraVia.Geo.Units.ToStringDist(status.LengthMeters, false, false, false, false), LanraVia.Geo.Units.ToStringDuration(status.DurationSeconds), status.CountPoints);
            }
        }

        /// <summary>
        /// Built from directions on first read and cached until CalculateAsync clears it. Distances
        /// and seconds are running totals up to and including each movement.
        /// </summary>
        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                if (resultDirections == null)
                {
                    double num = 0.0;
                    double num2 = 0.0;
                    int num3 = 0;
                    resultDirections = new List<RouteWaypoint>();
                    if (directions != null)
                    {
                        for (int i = 0; i < directions.Count; i++)
                        {
                            Movement movement = directions[i] as Movement;
                            if (movement == null)
                            {
                                continue;
                            }
                            RouteWaypoint routeWaypoint = null;
                            if (movement.IsDeparture)
                            {
                                // Only the first departure is kept; any later departure movement
                                // is skipped.
                                if (resultDirections.Count != 0)
                                {
                                    continue;
                                }
                                routeWaypoint = waypoints.First();
                            }
                            else if (movement.IsArrival)
                            {
                                // Intermediate arrivals walk the input list from index 1, and the
                                // final arrival takes the last waypoint. For A, B, C this maps to
                                // A, B, C in order. These are the caller's own objects, so their
                                // totals, Info and Maneuver are overwritten.
                                if (i < directions.Count - 1)
                                {
                                    num3++;
                                    routeWaypoint = waypoints[num3];
                                }
                                else
                                {
                                    routeWaypoint = waypoints.Last();
                                }
                            }
                            else
                            {
                                // Plain turns get a new waypoint whose name is a fixed prefix plus
                                // the 1-based movement index.
                                routeWaypoint = new RouteWaypoint
                                {
                                    Name = swa.Ko63(187550) + (i + 1),
                                    Lat = movement.Location.Lat,
                                    Lon = movement.Location.Lon,
                                    Flags = 262144
                                };
                            }
                            num += movement.Distance.Value;
                            num2 += movement.Time.TotalSeconds;
                            routeWaypoint.TotalMeters = num;
                            routeWaypoint.TotalSeconds = (int)num2;
                            routeWaypoint.Info = CleanInstruction(movement.Instructions);
                            routeWaypoint.Maneuver = (int)ToManeuver(movement.MovementType);
                            resultDirections.Add(routeWaypoint);
                        }
                    }
                    else if (waypoints?.Count == 1)
                    {
                        resultDirections.Add(waypoints[0]);
                    }
                }
                return resultDirections;
            }
            set
            {
                resultDirections = value;
            }
        }

        /// <summary>
        /// Built from the direction points on first read. When neither a track nor directions
        /// exist, a fresh empty Segment is returned each time and not cached.
        /// </summary>
        public Segment ResultTrack
        {
            get
            {
                if (track == null && directions != null)
                {
                    track = new Segment();
                    for (int i = 0; i < directions.Points.Length; i++)
                    {
                        Telogis.GeoBase.LatLon val = directions.Points[i];
                        Trackpoint markPoint = new Trackpoint
                        {
                            Lat = val.Lat,
                            Lon = val.Lon
                        };
                        track.Add(markPoint);
                    }
                }
                return track ?? new Segment();
            }
            set
            {
                track = value;
            }
        }

        private eManeuver ToManeuver(MovementType a)
        {
            // Bit 32 picks which of each paired result is returned.
            bool flag = a.HasFlag((MovementType)32);
            if (a.HasFlag((MovementType)8192))
            {
                // The combined value 3 is tested before 1 and 2 because HasFlag(3) needs both
                // bits, while a value with both bits would also pass HasFlag(1) alone.
                if (a.HasFlag((MovementType)3))
                {
                    return flag ? (eManeuver)19 : (eManeuver)22;
                }
                if (a.HasFlag((MovementType)1))
                {
                    return flag ? (eManeuver)17 : (eManeuver)20;
                }
                if (a.HasFlag((MovementType)2))
                {
                    return flag ? (eManeuver)18 : (eManeuver)21;
                }
                return (eManeuver)16;
            }
            if (a.HasFlag((MovementType)2048) || a.HasFlag((MovementType)262144))
            {
                return flag ? (eManeuver)4 : (eManeuver)9;
            }
            if (a.HasFlag((MovementType)524288) || a.HasFlag((MovementType)131072))
            {
                return flag ? (eManeuver)23 : (eManeuver)24;
            }
            if (a.HasFlag((MovementType)4194304))
            {
                return flag ? (eManeuver)33 : (eManeuver)34;
            }
            return (eManeuver)0;
        }

        private string CleanInstruction(string a)
        {
            // localizedRules is used only when the UI language equals one fixed string; every
            // other language uses instructionRules.
            List<string[]> rules = AppResources.ResourceLanguage == swa.Ko63(47188) ? localizedRules : instructionRules;
            string text = a.Replace(swa.Ko63(187562), "");
            string text2 = text;
            foreach (string[] item in rules)
            {
                // Each rule is applied to the same input, not chained. The comparison is made
                // before proper-casing, so only a rule that matches stops the loop.
                text2 = Regex.Replace(text, item[0], item[1], RegexOptions.IgnoreCase);
                if (text2 != text)
                {
                    break;
                }
            }
            // Proper-casing is applied whether or not any rule matched.
            return LanraVia.Extensions.ToProperCase(text2, false);
        }

        /// <summary>
        /// Runs a regex match and replace on fixed strings, then applies instructionRules to a
        /// sample until one rule changes it, discarding every result.
        /// </summary>
        public static void waO()
        {
            string sample = swa.Ko63(187568);
            string pattern = swa.Ko63(5100);
            Regex.Match(sample, pattern);
            Regex.Replace(sample, pattern, "");
            string text = swa.Ko63(187700);
            foreach (string[] item in instructionRules)
            {
                if (Regex.Replace(text, item[0], item[1], RegexOptions.IgnoreCase) != text)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Fills the two rule lists, seven pairs for instructionRules and eight for localizedRules.
        /// An empty replacement deletes whatever the pattern matches.
        /// </summary>
        static GeoBaseNavi()
        {
            WwX.uelS4z();
            instructionRules = new List<string[]>
            {
                new string[2]
                {
                    swa.Ko63(187780),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(187808),
                    swa.Ko63(187840)
                },
                new string[2]
                {
                    swa.Ko63(187852),
                    swa.Ko63(187840)
                },
                new string[2]
                {
                    swa.Ko63(187886),
                    swa.Ko63(187840)
                },
                new string[2]
                {
                    swa.Ko63(187918),
                    swa.Ko63(187840)
                },
                new string[2]
                {
                    swa.Ko63(187950),
                    swa.Ko63(187840)
                },
                new string[2]
                {
                    swa.Ko63(187982),
                    swa.Ko63(188014)
                }
            };
            localizedRules = new List<string[]>
            {
                new string[2]
                {
                    swa.Ko63(188026),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(188044),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(188082),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(188122),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(188162),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(188202),
                    ""
                },
                new string[2]
                {
                    swa.Ko63(188242),
                    swa.Ko63(188286)
                },
                new string[2]
                {
                    swa.Ko63(188300),
                    swa.Ko63(188350)
                }
            };
        }
    }
}
