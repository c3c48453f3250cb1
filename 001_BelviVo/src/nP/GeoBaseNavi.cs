/*
 * Wraps the Telogis GeoBase router behind the app's INavi interface. CalcRouteAsync turns a
 * waypoint list and a profile into a GeoBase route, applies a custom link-cost callback, and
 * writes the resulting directions and a summary into one shared NaviStatus. The other constructor
 * instead loads a stored route whose track and directions are already known. ResultDirectons and
 * ResultTrack convert GeoBase directions into the app's waypoint list and track on first read and
 * cache them until the next calculation clears them. Location updates then go through a single
 * DirectionsOnroad tracker built over those results, which updates the same status object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using Telogis.GeoBase;
using Telogis.GeoBase.Navigation;
using Telogis.GeoBase.Routing;


namespace nP
{
public class GeoBaseNavi : LanraVia.Navi.INavi, IDisposable
{
    /// <summary>
    /// Holds the GeoBase Route of the last calculation, typed as object and cast at each use.
    /// </summary>
    object route;
    /// <summary>
    /// Holds the GeoBase Directions of the last successful calculation; it stays null for an
    /// instance built from a stored route, so ResultDirectons and ResultTrack keep the values given
    /// to the constructor.
    /// </summary>
    object directions;
    /// <summary>
    /// Holds the list given to the last CalcRouteAsync. ResultDirectons takes departure and arrival
    /// entries from it by reference, so the caller's objects get their totals, info and maneuver
    /// overwritten.
    /// </summary>
    List<RouteWaypoint> waypoints;
    List<RouteWaypoint> resultDirections;
    object resultTrack;
    object onroadDirections; // for NEWLOCATION

    object status; // NaviStatus for NEWLOCATION

    Action<NaviStatus> statusAction;

    /// <summary>
    /// Copied from the profile on each calculation so that CustomCost, which the router calls for
    /// each link, can read them.
    /// </summary>
    bool avoidHighways;
    bool slowWay;

    /// <summary>
    /// Each entry is a regex pattern at index 0 and its replacement at index 1, shared by all
    /// instances.
    /// </summary>
    static List<string[]> defaultRules;
    static List<string[]> languageRules;

    readonly Segments alternativeSegments;

    public Action<NaviStatus> StatusAction { get { return statusAction; } set { statusAction = value; } }
    /// <summary>
    /// The same NaviStatus instance is handed to DirectionsOnroad, so tracker updates show up here
    /// without copying.
    /// </summary>
    public NaviStatus Status => (NaviStatus)status;
    public OptionFlags Engine => OptionFlags.ENGINE_EMBEDDED;

    /// <summary>
    /// A non-null argument that is not a LanraVia.Db.Route throws InvalidCastException here.
    /// </summary>
    public static GeoBaseNavi vnL(Object route, List<RouteWaypoint> directions)
    { return new GeoBaseNavi((LanraVia.Db.Route)route, directions); }

    public void Dispose()
    {

    }

    public GeoBaseNavi(LanraVia.Db.Route t, List<RouteWaypoint> rwps_directions)
    {
        // With a null route or one without a track, the status is left as newly constructed and
        // location updates do nothing.
        status = new NaviStatus();

        if (t != null && t.Navitrack != null)
        {
            ((NaviStatus)status).ResultOk = true;

            ((NaviStatus)status).ResultSummary = t.Summary;
            // The given list goes straight into the cache through the setter, and the track comes
            // from the stored one, so no GeoBase directions are needed.
            ResultDirectons = rwps_directions;
            resultTrack = new Segment(t.Navitrack);
        }
    }

    /// <summary>
    /// These are the four options that CalcRouteCoreAsync reads from the profile.
    /// </summary>
    public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
    {
        return new List<MoreOptionFlags>
        {
            MoreOptionFlags.ROUTEOPT_INFERRIES,
            MoreOptionFlags.ROUTEOPT_INTOLLS,
            MoreOptionFlags.OptionAvoidHighway,
            MoreOptionFlags.ROUTEOPT_INSLOWWAY
        };
    }

    public List<Profile> GetSupportedProfiles()
    {
        // Each profile matches one strategy branch in CalcRouteCoreAsync; any other combination
        // makes that method fail.
        return new List<Profile> {
        new Profile(Engine |
            OptionFlags.PROFILE_DRIVE |             OptionFlags.ROUTEOPT_FASTEST),
        new Profile(Engine |
            OptionFlags.PROFILE_DRIVE |             OptionFlags.ROUTEOPT_SHORTEST),
        new Profile(Engine |
            OptionFlags.PROFILE_WALK )
        };
    }


    //---calcs
    public NaviStatus ProcessNewLocation(Coordinate u)
    {
        if (((NaviStatus)status).ResultOk)
        {
            // The tracker is built once per route and set back to null after each recalculation,
            // so it never runs on stale directions.
            if (onroadDirections == null)
            {
                onroadDirections = new DirectionsOnroad(ResultTrack, ResultDirectons,
                    (NaviStatus)status);
            }
            ((IDirections)onroadDirections).NewLocation((Coordinate)u);
        }
        // Without a route the status is returned unchanged.
        return (NaviStatus)status;
    }
    public void NewLocation(Coordinate u, Action<NaviStatus> callback)
    {

        if (((NaviStatus)status).ResultOk) //для корректного повтора
        {
            if (onroadDirections == null)
            {
                onroadDirections = new DirectionsOnroad(ResultTrack, ResultDirectons, (NaviStatus)status);

            }
            ((IDirections)onroadDirections).NewLocation(u);
        }
        // The callback runs whether or not a route exists.
        callback((NaviStatus)status);
    }

    /// <summary>
    /// Time penalty added to links with ferry type 'B' in CustomCost.
    /// </summary>
    const int
        GCUSTOMROUTEING_INV = 60_000;

    /// <summary>
    /// Only the async path is supported.
    /// </summary>
    public void CalcRoute(List<RouteWaypoint> rwps, Profile profile) { throw new NotSupportedException(); }
    public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
    {
        // Stored before calculating because ResultDirectons maps departure and arrival directions
        // back onto this list.
        waypoints = rwps;
        await CalcRouteCoreAsync(rwps, profile);
        return (NaviStatus)status;
    }

    async Task CalcRouteCoreAsync(List<RouteWaypoint> rwps, Profile profile)
    {
        try
        {
            route = new Telogis.GeoBase.Routing.Route();
            directions = null;

            // The first waypoint becomes Start, the last End, the rest intermediate stops. With
            // four waypoints that gives Start, two AddStop calls, End; with a single one only
            // Start is set.
            for (int i = 0; i < rwps.Count; i++)
            {
                RouteWaypoint x = rwps[i];

                var caa = new RouteStop(x.Lat, x.Lon);
                if (i == 0)
                {
                    ((Telogis.GeoBase.Routing.Route)route).Start = caa;
                }
                else 
                if (i == rwps.Count-1)
                {
                    ((Telogis.GeoBase.Routing.Route)route).End = caa;
                }
                else
                {
                    ((Telogis.GeoBase.Routing.Route)route).AddStop(caa);
                }
            }

            // The vehicle is set to car for every profile, walking included.
            VehicleSpec spec = new VehicleSpec();
            spec.VehicleType = VehicleType.VEHICLE_CAR;


            RoutingStrategy strategy = null;
            // A profile that is neither walking nor drive with fastest or shortest throws, and the
            // catch below records that in the status.
            if (profile.IsWalking)
            {
                strategy = new RoutingStrategyForPedestrian();
            }
            else if (profile.HasFlag(OptionFlags.PROFILE_DRIVE) && profile.HasFlag(OptionFlags.ROUTEOPT_FASTEST))
            {
                strategy = new RoutingStrategyFastest();
            }
            else if (profile.HasFlag(OptionFlags.PROFILE_DRIVE) && profile.HasFlag(OptionFlags.ROUTEOPT_SHORTEST))
            {
                strategy = new RoutingStrategyShortest();
            }
            else
            {
                throw new Exception(GqN.tDvw(228928));
            }

            // The ROUTEOPT_IN* options mean avoidance, so a set flag turns the matching Use
            // property off.
            strategy.UseTollRoads = !profile.HasOption(MoreOptionFlags.ROUTEOPT_INTOLLS);
            strategy.UseFerries = !profile.HasOption(MoreOptionFlags.ROUTEOPT_INFERRIES);


            avoidHighways = profile.HasOption(MoreOptionFlags.OptionAvoidHighway);
            slowWay = profile.HasOption(MoreOptionFlags.ROUTEOPT_INSLOWWAY);


            // The router calls CustomCost for links during calculation, using the two flags just
            // set.
            strategy.CustomCostFunction = new RouteCustomCostFunc(CustomCost);

            ((Telogis.GeoBase.Routing.Route)route).Strategy = strategy;
            ((Telogis.GeoBase.Routing.Route)route).VehicleSpec = spec;

            ((Telogis.GeoBase.Routing.Route)route).ForceRecalculate();
            // Directions are built in metric units and the app's resource language, then given
            // their message bundle.
            directions = ((Telogis.GeoBase.Routing.Route)route).GetDirections(UnitSystem.UNIT_METRIC, AppResources.ResourceLanguage);
            ((Directions)directions).MessagesBundle = qb1.mIS();


            // The caches are cleared so ResultDirectons, ResultTrack and the tracker are rebuilt
            // from the new directions on next use.
            onroadDirections = null;
            resultDirections = null;
            resultTrack = null;

            ((NaviStatus)status).ResultOk = true;
            ((NaviStatus)status).ResultSummary = Summary;

        }
        catch (Exception ex)
        {
            ((NaviStatus)status).ResultOk = false;
            ((NaviStatus)status).Error = ex;
            {
                // StatusAction is called only on this failure path; a success is reported through
                // the returned status. Copying it to a local keeps the null check and the call on
                // the same delegate.
                var a = StatusAction;
                if (a != null) a((NaviStatus)status);
            }
        }
        finally
        {
            ((NaviStatus)status).IsBusy = false;
        }
    }

    /// <summary>
    /// The rules run in order. Avoid-highways and slow-way each return after scaling, so a link hit
    /// by one gets no ferry or unpaved penalty. A 'B' ferry link falls through to the unpaved check
    /// and can receive both penalties.
    /// </summary>
    void CustomCost(CustomRoutingInfo ab, ref LinkCost b)
    {
        RouteFlag flags = (RouteFlag)ab.Flags;

        // With the avoid-highways option, a non-pedestrian link with a functional class of 2 or
        // lower has its cost scaled by four, and no later rule is applied to it.
        if (avoidHighways && !flags.AR_PEDEST && flags.FUNC_CLASS <= 2)
        {
            ScaleCost(ref b, 4.0f);
            return;
        }

        if (slowWay && flags.URBAN)
        {
            ScaleCost(ref b, 2.0f);
            return;
        }

        if (flags.FERRY_TYPE == 'B')
        {
            b.addTime(GCUSTOMROUTEING_INV);
            ScaleCost(ref b, 2.0f);
        }

        if (!flags.PAVED)
        {
            // Unpaved links get a time penalty of ten units per unit of link length, so a
            // 50-length link has 500 added to its time.
            float step = ab.Length * 10.0f;
            b.addTime((int)step);
        }
    }

    void ScaleCost(ref LinkCost b, float c)
    {
        // Cost is multiplied as float and then widened. For example, cost 1000 with factor 4
        // passes 4000 to addCost.
        double sw = (float)b.Cost * c;
        // A product at or above uint.MaxValue would make Convert.ToUInt32 throw, so the link is
        // marked undesirable instead and its cost is left alone.
        if (sw >= uint.MaxValue)
        {
            b.UndesirableLink = true;
            return;
        }
        b.addCost(System.Convert.ToUInt32(sw));
    }


    string Summary
    {
        // Reading Summary also fills LengthMeters, DurationSeconds and CountPoints in the status.
        // It needs directions to be set.
        get
        {
            ((NaviStatus)status).LengthMeters =
                ((Directions)directions).GetTotalDistance(DistanceUnit.DISTUNIT_METERS);
            ((NaviStatus)status).DurationSeconds = ((Directions)directions).GetTotalTime().TotalSeconds;
            ((NaviStatus)status).CountPoints = ((Directions)directions).Count;
            return string.Format(AppResources.TextRouteSummary,
                LanraVia.Geo.Units.ToStringDist(((NaviStatus)status).LengthMeters, false, false, false, false),
                LanraVia.Geo.Units.ToStringDuration(((NaviStatus)status).DurationSeconds, true),
                ((NaviStatus)status).CountPoints);
        }
    }


    public List<RouteWaypoint> ResultDirectons
    {
        get
        {

            // The list is built once from directions and then served from the cache until a
            // calculation or the setter replaces it.
            if (resultDirections == null)
            {
                double totalmeters = 0, totalsecs = 0;

                int ncount = 0;

                // Without directions the result is empty, except that a lone stored waypoint is
                // returned as the whole list.
                resultDirections = new List<RouteWaypoint>();
                if (directions != null)
                {
                    // Only Movement directions produce entries; other Direction kinds are skipped
                    // without adding to the totals.
                    for (int i = 0; i < ((Directions)directions).Count; i++)
                    {
                        Direction dira = ((Directions)directions)[i];
                        var direc = dira as Movement;
                        if (direc == null) continue;

                        RouteWaypoint rwp = null;
                        if (dira.IsDeparture)
                        {
                            // A departure maps to the first waypoint only while the list is still
                            // empty, so a later departure direction is dropped.
                            if (resultDirections.Count > 0) continue;
                            rwp = waypoints.First();
                        } else if (dira.IsArrival)
                        {
                            // An arrival before the last direction is an intermediate stop and
                            // takes the next waypoint in order: the first such arrival takes index
                            // 1, the next index 2. The final arrival takes the last waypoint.
                            if (i < ((Directions)directions).Count - 1)
                            {
                                ncount++;
                                rwp = waypoints[ncount];
                            } else rwp = waypoints.Last();
                        } 
                        else
                        {
                            // Ordinary maneuvers get a new waypoint named from a fixed prefix and
                            // their one-based direction index, placed at the direction's location.
                            rwp = new RouteWaypoint
                            {
                                Name = GqN.tDvw(165810) + (i + 1),
                                Lat = dira.Location.Lat,
                                Lon = dira.Location.Lon,
                                Flags = 262144
                            };
                        }

                        // Totals are running sums. Movements of 100 m/10 s and 250 m/30 s give
                        // entries with 100/10 and then 350/40.
                        totalmeters += dira.Distance.Value;
                        totalsecs += dira.Time.TotalSeconds;

                        rwp.TotalMeters = totalmeters;
                        rwp.TotalSeconds = (int)totalsecs;
                        rwp.Info = CleanInstruction(dira.Instructions);

                        rwp.ManeuverType = ToManeuver(direc.MovementType);

                        resultDirections.Add(rwp);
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


    public Segment ResultTrack
    {
        get
        {
            // work out the track...

            if (resultTrack == null && directions != null)
            {
                resultTrack = new Segment();
                LatLon[] directionsPoints = ((Directions)directions).Points;
                for (int i = 0; i < directionsPoints.Length; i++)
                {
                    LatLon lla = directionsPoints[i];
                    Trackpoint k = new Trackpoint();
                    k.Lat = lla.Lat;
                    k.Lon = lla.Lon;
                    ((Segment)resultTrack).Add(k);
                }
            }

            // When there are no directions and nothing was set, a new empty segment is returned on
            // each read and nothing is cached.
            return (Segment)resultTrack ?? new Segment();
        }

        set
        {
            if (resultTrack != value) resultTrack = value;
        }
    }


    eManeuver ToManeuver(MovementType a)
    {
        // The bear flag picks the variant within each branch below.
        bool bear = a.HasFlag(MovementType.MOVEMENT_SEC_BEAR);

        // Branch order sets priority: a value with NORMAL is decided here even if ramp or
        // roundabout flags are also set, and LEFT wins over RIGHT and UTURN.
        if (a.HasFlag(MovementType.MOVEMENT_NORMAL))
        {
            if (a.HasFlag(MovementType.MOVEMENT_LEFT))
            {
                return bear ? eManeuver.MANEUVER_BY_LEFT_PULL_OFF_BEAR : eManeuver.MANEUVER_BY_LEFT_PULL_OFF;
            }
            if (a.HasFlag(MovementType.MOVEMENT_RIGHT))
            {
                return bear ? eManeuver.MANEUVER_BY_RIGHT_PULL_OFF_BEAR : eManeuver.MANEUVER_BY_RIGHT_PULL_OFF;
            }
            if (a.HasFlag(MovementType.MOVEMENT_UTURN))
            {
                return bear ? eManeuver.MANEUVER_ON_UTURN_BEAR : eManeuver.MANEUVER_ON_UTURN;
            }
            return eManeuver.MANEUVER_STRAIGHT;
        }

        // Ramp entry and ramp exit map the same way: bear gives the left ramp, otherwise the right
        // ramp.
        if (a.HasFlag(MovementType.MOVEMENT_RAMP))
        {
            return bear ? eManeuver.MANEUVER_ON_RAMP_LEFT : eManeuver.MANEUVER_ON_RAMP_RIGHT;
        }

        if (a.HasFlag(MovementType.MOVEMENT_RAMP_EXIT))
        {
            return bear ? eManeuver.MANEUVER_ON_RAMP_LEFT : eManeuver.MANEUVER_ON_RAMP_RIGHT;
        }

        // Roundabout exit and roundabout map the same way.
        if (a.HasFlag(MovementType.MOVEMENT_ROUNDABOUT_EXIT))
        {
            return bear ? eManeuver.MANEUVER_ROUNDABOUT : eManeuver.MANEUVER_ROUNDABOUT_GENERIC;
        }

        // finish for roundabout
        if (a.HasFlag(MovementType.MOVEMENT_ROUNDABOUT))
        {
            return bear ? eManeuver.MANEUVER_ROUNDABOUT : eManeuver.MANEUVER_ROUNDABOUT_GENERIC;
        }

        // For arrivals, bear selects arrive-on-left and its absence arrive-on-right.
        if (a.HasFlag(MovementType.MOVEMENT_ARRIVAL))
        {
            return bear ? eManeuver.MANEUVER_ARRIVE_ON_LEFT : eManeuver.MANEUVER_ARRIVE_ON_RIGHT;
        }

        // Values with none of the tested flags give no maneuver.
        return eManeuver.MANEUVER_NO;
    }

    eManeuver ToManeuverExact(MovementType a)
    {
        // Unlike ToManeuver, this matches whole flag combinations, so any combination not listed,
        // such as NORMAL with LEFT and a bear flag, gives MANEUVER_NO.
        switch (a)
        {
            case MovementType.MOVEMENT_NORMAL:
                return eManeuver.MANEUVER_STRAIGHT;
            case MovementType.MOVEMENT_NORMAL | MovementType.MOVEMENT_LEFT:
                return eManeuver.MANEUVER_BY_LEFT_PULL_OFF;
            case MovementType.MOVEMENT_NORMAL | MovementType.MOVEMENT_RIGHT:
                return eManeuver.MANEUVER_BY_RIGHT_PULL_OFF;
            case MovementType.MOVEMENT_NORMAL | MovementType.MOVEMENT_UTURN:
                return eManeuver.MANEUVER_ON_UTURN;

            case MovementType.MOVEMENT_ROUNDABOUT:
                return eManeuver.MANEUVER_ROUNDABOUT_GENERIC;

            case MovementType.MOVEMENT_RAMP | MovementType.MOVEMENT_SEC_BEAR:
                return eManeuver.MANEUVER_ON_RAMP_LEFT;
            case MovementType.MOVEMENT_RAMP | MovementType.MOVEMENT_SEC_SHARP:
                return eManeuver.MANEUVER_ON_RAMP_RIGHT;

            case MovementType.MOVEMENT_SAME_ROAD:
                return eManeuver.MANEUVER_SAME_ROAD;
            case MovementType.MOVEMENT_THROUGH:
                return eManeuver.MANEUVER_THROUGH;

            case MovementType.MOVEMENT_END_OF_NAVIGATION:
                return eManeuver.MANEUVER_NO;
            case MovementType.MOVEMENT_STRAIGHT:
                return eManeuver.MANEUVER_NO;
        }

        return eManeuver.MANEUVER_NO;
    }


    string CleanInstruction(string a)
    {
        // One language gets its own rule set; every other language uses the default rules.
        var rules = (AppResources.ResourceLanguage == GqN.tDvw(25042)) ? languageRules : defaultRules;

        // The fragment is removed before any rule runs, so rules see and compare against the
        // stripped text.
        var idp = a.Replace(GqN.tDvw(165822), "");
        var kdn = idp;

        foreach (var nndi in rules)
        {
            // Each rule is tried on the text with the fixed fragment removed, and the first rule
            // that changes it wins; the result is proper-cased afterwards.
            kdn = System.Text.RegularExpressions.Regex.Replace(idp, nndi[0], nndi[1],
                System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (kdn != idp)
            {
                break;
            }
        }

        // If no rule changes the text, the last attempt equals the stripped text, so that text is
        // proper-cased and returned.
        return kdn.ToProperCase(false);
    }

    /// <summary>
    /// The return values are discarded, so the only effect is running these patterns through the
    /// static Regex methods, which keep recently used patterns in their cache.
    /// </summary>
    public static void in9()
    {
        string sample = GqN.tDvw(165828);
        string pattern = GqN.tDvw(5442);
        System.Text.RegularExpressions.Regex.Match(sample, pattern);
        System.Text.RegularExpressions.Regex.Replace(sample, pattern, "");

        string probe = GqN.tDvw(165960);
        foreach (var nndi in defaultRules)
        {
            if (System.Text.RegularExpressions.Regex.Replace(probe, nndi[0], nndi[1], 
                System.Text.RegularExpressions.RegexOptions.IgnoreCase) != probe)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Accepts any index and changes no state.
    /// </summary>
    public void SetAlternativeRoute(int index)
    {
    }

    /// <summary>
    /// Returns the readonly field; nothing in this class assigns it after construction.
    /// </summary>
    public Segments AlternativeSegments
    {
        get
        {
            return alternativeSegments;
        }
    }
}
}
