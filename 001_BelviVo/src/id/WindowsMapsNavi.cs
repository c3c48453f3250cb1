/*
 * Calculates routes between stations through the Windows MapRouteFinder service and turns the
 * answer into the app's track and turn-by-turn waypoint list. CalcRoute and CalcRouteAsync reduce
 * the waypoints to stations. They settle the zero- and one-station cases at once and otherwise
 * hand off to DoD, which asks for a walking or driving route according to the profile. A
 * successful answer is kept in mapRoute. Summary, ResultTrack and ResultDirectons derive their
 * values from it, and the latter two cache them until the next result clears them. Location
 * updates then feed a lazily created DirectionsOnroad that works on that track, those directions
 * and the shared status object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;

using Windows.Devices.Geolocation;
using Windows.Services.Maps;

namespace id
{
 public class WindowsMapsNavi: INavi,  IDisposable
 {
  /// <summary>
  /// Holds the MapRoute of the last successful search as a plain object; every reader casts it
  /// back, and null means no calculated route.
  /// </summary>
  object mapRoute;
  Action<NaviStatus> _StatusAction;
  public Action<NaviStatus> StatusAction
   { set { _StatusAction = value; } get { return _StatusAction;} }

  /// <summary>
  /// Status_ is replaced by each new calculation, so a caller holding an older NaviStatus keeps
  /// seeing the outcome of that earlier run.
  /// </summary>
  public NaviStatus Status { get { return Status_ ;} }
  NaviStatus Status_ = new NaviStatus();

  List<RouteWaypoint> poi = null; // original rwps but only stations
  public OptionFlags Engine { get { return OptionFlags.OnlineRouter; } }

  //**************************************************

  public static WindowsMapsNavi Do4(Object robject, List<RouteWaypoint> oldrwps)
   {
    // The map service token is set before the navigator exists, so it is in place for any
    // MapRouteFinder call; the object passed in must be a Route or the cast throws.
    Windows.Services.Maps.MapService.ServiceToken = Kc9.XpSl(171776);

    return new WindowsMapsNavi((Route)robject, oldrwps);

   }
  //**************************************************

  public void Dispose()
   {
   }
  //**************************************************

  public WindowsMapsNavi(Route route, List<RouteWaypoint> rwps)
   {
    Status_ = new NaviStatus();
    // A route restored from a stored track is marked finished with its saved summary, directions
    // and track, so no map service request is made.
    if (route != null && route.Navitrack != null)  // loaded from a track
     {Status.ResultOk = true;
      Status.ResultSummary = route.Summary;
      ResultDirectons = rwps;
      ResultTrack = new Segment(route.Navitrack);
     }
   }
  //**************************************************

  public List<MoreOptionFlags> GetSupportedOptions(LanraVia.Navi.Profiles.Profile p)
   {
    // The same three options are offered whatever profile is passed in.
    return new List<MoreOptionFlags> {MoreOptionFlags.OopLoop,
                                      MoreOptionFlags.OopAvoidBusy,
                                      MoreOptionFlags.OopAvoidDirty};
   }
  //**************************************************

  public List<Profile> GetSupportedProfiles()
   {
    // Two car profiles, fastest and shortest, plus one walking profile, all tagged with the online
    // router engine flag.
    return new List<Profile>
      { 
       new Profile(Engine | OptionFlags.ToCalcByCar | OptionFlags.OocFast),
       new Profile(Engine | OptionFlags.ToCalcByCar | OptionFlags.OocShort),
       new Profile(Engine | OptionFlags.ToCalcByFoot)
      };
   }
  //**************************************************

  DirectionsOnroad dir = null;

  public NaviStatus ProcessNewLocation(Coordinate cLoc)
   {
    if (Status.ResultOk)
     {
      // The directions tracker is built only once a result exists, and it is rebuilt after each
      // new calculation because CalcRoute and DoD reset dir to null.
      if (dir == null)
       dir = new DirectionsOnroad(ResultTrack,
                                  ResultDirectons,
                                  Status);

      dir.NewLocation(cLoc);
     }
    return Status;
   }

  //**************************************************

  public void NewLocation(Coordinate cLoc, Action<NaviStatus> doNext)
   {
    // Works like ProcessNewLocation but hands the status to a callback instead of returning it;
    // doNext is called even when there is no result.
    if (Status.ResultOk)
     {
      if (dir == null)
       dir = new DirectionsOnroad(ResultTrack, ResultDirectons, Status);

      dir.NewLocation(cLoc);
     }
    doNext(Status);
   }
  //**************************************************

  public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
   {
    Status_ = new NaviStatus { ResultOk = false };
    poi = RouteEx.JustStations(rwps);
    // Example: 300 stations exceed this limit, so no search starts, ResultOk stays false and only
    // a message formatted with 250 is reported.
    int MAX_STATIONS = 250;
    if (poi.Count == 0)
     {mapRoute = null; dir = null; wdirs = null; trk = null;
      Status.ResultSummary = AppResources.TextEmpty;
      Status.ResultOk = true;
      StatusAction(Status);
     }
    else
    if (poi.Count == 1)
     {mapRoute = null; dir = null; wdirs = null; trk = null;
      Status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.EtStation, poi.Count);
      Status.ResultOk = true;
      StatusAction(Status);
     }
    else
    if (poi.Count <= MAX_STATIONS)
     {

      Status.IsBusy = true;
      Status.ResultSummary = string.Format(AppResources.NaviCalculating, poi.Count.ToString(),
                                       Kc9.XpSl(171996));
      StatusAction(Status);
      // DoD is not awaited here; it reports its outcome later through StatusAction once the route
      // finder answers.
      DoD(poi, profile);
     }
    else
     {
      Status.ResultSummary = string.Format(Kc9.XpSl(172028), MAX_STATIONS);
      StatusAction(Status);
     }
   }
  //**************************************************

  public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps,
                                               Profile profile,
                                               ReportProgressDelegate progress)
   {
    try
     {
      Status_ = new NaviStatus { ResultOk = false };
      poi = RouteEx.JustStations(rwps);
      // These branches choose on the count of all passed waypoints rather than on the stations in
      // poi.
      if (rwps.Count <= 1)
       {mapRoute = null; dir = null; wdirs = null; trk = null;}
      if (rwps.Count == 0)
       {
        // A true return from progress stops the calculation here; the finally block still reports
        // completion.
        if (progress("", eReportStatus.eStart, 0)) return Status;
        Status.ResultSummary = AppResources.TextEmpty;
        Status.ResultOk = true;
        progress("", eReportStatus.eComplete, 0);

       }
      else
      if (rwps.Count == 1)
       {
        if (progress("", eReportStatus.eStart, 0)) return Status;
        Status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.EtStation, rwps.Count);
        Status.ResultOk = true;
        progress("", eReportStatus.eComplete, 0);
       }
      else
       {
        if (progress("", eReportStatus.eStart, 0)) return Status;
        Status.IsBusy = true;
        Status.ResultSummary = string.Format(AppResources.NaviCalculating,
                                             rwps.Count.ToString(),
                                             Kc9.XpSl(171996));
        // The route search runs only if progress does not ask to stop at the halfway report.
        if (false == progress(Status_.ResultSummary, eReportStatus.eInfo, 50))
         await DoD(poi, profile);
       }
     }
    catch (Exception ex)
     {
      Status.Error = ex;
      progress(ex.Message, eReportStatus.eError, 0);
     }
    finally
     {
      // Runs on every return path, including early stops and errors, so the busy flag is cleared
      // and completion is reported.
      Status.IsBusy = false;
      progress("", eReportStatus.eComplete, 0);
     }
    return Status;
   }

  //**************************************************

  async Task DoD(List<RouteWaypoint> rwps, Profile profile)
   {
    // Captures the status of the run that started this search, so an outdated answer can be
    // detected after the await.
    var current = Status_;
    try
     {
      List<Windows.Devices.Geolocation.Geopoint> lg = new List<Geopoint>();

      // Each station coordinate passes through fSN.Roj into the Geopoint list handed to the route
      // finder.
      foreach (RouteWaypoint rp in rwps)
       lg.Add(fSN.Roj(rp.Coordinate));

      MapRouteRestrictions avoid = 0;
      MapRouteOptimization how = MapRouteOptimization.Time;

      MapRouteFinderResult res = null;
      // Walking routes ignore the profile options. For driving, OocShort switches optimization
      // from time to distance, and each option adds one restriction: OopAvoidBusy adds toll roads,
      // OopLoop adds ferries and OopAvoidDirty adds highways.
      if (profile.HasFlag(OptionFlags.ToCalcByFoot))
       res = await MapRouteFinder.GetWalkingRouteFromWaypointsAsync(lg);
      else
       {
        if (profile.HasFlag(OptionFlags.OocShort))
         how = MapRouteOptimization.Distance;
        if (profile.HasOption(MoreOptionFlags.OopAvoidBusy))
         avoid |= MapRouteRestrictions.TollRoads;
        if (profile.HasOption(MoreOptionFlags.OopLoop))
         avoid |= MapRouteRestrictions.Ferries;
        if (profile.HasOption(MoreOptionFlags.OopAvoidDirty))
         avoid |= MapRouteRestrictions.Highways;
        res = await MapRouteFinder.GetDrivingRouteFromWaypointsAsync(lg, how, avoid);
       }

      // A newer calculation has replaced the status; its own search reports instead.
      if (current != Status_) return;

      // When the search fails, the service status text stays as the summary and ResultOk remains
      // false.
      Status.ResultSummary = res.Status.ToString();

      if (res.Status == MapRouteFinderStatus.Success)
       {
        mapRoute = res.Route;
        // Caches built from any earlier route are cleared so the track and directions are rebuilt
        // from the new route.
        dir = null;
        wdirs = null;
        trk = null;
        Status.ResultOk = true;
        Status.ResultSummary = Summary;
        // Reading these properties builds the track and the direction list now, before listeners
        // are notified.
        _ = ResultTrack;
        _ = ResultDirectons;
       }
      Status.IsBusy = false;
      StatusAction?.Invoke(Status);
     }
    catch (Exception ex)
     {
      if (current != Status_) return;
      Status.Error = ex;
      Status.IsBusy = false;
      StatusAction?.Invoke(Status);
     }
    finally
     {
      // Clears the busy flag on the captured status even when the run was superseded, so that
      // older status does not stay busy.
      current.IsBusy = false;
     }
   }

  string Summary
   {
    get
     {
      // Also fills the status with duration, length and point count. Example: three stations give
      // two legs, so the point count is 3.
      Status.DurationSeconds = ((MapRoute)mapRoute).EstimatedDuration.TotalSeconds;
      Status.LengthMeters = ((MapRoute)mapRoute).LengthInMeters;
      Status.CountPoints = ((MapRoute)mapRoute).Legs.Count + 1;
      return string.Format(AppResources.TextRouteSummary,
                           Units.ToStringDist(Status.LengthMeters),
                           Units.ToStringDuration(Status.DurationSeconds),
                           ((MapRoute)mapRoute).Legs.Count + 1);
     }
   }

  /// <summary>
  /// Built lazily from mapRoute and cached until reset to null; it is set directly when a stored
  /// route is loaded.
  /// </summary>
  List<RouteWaypoint> wdirs = null;
  public List<RouteWaypoint> ResultDirectons
   {
    get
     {if (wdirs==null)
       {
        wdirs = new List<RouteWaypoint>();

        if (mapRoute!=null)
         {
          double distTotal = 0, dbest, time=0;

          RouteWaypoint prp = null;
          Segment seg = new Segment(poi);
          int n;

          foreach(MapRouteLeg leg in ((MapRoute)mapRoute).Legs)
           {for (n = 0; n<leg.Maneuvers.Count; n++)
             {var m = leg.Maneuvers[n];

              LanraVia.Navi.eManeuver action = MapDirKind2eManeuver(m.Kind, m.InstructionText);

              // Each leg begins with a Start maneuver. Only the first one becomes the first
              // station; later ones just add their length to the running distance.
              if (action == eManeuver.eFirst)
               {if (wdirs.Count != 0)
                 {distTotal += m.LengthInMeters;
                  continue;
                 }
                prp = poi[0];
               }
              else
              if (action == eManeuver.eTarget)
                prp = poi[poi.Count - 1];
              else
              if (action == eManeuver.eIntermediate)
               {int idx = seg.ClosestPoint(new Coordinate(m.StartingPoint.Position.Latitude, //position before intermediate actions
                                                     m.StartingPoint.Position.Longitude),
                                      out dbest);
                // A stopover is matched to the station nearest its starting point, so the
                // directions reuse that station object from poi.
                prp = poi[idx];
               }
              else
               {
                // Ordinary turns become new waypoints flagged as away from any station.
                prp = new RouteWaypoint { Lat = m.StartingPoint.Position.Latitude,
                                          Lon = m.StartingPoint.Position.Longitude,
                                          Flags = (int)LanraVia.Db.EnumsConsts.eRoutewaynodes.EtAway
                                        };
               }
              // TotalMeters is the distance before this maneuver. Example: maneuver lengths 100
              // and 250 give the first 0 and the second 100, and a third would get 350.
              // TotalSeconds stays 0 because time is never increased.
              prp.TotalMeters = distTotal;
              prp.TotalSeconds = time;
              prp.Info = ((action == eManeuver.eFirst) ? Kc9.XpSl(172086) : "") + m.InstructionText;
              prp.Maneuver = (int)action;
              // Station entries are the same objects held in poi, so the assignments above change
              // those entries in place.
              wdirs.Add(prp);

              distTotal += m.LengthInMeters;
             }
           }
         }
        else
          if (poi?.Count == 1)
           wdirs.Add(poi[0]);
       }
      return wdirs;
     }

    set { wdirs = value; }
   }
  //**************************************************

  Segment trk = null;
  public Segment ResultTrack
   {
    get
     {
      // Converted once from the route's path positions, altitude included; a single station yields
      // a one-point track, and no route yields an empty one.
      if (trk==null)
       {
        trk = new Segment();

        if (mapRoute != null)
         {
          // The cast expects the route path to be a Geopath.
          foreach (BasicGeoposition gp in ((Geopath)((MapRoute)mapRoute).Path).Positions)
           {
            Trackpoint tp = new Trackpoint();
            tp.Lat = gp.Latitude;
            tp.Lon = gp.Longitude;
            tp.Alt = gp.Altitude;
            trk.Add(tp);
           }
         }
        else if (poi?.Count == 1)
         trk.Add(poi[0]);
       }
      return trk;
     }

    set { trk = value; }
   }

  //**************************************************

  eManeuver MapDirKind2eManeuver(MapRouteManeuverKind manKind, string text)
   {
    // Keep-left and keep-right count as plain turns; resuming after a stopover, like any unlisted
    // kind, becomes eGo.
    switch (manKind)
     {
      case MapRouteManeuverKind.Start:
       return eManeuver.eFirst;

      case MapRouteManeuverKind.Stopover:
       return eManeuver.eIntermediate;

      case MapRouteManeuverKind.StopoverResume:
       return eManeuver.eGo;

      case MapRouteManeuverKind.End:
       return eManeuver.eTarget;

      case MapRouteManeuverKind.UTurnLeft:
       return eManeuver.eUTurnLeft;

      case MapRouteManeuverKind.UTurnRight:
       return eManeuver.eUTurnRight;

      case MapRouteManeuverKind.TurnKeepLeft:
      case MapRouteManeuverKind.TurnLeft:
       return eManeuver.eLeft;

      case MapRouteManeuverKind.TurnKeepRight:
      case MapRouteManeuverKind.TurnRight:
       return eManeuver.eRight;

      case MapRouteManeuverKind.TurnLightLeft:
       return eManeuver.eSlightLeft;

      case MapRouteManeuverKind.TurnHardLeft:
       return eManeuver.eSharpLeft;

      case MapRouteManeuverKind.TurnLightRight:
       return eManeuver.eSlightRight;

      case MapRouteManeuverKind.TurnHardRight:
       return eManeuver.eSharpRight;

      case MapRouteManeuverKind.FreewayLeaveLeft:
       return eManeuver.eExitLeft;

      case MapRouteManeuverKind.FreewayLeaveRight:
       return eManeuver.eExitRight;

      case MapRouteManeuverKind.TrafficCircleLeft:
      case MapRouteManeuverKind.TrafficCircleRight:
       // Roundabout exits are told apart only by the instruction text: each pair of strings is
       // searched for in turn, for exit 1, then 2, then 3, and otherwise the result is a plain
       // roundabout.
       if (text.Contains(Kc9.XpSl(172102)) || text.Contains(Kc9.XpSl(172108)))
        return eManeuver.eRoundaboutExit1;
       else
       if (text.Contains(Kc9.XpSl(172124)) || text.Contains(Kc9.XpSl(172130)))
        return eManeuver.eRoundaboutExit2;
       else
       if (text.Contains(Kc9.XpSl(172148)) || text.Contains(Kc9.XpSl(172154)))
        return eManeuver.eRoundaboutExit3;
       else
        return eManeuver.eRoundabout;

      default:
       return eManeuver.eGo;
     }
   }
  //**************************************************
 }
}
