/*
 * Computes routes through the TomTom routing web service and turns the reply into a track,
 * turn-by-turn directions and a status object for on-road navigation. CalcRoute or CalcRouteAsync
 * first reduces the waypoints to stations and settles the empty, single-station and too-many cases
 * without a request. Otherwise DoCalcRoute builds the query URL, downloads and deserializes the
 * reply into _routingResult, and fills _status with summaries, traffic-jam sections and
 * alternative routes. ResultTrack and ResultDirectons are built lazily from that stored reply for
 * the selected alternative index, and SetAlternativeRoute clears those caches so they are rebuilt.
 * Location updates create one DirectionsOnroad from the track, the directions and _status, and
 * reuse it until a new calculation or route switch resets it.
 */
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace LanraVia.Navi
{

    /// <summary>
    /// One instance keeps the reply of its last calculation and the track, directions and status
    /// derived from it, so every call on the same instance reads and replaces that shared state.
    /// </summary>
    public class NaviTomTom : INavi, IDisposable
    {
        #region Instance-Vars

        /// <summary>
        /// Deserialized reply of the last successful download; null until DoCalcRoute succeeds, and
        /// the only source for ResultTrack, ResultDirectons, AlternativeSegments and the route
        /// summaries.
        /// </summary>
        TomTomRoutingResult.Root _routingResult = null;
        /// <summary>
        /// Stations of the last calculation; ResultDirectons attaches them to the DEPARTURE,
        /// WAYPOINT and ARRIVE instructions, so it must match the request that produced
        /// _routingResult.
        /// </summary>
        List<RouteWaypoint> _stations = null;
        /// <summary>
        /// Lazy cache for ResultDirectons; null means it is rebuilt from _routingResult on the next
        /// read.
        /// </summary>
        List<RouteWaypoint> _resultDirectons = null;
        /// <summary>
        /// Lazy cache for ResultTrack; null means it is rebuilt from the selected route on the next
        /// read.
        /// </summary>
        Segment _resultTrack = null;
        /// <summary>
        /// Created on the first location update and set back to null whenever the track or
        /// directions are reset, so it is never fed stale data.
        /// </summary>
        IDirections _directions;
        NaviStatus _status;
        static string APIKEY = "YOUR_TOMTOM_API_KEY";
        /// <summary>
        /// Upper limit on stations per request; larger lists are refused without contacting the
        /// service.
        /// </summary>
        static int MAXSTATIONS = 150;

        public Action<NaviStatus> StatusAction { get; set; }
        public NaviStatus Status { get { return _status; } }
        public OptionFlags Engine { get { return OptionFlags.EngineTomTom; } }

        #endregion
        #region constructor
        /// <summary>
        /// Restores a stored route without a web request: with a Navitrack the status is marked ok,
        /// the given waypoints become the directions and the track is rebuilt from the stored
        /// points; otherwise the status stays not ok and location updates do nothing.
        /// </summary>
        public NaviTomTom(Route route, List<RouteWaypoint> rwps)
        {
            _status = new NaviStatus();
            if (route != null && route.Navitrack != null)
            {
                _status.ResultOk = true;
                _status.ResultSummary = route.Summary;
                ResultDirectons = rwps;
                _resultTrack = new Segment(route.Navitrack);
            }
        }

        #endregion
        #region INavi

        /// <summary>
        /// The list does not depend on the profile; the argument is not read.
        /// </summary>
        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            return new List<MoreOptionFlags>()
            {
                MoreOptionFlags.OptionAvoidFerries,
                MoreOptionFlags.OptionAvoidToll,
                MoreOptionFlags.OptionAvoidHighway,
                MoreOptionFlags.OptionAvoidTraffic,
                MoreOptionFlags.OptionAvoidUnpaved,
                MoreOptionFlags.OptionAvoidBorderCrossing,
                MoreOptionFlags.OptionAvoidTunnels,
                MoreOptionFlags.OptionAvoidLowEmmisionZones,
                MoreOptionFlags.AlternativeRoutes
            };
        }

        public List<Profile> GetSupportedProfiles()
        {
            // Every profile carries the Engine flag so it is tied to this engine; car is offered
            // both as fastest and as shortest.
            return new List<Profile>()
            {
               new Profile(OptionFlags.VehicleCar | OptionFlags.VehicleFastest | Engine),
               new Profile(OptionFlags.VehicleCar | OptionFlags.VehicleShortest | Engine),
               new Profile(OptionFlags.VehicleWalking | Engine),
               new Profile(OptionFlags.VehicleBicycle | Engine),
               new Profile(OptionFlags.VehicleTruck | Engine),
               new Profile(OptionFlags.VehicleMotorcycle | Engine),
            };
        }

        /// <summary>
        /// DirectionsOnroad is built once from ResultTrack, ResultDirectons and _status and then
        /// reused for each later position; without an ok result the status is returned untouched.
        /// </summary>
        public NaviStatus ProcessNewLocation(Geo.Coordinate newlocation)
        {
            if (_status.ResultOk)
            {
                if (_directions == null) _directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                _directions.NewLocation(newlocation);
            }
            return _status;
        }

        /// <summary>
        /// Same work as ProcessNewLocation but the status goes to the callback, which runs even
        /// when there is no ok result; a null callback throws.
        /// </summary>
        public void NewLocation(Geo.Coordinate newlocation, System.Action<NaviStatus> locationaction)
        {
            if (_status.ResultOk)
            {
                if (_directions == null) _directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                _directions.NewLocation(newlocation);
            }
            locationaction.Invoke(_status);
        }
        #endregion
        #region calc route

        /// <summary>
        /// Calculate the route
        /// The result can be retrieved in two ways:
        /// a) by the ResultTrack-Property
        /// b) or the Status-Action
        /// </summary>
        /// <param name="rwps">Waypoints of the route</param>
        /// <param name="profile">Vehicle and options</param>
        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            // Clear old Vars
            _resultDirectons = null;
            // Cached track, directions and reply from an earlier calculation must not leak into
            // the new one.
            _resultTrack = null;
            _directions = null;
            _routingResult = null;
            // A new calculation always starts on the first returned route.
            _alternativeRoute = 0;
            // A fresh status object replaces the old one, so references taken before this call
            // keep the previous result.
            _status = new NaviStatus() { ResultOk = false };
            // Routing works on the list returned by RouteEx.JustStations, not on rwps directly.
            _stations = RouteEx.JustStations(rwps);
            // A single station flagged as round-trip start is not the single-point case and goes
            // on to the request branch with one coordinate.
            bool ss_roundtrop = _stations.Count == 1 && _stations[0].IsStartpointRoundtrip;
            if (_stations.Count == 0)
            {
                // No stations: the result counts as ok with an empty summary and no request;
                // StatusAction is invoked without a null check, so it must be set before calling.
                _status.ResultSummary = AppResources.TextEmpty;
                _status.ResultOk = true;
                StatusAction.Invoke(_status);
                return;
            }
            else if (_stations.Count == 1 && !ss_roundtrop)
            {
                // One ordinary station: nothing to route, so the summary is a record count and
                // CountPoints is 1.
                _status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.RouteWP, _stations.Count);
                _status.CountPoints = 1;
                _status.ResultOk = true;
                StatusAction.Invoke(_status);
                return;
            }
            else if (_stations.Count <= MAXSTATIONS)
            {
                // Two up to MAXSTATIONS stations (or a round-trip start) are sent to the service;
                // DoCalcRoute is not awaited, so this method returns while the download runs and
                // the final status arrives through StatusAction from its finally block.
                _status.IsBusy = true;
                _status.ResultSummary = string.Format(AppResources.NaviCalculating, _stations.Count.ToString(), "TomTom");
                StatusAction.Invoke(_status);
                DoCalcRoute(_stations, profile);
            }
            else
            {
                // More than MAXSTATIONS stations leave ResultOk false; with 151 stations the
                // summary reads "RP TOO MUCH STATIONS (>150)".
                _status.ResultSummary = string.Format("RP TOO MUCH STATIONS (>{0})", MAXSTATIONS);
                StatusAction.Invoke(_status);
            }
        }

        /// <summary>
        /// Async alternative for CalcRoute
        /// </summary>
        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            // Clear old Vars
            _resultDirectons = null;
            _resultTrack = null;
            _directions = null;
            _routingResult = null;
            _alternativeRoute = 0;
            _status = new NaviStatus() { ResultOk = false };

            _stations = RouteEx.JustStations(rwps);
            // Unlike CalcRoute, this variant returns the status instead of invoking StatusAction
            // in the early cases.
            if (_stations.Count == 0)
            {
                _status.ResultSummary = AppResources.TextEmpty;
                _status.ResultOk = true;
            }
            else if (_stations.Count == 1)
            {
                _status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.RouteWP, _stations.Count);
                _status.CountPoints = 1;
                _status.ResultOk = true;
            }
            else if (_stations.Count <= MAXSTATIONS)
            {
                _status.IsBusy = true;
                progress?.Invoke(string.Format(AppResources.NaviCalculating, _stations.Count.ToString(), "TomTom"), eReportStatus.Busy, 0);
                // QuickCalc skips the web service; NaviOffroad fills status, directions and track
                // through the ref arguments.
                if (profile.QuickCalc)
                {
                    NaviOffroad.QuickCalc(rwps, profile, progress, ref _status, ref _resultDirectons, ref _resultTrack);
                }
                else
                {
                    // Awaited, so the returned status is final; DoCalcRoute still invokes
                    // StatusAction as well when it is set.
                    await DoCalcRoute(_stations, profile);
                }
            }
            else
            {
                // Same limit as CalcRoute, but the text comes from the localized resources.
                _status.ResultSummary = string.Format(AppResources.RtTooMuchStations, MAXSTATIONS);
            }

            return _status;
        }

        /// <summary>
        /// Builds the request from the stations and profile, downloads and evaluates it; any
        /// exception is stored in _status.Error, and the finally block always clears IsBusy and
        /// notifies StatusAction when set.
        /// </summary>
        async Task DoCalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            try
            {
                _rwpCount = rwps.Count;
                // Coordinates are written as lat,lon with five decimals in US format and joined by
                // semicolons, e.g. two stations give "48.13743,11.57549;52.52001,13.40495".
                string points = string.Join(";", rwps.Select(r => 
                    string.Format("{0},{1}", Units.FormatDouble5US(r.Lat), Units.FormatDouble5US(r.Lon))));

                // Vehicletype
                string vt = profile.HasFlag(OptionFlags.VehicleCar) ? "car"
                          : profile.HasFlag(OptionFlags.VehicleTruck) ? "truck"
                          : profile.HasFlag(OptionFlags.VehicleWalking) ? "pedestrian"
                          : profile.HasFlag(OptionFlags.VehicleBicycle) ? "bicycle"
                          : profile.HasFlag(OptionFlags.VehicleMotorcycle) ? "motorcycle"
                          : "car";

                // A motorcycle profile requests the eco route type even if the shortest flag is
                // also set; shortest comes next, and everything else is fast.
                string calctype = profile.HasFlag(OptionFlags.VehicleMotorcycle) ? "eco"
                                : profile.HasFlag(OptionFlags.VehicleShortest) ? "shortest"
                                : "fast";

                // Collects the avoid values as a comma-terminated list; because avoid={3} is the
                // last parameter of the URL, the further parameters appended below each start with
                // '&'. Ferries and toll roads without traffic give
                // "ferries,tollRoads,&traffic=false".
                string avoid = "";
                // avoid
                if (profile.HasOption(MoreOptionFlags.OptionAvoidFerries)) avoid += "ferries,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidToll)) avoid += "tollRoads,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidHighway)) avoid += "motorways,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidSameRoadTwice)) avoid += "alreadyUsedRoads,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidUnpaved)) avoid += "unpavedRoads,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidBorderCrossing)) avoid += "borderCrossings,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidTunnels)) avoid += "tunnels,";
                if (profile.HasOption(MoreOptionFlags.OptionAvoidLowEmmisionZones)) avoid += "carpools,";

                // The traffic parameter is always appended, either true or false.
                if (profile.HasOption(MoreOptionFlags.OptionAvoidTraffic))
                    avoid += "&traffic=true";
                else
                    avoid += "&traffic=false";
                if (profile.HasOption(MoreOptionFlags.OptionOptimize)) avoid += "&computeBestOrder=true";

                // Up to three alternatives are requested; each returned route is summarized below.
                if (profile.HasOption(MoreOptionFlags.AlternativeRoutes)) avoid += "&maxAlternatives=3";

                // Truck 
                if (profile.HasFlag(OptionFlags.VehicleTruck) && profile.Truck != null)
                {
                    // Weight is multiplied by 1000 and truncated, so 7.5 becomes 7500; length,
                    // width and height are written with two decimals in US format.
                    string truck = string.Format("&vehicleWeight={0}&vehicleLength={1}&vehicleWidth={2}&vehicleHeight={3}",
                        (int)(profile.Truck.Weight * 1000),
                        Units.FormatDouble2US(profile.Truck.Length),
                        Units.FormatDouble2US(profile.Truck.Width),
                        Units.FormatDouble2US(profile.Truck.Height));
                    avoid += truck;
                }

                // Placeholders: {0} points, {1} route type, {2} travel mode, {3} avoid list plus
                // extra parameters, {4} language, {5} key.
                var baseurl = "https://api.tomtom.com/routing/1/calculateRoute/{0}/json"
                      + "?key={5}&routeType={1}&travelMode={2}&instructionsType=human&language={4}&avoid={3}";
                string activeurl = string.Format(baseurl,
                        points,
                        calctype,
                        vt,
                        avoid,
                        AppResources.ResourceLanguage,
                        APIKEY);
                // Every argument of string.Format fills one placeholder of baseurl.
                var result = await HelperWeb.DownloadAsyncResult(activeurl, HelperWeb.eWhat.text);
                if (result.IsOk)
                {
                    // The whole reply is kept in _routingResult so tracks and directions for any
                    // alternative can be derived later without a new request.
                    _routingResult = HelperX.DeserialiseJsonString<TomTomRoutingResult.Root>(result.ResultAsString, false);

                    // One summary text per returned route, in the order of the reply, becomes
                    // ResultSummaries.
                    var alt = new List<string>();
                    // RouteSummary also writes length, duration and point count into _status.
                    // After this loop, those fields are set again from the selected route.
                    for (int i = 0; i < _routingResult.routes.Count; i++)
                    {
                        alt.Add(RouteSummary(i));
                    }
                    // Repeats the summary for the selected route (index 0 after the reset) so the
                    // final length, duration and point count belong to it.
                    RouteSummary(_alternativeRoute);
                    _status.ResultSummaries = alt;

                    _status.ResultOk = true;
                    // A fresh MoreData must exist before SetMoreData adds jam and alternative
                    // sections to it.
                    _status.MoreData = new MoreData();

                    // Add original route
                    SetMoreData(_routingResult, ResultTrack, false);

                    // If possible add traffic data
                    if (profile.HasOption(MoreOptionFlags.OptionAvoidTraffic))
                    {
                        // With the traffic option the traffic summary is appended, and a second
                        // request differing only in the traffic parameter is sent; its jam
                        // sections are added with start offset 0 and point indices taken from its
                        // own track. If that download fails, the first result stays unchanged.
                        _status.ResultSummary += "\r\n" + _status.MoreData.TrafficSummary;
                        var withtraffic = activeurl.Replace("&traffic=true", "&traffic=false");
                        var resultwithtraffic = await HelperWeb.DownloadAsyncResult(withtraffic, HelperWeb.eWhat.text);
                        if (resultwithtraffic.IsOk)
                        {
                            var withrouingresult = HelperX.DeserialiseJsonString<TomTomRoutingResult.Root>(resultwithtraffic.ResultAsString, false);
                            Segment withtrack = GetSegment(withrouingresult, _alternativeRoute);
                            withtrack.RecalcDistanceCourse();
                            SetMoreData(withrouingresult, withtrack, true);
                        }
                    }
                }
                else
                {
                    // Download failed: the error message becomes the summary and ResultOk stays
                    // false.
                    _status.ResultSummary = result.ErrorMessage;
                }
            }
            catch (Exception exp)
            {
                _status.Error = exp;
            }
            finally
            {
                _status.IsBusy = false;
                StatusAction?.Invoke(_status);
            }
        }
        #endregion



        int _rwpCount;
        /// <summary>
        /// Index into _routingResult.routes of the route used for the track, directions, summary
        /// and jam sections.
        /// </summary>
        int _alternativeRoute = 0;
        /// <summary>
        /// Lazy cache for AlternativeSegments; cleared whenever the selected route changes.
        /// </summary>
        Segments _alternativeSegments = null;
        /// <summary>
        /// Switch to an alternative-Route
        /// </summary>
        /// <param name="index"></param>
        public void SetAlternativeRoute(int index)
        {
            // The index must be within the returned routes, as SetMoreData reads routes with it;
            // clearing the caches makes the track, directions and DirectionsOnroad follow the new
            // route on their next use.
            _resultDirectons = null;
            _resultTrack = null;
            _directions = null;
            _alternativeRoute = index;
            _alternativeSegments = null;
            SetMoreData(_routingResult, ResultTrack, false);
        }

        /// <summary>
        /// Builds the track of every route except the selected one by stepping _alternativeRoute
        /// through all indices and clearing _resultTrack so ResultTrack rebuilds each time; with
        /// three routes and index 1 selected it holds routes 0 and 2. The index is restored and the
        /// track cache cleared afterwards, and without a reply the loop does not run and the list
        /// stays empty.
        /// </summary>
        public Segments AlternativeSegments
        {
            get
            {
                if (_alternativeSegments == null)
                {
                    var keep_r = _alternativeRoute;
                    _alternativeSegments = new Segments();
                    _alternativeRoute = 0;
                    while (_alternativeRoute < _routingResult?.routes.Count())
                    {
                        _resultTrack = null;
                        if (_alternativeRoute != keep_r)
                            _alternativeSegments.Add(ResultTrack);
                        _alternativeRoute++;
                    }
                    _alternativeRoute = keep_r;
                    _resultTrack = null;
                }
                return _alternativeSegments;
            }
        }

        #region parsestring for new locations

        /// <summary>
        /// Besides returning "Length: ... Duration: ..." text for the route, it writes that route's
        /// length, duration and instruction count into _status, so the last call decides those
        /// fields.
        /// </summary>
        string RouteSummary(int routeindex = 0)
        {
            var route = _routingResult.routes[routeindex];
            _status.LengthMeters = route.summary.lengthInMeters;
            _status.DurationSeconds = route.summary.travelTimeInSeconds;
            _status.CountPoints = route.guidance.instructions.Count;
            var result = AppResources.Length + ": " + Units.ToStringDist((int)_status.LengthMeters, false, false, false, false)
                + " " + AppResources.TextDuration2 + ": " + Units.ToStringDuration(TimeSpan.FromSeconds(_status.DurationSeconds));
            return result;
        }

        /// <summary>
        /// Adds to _status.MoreData the traffic jams of the selected route that last more than 150
        /// seconds or are MAJOR, plus one section per other route; resulttrack must be built from
        /// the same reply, because jam start and end point indices index into it.
        /// </summary>
        void SetMoreData(TomTomRoutingResult.Root routingresult, Segment resulttrack, bool ignorestart)
        {
            if (routingresult?.routes == null)
                return;

            if (routingresult.routes[_alternativeRoute].sections != null)
            {
                foreach (var s in routingresult.routes[_alternativeRoute].sections)
                {
                    if (s.sectionType == "TRAFFIC_JAM")
                    {
                        // Offsets come from the track's running totals: a jam from a point at 1200
                        // m to one at 1850 m starts at 1200 and is 650 m long, unless ignorestart
                        // forces the start to 0.
                        if (s.delayInSeconds > 150 || s.simpleCategory == "MAJOR")
                        {
                            var moredatasection = new MoreData.Section()
                            {
                                BeginInRouteMeter = ignorestart ? 0 : resulttrack[s.startPointIndex].TotalMeters,
                                LengthMeter = resulttrack[s.endPointIndex].TotalMeters - resulttrack[s.startPointIndex].TotalMeters,
                                DelaySeconds = s.delayInSeconds,
                                SectionType = s.sectionType,
                                SimpleCategorie = s.simpleCategory
                            };
                            // A jam equal to one already stored is not added again, which matters
                            // when the traffic reply repeats jams of the first reply.
                            if (_status.MoreData.Sections.FirstOrDefault(sec => sec.Equals(moredatasection)) == null)
                            {
                                _status.MoreData.Sections.Add(moredatasection);
                                // Copies the track points from start to end index inclusive as the
                                // jam's own segment.
                                for (int i = s.startPointIndex; i <= s.endPointIndex; i++)
                                {
                                    moredatasection.Segment.Add(resulttrack[i]);
                                }
                            }
                        }
                    }
                }
            }

            //Add alternative-Routes
            if (routingresult.routes.Count > 1) //Alternatives
            {
                // Every route other than the selected one becomes an AlternativeRoute section
                // carrying its full track.
                for (int r = 0; r < routingresult.routes.Count; r++)
                {
                    if (r != _alternativeRoute)
                    {
                        var moredatasection = new MoreData.Section()
                        {
                            SectionType = "AlternativeRoute",
                            Segment = GetSegment(routingresult, r)
                        };
                        _status.MoreData.Sections.Add(moredatasection);
                    }
                }
            }
        }


        /// <summary>
        /// Built on first read from the selected route, with distances recalculated before it is
        /// returned; without a reply a new empty segment is returned each time and nothing is
        /// cached.
        /// </summary>
        public Segment ResultTrack
        {
            get
            {
                if (_resultTrack == null && _routingResult != null)
                {
                    _resultTrack = GetSegment(_routingResult, _alternativeRoute);
                    _resultTrack.RecalcDistanceCourse();
                }
                return _resultTrack ?? new Segment { };
            }
            set
            {
                // A set track stays in use until the next calculation or route switch clears the
                // cache.
                _resultTrack = value;
            }
        }


        /// <summary>
        /// Concatenates the points of all legs of route i in order; IdParent records the route
        /// index so the points of alternatives stay distinguishable. On any exception the points
        /// gathered so far are returned, e.g. an index beyond the routes gives an empty segment.
        /// </summary>
        Segment GetSegment(TomTomRoutingResult.Root routingresult, int i)
        {
            Segment ret = new Segment();
            try
            {
                foreach (var leg in routingresult.routes[i].legs)
                {
                    foreach (var loc in leg.points)
                    {
                        // Build a list of trackpoints
                        Trackpoint tp = new Trackpoint
                        {
                            Lon = loc.longitude,
                            Lat = loc.latitude,
                            IdParent = i  // Alternative-Routes-Segments!!!
                        };
                        ret.Add(tp);
                    }
                }
            }
            catch (Exception)
            {
            }
            return ret;
        }

        /// <summary>
        /// Built on first read from the guidance instructions of the selected route; instructions
        /// mapped to Skip are dropped. Instructions DEPARTURE, TURN_LEFT, WAYPOINT, ARRIVE with
        /// three stations yield station 0 as Start, a new point named "(2" turning left, station 1
        /// as IntermidiateDest and station 2 as Destination.
        /// </summary>
        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                if (_resultDirectons == null)
                {
                    _resultDirectons = new List<RouteWaypoint>();
                    var route = _routingResult?.routes[_alternativeRoute];
                    if (route != null)
                    {
                        // Counts stations passed; each WAYPOINT instruction moves it on by one, so
                        // their number must stay below the station count.
                        int curr_rp_stay = 0;
                        foreach (var i in route.guidance.instructions)
                        {
                            eManeuver m = GetManeuverSymbol(i);
                            if (m != eManeuver.Skip)
                            {
                                RouteWaypoint rp = new RouteWaypoint();
                                // The first kept instruction always stands for the first station,
                                // whatever its maneuver.
                                if (_resultDirectons.Count == 0)
                                {
                                    curr_rp_stay = 0;
                                    rp = _stations[0];
                                    m = eManeuver.Start;
                                }
                                else if (i.instructionType == "WAYPOINT")
                                {
                                    curr_rp_stay++;
                                    rp = _stations[curr_rp_stay];
                                    m = eManeuver.IntermidiateDest;
                                }
                                else if (i.instructionType == "ARRIVE")
                                {
                                    // ARRIVE always maps to the last station, even if fewer
                                    // WAYPOINT instructions came before it.
                                    curr_rp_stay = _stations.Count - 1;
                                    rp = _stations[curr_rp_stay];
                                    m = eManeuver.Destination; // To use the right symbol when back station not included!
                                }
                                else
                                {
                                    // Ordinary turns get a new waypoint at the instruction point,
                                    // named by its 1-based position in the list.
                                    rp = new RouteWaypoint()
                                    {
                                        Name = "(" + (_resultDirectons.Count + 1).ToString(),
                                        Lat = i.point.latitude,
                                        Lon = i.point.longitude,
                                        Flags = 262144
                                    };
                                }
                                // Offset, time, text and maneuver come from the instruction for
                                // stations and turn points alike.
                                rp.TotalMeters = i.routeOffsetInMeters;
                                rp.TotalSeconds = i.travelTimeInSeconds;
                                rp.Info = i.message;
                                rp.ManeuverType = m;
                                if (i.roundaboutExitNumber != null) rp.ManeuverRoundaboutExit = (int)i.roundaboutExitNumber;
                                _resultDirectons.Add(rp);
                            }
                        }
                    }
                    else
                    {
                        // Without a reply, a single station still yields a one-entry list so
                        // callers always get a start point.
                        if (_stations?.Count == 1)
                            _resultDirectons.Add(_stations[0]);
                    }
                }
                return _resultDirectons;
            }
            set { _resultDirectons = value; }
        }

        /// <summary>
        /// Keeps only the characters outside angle brackets, so "&lt;b&gt;left&lt;/b&gt; onto"
        /// becomes "left onto"; a text containing ARRIVE is first extended to ARRIVE DESTINATION.
        /// </summary>
        string GetInstruction(string html_instruction)
        {
            // MapQuest-HTML Cleaner 
            // <img src="http://content.mqcms.com/mapquest/maneuvers/165.gif" align="middle" width="26px" height="26px" alt="Turn right onto I-25 S"/> 
            // <b>right</b> on<b>I-25 S</b> -  
            // <b>left</b> onto<b>GLENDALE AV</b> -  
            // <b>right</b> at the 1st traffic signal    <div style="font-size:0.8em;padding-left:37px"> Continue for 1.4 miles</div>
            // <b>left</b>    <div style="font-size:0.8em;padding-left:37px"> Continue for 4 miles</div>
            // <b>right</b> onto<b>I-10 W</b> - Toll road<div style="font-size:0.8em;padding-left:37px">Continue for 347 miles</div>
            // <b>arrive destination</b> - goal is on left 

            if (html_instruction.Contains("ARRIVE"))
            {
                html_instruction = html_instruction.Replace("ARRIVE", "ARRIVE DESTINATION");
            }

            string instruction = "";
            bool skip = true;
            foreach (var s in html_instruction)
            {
                if (s == '<')
                    skip = false;
                else if (s == '>')
                    skip = true;
                else if (skip)
                    instruction += s.ToString();
            }
            return instruction;
        }

        /// <summary>
        /// Maps the service's maneuver names to symbols; RightSideDriving picks the right- or
        /// left-hand variant, REROUTE yields Skip so ResultDirectons drops it, and unknown names
        /// fall back to Straight.
        /// </summary>
        eManeuver GetManeuverSymbol(TomTomRoutingResult.Instruction instruction)
        {
            switch (instruction.maneuver)
            {
                case "DEPARTURE": return eManeuver.Start;
                case "ARRIVE": return eManeuver.Destination;
                case "STRAIGHT": return eManeuver.Straight;
                case "KEEP_LEFT": return eManeuver.KeepLeft;
                case "BEAR_LEFT": return eManeuver.HalfLeft;
                case "TURN_LEFT": return eManeuver.Left;
                case "SHARP_LEFT": return eManeuver.SharpLeft;
                case "KEEP_RIGHT": return eManeuver.KeepRight;
                case "BEAR_RIGHT": return eManeuver.HalfRight;
                case "TURN_RIGHT": return eManeuver.Right;
                case "SHARP_RIGHT": return eManeuver.SharpRight;
                case "LEAVE_MOTORWAY": return eManeuver.RampLeft;
                case "ENTER_MOTORWAY": return eManeuver.RampRight;
                case "MAKE_UTURN": return eManeuver.UTurnRight;
                case "TAKE_FERRY": return eManeuver.Ferry;
                case "ENTER_FREEWAY": if (instruction.RightSideDriving) return eManeuver.RampRight; else return eManeuver.RampLeft;
                case "TAKE_EXIT_RIGHT": if (instruction.RightSideDriving) return eManeuver.RampRight; else return eManeuver.RampLeft;
                case "ENTER_ROUNDABOUT": if (instruction.RightSideDriving) return eManeuver.RoundAboutRight1200; else return eManeuver.RoundAboutLeft1200;
                case "CHANGE_PLATFORM": if (instruction.RightSideDriving) return eManeuver.UTurnRight; else return eManeuver.UTurnLeft;
                case "TAKE_ROUNDABOUT_2":
                case "TAKE_ROUNDABOUT_3":
                case "TAKE_ROUNDABOUT_4":
                case "TAKE_ROUNDABOUT_5":
                case "TAKE_ROUNDABOUT_6":
                case "TAKE_ROUNDABOUT_7":
                case "TAKE_ROUNDABOUT_8":
                case "TAKE_ROUNDABOUT_9":
                case "TAKE_ROUNDABOUT_10":
                case "TAKE_ROUNDABOUT_11":
                case "TAKE_ROUNDABOUT_12":
                case "TAKE_ROUNDABOUT":
                    // The turn angle is divided by 22.5 so each band of two units spans 45
                    // degrees: +90 degrees gives 4, which falls in +3..+5 and maps to the three
                    // o'clock symbol, and a missing angle counts as 0 and maps to twelve o'clock.
                    double xxx = (instruction.turnAngleInDecimalDegrees ?? 0) / (22.5);
                    if (instruction.RightSideDriving)
                    {
                        if (HelperX.IsBetween(xxx, -1, +1)) return eManeuver.RoundAboutRight1200;
                        else if (HelperX.IsBetween(xxx, +1, +3)) return eManeuver.RoundAboutRight0130;
                        else if (HelperX.IsBetween(xxx, +3, +5)) return eManeuver.RoundAboutRight0300;
                        else if (HelperX.IsBetween(xxx, +5, +7)) return eManeuver.RoundAboutRight0430;

                        else if (HelperX.IsBetween(xxx, -1, -3)) return eManeuver.RoundAboutRight1030;
                        else if (HelperX.IsBetween(xxx, -3, -5)) return eManeuver.RoundAboutRight0900;
                        else if (HelperX.IsBetween(xxx, -5, -7)) return eManeuver.RoundAboutRight0730;
                        else if (xxx > 7 || xxx < -7) return eManeuver.UTurnRight;
                    }
                    else
                    {
                        if (HelperX.IsBetween(xxx, -1, +1)) return eManeuver.RoundAboutLeft1200;
                        else if (HelperX.IsBetween(xxx, +1, +3)) return eManeuver.RoundAboutLeft0130;
                        else if (HelperX.IsBetween(xxx, +3, +5)) return eManeuver.RoundAboutLeft0300;
                        else if (HelperX.IsBetween(xxx, +5, +7)) return eManeuver.RoundAboutLeft0430;

                        else if (HelperX.IsBetween(xxx, -1, -3)) return eManeuver.RoundAboutLeft1030;
                        else if (HelperX.IsBetween(xxx, -3, -5)) return eManeuver.RoundAboutLeft0900;
                        else if (HelperX.IsBetween(xxx, -5, -7)) return eManeuver.RoundAboutLeft0730;
                        else if (xxx > 7 || xxx < -7) return eManeuver.UTurnLeft;
                    }
                    // Reached when no band matched; the plain roundabout symbol is used.
                    return eManeuver.RoundAbout;

                case "WAYPOINT": return eManeuver.IntermidiateDest;
                case "REROUTE": return eManeuver.Skip;
                default: return eManeuver.Straight;
            }
        }
        #endregion

        public void Dispose()
        {

        }
    }
}
