/*
 * Collects search jobs for online portals, offline vector maps and local SQLite databases into one
 * list, then runs them one after another and merges their results into a single SearchResults. The
 * Add methods only queue SearchJob objects, so they must be called before AsyncSearchAllJobs,
 * which walks the list in insertion order. CreateServer maps each job's SearchWhere to an
 * IOnlinePortal, and AsyncSearchJob calls that portal's Search. One static CancellationTokenSource
 * is shared by every instance, so starting or cancelling a run affects whatever run is in
 * progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Localization;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;
using LanraVia.Search;

namespace LanraVia.Portal
{
    public class MultiSearch
    {
        /// <summary>
        /// Database set used only when AddVectormapSearch is given a null map, to find and open
        /// every map.
        /// </summary>
        private IAllDatatabases _allMyData;
        /// <summary>
        /// Jobs in the order they were added; AsyncSearchAllJobs runs them in this order and treats
        /// the last one specially when reporting.
        /// </summary>
        private List<SearchJob> _jobs;
        /// <summary>
        /// Online portal jobs get 20 as MaxResults and offline database and vector map jobs get 50,
        /// set in the constructor.
        /// </summary>
        private int _maxHitsOnline, _maxHitsOffline;
        /// <summary>
        /// Last center passed to any Add method; after a run it becomes the start point of each
        /// hit's vector.
        /// </summary>
        private Coordinate _center;
        /// <summary>
        /// Radius handed to results.PrepareStatus; only AddVectormapSearch and AddPortalSearch with
        /// a center set it.
        /// </summary>
        private int _radiusMeter;

        /// <summary>
        /// Static, so it is shared by all instances: a new run on any instance cancels the run
        /// started by another.
        /// </summary>
        private static CancellationTokenSource _checkCancelTokenSource;

        public MultiSearch(IAllDatatabases allmydata = null)
        {
            _maxHitsOnline = 20;
            _maxHitsOffline = 50;
            _jobs = new List<SearchJob>();
            _center = null;
            _allMyData = allmydata;
        }

        public int CountJobs => _jobs.Count;

        public void AddRadiusSearch(eSearchWhere where, string query, Coordinate center, int radius_meter, string categorie = null, string userid = null)
        {
            // GeoNames gives only an area coordinate, so its radius is widened tenfold, e.g. 500 m
            // becomes 5000 m.
            if (where == eSearchWhere.GeoNamesOrg) // returns only an area coordinate
                radius_meter *= 10;
            _center = center;
            _jobs.Add(new SearchJob(where) { Key = categorie, Phrase = query, Center = _center, Radius_meter = radius_meter, UserId = userid });
        }

        /// <summary>
        /// With a null vecmap every map of every database that has maps is opened for reading and
        /// gets its own Qmv job. The recursive calls get a non-null map, so they never loop. It
        /// throws to its caller when no database set was passed to the constructor.
        /// </summary>
        public void AddVectormapSearch(VectorMap vecmap, string query, Coordinate center, int radius_meter, string where, eSearchDbFieldsFlags flags)
        {
            if (vecmap == null)
            {
                foreach (var q in _allMyData.AllDBs)
                {
                    if (!q.HasMaps) continue;
                    // The maps are copied with ToList before each one is opened, and every map
                    // gets its own connection and VectorMap.
                    foreach (var p in q.GetMaps().ToList())
                    {
                        var url = p.UrlLocal;
                        var sqlcon = _allMyData.OpenNewSqliteDb(url, true);
                        vecmap = new VectorMap(sqlcon);
                        vecmap.OpenForRead();
                        AddVectormapSearch(vecmap, query, center, radius_meter, where, flags);
                    }
                }
                return;
            }

            var searchflags = "";
            var flaglist = new List<string>();
            // Each flag adds one field code for the vector map search.
            if (flags.HasFlag(eSearchDbFieldsFlags.Name)) flaglist.Add("pois");
            if (flags.HasFlag(eSearchDbFieldsFlags.Info)) flaglist.Add("inside");
            if (flags.HasFlag(eSearchDbFieldsFlags.Style)) flaglist.Add("tags");
            if (flags.HasFlag(eSearchDbFieldsFlags.Ways)) flaglist.Add("ways");
            // Field codes are joined with commas, e.g. Name plus Ways gives "pois,ways", or an empty
            // string when no flag is set.
            searchflags = flaglist.Count > 0 ? string.Join(",", flaglist) : "";

            _radiusMeter = radius_meter;
            _center = center;
            _jobs.Add(new SearchJob(eSearchWhere.Qmv)
            {
                Key = searchflags,
                Phrase = query,
                Where = where,
                Center = _center,
                MaxResults = _maxHitsOffline,
                Radius_meter = radius_meter,
                Vectormap = vecmap
            });
        }

        public void AddPortalSearch(eSearchWhere where, string query, Coordinate center, int radius_meter,
            string categorie = null, string userid = null, string categorie2 = null)
        {
            // Qmv jobs need a VectorMap, which only AddVectormapSearch supplies, and None has no
            // portal in CreateServer, so both are ignored here.
            if (where == eSearchWhere.Qmv || where == eSearchWhere.None)
                return;

            _radiusMeter = radius_meter;
            _center = center;
            _jobs.Add(new SearchJob(where)
            {
                Key = categorie,
                Key2 = categorie2,
                Phrase = query,
                Center = _center,
                MaxResults = _maxHitsOnline,
                Radius_meter = radius_meter,
                UserId = userid
            });
        }

        /// <summary>
        /// This overload sets no center, radius or keys, only the phrase and the online hit limit.
        /// </summary>
        public void AddPortalSearch(eSearchWhere where, string query)
        {
            //---- For quickSearch online as fallback without any parameters ----
            _jobs.Add(new SearchJob(where) { Phrase = query, MaxResults = _maxHitsOnline });
        }

        /// <summary>
        /// Builds SQL condition text from the search options and adds one Database job per view
        /// model for each selected data type. Three variants are kept: wherex is the common filter,
        /// wherepoints adds a lat/lon box for point types, and where adds a bounding box overlap
        /// test for maps.
        /// </summary>
        public void AddDatabaseSearch(List<ViewModel> dbs, string find, string andfilter, Coordinate center,
            eSearchInWhichDbs whichdbs, eSearchDbFieldsFlags flags, LocationArea area = null, int radius_meter = 0)
        {
            // A null list adds no jobs.
            if (dbs == null)
                return;

            _center = center;

            string wherex = "";
            var wherelist = new List<string>();
            if (!string.IsNullOrWhiteSpace(find))
            {
                // Single quotes are doubled so the text stays inside the SQL literal, e.g. O'Neil
                // becomes O''Neil.
                var findsql = find.Replace("'", "''");
                // With no flag set at all, Name is searched by default.
                if (flags.HasFlag(eSearchDbFieldsFlags.Name) || flags == 0)  
                    wherelist.Add($"Name LIKE '%{findsql}%' ESCAPE '#'");
                if (flags.HasFlag(eSearchDbFieldsFlags.Info))
                    wherelist.Add($"Info LIKE '%{findsql}%' ESCAPE '#'");
                if (flags.HasFlag(eSearchDbFieldsFlags.SqlWhere))
                    wherelist.Add(find);
                if (whichdbs == eSearchInWhichDbs.Photos)
                    wherelist.Add(string.Format(Photo.SqlExtraSearch, findsql));
                // If search text is given but no field matches, no job is added at all.
                if (wherelist.Count == 0)
                    return;
                // E.g. find "lake" with Name and Info gives "AND (Name LIKE '%lake%' ESCAPE '#' OR
                // Info LIKE '%lake%' ESCAPE '#')".
                wherex = "AND (" + string.Join(" OR ", wherelist.ToArray()) + ")";
            }

            // exclude online maps
            if (flags.HasFlag(eSearchDbFieldsFlags.NoOnlinemaps) && whichdbs.HasFlag(eSearchInWhichDbs.Maps))
            {
                // SUBSTR with a start of 0 yields four characters in SQLite, so this compares the
                // first four characters of Url with 'http'.
                var filter = $"NOT(SUBSTR(Url,0,5) = 'http')";
                // The map filter is added only when both NoOnlinemaps and the Maps selection are
                // set.
                HelperX.AddToString(ref wherex, " AND ", filter);
            }
            // add and whereFilter
            if (!string.IsNullOrWhiteSpace(andfilter))
                HelperX.AddToString(ref wherex, " AND ", andfilter);

            //---- search within area ---

            if (area == null && radius_meter > 0 && Coordinate.IsCoordinateOk(center))
                area = new LocationArea(center, radius_meter);

            // All three filters start from the same text; the area tests below are added to just
            // one of them.
            string where = wherex;
            string wherepoints = wherex;
            if (area != null)
            {
                // When Wps is selected, the map overlap test is not built even if Maps is also
                // selected, so map jobs then run without an area filter.
                if (whichdbs.HasFlag(eSearchInWhichDbs.Wps))
                {
                    // The arguments give "lat BETWEEN South AND North AND lon BETWEEN West AND
                    // East". Commas are swapped for dots so numbers formatted with a comma decimal
                    // separator, e.g. 48,2, become valid SQL (48.2).
                    var filterpoints = string.Format("lat BETWEEN {1} AND {0} AND lon BETWEEN {3} AND {2}",
                        area.North, area.South, area.East, area.West).Replace(",", ".");
                    HelperX.AddToString(ref wherepoints, " AND ", filterpoints);
                }
                else if (whichdbs.HasFlag(eSearchInWhichDbs.Maps))
                {
                    // Map rows store their extent in AreaNorth, AreaSouth, AreaEast and AreaWest;
                    // the area bounds are written into the SQL using Units.FormatDouble5US.
                    var filterNorthSouth = $"NOT (AreaSouth > {(Units.FormatDouble5US(area.North))} OR AreaNorth < {(Units.FormatDouble5US(area.South))})";
                    var filterWestEast = $"NOT (AreaWest > {Units.FormatDouble5US(area.East)} OR AreaEast < {Units.FormatDouble5US(area.West)}) ";
                    // Keeps a map whose bounding box overlaps the area: it is dropped only when it
                    // lies wholly north, south, east or west of it. Rows with AreaNorth = 0 always pass
                    // the area test.
                    var filterAre = $"(( {filterNorthSouth} AND {filterWestEast}) OR (AreaNorth = 0))";

                    HelperX.AddToString(ref where, " AND ", filterAre);
                }
            }

            // special case to retrieve parent map
            if (wherex.ContainsCaseInvariant("ParentMap"))
            {
                // The text -1 is appended directly to the end of each filter, so it completes
                // whatever comparison the filter ends with.
                wherepoints += "-1"; // cat = -1
                wherex += "-1"; // cat = -1
                where += "-1"; // cat = -1
            }


            // Each view model gets one job per selected type, e.g. two databases with Wps and
            // Tracks give four jobs.
            foreach (var viewmodel in dbs)
            {
                // search objects with points
                if (whichdbs.HasFlag(eSearchInWhichDbs.Wps) || whichdbs.HasFlag(eSearchInWhichDbs.Favourites) ||
                    whichdbs.HasFlag(eSearchInWhichDbs.Destinations))
                {
                    // Point types are filtered by wherepoints, the lat/lon box, in SQL.
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Waypoint,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        Phrase = wherepoints
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Photos))
                {
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Photo,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        Phrase = wherepoints
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Routes))
                {
                    // Routes, tracks, drawings and projects use the plain filter and get the area
                    // as PointsInArea instead.
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Route,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        PointsInArea = area,
                        Phrase = wherex
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Tracks))
                {
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Track,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        PointsInArea = area,
                        Phrase = wherex
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Drawings))
                {
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Drawing,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        PointsInArea = area,
                        Phrase = wherex
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Projects))
                {
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Project,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        PointsInArea = area,
                        Phrase = wherex
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Maps))
                {
                    // Maps use the filter with the bounding box overlap test.
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Map,
                        MaxResults = _maxHitsOffline,
                        Radius_meter = radius_meter,
                        Phrase = where
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Categories))
                {
                    // Categories and databases get no radius; the database job gets the unescaped
                    // find text instead of SQL.
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Categorie,
                        MaxResults = _maxHitsOffline,
                        Phrase = wherex
                    });
                }

                if (whichdbs.HasFlag(eSearchInWhichDbs.Dbs))
                {
                    _jobs.Add(new SearchJob(eSearchWhere.Database)
                    {
                        Viewmodel = viewmodel,
                        Datatype = EnumsConsts.eDatatypes.Database,
                        MaxResults = _maxHitsOffline,
                        Phrase = find
                });
                }

            }
        }

        /// <summary>
        /// Cancels, disposes and clears the shared token source; any exception from this is
        /// swallowed.
        /// </summary>
        public static void CancelSearches()
        {
            try
            {
                if (_checkCancelTokenSource != null)
                {
                    _checkCancelTokenSource.Cancel();
                    _checkCancelTokenSource.Dispose();
                    _checkCancelTokenSource = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs all queued jobs one after another on a pool thread and merges every job's results
        /// into the first job's results. onsearchfinished is called after each job that ended
        /// without error except the last, and once more at the end with this instance as the
        /// sender.
        /// </summary>
        public async Task<SearchResults> AsyncSearchAllJobs(ReportProgressDelegate reportprogress = null, SearchFinishedDelegate onsearchfinished = null)
        {
            SearchResults results = null;

            // not thread safe
            CancelSearches();
            // The previous run is cancelled before the new source is created, so at most one run's
            // token is live.
            MultiSearch._checkCancelTokenSource = new CancellationTokenSource();

            var canceltoken = MultiSearch._checkCancelTokenSource.Token;
            int i = 0;
            string h = "";

            // Passing the token to Task.Run means a token cancelled before start skips the body.
            // ContinueWith runs either way, so the final callback always fires.
            await Task.Run(async () =>
            {
                foreach (var job in _jobs)
                {
                    i++;
                    // Jobs are awaited in sequence, not in parallel.
                    var results2 = await AsyncSearchJob(job, reportprogress).ConfigureAwait(false);

                    // Cancellation is checked after the job returns, so a job that finishes after
                    // cancellation is dropped and the loop stops.
                    if (canceltoken.IsCancellationRequested)
                        break;

                    // Reaching the limit suggests more hits exist, e.g. 50 marks with MaxResults
                    // 50 sets this flag.
                    results2.MaybeMoreHits = (results2.Marks.Count >= job.MaxResults);

                    if (results == null)
                        results = results2;
                    else
                        results.Join(results2);

                    if (results2.HasResult)
                    {
                        // Each hit's vector start is set to the last center given to an Add
                        // method.
                        if (_center != null)
                            foreach (var p in results2.Marks)
                                p.SetVectorStart(_center);
                        h = string.Format(AppResources.TextFN, results.Marks.Count);
                    }

                    // The last job is skipped here because the continuation reports the final
                    // state.
                    if (results2.NoError && job != _jobs.LastOrDefault())  //last finished
                        onsearchfinished?.Invoke(job, results);
                }
            }, canceltoken).ContinueWith((task) =>
           {
               // When no job ran, an empty result is created so callers never get null.
               if (results == null)
                   results = new SearchResults();

               results.SearchWasCancelled = canceltoken.IsCancellationRequested;
               onsearchfinished?.Invoke(this, results);
           });

            // By now the continuation has run, so results is never null here.
            results.Done = true;
            results.PrepareStatus(_radiusMeter);
            return results;

        }

        public static async Task<Address> SearchAddress(Coordinate coordinate, int zoomlevel, ReportProgressDelegate progress = null)
        {
            if (!Coordinate.IsCoordinateOk(coordinate))
                return null;

            // Progress is shown as busy for the lookup and reset to done afterwards.
            progress?.Invoke(AppResources.TextAddress, eReportStatus.Busy, 0);
            // Reverse geocoding at the coordinate, with the zoom level passed through to the
            // portal.
            var match = await AsyncSearchJob(new SearchJob(eSearchWhere.NominatimReverse) { Center = coordinate, Phrase = null, ZoomLevel = zoomlevel });

            progress?.Invoke("", eReportStatus.Done, 0);

            if (match.HasResult)
                return match.Address;
            else
                return null;
        }

        /// <summary>
        /// Looks for OSM objects tagged highway within 150 m of the coordinate and returns the
        /// first mark found, or null.
        /// </summary>
        public static async Task<IMark> SearchHighway(Coordinate coordinate, int zoomlevel)
        {
            if (!Coordinate.IsCoordinateOk(coordinate))
                return null;

            var match = await AsyncSearchJob(new SearchJob(eSearchWhere.OsmOverpass) { Center = coordinate, Radius_meter = 150, Key = "highway", ZoomLevel = zoomlevel });

            if (match.HasResult)
                return match.Marks.First().Mark;
            else
                return null;
        }

        /// <summary>
        /// Maps the job's SearchWhere to a portal instance. For Qmv the job's own VectorMap is the
        /// portal, and any value not listed, such as None, gives null.
        /// </summary>
        public static IOnlinePortal CreateServer(SearchJob job)
        {
            IOnlinePortal server = null;
            if (job.SearchWhere == eSearchWhere.Nominatim)
                server = new Nominatim();
            else if (job.SearchWhere == eSearchWhere.NominatimReverse)
                server = new Nominatim(true);
            else if (job.SearchWhere == eSearchWhere.Database)
                server = new LocalDatabaseSearch();
            else if (job.SearchWhere == eSearchWhere.OsmOverpass)
                server = new OsmPoisOverpass();
            else if (job.SearchWhere == eSearchWhere.GPSies)
                server = new GPSies();
            else if (job.SearchWhere == eSearchWhere.easyROUTES)
                server = new EasyRoutes();
            else if (job.SearchWhere == eSearchWhere.TourenfahrerDB)
                server = new TourenfahrerDatabase();
            else if (job.SearchWhere == eSearchWhere.Wikidata)
                server = new Wikidata();
            else if (job.SearchWhere == eSearchWhere.GeoNamesOrg)
                server = new Geonames.GeoNamesOrg();
            else if (job.SearchWhere == eSearchWhere.GoogleGeocode)
                server = new GoogleGeocode();
            else if (job.SearchWhere == eSearchWhere.GooglePlaces)
                server = new GooglePlaces();
            else if (job.SearchWhere == eSearchWhere.HERE)
                server = PlatformDependant.CreateHereGeocoder();
            else if (job.SearchWhere == eSearchWhere.Qmv)
                server = job.Vectormap;
            else if (job.SearchWhere == eSearchWhere.What3WordsForward)
                server = new What3Words();
            else if (job.SearchWhere == eSearchWhere.What3WordsReverse)
                server = new What3Words(true);
            return server;

        }
        /// <summary>
        /// Creates the portal for the job and returns its search result, or null when no portal
        /// exists for the job's SearchWhere.
        /// </summary>
        public static async Task<SearchResults> AsyncSearchJob(SearchJob job, ReportProgressDelegate reportprogress = null)
        {
            var server = CreateServer(job);
            if (server != null)
            {
                reportprogress?.Invoke(AppResources.TextSearchFrom + job.SearchWhere.ToString(), eReportStatus.Busy, 0);
                // ConfigureAwait(false) lets the rest of the method continue on any thread.
                var result = await server.Search(job).ConfigureAwait(false);
                return result;
            }
            return null;
        }
    }
}
