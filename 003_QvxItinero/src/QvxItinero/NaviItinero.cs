/*
 * Computes road routes with Itinero from a routing file and turns them into a track and a list of
 * turn-by-turn waypoints for on-road guidance. A calculation first clears earlier results and
 * keeps only the station waypoints. For two or more stations it loads the database through
 * QmrCache, and DoCalcRoute then resolves each station to a road point and calculates the route
 * off the calling thread. It reports through the shared NaviStatus and StatusAction. ResultTrack
 * and ResultDirectons are built lazily from the route and cached, and location updates feed a
 * DirectionsOnroad built from them.
 */
using Itinero;
using Itinero.Navigation.Instructions;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using LanraVia.Helper;
using Route = Itinero.Route;
using Itinero.Exceptions;

namespace QvxItinero
{
    public class NaviItinero : INavi, IDisposable
    {
        /// <summary>
        /// Shared by every instance: a resolved road point is reused by any later calculation with
        /// the same key (coordinate text, Itinero profile name and routing file name). This way a
        /// station is resolved against the network only once per profile and file.
        /// </summary>
        static ObjectCache<string, RouterPoint> _routerpointsCache = new ObjectCache<string, RouterPoint>();

        private Route _calculatedRoute;
        private RouterPoint[] _routerPoints;
        private List<RouteWaypoint> _stations;
        private List<RouteWaypoint> _resultDirectons;
        private Segment _resultTrack;
        private IDirections _directions;
        private string _qmrFile;
        private RouterDbEx _routerDbEx;

        public RouterPoint[] ResolvedPoints => _routerPoints;
        public Action<NaviStatus> StatusAction { get; set; }
        public NaviStatus Status => _status;
        public Route ResultingRoute => _calculatedRoute;
        public OptionFlags Engine => OptionFlags.EngineOnroadQMR;

        /// <summary>
        /// Replaced by each CalcRoute and CalcRouteAsync call. DirectionsOnroad is handed this
        /// object, so a new status also needs a new directions object, which is why both calc
        /// methods clear _directions.
        /// </summary>
        NaviStatus _status = new NaviStatus();

        public NaviItinero(string qmrfile)
        {
            _qmrFile = qmrfile;
        }

        /// <summary>
        /// Restores a stored result only when the route has both a summary and a navigation track:
        /// the status is marked OK, the given waypoints become the directions and the track is
        /// rebuilt. Otherwise the instance starts with an empty status.
        /// </summary>
        public NaviItinero(string qmrfile, LanraVia.Db.Route route, List<RouteWaypoint> rwps) : this(qmrfile)
        {
            if (route != null && !string.IsNullOrEmpty(route.Summary) && route.Navitrack != null)
            {
                _status.ResultOk = true;
                _status.ResultSummary = route.Summary;
                ResultDirectons = rwps;
                _resultTrack = new Segment(route.Navitrack);
            }
        }

        public void Close()
        {
        }

        public NaviStatus ProcessNewLocation(Coordinate newlocation)
        {
            if (_status.ResultOk)
            {
                // Built on first use after a successful result, from the lazily computed track and
                // directions; it keeps updating the same status object that is returned.
                if (_directions == null)
                {
                    _directions = new DirectionsOnroad(ResultTrack, ResultDirectons, _status);
                }
                _directions.NewLocation(newlocation);
            }
            return _status;
        }

        /// <summary>
        /// Works like ProcessNewLocation, but the status goes to the callback, which is called even
        /// when there is no result yet.
        /// </summary>
        public void NewLocation(Coordinate newlocation, Action<NaviStatus> locationaction)
        {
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

        public List<Profile> GetSupportedProfiles()
        {
            // Loads or reuses the routing file through QmrCache without full loading, so listing
            // profiles keeps the database stream-backed; the instance also keeps it.
            _routerDbEx = QmrCache.GetRouterDb(_qmrFile, false);
            return _routerDbEx.QvxProfiles;
        }

        public List<MoreOptionFlags> GetSupportedOptions(Profile profile)
        {
            return new List<MoreOptionFlags>() { MoreOptionFlags.AllowAreaRouting };
        }

        public void CalcRoute(List<RouteWaypoint> rwps, Profile profile)
        {
            // All cached results are cleared first, so the lazy ResultTrack and ResultDirectons
            // getters rebuild from the new route instead of returning the previous one.
            _resultDirectons = null;
            _resultTrack = null;
            _directions = null;
            _calculatedRoute = null;
            _status = new NaviStatus() { ResultOk = false };
            _stations = rwps.JustStations();
            // Zero or one station needs no routing and is reported at once. StatusAction is
            // invoked here and below without a null check, so it must be set before CalcRoute is
            // called.
            if (_stations.Count == 0)
            {
                _status.ResultSummary = AppResources.TextEmpty;
                _status.ResultOk = true;
                StatusAction(_status);
                return;
            }
            if (_stations.Count == 1)
            {
                _status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.Waypoint, _stations.Count);
                _status.ResultOk = true;
                _status.CountPoints = 1;
                StatusAction(_status);
                return;
            }

            _status.IsBusy = true;
            _status.ResultSummary = string.Format(AppResources.NaviCalculating, _stations.Count.ToString(), "QMR");
            StatusAction(_status);

            // AllowAreaRouting asks QmrCache for a fully loaded database, which replaces a
            // stream-backed copy already cached for the same file.
            _routerDbEx = QmrCache.GetRouterDb(profile.RouterDb, profile.HasOption(MoreOptionFlags.AllowAreaRouting));
            // The task is not awaited, so CalcRoute returns while still busy; the final status
            // arrives through StatusAction from the finally block in DoCalcRoute.
            DoCalcRoute(_stations, profile); // runs async, sets _status
        }

        public async Task<NaviStatus> CalcRouteAsync(List<RouteWaypoint> rwps, Profile profile, ReportProgressDelegate progress)
        {
            _resultDirectons = null;
            _resultTrack = null;
            _directions = null;
            _calculatedRoute = null;
            _status = new NaviStatus() { ResultOk = false };

            _stations = rwps.JustStations();
            if (_stations.Count == 0)
            {
                _status.ResultSummary = AppResources.TextEmpty;
                _status.ResultOk = true;
            }
            else
            {
                // QuickCalc bypasses Itinero and fills status, directions and track by reference
                // from all waypoints, not only the stations.
                if (profile.QuickCalc)
                {
                    NaviOffroad.QuickCalc(rwps, profile, progress, ref _status, ref _resultDirectons, ref _resultTrack);
                }
                else
                {
                    _status.IsBusy = true;
                    progress("loading " + Path.GetFileName(profile.RouterDb), eReportStatus.Progressbar, 0);
                    _routerDbEx = QmrCache.GetRouterDb(profile.RouterDb, profile.HasOption(MoreOptionFlags.AllowAreaRouting));
                    progress(string.Format(AppResources.NaviCalculating, _stations.Count.ToString(), "QMR"), eReportStatus.Progressbar, 0);
                    // A single station also goes through DoCalcRoute, which returns a one-point
                    // result once it is resolved; the status is both passed to StatusAction and
                    // returned.
                    await DoCalcRoute(_stations, profile); // runs async, sets _status
                }
            }
            return _status;
        }

        private async Task DoCalcRoute(List<RouteWaypoint> rwps, Profile qvx_navi_profile)
        {
            Itinero.Profiles.Profile itineroprofile = null;
            try
            {
                // Itinero profiles are keyed by the app profile's flags, as mapped in RouterDbEx.
                // A missing key throws into the general catch, whose message becomes the summary.
                if (!_routerDbEx.ItineroProfiles.TryGetValue(qvx_navi_profile.Flags, out itineroprofile))
                    throw new Exception("Profile not found " + qvx_navi_profile);

                // Awaiting Task.Run rethrows the original exception, so a RouteNotFoundException
                // from the router still reaches its own catch below.
                await Task.Run(() =>
                {
                    var router = new Itinero.Router(_routerDbEx.RouterDb);
                    MeasureElapsedTime me = new MeasureElapsedTime();

                    // find the points on the road
                    // test 60m to 5000m around the supplied point
                    float[] searchdistances = { 60f, 500f, 5000f };

                    _routerPoints = new RouterPoint[rwps.Count];
                    for (int i = 0; i < rwps.Count; i++)
                    {
                        // The key joins the ToString5ll coordinate text, the Itinero profile name
                        // and the file name, so the same spot is resolved separately for another
                        // profile or file.
                        var cachekey = rwps[i].Coordinate.ToString5ll() + itineroprofile.FullName + _routerDbEx.Name;
                        if (!_routerpointsCache.ContainsKey(cachekey))
                        {
                            Itinero.Result<RouterPoint> resolved = null;
                            // The search radius widens only while resolving fails. For example, a
                            // station whose nearest usable road is 300 m away fails at 60 m,
                            // succeeds at 500 m and stops there. Failing at 5000 m throws with the
                            // router message, the position and the name.
                            for (int j = 0; j < searchdistances.Length; j++)
                            {
                                resolved = router.TryResolve(itineroprofile, (float)rwps[i].Lat, (float)rwps[i].Lon, searchdistances[j]);
                                if (!resolved.IsError)
                                {
                                    _routerpointsCache.AddItem(cachekey, resolved.Value);
                                    break;
                                }
                            }
                            if (resolved.IsError)
                                throw new Exception(resolved.ErrorMessage + "\n" + rwps[i].Pos.ToString() + " - " + rwps[i].Name);
                        }
                        _routerPoints[i] = _routerpointsCache[cachekey];
                    }
                    // With one resolved point, that point alone becomes the track and the
                    // directions, and no routing is done.
                    if (_routerPoints.Length == 1)
                    {
                        _status.ResultSummary = DbHelper.CountRecords(EnumsConsts.eDatatypes.Waypoint, _stations.Count);
                        _status.CountPoints = 1;
                        _resultTrack = new Segment(new Coordinate[] { rwps[0].Coordinate });
                        _resultDirectons = new List<RouteWaypoint>() { rwps[0] };
                        _status.ResultOk = true;
                        return;
                    }

                    string warn = string.Empty;
                    // get Course, and pass them to the router if any
                    if (rwps.Any(r => r.Course != 0))
                    {
                        // A course of 0 counts as no heading and becomes null, so only nonzero
                        // courses constrain the router.
                        float?[] heading = new float?[_routerPoints.Length];
                        for (int i = 0; i < _routerPoints.Length; i++)
                        {
                            heading[i] = rwps[i].Course == 0 ? null : (float?)rwps[i].Course;
                        }
                        try
                        {
                            _calculatedRoute = router.TryCalculate(itineroprofile, _routerPoints, 0, heading)?.Value;
                        }
                        catch (Exception ex)
                        {
                            // Only this one error is recovered, by calculating again without
                            // headings and adding a warning to the summary; any other exception is
                            // rethrown.
                            if (ex.Message.Contains("Value cannot be null") && ex.Message.Contains("Parameter name: nodeBasedGraph"))
                            {
                                // retry w/o rwps, gives ex: "Value cannot be null. \r\nParameter name: nodeBasedGraph"
                                if (heading.Any(d=>d.HasValue))
                                {
                                    _calculatedRoute = router.TryCalculate(itineroprofile, _routerPoints)?.Value;
                                    warn = ", directions on rwps not supported with this profile";
                                }
                            }
                            else
                                throw;
                        }
                    }
                    else
                    {
                        // Without headings Calculate is used, which throws when no route exists;
                        // that is caught below as RouteNotFoundException.
                        _calculatedRoute = router.Calculate(itineroprofile, _routerPoints);
                    }
                    me.PrintElapsed("Calculate route");
                    // Reading Summary also fills length, duration and point count in the status,
                    // so it has to run before ResultOk is set and reported.
                    _status.ResultSummary = Summary + warn;
                    _status.ResultOk = true;
                });
            }
            catch (RouteNotFoundException ex)
            {
                _status.Error = ex;
                // Lists each resolved road point so the message shows which positions the router
                // could not connect.
                _status.ResultSummary = "No route found for these points and vehicle:\n" + itineroprofile.FullName + "\n" + RouterPointsInfo;
            }
            catch (Exception ex)
            {
                _status.Error = ex;
                _status.ResultSummary = ex.Message;
            }
            finally
            {
                // Runs on success and on every error, so busy is always cleared and StatusAction,
                // if set, always gets the final status.
                _status.IsBusy = false;
                StatusAction?.Invoke(_status);
            }
        }

        private string RouterPointsInfo
        {
            get
            {
                var s = "";
                foreach (var routerPoint in _routerPoints)
                    LanraVia.HelperX.AddToString(ref s, "\n", routerPoint+"");
                return s;
            }
        }

        private string Summary
        {
            get
            {
                if (_calculatedRoute != null)
                {
                    _status.LengthMeters = _calculatedRoute.TotalDistance;
                    _status.DurationSeconds = _calculatedRoute.TotalTime;
                    _status.CountPoints = _calculatedRoute.Stops.Count();
                    // Arguments 0 to 2 fill the resource template; the appended {3} shows
                    // CountPoints, which was just set to the same stop count as argument 2.
                    return string.Format(AppResources.TextRouteSummary + " ({3})",
                        Units.ToStringDist(_status.LengthMeters),
                        Units.ToStringDuration(TimeSpan.FromSeconds(_status.DurationSeconds)),
                        _calculatedRoute.Stops.Count(),
                        _status.CountPoints);
                }
                else
                    return "no route";
            }
        }

        public Segment ResultTrack
        {
            get
            {
                // The track is converted once from the route shape and cached, and a missing
                // elevation becomes 0. With neither a stored track nor a route, a fresh empty
                // segment is returned each time and not cached, so callers never get null.
                if (_resultTrack == null && _calculatedRoute != null)
                {
                    _resultTrack = new Segment();
                    for (int i = 0; i < _calculatedRoute.Shape.Length; i++)
                    {
                        var c = _calculatedRoute.Shape[i];
                        _resultTrack.Add(new Trackpoint() { Lat = c.Latitude, Lon = c.Longitude, Alt = c.Elevation ?? 0 });
                    }
                }
                return _resultTrack ?? new Segment();
            }
            set => _resultTrack = value;
        }

        public List<RouteWaypoint> ResultDirectons
        {
            get
            {
                // Built once and cached even when empty. If building fails part-way, the exception
                // is swallowed below and the waypoints added up to that point remain.
                if (_resultDirectons == null)
                {
                    _resultDirectons = new List<RouteWaypoint>();
                    try
                    {
                        if (_calculatedRoute != null)
                        {
                            // get instructions in english or german
                            var lang = HelperX.IsGerman ? (Itinero.Navigation.Language.ILanguageReference)new Itinero.Navigation.Language.GermanLanguageReference() : new Itinero.Navigation.Language.DefaultLanguageReference();
                            IList<Instruction> localinstructions = _calculatedRoute.GenerateInstructions(_routerDbEx.RouterDb, lang);

                            // insert as instructions...
                            int cMatched = 0;
                            // Inner stations become instructions: for each stop from the second to
                            // the second-last, an intermediate-stop instruction is inserted before
                            // the first instruction with a larger shape index. Example: stop 1 at
                            // shape 40 and instructions at shapes 0, 25, 52 and 90 give an insert
                            // at index 2. This expects the route's stops to line up with
                            // _stations.
                            for (int i = 1; i < _stations.Count - 1; i++)
                            {
                                var shape = _calculatedRoute.Stops[i].Shape;
                                var nextpoint = localinstructions.First(x => x.Shape > shape);
                                var nextpos = localinstructions.IndexOf(nextpoint);
                                localinstructions.Insert(nextpos, new Instruction() { Type = "intermediatestop", Shape = shape, Text = "Station" });
                            }
                            foreach (Instruction instr in localinstructions)
                            {
                                Itinero.LocalGeo.Coordinate pos = _calculatedRoute.Shape[instr.Shape];
                                // Distance and time are taken from the shape meta entry at exactly
                                // this instruction's shape index.
                                var shapemeta = _calculatedRoute.ShapeMeta.FirstOrDefault(s => s.Shape == instr.Shape);
                                List<Itinero.Attributes.Attribute> attribs = shapemeta.Attributes.ToList();
                                RouteWaypoint rwp;
                                // Start, stop and intermediate stops reuse the station objects
                                // themselves, walked in order through cMatched, so those waypoints
                                // get their distance, time, maneuver and text overwritten. All
                                // other instructions become new waypoints flagged IsNotProfileRes,
                                // with the shape index stored in IdParent.
                                if (instr.Type == "start")
                                {
                                    cMatched = 0;
                                    rwp = _stations[cMatched];
                                }
                                else if (instr.Type == "stop")
                                {
                                    cMatched = _stations.Count - 1;
                                    rwp = _stations[cMatched];
                                }
                                else if (instr.Type == "intermediatestop")
                                {
                                    cMatched++;
                                    rwp = _stations[cMatched];
                                }
                                else
                                {
                                    rwp = new RouteWaypoint() { Lat = pos.Latitude, Lon = pos.Longitude, Flags=(int)Trackpoint.eFlags.IsNotProfileRes, IdParent=instr.Shape };
                                }
                                rwp.TotalMeters = shapemeta.Distance;
                                rwp.TotalSeconds = shapemeta.Time;
                                rwp.ManeuverType = GetManeuver(instr);
                                rwp.Info = ModifyManeuver(instr.Text);
                                _resultDirectons.Add(rwp);
                            }
                        }
                        else if (_stations?.Count == 1)
                        {
                            // Without a route, a single station is the whole direction list.
                            _resultDirectons.Add(_stations[0]);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                return _resultDirectons;
            }
            set => _resultDirectons = value;
        }


        /// <summary>
        /// Start, stop, intermediate stop and roundabout map by type alone, and only turn
        /// instructions are classified by their text; other types give None. The half-turn words
        /// are tested before plain left and right, because text with slightlyleft also contains
        /// left and would otherwise yield Left instead of HalfLeft.
        /// </summary>
        private eManeuver GetManeuver(Instruction instr)
        {
            switch (instr.Type)
            {
                case "start":
                    return eManeuver.Start;
                case "intermediatestop":
                    return eManeuver.IntermidiateDest;
                case "stop":
                    return eManeuver.Destination;
                case "roundabout":
                    return eManeuver.RoundAbout;
                case "turn":
                    break;
                default:
                    return eManeuver.None;
            }
            if (instr.Text.ContainsCaseInvariant("slightlyleft") ||
                instr.Text.ContainsCaseInvariant("halb links"))
                return eManeuver.HalfLeft;
            if (instr.Text.ContainsCaseInvariant("slightlyright") ||
                instr.Text.ContainsCaseInvariant("halb rechts"))
                return eManeuver.HalfRight;
            if (instr.Text.ContainsCaseInvariant("left") ||
                instr.Text.ContainsCaseInvariant("links"))
                return eManeuver.Left;
            if (instr.Text.ContainsCaseInvariant("right") ||
                instr.Text.ContainsCaseInvariant("rechts"))
                return eManeuver.Right;

            return eManeuver.None;

        }

        /// <summary>
        /// For German output, swaps the English fragments " on " and " direction " in the
        /// instruction text for " auf " and " Richtung "; for other languages the text is returned
        /// unchanged.
        /// </summary>
        private string ModifyManeuver(string text)
        {
            if (HelperX.IsGerman)
                return text.Replace(" on ", " auf ").Replace(" direction ", " Richtung ");
            return text;
        }

        public void Dispose()
        {
            Close();
        }

        public void SetAlternativeRoute(int index)
        {
        }

        public Segments AlternativeSegments { get; }
    }
}
