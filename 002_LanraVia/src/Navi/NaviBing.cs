/*
 * Requests driving or walking routes from the Bing Maps REST routing service and turns the JSON
 * reply into a track segment and a list of turn-by-turn direction waypoints. CalcRoute and
 * CalcRouteAsync reduce the input to stations and settle zero, one or more than 250 stations
 * without a request; otherwise DoCalcRoute builds the query, downloads and deserialises the reply,
 * and stores its first resource. The ResultTrack and ResultDirectons getters build the track and
 * directions lazily from that resource, and InjectVias then splices via points into the
 * directions. All methods report through one NaviStatus field. Once a result is ok, location
 * updates feed a DirectionsOnroad that is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BingJsonData;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
#pragma warning disable 1998

namespace LanraVia.Navi
{
    /// <summary>
    /// BingMaps routing service
    /// </summary>
    public class NaviBing : INavi, IDisposable
    {
        /// <summary>
        /// First resource of the last successful reply. It is null until a route is downloaded and
        /// is cleared in the zero- and one-station cases. The lazy track and directions getters
        /// read only from it.
        /// </summary>
        private Resource _routingResult;

        /// <summary>
        /// Waypoints kept by JustStations in the last calc call. ResultDirectons maps Start,
        /// Destination and intermediate maneuvers back to these objects by index.
        /// </summary>
        private List<RouteWaypoint> _stations;
        /// <summary>
        /// Inner points flagged as intermediate that the last request sent as vwp parameters.
        /// InjectVias later inserts them into the directions.
        /// </summary>
        private List<RouteWaypoint> _viapoints;

        /// <summary>
        /// Cached directions. Null means the getter rebuilds them from _routingResult on the next
        /// access.
        /// </summary>
        private List<RouteWaypoint> _resultDirectons;
        private Segment _resultTrack;

        /// <summary>
        /// Built on the first location update from the current track and directions. It is reset to
        /// null whenever a new result is stored, so the next update rebuilds it against the new
        /// route.
        /// </summary>
        private IDirections _directions;
        /// <summary>
        /// True only for driving with the avoid-traffic option. It makes Summary use the traffic
        /// duration and append the traffic label.
        /// </summary>
        private bool _traffic = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetApiKey(string apikey, bool limitedoptions)
        {
            // Both values are static and shared by every instance. DoCalcRoute escapes the key
            // into the URL and treats a null key as empty.
            _apiKey = apikey;
            _limitedOptions = limitedoptions;
        }
        /// <summary>
        /// When true, only a plain car profile and the avoid-highway option are offered.
        /// </summary>
        private static bool _limitedOptions = false;
        private static string _apiKey = "";

        private NaviStatus _status;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaviBing(Route route, List<RouteWaypoint> rwps)
        {
            // Restores a stored route without a network request. The status becomes ok only when
            // both route and its Navitrack exist; otherwise it stays default and location updates
            // do nothing.
            _status = new NaviStatus();
            if (route != null && route.Navitrack != null)
            {
                _status.ResultOk = true;
                _status.ResultSummary = route.Summary;
                // Assigning through the setter makes the given list the directions directly, so
                // the lazy build from _routingResult never runs for it.
                ResultDirectons = rwps;
                _resultTrack = new Segment(route.Navitrack);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<Profile> GetSupportedProfiles()
        {
            // Each profile combines the Bing engine flag with its vehicle flags.
            var l = new List<Profile>();

            if (_limitedOptions)
            {
                l.Add(new Profile(Engine | OptionFlags.VehicleCar));
            }
            else
            {
                l.Add(new Profile(Engine | OptionFlags.VehicleCar | OptionFlags.VehicleFastest));
                l.Add(new Profile(Engine | OptionFlags.VehicleWalking));
            }

            return l;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            if (_limitedOptions)
            {
                // Limited mode offers only the avoid-highway option. Otherwise four avoid options
                // are offered, of which avoid-traffic takes effect only for driving.
                return new List<MoreOptionFlags>() { MoreOptionFlags.OptionAvoidHighway };
            }
            else
            {
                return new List<MoreOptionFlags>() { MoreOptionFlags.OptionAvoidFerries, MoreOptionFlags.OptionAvoidToll, MoreOptionFlags.OptionAvoidHighway, MoreOptionFlags.OptionAvoidTraffic };
            }
        }

        public NaviStatus Status => _status;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NaviStatus ProcessNewLocation(Geo.Coordinate newlocation)
        {
            // Does nothing until a result is ok. On the first update DirectionsOnroad is created
            // with the same NaviStatus instance that this method returns.
            if (_status.ResultOk)
            {
                if (_directions == null)
                {
                    _directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                }
                _directions.NewLocation(newlocation);
            }

            return _status;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void NewLocation(Geo.Coordinate newlocation, Action<NaviStatus> locationaction)
        {
            // Same flow as ProcessNewLocation, but the status goes to the callback. The callback
            // runs even when no result is ok, so it must not be null.
            if (_status.ResultOk)
            {
                if (_directions == null)
                {
                    _directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                }
                _directions.NewLocation(newlocation);
            }

            locationaction(_status);
        }

        /// <summary>
        /// CalcRoute invokes this without a null check, so it must be set before CalcRoute is
        /// called. DoCalcRoute invokes it only when set.
        /// </summary>
        private Action<NaviStatus> _statusAction;
        public Action<NaviStatus> StatusAction { [MethodImpl(MethodImplOptions.NoInlining)]
            get => _statusAction;[MethodImpl(MethodImplOptions.NoInlining)]
            set => _statusAction = value;
        }

        public OptionFlags Engine => (OptionFlags.EngineOnroadBing);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            // Each call replaces the status object, so a reference taken from an earlier call is
            // no longer the current status.
            _status = new NaviStatus { ResultOk = false };
            _stations = rwps.JustStations();

            // some basic sanity checks first
            int maxrwp = 250;
            // Zero stations count as a valid, empty result: all cached results are cleared and the
            // status is ok.
            if (_stations.Count == 0)
            {
                _resultDirectons = null;
                _resultTrack = null;
                _routingResult = null;
                _directions = null;
                _status.ResultSummary = AppResources.TextEmpty;
                _status.ResultOk = true;
                StatusAction(_status);
                return;
            }
            // One station is also ok, with the record count as summary. With _routingResult
            // cleared, ResultDirectons then returns just that station.
            if (_stations.Count == 1)
            {
                _resultDirectons = null;
                _resultTrack = null;
                _routingResult = null;
                _directions = null;
                _status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.RouteWP, _stations.Count);
                _status.ResultOk = true;
                StatusAction(_status);
                return;
            }
            else if (_stations.Count > maxrwp)
            {
                // Too many stations leave ResultOk false and do not clear the earlier track and
                // directions.
                _status.ResultSummary = string.Format(AppResources.RtTooMuchStations, maxrwp);
                StatusAction(_status);
                return;
            }
            // Busy is reported before the request. DoCalcRoute's finally block clears it and
            // reports again.
            _status.IsBusy = true;
            _status.ResultSummary = string.Format(AppResources.NaviCalculating, _stations.Count.ToString());
            StatusAction(_status);


            // The returned task is not awaited, so CalcRoute returns before the download ends and
            // the result arrives only through StatusAction.
            DoCalcRoute(_stations, profile);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            // Same checks as CalcRoute, but the early cases return the status instead of invoking
            // StatusAction, and busy text goes to the optional progress delegate.
            _status = new NaviStatus { ResultOk = false };
            _stations = rwps.JustStations();

            // some basic sanity checks first
            int maxrwp = 250;
            if (_stations.Count == 0)
            {
                _resultDirectons = null;
                _resultTrack = null;
                _routingResult = null;
                _directions = null;
                _status.ResultSummary = AppResources.TextEmpty;
                _status.ResultOk = true;
                return _status;
            }

            if (_stations.Count == 1)
            {
                _resultDirectons = null;
                _resultTrack = null;
                _routingResult = null;
                _directions = null;
                _status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.RouteWP, _stations.Count);
                _status.ResultOk = true;
                return _status;
            }
            else if (_stations.Count > maxrwp)
            {
                _status.ResultSummary = string.Format(AppResources.RtTooMuchStations, maxrwp);
                return _status;
            }
            _status.IsBusy = true;
            progress?.Invoke(string.Format(AppResources.NaviCalculating, _stations.Count.ToString()), eReportStatus.Busy, 0);



            // QuickCalc skips Bing and lets NaviOffroad fill status, directions and track through
            // the ref fields. It is given the full rwps list rather than the filtered stations.
            if (profile.QuickCalc)
            {
                NaviOffroad.QuickCalc(rwps, profile, progress, ref _status, ref _resultDirectons, ref _resultTrack);
            }
            else
            {
                // Awaiting here lets the returned status carry the result. DoCalcRoute still
                // invokes StatusAction in its finally block as well.
                await DoCalcRoute(_stations, profile);
            }

            return _status;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task DoCalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            // The query is a format template filled at the end: {2} is the travel mode in the
            // path, {0} the waypoint parameters, {3} the avoid list and {1} the route options or
            // departure time. The c parameter requests instructions in the app language.
            try
            {
                // from http://msdn.microsoft.com/en-us/library/dd877908.aspx
                string query = "http://dev.virtualearth.net/REST/V1/Routes/{2}?key=" + Uri.EscapeDataString(_apiKey ?? "") + "{0}{3}";
                query += "{1}&c=" + AppResources.ResourceLanguage; // for localized instructions


                // always pass all 3 requested waypoints on the url to the server so it stays a logical route between these points
                // and doesn't take shortcuts and stuff
                // see docs http://msdn.microsoft.com/en-us/library/ff701705.aspx


                int stationnumber = 0;
                string points = "";
                string waypointformat = "&wp.{0}={1},{2}";
                string viapointformat = "&vwp.{0}={1},{2}";
                // Reset for every request, so InjectVias sees only this request's via points.
                _viapoints = new List<RouteWaypoint>();
                for (int i = 0; i < rwps.Count; i++)
                {
                    var rwp = rwps[i];

                    // The first and last points are always sent as regular waypoints, even when
                    // flagged as intermediate. Inner points flagged as intermediate go out as via
                    // points. Both kinds share one running counter, so the numbers stay
                    // continuous. For example, four points where the third is intermediate give
                    // wp.1, wp.2, vwp.3, wp.4.
                    if (i == 0 || i == rwps.Count - 1 || !rwp.IsIntermediatePoint)
                    {
                        // first and last always regular waypoint
                        points += string.Format(waypointformat, ++stationnumber, rwp.Lat.FormatDouble5US(), rwp.Lon.FormatDouble5US());
                    }
                    else
                    {
                        _viapoints.Add(rwp);
                        points += string.Format(viapointformat, ++stationnumber, rwp.Lat.FormatDouble5US(), rwp.Lon.FormatDouble5US());
                    }
                }

                // The {1} slot is reused. The traffic case below overwrites it, so shortest
                // together with avoid-traffic sends only the dt parameter.
                string routeavoid = "";
                if (profile.HasFlag(OptionFlags.VehicleShortest))
                {
                    routeavoid = "&rpo=Pathonly";
                }


                string vehicle = "driving";
                if (profile.HasFlag(OptionFlags.VehicleWalking))
                {
                    vehicle = "walking";
                }

                // Walking never uses traffic, even when avoid-traffic is set.
                _traffic = vehicle == "driving" && profile.HasOption(MoreOptionFlags.OptionAvoidTraffic);
                if (_traffic)
                {
                    routeavoid = "&dt=";// Caution: If the datetime is set to any date or time in the past, the departure time of now is used instead.
                }

                // The avoid flags are gathered into one comma-separated value, which is added as
                // an avoid parameter only when at least one is set.
                string routeavoidexcluding = "";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidToll))
                {
                    HelperX.AddToString(ref routeavoidexcluding, ",", "toll");
                }
                if (profile.HasOption(MoreOptionFlags.OptionAvoidFerries))
                {
                    HelperX.AddToString(ref routeavoidexcluding, ",", "ferry");
                }
                if (profile.HasOption(MoreOptionFlags.OptionAvoidHighway))
                {
                    HelperX.AddToString(ref routeavoidexcluding, ",", "limitedAccess");
                }
                if (routeavoidexcluding != "")
                {
                    routeavoidexcluding = "&avoid=" + routeavoidexcluding;
                }



                // Example: two stations, driving and no options give
                // Routes/driving?key=…&wp.1=lat,lon&wp.2=lat,lon&c=language, with empty {1} and
                // {3}.
                query = string.Format(query, points, routeavoid, vehicle, routeavoidexcluding);

                // Download failures come back through IsOk and ErrorMessage. Exceptions from any
                // step land in the catch below.
                HelperWeb.DownloadResult r = await HelperWeb.DownloadAsyncResult(query, HelperWeb.eWhat.text);
                if (r.IsOk)
                {
                    var data = HelperX.DeserialiseJsonString<RootObject>(r.ResultAsString);

                    // A reply that cannot be deserialised leaves ResultOk false.
                    if (data == null)
                    {
                        _status.ResultSummary = "Error #829737693483: Service provided invalid data";
                    }
                    else
                    {

                        // Only status 200 is accepted. The cached track, directions and
                        // DirectionsOnroad are cleared before the first route of the first
                        // resource set is stored, so the lazy getters rebuild from the new reply.
                        if (data.statusCode == 200)
                        {
                            _directions = null;
                            _resultDirectons = null;
                            _resultTrack = null;

                            _routingResult = data.resourceSets[0].resources[0];

                            _status.ResultOk = true;
                            // The Summary getter also writes length, duration and point count into
                            // _status.
                            _status.ResultSummary = Summary;
                            // These discards force the lazy getters to fill _resultTrack and
                            // _resultDirectons now, because InjectVias uses those fields directly.
                            _ = ResultTrack;
                            _ = ResultDirectons;

                            if (_viapoints.Count > 0)
                            {
                                InjectVias();
                            }
                        }
                        else
                        {
                            // A non-200 reply puts the service's description into the summary and
                            // leaves ResultOk false.
                            _status.ResultSummary = data.statusDescription;
                        }
                    }
                }
                else
                {
                    // Name-resolution failures are detected by the start of the English error text
                    // and shown as a no-internet message.
                    if (r.ErrorMessage.StartsWith("The remote name could not be resolved"))
                    {
                        _status.ResultSummary = "Error #238492384 : no Internet";
                    }
                    else
                    {
                        _status.ResultSummary = "Servererror: " + r.ErrorMessage;
                    }
                }
            }
            catch (Exception x)
            {
                // The exception is stored on the status. ResultOk keeps whatever value it had when
                // the exception was thrown.
                _status.Error = x;
            }
            finally
            {
                // Runs on every path, so the busy flag is always cleared and the callback fires
                // once per request.
                _status.IsBusy = false;
                StatusAction?.Invoke(_status);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InjectVias()
        {
            // Each via point is snapped to its nearest track point. GetNextRwpIdx turns that track
            // position into an insertion index in the directions list. A via with no track match
            // keeps its existing Pos.
            _resultTrack.RecalcTrpIdx2RwpIdx();
            _resultTrack.RecalcTrpIdx2RwpIdx(_resultDirectons);
            foreach (var v in _viapoints)
            {
                double dist;
                var pos = _resultTrack.ClosestPoint(v.Coordinate, out dist);
                if (pos >= 0)
                {
                    v.Pos = _resultTrack.GetNextRwpIdx(pos);

                    v.Info = "Via " + v.Name;
                    v.ManeuverType = eManeuver.ViaPoint;
                }
            }

            // Inserting from the last via backwards keeps earlier indices valid. Example: vias at
            // Pos 3 and 7 go in at 7, then at 3; in forward order the second insert would need
            // index 8. A Pos of zero or less is skipped, so nothing is placed before Start.
            for (int i = _viapoints.Count - 1; i >= 0; i--)
            {
                if (_viapoints[i].Pos > 0)
                {
                    _resultDirectons.Insert(_viapoints[i].Pos, _viapoints[i]);
                }
            }

            // The inserts shifted the direction indices, so the mapping is rebuilt once more.
            _resultTrack.RecalcTrpIdx2RwpIdx();
        }

        /// <summary>
        /// Besides building the text, this getter writes length, duration and point count into
        /// _status. Distance arrives in kilometres and is truncated to metres, so 12.3456 km
        /// becomes 12345. Example of the appended part: 40 itinerary items and 1 via give "(40/1)".
        /// With 2 legs, the third placeholder is 3.
        /// </summary>
        private string Summary    // summary of current result
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                _status.LengthMeters = (int)(_routingResult.travelDistance * 1000);
                _status.DurationSeconds = (_traffic ? _routingResult.travelDurationTraffic : _routingResult.travelDuration);
                _status.CountPoints = _routingResult.routeLegs.Sum(l => l.itineraryItems.Count);     // Alle Routenpunkte

                return string.Format(AppResources.TextRouteSummary + "({3})",
                    _status.LengthMeters.ToStringDist(false, false, false, false),
                    TimeSpan.FromSeconds(_status.DurationSeconds).ToStringDuration() + (_traffic ? " " + AppResources.TextTraffic : ""),   // traffic=driving
                    _routingResult.routeLegs.Count + 1, _status.CountPoints + "/" + _viapoints.Count);
            }
        }

        // Abstecher: Wir müssen die Punkte kennen, an denen eine Abbiegung zu erfolgen hat
        public List<RouteWaypoint> ResultDirectons
        {
            // Built once from the routing result and then cached. Each item's totals are the
            // distance and time before it; the item's own values are then added. Example: items of
            // 0.5 km/60 s and 1.2 km/90 s get 0/0 and 500/60.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_resultDirectons == null)
                {
                    double totalMeters = 0;
                    int totalSeconds = 0;
                    RouteWaypoint rwp = null;
                    double dist = 0;

                    _resultDirectons = new List<RouteWaypoint>();

                    if (_routingResult != null)
                    {
                        // Vorbereitung für spätere Zuordnung, Welche Punkte gehören zu simulierten "Point Of Interest"?
                        Segment s = new Segment(_stations);

                        foreach (RouteLeg rl in _routingResult.routeLegs)
                        {
                            foreach (ItineraryItem item in rl.itineraryItems)
                            {
                                eManeuver em = GetManeuverSymbol(item.instruction.maneuverType, item.instruction.text);

                                // Start and Destination reuse the station objects themselves, so
                                // their totals, Info and ManeuverType are overwritten in place.
                                if (em == eManeuver.Start)
                                {
                                    rwp = _stations[0];
                                }
                                else if (em == eManeuver.Destination)
                                {
                                    rwp = _stations[_stations.Count - 1];
                                }
                                // einige wenige haben "maneuverType":"IntermediateDestination" => da zu schauen ist, ob da ein "Lat" aus der Queryparameterliste identisch ist
                                else if (em == eManeuver.IntermidiateDest)
                                {
                                    // wenn es "um die Ecke" ist, könnte das evtl. ob der geringen Distanz der Trackpcoord zur Waypointcoord falsch erkann werden
                                    int mpos = s.ClosestPoint(new Coordinate(item.maneuverPoint.coordinates[0], item.maneuverPoint.coordinates[1]), out dist);
                                    // The Segment is built from _stations, so mpos is a station
                                    // index.
                                    if (mpos >= 0)
                                    {
                                        rwp = _stations[mpos];
                                    }
                                }
                                else
                                {
                                    // Every other maneuver becomes a new point flagged as a Bing
                                    // direction. Coordinate index 0 is latitude and index 1 is
                                    // longitude.
                                    rwp = new RouteWaypoint();
                                    rwp.Lat = item.maneuverPoint.coordinates[0];
                                    rwp.Lon = item.maneuverPoint.coordinates[1];
                                    rwp.Flags = (int)LanraVia.Db.MarkpointFlags.eInternatFlags.IsBingNaviDirection;
                                    // Set when latitude is negative and longitude lies between 0
                                    // and 90. Because this runs after GetManeuverSymbol for the
                                    // same item, each lookup uses the value from the previous
                                    // plain maneuver point.
                                    driveleft = rwp.Lat < 0 && HelperX.IsBetween(rwp.Lon, 0, 90);
                                }

                                rwp.TotalMeters = totalMeters;
                                rwp.TotalSeconds = totalSeconds;
                                rwp.Info = item.instruction.text;
                                rwp.ManeuverType = em;

                                _resultDirectons.Add(rwp);

                                // Distances arrive in kilometres and are stored in metres;
                                // durations are in seconds.
                                totalMeters += item.travelDistance * 1000;
                                totalSeconds += item.travelDuration;
                                // leg.travelDuration has "traffic"
                            }
                        }
                    }
                    else if (_stations?.Count == 1)
                    {
                        // With no routing result and one station, the directions are just that
                        // station.
                        _resultDirectons.Add(_stations[0]);
                    }
                }
                return _resultDirectons;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _resultDirectons = value;
        }

        public Segment ResultTrack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The track is built from the route path's [lat, lon] pairs. Without a result,
                // each call returns a new empty Segment that is not cached.
                if (_resultTrack == null && _routingResult !=null )
                {
                    _resultTrack = new Segment();
                    foreach (double[] p in _routingResult.RoutePath.Line.Coordinates)
                    {
                        Trackpoint trp = new Db.Trackpoint() { Lat = p[0], Lon = p[1] };
                        _resultTrack.Add(trp);
                    }
                }
                return _resultTrack ?? new Segment();
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _resultTrack = value;
        }

        /// <summary>
        /// When the maneuver is missing, it is inferred from English words in the instruction.
        /// Contains is case-sensitive here, so "Turn left" does not match "turn left".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private eManeuver GetManeuverSymbol(string maneuver, string instruction)
        {
            // sometimes maneuver is missing, so retrieve info from instruction
            if (maneuver == null)
            {
                if (instruction.Contains("bear left") || instruction.Contains("turn left"))
                {
                    maneuver = "LeftTurn";
                }
                else if (instruction.Contains("bear right") || instruction.Contains("turn right"))
                {
                    maneuver = "RightTurn";
                }

            }
            // Any name not listed below falls through to Straight.
            if (maneuver != null)
            {
                switch (maneuver)
                {
                    case "Depart":
                        return eManeuver.Start;
                    case "ArriveFinish":
                        return eManeuver.Destination;
                    case "IntermediateDestination":
                        return eManeuver.IntermidiateDest;
                    case "Head":
                        return eManeuver.Straight;
                    case "TurnLeft":
                    case "LeftTurn":
                    case "BearLeft":
                        return eManeuver.Left;
                    case "TurnRight":
                    case "RightTurn":
                    case "BearRight":
                        return eManeuver.Right;
                    case "RightUTurn":
                        // The U-turn direction depends on driveleft, the side of the road set
                        // while building the directions.
                        return driveleft ? eManeuver.UTurnRight : eManeuver.UTurnLeft;

                    // The exit number comes from "1st"/"exit 1"-style text. The left-driving
                    // branch goes up to exit 3 and the right-driving branch up to exit 5; anything
                    // else gives the generic roundabout.
                    case "RoundaboutLeft":
                        if (driveleft)
                        {
                            if (instruction.Contains("1st")||instruction.Contains("exit 1"))
                            {
                                return eManeuver.RoundAboutLeft1;
                            }
                            else if (instruction.Contains("2nd") || instruction.Contains("exit 2"))
                            {
                                return eManeuver.RoundAboutLeft2;
                            }
                            else if (instruction.Contains("3rd") || instruction.Contains("exit 3"))
                            {
                                return eManeuver.RoundAboutLeft3;
                            }
                            else
                            {
                                return eManeuver.RoundAbout;
                            }
                        }
                        else
                        {
                            if (instruction.Contains("1st") || instruction.Contains("exit 1"))
                            {
                                return eManeuver.RoundAboutRight1;
                            }
                            else if (instruction.Contains("2nd") || instruction.Contains("exit 2"))
                            {
                                return eManeuver.RoundAboutRight2;
                            }
                            else if (instruction.Contains("3rd") || instruction.Contains("exit 3"))
                            {
                                return eManeuver.RoundAboutRight3;
                            }
                            else if (instruction.Contains("4th") || instruction.Contains("exit 4"))
                            {
                                return eManeuver.RoundAboutRight4;
                            }
                            else if (instruction.Contains("5th") || instruction.Contains("exit 5"))
                            {
                                return eManeuver.RoundAboutRight5;
                            }
                            else
                            {
                                return eManeuver.RoundAbout;
                            }
                        }
                }
            }
            // Reached for unknown names and for a null maneuver whose instruction matched no
            // keyword.
            return eManeuver.Straight;
        }
        /// <summary>
        /// Instance state that keeps its last value across items and across routes. Only the
        /// ResultDirectons getter writes it.
        /// </summary>
        private bool driveleft = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAlternativeRoute(int index)
        {
        }

        private readonly Segments _alternativeSegments;
        public Segments AlternativeSegments { [MethodImpl(MethodImplOptions.NoInlining)] get => _alternativeSegments; }
    }
}
