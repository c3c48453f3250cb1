/*
 * Reads and writes one SQLite map database of lines, points of interest, raster tiles, styles and
 * render themes; each spatial table has an RTREE table with the same name plus Index. A new map is
 * built in order: CreateNew or CreateNewWithMarkex, then AddLine, AddPoi, AddTile, AddMarkex or
 * AddWaypoint, optionally SimplifyMap, then FinalizeNewMap or FinalizeNewMapWithMarkex for map
 * info, indexes and styles. Reading starts with OpenForRead, whose version check sets the flags
 * that choose between RTREE and plain-table queries. Connection, _map, id counters and cached
 * filters, MaxLevel and RenderThemeForPois live as long as the object. Search joins label, info,
 * way and tag lookups.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Packages;
using LanraVia.Portal;
using LanraVia.Pois;
using LanraVia.Qmv.Xml.MapsForge;
using LanraVia.User;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace LanraVia.Qmv
{
    /// <summary>
    /// Disposing it also disposes the connection passed to the constructor. The IOnlinePortal
    /// members near the end only return fixed values or null.
    /// </summary>
    public class VectorMap : IDisposable, IOnlinePortal
    {
        /// <summary>
        /// Row shape for the Cache table. PoiCacheHasKey maps the key column into Key and only
        /// checks whether any row came back.
        /// </summary>
        public class Keys
        {
            public string Key { get; set; }
        }

        /// <summary>
        /// Once passed in, this object owns the connection: Dispose disposes it and sets it to
        /// null, so query methods called after Dispose have no connection to use.
        /// </summary>
        SQLiteConnectionEx _connection = null;

        // basic mapinfo
        LanraVia.Db.MapItem _map;
        public SQLiteConnectionEx Connection { get => _connection; }
        /// <summary>
        /// Map stays null until OpenForRead, CreateNew or CreateNewWithMarkex sets it; GetUrlItem,
        /// IsT4A, the user checks and Search all read from it.
        /// </summary>
        public LanraVia.Db.MapItem Map { get => _map; }

        /// <summary>
        /// Simplify gives each rule's new lines a style id from here upward, one id per rule.
        /// GetUrlItem relies on this floor: OpenStreetMap ways with a StyleId at or above 10000000
        /// get no link.
        /// </summary>
        int new_styleid = 10000000;

        public VectorMap(SQLiteConnectionEx connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// A second call finds _connection null and skips the dispose, then runs the unsubscribe
        /// again.
        /// </summary>
        public void Dispose()
        {
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }

            QvxGeneralEventNotifier.OnQvxGeneralEvent -= LanraviaGeneralEventNotifier_OnLanraviaGeneralEvent;
        }

        /// <summary>
        /// Doubles each single quote so a value fits inside a single-quoted SQL literal, e.g.
        /// Rock'n'Roll becomes Rock''n''Roll. Null stays null, and string interpolation then writes
        /// it as nothing.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value?.Replace("'", "''");
        }

        public void OpenForRead(LanraVia.Db.MapItem mapitem_overide_from_db = null, ReportProgressDelegate reportprogress = null)
        {
            try
            {
                CheckVersion(reportprogress);
                SetReadonlyPragmas();

                // make sure not to get possibe empty map items from other maps in the same database
                string cmd = $"SELECT * from {MapItem.MapInfoTablename} LIMIT 1;";
                // FirstOrDefault gives null on an empty map-info table. The override branch reads
                // foundmap.Source, so that branch needs the row to exist.
                var foundmap = _connection.QueryVec<LanraVia.Db.MapItem>(cmd).FirstOrDefault();

                if (mapitem_overide_from_db!=null)
                {
                    _map = mapitem_overide_from_db;
                    _map.Source = foundmap.Source;

                    QvxGeneralEventNotifier.OnQvxGeneralEvent += LanraviaGeneralEventNotifier_OnLanraviaGeneralEvent;
                }
                else
                    _map = foundmap;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Only the iOS memory warning is handled, by asking the connection to release memory;
        /// every other event is ignored.
        /// </summary>
        private void LanraviaGeneralEventNotifier_OnLanraviaGeneralEvent(QvxGeneralEvent whatchanged, object data)
        {
            switch (whatchanged)
            {
                case QvxGeneralEvent.IosMemoryWarningReceived:
                    _connection.ReleaseMemory();
                    break;
            }
        }

        /// <summary>
        /// mmap_size lets SQLite map up to 800000000 bytes of the file. SQLite reads a negative
        /// cache_size as KiB, so the cache is 64 MiB when PlatformDependant.IsQVM is true and 4 MiB
        /// otherwise. With synchronous and the journal off, SQLite gives up its durability
        /// guarantees for writes, so these settings belong on a connection that only reads.
        /// </summary>
        private void SetReadonlyPragmas()
        {
            _connection.Execute("PRAGMA mmap_size = 800000000;");
            string cachesize = PlatformDependant.IsQVM ? "PRAGMA cache_size =- 65536;" : "PRAGMA cache_size =- 4096;";
            _connection.Execute(cachesize);
            _connection.Execute("PRAGMA synchronous = OFF;");
            _connection.Execute("PRAGMA journal_mode = OFF;");
        }

        /// <summary>
        /// The tests run in a fixed order and the first match decides: a map name with (t4a), a
        /// Source with (t4a), then OpenStreetMap and Geofabrik sources. For a Source containing
        /// openstreetmap.org, a Poi with Id 42 gives Source + /node/42. A Line with Id 42 and
        /// StyleId 5 gives Source + /way/42. The result is the empty string when Source is null,
        /// when the matching branch has no link for the item type, or when no branch matches.
        /// </summary>
        public string GetUrlItem(IVectorMapItem item)
        {
            string url = string.Empty;

            if ( _map.Source==null)
                return url;

            // Lower-casing makes this test ignore case. It runs before IsT4A, so a (t4a) map name
            // wins even when Source also carries the marker.
            if (_map.Name.ToLower().Contains("(t4a)"))
            { // t4a world map
                // This compares the exact type, so subclasses of Poi or Line match neither here
                // nor in the branches below.
                if (item.GetType() == typeof(Poi))
                    url = "t4a://poi" + item.Id.ToString();
            }
            else if (IsT4A())
            {
                if (item.GetType() == typeof(Poi))
                    url = _map.Source + "[[routing]]load!{idx:[i" + item.Id.ToString() + "]}";
            }
            else if (_map.Source.ToLower().Contains("openstreetmap.org"))
            {
                if (item.GetType() == typeof(Line))
                {
                    if (item.StyleId < 10000000) // this ways are not from simplifacation 
                        url = _map.Source + "/way/" + item.Id.ToString();
                }
                else if (item.GetType() == typeof(Poi))
                    url = _map.Source + "/node/" + item.Id.ToString();
            }
            else if (_map.Source.ToLower().Contains("geofabrik.de"))
                url = _map.Source + "#" + item.Id.ToString();

            return url;
        }

        /// <summary>
        /// Looks at Source, not Name, and ignores case. Source must not be null here; GetUrlItem
        /// checks for null before it calls this.
        /// </summary>
        public bool IsT4A()
        {
            return  _map.Source.ContainsCaseInvariant("(t4a)");
        }

        /// <summary>
        /// Both link replacements edit ret in place through ref. Then a blank line, the edit-tags
        /// help text and an HTML link to source are appended, and the whole text is converted to
        /// HTML.
        /// </summary>
        public string MakeInfoT4A(string info, string source)
        {
            string ret = info;

            HelperX.ReplaceLinkHtml(ref ret, LanraVia.Localization.AppResources.LinkAllOnRoadsPois);
            HelperX.ReplaceLinkHtml(ref ret, LanraVia.Localization.AppResources.LinkMinimalOsmLabels);
            // add link to www
            ret = ret + Environment.NewLine + Environment.NewLine + LanraVia.Localization.AppResources.edittagshelp + HelperX.HtmlLink(source);
            return ret.ToHtml(true);
        }

        public ConcurrentList<Poi> VisiblePois { get; set; }

        /// <summary>
        /// COLLATE NOCASE makes this an exact label match that ignores case. With an area, the
        /// label test goes in as extra_where to the intersecting-area query at level 32, the
        /// highest zoom this class writes, so a line's minimum zoom never filters it out.
        /// </summary>
        public IEnumerable<Line> GetLinesByLabel(string label,LocationArea area=null)
        {
            if (area==null)
            {
                string cmd = $"SELECT * FROM {Line.LinesTablename} WHERE label = '{EscapeSql(label)}' COLLATE NOCASE;";
                return _connection.QueryVecLines(cmd);
            }
            else
            {
                string extra = $"AND label = '{EscapeSql(label)}' COLLATE NOCASE";
                return GetLinesInArea(area.North, area.South, area.East, area.West, 32, false, extra, false);
            }
        }

        /// <summary>
        /// ToList runs inside Task.Run, so the query itself executes on a thread-pool thread and
        /// not on the caller's.
        /// </summary>
        public async Task<List<Line>> GetLinesByLabelAsync(string label, LocationArea area = null)
        {
            List<Line> lines = null;
            await Task.Run(() => { lines = GetLinesByLabel(label,area).ToList(); });
            return lines;
        }

        /// <summary>
        /// The ids are joined as plain numbers into an IN list, e.g. 3, 8 and 21 give WHERE _id IN
        /// (3,8,21). Ids with no stored line are simply missing from the result.
        /// </summary>
        public IEnumerable<Line> GetLinesByIds(List<long> ids)
        {
            string inselect = string.Join(",", ids);
            string cmd = $"SELECT * FROM {Line.LinesTablename} WHERE _id IN (" + inselect + ");";

            return _connection.QueryVecLines(cmd);
        }

        /// <summary>
        /// Returns null when no line has that id.
        /// </summary>
        public Line GetLineById(long id)
        {
            string cmd = $"SELECT * FROM {Line.LinesTablename} WHERE _id = " + id.ToString();
            return _connection.QueryVecLines(cmd).FirstOrDefault();
        }

        /// <summary>
        /// Works like GetLinesByLabel: an exact label match that ignores case, narrowed through
        /// GetPoisInArea at level 32 with no style filter when an area is given.
        /// </summary>
        public IEnumerable<Poi> GetPoisByLabel(string label, LocationArea area = null)
        {
            if (area == null)
            {
                string cmd = $"SELECT * FROM {Poi.PoisTablename} WHERE label = '{EscapeSql(label)}' COLLATE NOCASE;";
                return _connection.QueryVecPois(cmd);
            }
            else
            {
                string extra = $"AND label = '{EscapeSql(label)}' COLLATE NOCASE";
                return GetPoisInArea(area.North, area.South, area.East, area.West, 32, null, extra);
            }
        }

        public async Task<List<Poi>> GetPoisByLabelAsync(string label, LocationArea area = null)
        {
            List<Poi> pois = null;
            await Task.Run(() => { pois = GetPoisByLabel(label, area).ToList(); });
            return pois;
        }

        /// <summary>
        /// Compares the whole info column, not a substring, so Search's inside lookup finds only
        /// pois whose complete info equals the phrase.
        /// </summary>
        public IEnumerable<Poi> GetPoisByInfo(string info, LocationArea area = null)
        {
            if (area == null)
            {
                string cmd = $"SELECT * FROM {Poi.PoisTablename} WHERE info = '{EscapeSql(info)}' COLLATE NOCASE;";
                return _connection.QueryVecPois(cmd);
            }
            else
            {
                string extra = $"AND info = '{EscapeSql(info)}' COLLATE NOCASE";
                return GetPoisInArea(area.North, area.South, area.East, area.West, 32, null, extra);
            }
        }

        /// <summary>
        /// The parameter named label is passed on as the info value.
        /// </summary>
        public async Task<List<Poi>> GetPoisByInfoAsync(string label, LocationArea area = null)
        {
            List<Poi> pois = null;
            await Task.Run(() => { pois = GetPoisByInfo(label, area).ToList(); });
            return pois;
        }

        /// <summary>
        /// A null or empty label adds no label clause. A null styleids means no style filter, while
        /// an empty set makes GetPoisInArea return nothing.
        /// </summary>
        public IEnumerable<Poi> GetPoisByStyleId(HashSet<int> styleids, string label, LocationArea area = null)
        {
            string extra_where = "";
            if (!string.IsNullOrEmpty(label))
                extra_where = $"AND label = '{EscapeSql(label)}' COLLATE NOCASE";

            if (area == null)
                return GetPoisInArea(90, -90, 180, -180, 32, styleids, extra_where); // use fullfill bounding box, so whole world seen -> but we dont want to see than zoom in

            return GetPoisInArea(area.North, area.South, area.East, area.West, 32, styleids, extra_where);
        }

        /// <summary>
        /// max_distance_degree is both the half-width of the search box and the distance cut-off.
        /// </summary>
        public async Task<IVectorMapItem> GetClosestLineAsync(double lat, double lon, double level, double max_distance_degree = 0.0001, string extra_where = null)
        {
            IVectorMapItem closest = null;
            await Task.Run(() => { closest = GetClosestLine(lat, lon, level, max_distance_degree, extra_where); });
            return closest;
        }

        /// <summary>
        /// The candidate box is the point plus and minus max_distance_degree on each axis, e.g. lat
        /// 48.2 with the default 0.0001 spans 48.1999 to 48.2001. A line wins only when
        /// GetClosestPointDistance reports it strictly closer than the best so far, which starts at
        /// max_distance_degree, so a line exactly at the limit is never returned. A distance of 0
        /// ends the scan early. The result is null when no line qualifies.
        /// </summary>
        public IVectorMapItem GetClosestLine(double lat, double lon, double level, double max_distance_degree = 0.0001, string extra_where = null)
        {
            IVectorMapItem closest = null; ;
            var lines = GetLinesInArea(lat + max_distance_degree, lat - max_distance_degree, lon + max_distance_degree, lon - max_distance_degree, level, false, extra_where);

            if (lines != null)
            {
                int limiter = 0;
                double closestdistance = max_distance_degree;

                foreach (var line in lines)
                {
                    limiter++;

                    int lat2idx;
                    double distance = line.LatLons.GetClosestPointDistance(lat, lon, out lat2idx);

                    if (distance < closestdistance)
                    {
                        closestdistance = distance;
                        closest = line;

                        if (distance == 0)
                            break;
                    }
                }
            }
            return closest;
        }

        public async Task<List<IVectorMapItem>> GetCloseLinesAsync(double lat, double lon, double level, double max_distance_degree = 0.0001, string extra_where = null)
        {
            List<IVectorMapItem> close = null;
            await Task.Run(() => { close = GetCloseLines(lat, lon, level, max_distance_degree, extra_where); });
            return close;
        }

        /// <summary>
        /// Keeps every line strictly inside max_distance_degree, sorted nearest first. When none
        /// qualify, the result is an empty list, not null.
        /// </summary>
        private List<IVectorMapItem> GetCloseLines(double lat, double lon, double level, double max_distance_degree = 0.0001, string extra_where = null)
        {
            List<IVectorMapItem> close = new List<IVectorMapItem>();

            var lines = GetLinesInArea(lat + max_distance_degree, lat - max_distance_degree, lon + max_distance_degree, lon - max_distance_degree, level,false, extra_where);

            if (lines != null)
            {
                List<SortableLine> closelines = new List<SortableLine>();

                foreach (var line in lines)
                {
                    int lat2idx;
                    double distance = line.LatLons.GetClosestPointDistance(lat, lon, out lat2idx);

                    if (distance < max_distance_degree)
                    {
                        closelines.Add(new SortableLine() { Line = line, Distance = distance });
                    }
                }

                close = closelines.OrderBy(c => c.Distance).Select(c => c.Line as IVectorMapItem).ToList();
            }
            return close;
        }

        public async Task<IVectorMapItem> GetClosestPoiAsync(double lat, double lon, double level, double max_distance_degree = 0.0001)
        {
            IVectorMapItem closest = null;
            await Task.Run(() => { closest = GetClosestPoi(lat, lon, level, max_distance_degree); });
            return closest;
        }

        public async Task<List<Poi>> GetClosestPoisAsync(double lat, double lon, double level, double max_distance_degree = 0.0001, HashSet<int> poifilter = null)
        {
            List<Poi> pois = null;
            await Task.Run(() => { pois = GetClosestPois(lat, lon, level, max_distance_degree, poifilter); });
            return pois;
        }

        /// <summary>
        /// Returns every poi in the square box that passes poifilter, with no distance check and no
        /// ordering, so a poi near a corner can lie farther away than max_distance_degree.
        /// </summary>
        public List<Poi> GetClosestPois(double lat, double lon, double level, double max_distance_degree = 0.0001, HashSet<int> poifilter = null)
        {
            var pois = GetPoisInArea(lat + max_distance_degree, lat - max_distance_degree, lon + max_distance_degree, lon - max_distance_degree, level, poifilter).ToList();
            return pois;
        }

        /// <summary>
        /// Uses CalcDistDegreeQuick from each poi to the point and keeps the one strictly nearest
        /// below max_distance_degree. On a tie the poi read first stays.
        /// </summary>
        private Poi GetClosestPoi(double lat, double lon, double level, double max_distance_degree = 0.0001)
        {
            Poi closest = null; ;
            var pois = GetPoisInArea(lat + max_distance_degree, lat - max_distance_degree, lon + max_distance_degree, lon - max_distance_degree, level);

            if (pois != null)
            {
                double closestdistance = max_distance_degree;

                foreach (var poi in pois)
                {
                    var distance = Calculations.CalcDistDegreeQuick(poi.Lat, poi.Lon, lat, lon);

                    if (distance < closestdistance)
                    {
                        closestdistance = distance;
                        closest = poi;
                    }
                }
            }
            return closest;
        }

        public float OptimalZoomLines { get; set; } = 0;
        public float OptimalZoomPois { get; set; } = 0;

        /// <summary>
        /// Looks one whole level at a time for the zoom at which the area's poi count fits maxpois.
        /// With too many pois it steps down from zrequested-1 to 3 and takes the first level whose
        /// count is at most maxpois, or keeps zrequested if none fits. With too few it steps up to
        /// 17 and keeps the last level still within maxpois. Example: maxpois 200, 300 pois at 14
        /// and 180 at 13 gives 13.
        /// </summary>
        public float GetOptimalZoomPois(double north, double south, double east, double west, float zrequested, HashSet<int> styleids, int maxpois)
        {
            if (maxpois == 0)
                return 0;

            var zoptimal = zrequested;

            int count = GetPoisInAreaCount(north, south, east, west, zoptimal, styleids);

            // A count exactly equal to the limit skips both loops and keeps zrequested.
            if (count > maxpois)
            {
                for (float z = zrequested - 1; z > 2; z--)
                {
                    count = GetPoisInAreaCount(north, south, east, west, z, styleids);

                    if (count <= maxpois)
                    {
                        zoptimal = z;
                        break;
                    }
                }
            }
            else if (count < maxpois)
            {
                // The loop stops at the first level that overshoots, so zoptimal holds the last
                // level that still fit.
                for (float z = zrequested + 1; z < 18; z++)
                {
                    count = GetPoisInAreaCount(north, south, east, west, z, styleids);

                    if (count > maxpois)
                        break;

                    zoptimal = z;
                }
            }

            return zoptimal;
        }

        /// <summary>
        /// Runs the same search as GetOptimalZoomPois over intersecting line counts, with a default
        /// limit of 1000. A limit of 0 gets no special case here.
        /// </summary>
        public float GetOptimalZoomWays(double north, double south, double east, double west, float zrequested, int maxways = 1000)
        {
            var zoptimal = zrequested;

            int count = GetLinesInAreaCount(north, south, east, west, zoptimal, false);

            if (count > maxways)
            {
                for (float z = zrequested - 1; z > 2; z--)
                {
                    count = GetLinesInAreaCount(north, south, east, west, z, false);

                    if (count <= maxways)
                    {
                        zoptimal = z;
                        break;
                    }
                }
            }
            else if (count < maxways)
            {
                for (float z = zrequested + 1; z < 18; z++)
                {
                    count = GetLinesInAreaCount(north, south, east, west, z, false);

                    if (count > maxways)
                        break;

                    zoptimal = z;
                }
            }

            return zoptimal;
        }

        /// <summary>
        /// Intersect mode keeps lines whose index box overlaps the area: minx &lt;= east, maxx
        /// &gt;= west, miny &lt;= north, maxy &gt;= south. Fully-inside mode needs the whole box
        /// within the area. In both modes minz &lt;= level keeps only lines already visible at this
        /// zoom, and maxz is never checked. extra_where goes after the subquery and must begin with
        /// AND.
        /// </summary>
        public IEnumerable<Line> GetLinesInArea(double north, double south, double east, double west, double level, bool fully_inside, string extra_where = null, bool just_ids = false)
        {
            // x is the longitude, y the latitude of the index (as AddLine, AddPoi and AddTile write it)
            object[] args = fully_inside ? new object[] { west, east, south, north, level } : new object[] { east, west, north, south, level };

            string query;
            if (fully_inside)
                query = $"select * from Lines where [_id] IN ( select [_id] from [LinesIndex] where minx>=? AND maxx<=? AND miny>=? AND maxy<=? AND minz<=? ) {extra_where};";
            else
                query = $"select * from Lines where [_id] IN ( select [_id] from [LinesIndex] where minx<=? AND maxx>=? AND miny<=? AND maxy>=? AND minz<=? ) {extra_where};";

            if (just_ids)
                query = query.Replace("WHERE ", "WHERE minx IS ? OR [maxx] IS ? OR [miny] IS ? OR [maxy] IS ? OR [minz] IS ? ");

            return _connection.QueryVecLines(query, args);
        }

        /// <summary>
        /// Uses the same filter as GetLinesInArea but returns only the number of matching lines;
        /// GetOptimalZoomWays calls it once per level it tries.
        /// </summary>
        public int GetLinesInAreaCount(double north, double south, double east, double west, double level, bool fully_inside, string extra_where = null)
        {
            // x is the longitude, y the latitude of the index (as AddLine, AddPoi and AddTile write it)
            object[] args = fully_inside ? new object[] { west, east, south, north, level } : new object[] { east, west, north, south, level };

            string query;

            if (fully_inside)
                query = $"SELECT Count(*) FROM Lines WHERE [_id] IN ( SELECT [_id] FROM [LinesIndex] WHERE minx>=? AND maxx<=? AND miny>=? AND maxy<=? AND minz<=? ) {extra_where};";
            else
                query = $"SELECT Count(*) FROM Lines WHERE [_id] IN ( SELECT [_id] FROM [LinesIndex] WHERE minx<=? AND maxx>=? AND miny<=? AND maxy>=? AND minz<=? ) {extra_where};";

            return _connection.ExecuteScalar<int>(query, args);
        }

        /// <summary>
        /// Looks up tiles one level below the requested one and hands them to
        /// Tile.CreateOverzoomTiles to build tiles for level, with 256 as the size argument. Any
        /// exception gives an empty list.
        /// </summary>
        public IEnumerable<Tile> GetTilesIntersectingArea_test_ok1(double north, double south, double east, double west, double level, bool allowoverzoom)
        {
            try
            {
                object[] args = new object[] { east, west, north, south, level }; // x is the longitude, y the latitude
                var query = "SELECT * FROM [Tiles] WHERE minx<? AND maxx>? AND miny<? AND maxy>? AND minz<=? LIMIT 1;";

                var tiles = _connection.QueryVec<Tile>(query, args).ToList();

                args[4] = level - 1;
                return Tile.CreateOverzoomTiles(_connection.QueryVec<Tile>(query, args).ToList(), north, south, east, west, level - 1, level, 256);
            }
            catch (Exception)
            {
            }

            return new List<Tile>();
        }

        /// <summary>
        /// The comparisons are strict, so a tile that only touches the area's edge is left out, and
        /// LIMIT 1 returns at most one tile. A MaxLevel of 0 gives an empty result.
        /// </summary>
        public IEnumerable<Tile> GetTilesIntersectingArea(double north, double south, double east, double west, double level, bool allowoverzoom)
        {
            IEnumerable<Tile> tiles = new List<Tile>();

            try
            {
                object[] args = new object[] { east, west, north, south, level }; // x is the longitude, y the latitude
                var query = "SELECT * FROM [Tiles] WHERE [_id] IN ( SELECT [_id] FROM [TilesIndex] WHERE minx<? AND maxx>? AND miny<? AND maxy>? AND minz<=? ) LIMIT 1;";

                if (MaxLevel==0)
                    return tiles;

                // Above MaxLevel with allowoverzoom, the tiles at MaxLevel come from a recursive
                // call with overzoom off, which stops further recursion, and CreateOverzoomTiles
                // builds the deeper tiles from them. Above MaxLevel without overzoom the result
                // stays empty. Exceptions are swallowed, and whatever tiles holds at that point is
                // returned.
                if (level <= MaxLevel)
                    tiles = _connection.QueryVec<Tile>(query, args);
                else if (allowoverzoom)
                {
                    var alltiles_upperlevel = GetTilesIntersectingArea(north, south, east, west, MaxLevel,false);
                    if (!alltiles_upperlevel.Any())
                        return tiles;

                    return Tile.CreateOverzoomTiles(alltiles_upperlevel, north, south, east, west, MaxLevel, level, 256);
                }
            }
            catch (Exception)
            {
            }

            return tiles;
        }

        double? _maxLevel = null;
        /// <summary>
        /// Computed on first use and then cached for the object's lifetime: the average of the
        /// highest minz in LinesIndex and in Pois, e.g. 14 and 16 give 15. Tiles play no part, and
        /// data added later does not change the cached value.
        /// </summary>
        public double MaxLevel
        {
            get
            {
                if (_maxLevel == null)
                {
                    double maxoverlinesminz = _connection.ExecuteScalar<double>("SELECT max(minz) FROM LinesIndex;");
                    double maxoverpoisminz = _connection.ExecuteScalar<double>("SELECT max(minz) FROM Pois;");

                    _maxLevel = (maxoverlinesminz + maxoverpoisminz) / 2;
                }

                return (double)_maxLevel;
            }
        }

        /// <summary>
        /// Queries a zero-size area at the point. The tile query compares strictly, so a point
        /// exactly on a tile border matches neither neighbour.
        /// </summary>
        public IEnumerable<Tile> GetTilesContainingPoint(double lat, double lon, double level)
        {
            return GetTilesIntersectingArea(lat, lat, lon, lon, level,false);
        }

        /// <summary>
        /// Turns a style-id set into a clause that goes after the main condition; null returns
        /// extra_where unchanged. If any id is negative, the whole set becomes an exclusion list
        /// with signs dropped: {4, -9} gives AND style NOT in (4,9 ). With no negative id, {4, 9}
        /// gives AND style in (4,9 ). extra_where follows the style clause.
        /// </summary>
        public string PoiQuery(HashSet<int> poifilter, string extra_where)
        {
            if (poifilter == null)
                return extra_where;

            bool poifilter_with_negative_ids = poifilter.Any(p => p < 0);
            IEnumerable<int> poifilter_absoult;
            if (!poifilter_with_negative_ids)
                poifilter_absoult = poifilter;
            else
                poifilter_absoult = poifilter.Select(i => Math.Abs(i));
            var poiids = string.Join(",", poifilter_absoult);
            return (poifilter_with_negative_ids ? $"AND style NOT in ({poiids} )" : $"AND style in ({poiids} )") + extra_where;
        }

        /// <summary>
        /// A non-null empty filter returns no pois at once, while null means all styles. With a POI
        /// RTREE each poi's index box is a single point, so the overlap test means the point lies
        /// in the area, edges included. Without one the Pois table is searched on minz, lat and lon
        /// with strict comparisons, so pois exactly on an edge are left out. FinalizeNewMap builds
        /// composite indexes only for this path.
        /// </summary>
        public IEnumerable<Poi> GetPoisInArea(double north, double south, double east, double west, double level, HashSet<int> poifilter = null, string extra_where = null)
        {
            if (poifilter != null)
                if (poifilter.Count == 0)
                    return new List<Poi>();

            if (HasPoiRTree)
            {
                object[] args = new object[] { east, west, north, south, level }; // x is the longitude, y the latitude

                string query = "select * from Pois where [_id] IN ( select [_id] from [PoisIndex] where [minx] <= ? AND   [maxx] >= ? AND     [miny] <= ? AND     [maxy] >= ? AND     [minz] <= ? ) ";
                query += PoiQuery(poifilter, extra_where);
                return _connection.QueryVecPois(query, args);
            }

            object[] args2 = new object[] { level, south, north, west, east };

            string query2 = "SELECT * FROM Pois WHERE minz<=? AND lat>? AND lat<? AND lon>? AND lon<? ";
            query2 += PoiQuery(poifilter, extra_where);

            return _connection.QueryVecPois(query2, args2);
        }

        /// <summary>
        /// Follows the same branching and filter rules as GetPoisInArea; a non-null empty filter
        /// returns 0 without a query. count(*) is read as a 64-bit value and narrowed to int.
        /// </summary>
        public int GetPoisInAreaCount(double north, double south, double east, double west, double level, HashSet<int> poifilter = null, string extra_where = null)
        {
            if (poifilter != null)
                if (poifilter.Count == 0)
                    return 0;

            if (HasPoiRTree)
            {
                object[] args = new object[] { east, west, north, south, level }; // x is the longitude, y the latitude

                string query = poifilter != null ?
                 "SELECT Count(*) FROM Pois WHERE [_id] IN ( SELECT  [_id] FROM [PoisIndex] WHERE [minx] <= ? AND [maxx] >= ? AND [miny] <= ? AND  [maxy] >= ? AND [minz] <= ? ) " :
                                "SELECT Count(*) FROM Pois WHERE [_id] IN ( SELECT  [_id] FROM [PoisIndex] WHERE [minx] <= ? AND [maxx] >= ? AND [miny] <= ? AND  [maxy] >= ? AND [minz] <= ? ) ";

                query += PoiQuery(poifilter, extra_where);
                return (int)_connection.ExecuteScalar<Int64>(query, args);
            }

            object[] args2 = new object[] { level, south, north, west, east };

            string query2 = "SELECT count(*) FROM Pois WHERE minz<=? AND lat>? AND lat<? AND lon>? AND lon<? ";
            query2 += PoiQuery(poifilter, extra_where);
            return (int)_connection.ExecuteScalar<Int64>(query2, args2);
        }

        /// <summary>
        /// Appends PoiQuery's output directly after FROM Pois and reads the min(minz) result as a
        /// 64-bit value narrowed to int.
        /// </summary>
        public int GetPoisMinLayer(HashSet<int> poifilter, string extra_where = null)
        {
            string query = "SELECT min(minz) FROM Pois ";
            query += PoiQuery(poifilter, extra_where);
            return (int)_connection.ExecuteScalar<Int64>(query);
        }

        /// <summary>
        /// CreateNewWithMarkex uses this full style list to resume an existing map, and
        /// GetRenderThemeEx uses it to build the poi theme.
        /// </summary>
        public IEnumerable<StyleTags> GetAllStyles()
        {
            string query = "SELECT * FROM [Styles];";
            return _connection.QueryVec<StyleTags>(query);
        }

        /// <summary>
        /// Returns null for an unknown id. Search reads Tags from the result, so every stored
        /// line's StyleId needs a row in Styles.
        /// </summary>
        public StyleTags GetStyle(int styleid)
        {
            string query = "SELECT * FROM [Styles] WHERE [_id] = " + styleid.ToString();
            return _connection.QueryVec<StyleTags>(query).ToList().FirstOrDefault();
        }

        /// <summary>
        /// Each tag becomes a substring LIKE test on the tags column, with quotes doubled, joined
        /// by or inside the in or not in list that notin selects. Example: tags amenity and shop
        /// with must-not highway give WHERE tags in (tags like '%amenity%' or tags like '%shop%')
        /// and not (tags like '%highway%');. The must-not clause is spliced in after the trailing
        /// semicolon is trimmed.
        /// </summary>
        public IEnumerable<StyleTags> GetStylesContainingTags(string[] tags, string[] tagsmustnotcontain, bool notin = false)
        {
            List<string> tagsin = new List<string>();
            foreach (var tag in tags)
                tagsin.Add(string.Format("tags like '%{0}%'", EscapeSql(tag)));

            string query = notin ? "SELECT * FROM [Styles] WHERE tags not in (" + string.Join(" or ", tagsin) + ");" :
                                     "SELECT * FROM [Styles] WHERE tags in (" + string.Join(" or ", tagsin) + ");";

            if ((tagsmustnotcontain != null) && (tagsmustnotcontain.Length > 0))
            {
                List<string> tagsnotin = new List<string>();
                foreach (var tag in tagsmustnotcontain)
                    tagsnotin.Add(string.Format("tags like '%{0}%'", EscapeSql(tag)));

                query = query.TrimEnd(';') + " and not (" + string.Join(" or ", tagsnotin) + ");";
            }
            return _connection.QueryVec<StyleTags>(query);
        }

        /// <summary>
        /// The lock message is formatted with one of two resource strings, chosen by
        /// PlatformDependant.IsQv7.
        /// </summary>
        string QvShopLockedImportError => String.Format(LanraVia.Localization.AppResources.QvShopLockedImportError, (PlatformDependant.IsQv7 ? LanraVia.Localization.AppResources.QvShopMyMaps : LanraVia.Localization.AppResources.MainSettingsPageTitle));

        /// <summary>
        /// Returns null when the map may be imported, otherwise a message for the user. Only maps
        /// with NeedOnlineActivation are checked: the user must be logged in, and the module id
        /// read from the database row must split on a tab into exactly two parts. The second part
        /// must equal the username, and the first must pass the online check. Example: module id
        /// M17, a tab and user1, with user user1, sends M17 to the online check.
        /// </summary>
        public async Task<string> ImportSetUser(Authentification user)
        {
            if (_map.NeedOnlineActivation)
            {
                if (!user.IsOk)
                    return QvShopLockedImportError + Environment.NewLine + LanraVia.Localization.AppResources.PleaseLogin;

                string cmd = $"SELECT * from {MapItem.MapInfoTablename} LIMIT 1;";
                var map = _connection.QueryVec<LanraVia.Db.MapItem>(cmd).FirstOrDefault();

                string[] splitteduserid = map.GetModuleId().Split(new char[] { '\t' });
                if (splitteduserid.Length!= 2)
                {
                    // The message ends with LanraViaVersion.AppEmail followed directly by the
                    // number of parts found.
                    return LanraVia.Localization.AppResources.QvShopImportedMapWithEmptyUserHint + Environment.NewLine + LanraViaVersion.AppEmail + splitteduserid.Length.ToString();
                }
                else if (splitteduserid[1] != user.Username)
                {
                    return QvShopLockedImportError + Environment.NewLine + "Map has been imported with Login: " + splitteduserid[1];
                }
           
                var canopenrequk = await QvShopCommercialMaps.OnlineCheckMap(splitteduserid[0], user);

                if (!canopenrequk)
                {
                    return QvShopLockedImportError + Environment.NewLine + LanraVia.Localization.AppResources.PleaseUpdateUsermodules + user.Username;  // need onlinecheck and login
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike ImportSetUser, this uses the module id in _map and never compares the username.
        /// With do_online_check false only the login state counts. Returns null when the map may be
        /// opened.
        /// </summary>
        public async Task<string> CheckUserIfCanOpen(Authentification user, bool do_online_check)
        {
            if (_map.NeedOnlineActivation)
            {
                if (!user.IsOk)
                    return QvShopLockedImportError + Environment.NewLine + LanraVia.Localization.AppResources.PleaseLogin;

                if (do_online_check)
                {
                    var canopenrequk = await QvShopCommercialMaps.OnlineCheckMap(_map.GetModuleId().Split('\t')[0], user);

                    if (!canopenrequk)
                    {
                        return QvShopLockedImportError + Environment.NewLine + LanraVia.Localization.AppResources.PleaseUpdateUsermodules + user.Username;  // need onlinecheck and login
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only CheckVersion sets these, from the stored user_version, except that CreateNew turns
        /// HasPoiRTree on. Within this class only HasPoiRTree is read.
        /// </summary>
        public bool HasTiles { get; private set; } = false;
        public bool HasPoiRTree { get; private set; } = false;
        public bool HasRowid { get; private set; } = false;

        /// <summary>
        /// Schema versions in rising order: a database at or above a value has the matching
        /// feature. New databases are always stamped with VersionTileCombine, the highest one.
        /// </summary>
        const int VersionTiles = 10001;
        const int VersionPoiRtree = 10002;
        const int VersionTileCombine = 10004;

        private void WriteCurrentVersion()
        {
            // user_version is an integer SQLite keeps in the file header; ReadVersion reads it
            // back.
            _connection.Execute("PRAGMA user_version =" + VersionTileCombine.ToString());
        }

        private int ReadVersion()
        {
            return _connection.ExecuteScalar<int>("PRAGMA user_version;");
        }

        /// <summary>
        /// Example: user_version 10002 sets HasTiles and HasPoiRTree true and HasRowid false, and
        /// the file is accepted. A database never stamped reads 0 and turns every flag off. Only a
        /// version above 10004 is rejected, with an exception naming the file and that version.
        /// reportprogress is not used.
        /// </summary>
        private void CheckVersion(ReportProgressDelegate reportprogress)
        {
            try
            {
                int createdversion = ReadVersion();

                HasTiles = createdversion >= VersionTiles;
                HasPoiRTree = createdversion >= VersionPoiRtree;
                HasRowid = createdversion >= VersionTileCombine;

                if (createdversion == VersionTileCombine)
                    return;

                else if (createdversion > VersionTileCombine)
                {
                    throw new Exception(string.Format("Please update MapsforgeExplorer to version {1} to open {0} with this vcy_model ", Path.GetFileName(_connection.DatabasePath), createdversion));
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The 64 KiB page size is set before any table exists, because SQLite applies a new page
        /// size only to an empty database or after VACUUM. HasPoiRTree is set before
        /// CreateTablePois so the POI RTREE gets created. Call this only once per file: the RTREE
        /// statements have no IF NOT EXISTS, so a second call throws.
        /// </summary>
        public void CreateNew(LanraVia.Db.MapItem map)
        {
            _map = map;
            _connection.SetPageSize(64 * 1024);

            HasPoiRTree = true;  // create new created map allways has rtree

            WriteCurrentVersion();
            CreateTableLines(Line.LinesTablename);
            CreateTableTiles(Tile.TilesTablename);
            CreateTablePois(Poi.PoisTablename);
            CreateTableStyles();
            CreateTableRenderThemes();
        }

        /// <summary>
        /// Makes SQLite keep temporary tables and indices in memory instead of in temporary files.
        /// </summary>
        public void UseMemoryTempstore()
        {
            _connection.Execute("PRAGMA temp_store = 2;"); //memory
        }

        /// <summary>
        /// Runs after all items are added. The bounding box is computed from the stored data, so
        /// items added later are missing from the map-info row. Indexes on style, bitmap id and
        /// info follow; the composite zoom, lon and lat indexes are built only when there is no POI
        /// RTREE. Styles are saved last. Progress goes 10, 20, 30, and 40 when styles are given.
        /// </summary>
        public void FinalizeNewMap( List<StyleTags> styletags, ReportProgressDelegate reportprogress, bool add_boundingbox = true)
        {
            // file is now written go to index, save table and prepare for read
            int progress = 10;
            reportprogress?.Invoke("Create Indexes: ...", eReportStatus.Progress, progress);

            CreateMapInfoBoundingBox(add_boundingbox);
            progress += 10;
            reportprogress?.Invoke("1/11 Create Indexes: Lines, minimal zoom,...", eReportStatus.Progress, progress);

            CreateIndex(Line.LinesTablename, Line.StyleColumnName, "COLLATE NOCASE");

            progress += 10;
            reportprogress?.Invoke("2/11 Create Indexes Pois,...", eReportStatus.Progress, progress);

            if (!HasPoiRTree)
            {
                CreateMultiIndex(Poi.PoisTablename, new string[] { Poi.MinMaxZ, Poi.LonColumnName, Poi.LatColumnName });
                CreateMultiIndex(Poi.PoisTablename, new string[] { Poi.MinMaxZ, Poi.LonColumnName, Poi.LatColumnName, Poi.BitmapIdColumnName });
            }

            CreateIndex(Poi.PoisTablename, Poi.StyleColumnName, "COLLATE NOCASE");
            CreateIndex(Poi.PoisTablename, Poi.BitmapIdColumnName, "");
            CreateIndex(Poi.PoisTablename, Poi.InfoColumnName, "COLLATE NOCASE");

            if (styletags!=null)
            {
                progress += 10;
                reportprogress?.Invoke("3/11 Save SytleInfos,...", eReportStatus.Progress, progress);

                SaveStyles(styletags);
            }
        }

        /// <summary>
        /// Applies the rules one after another through Simplify, each in its own transaction. Null
        /// or empty rules do nothing. The second of five rules reports 4/11 Simplify Lines: 2/5
        /// followed by the rule's tag.
        /// </summary>
        public void SimplifyMap(SimplifacionIDs simple, List<SimplificationRule> simplificationrules, ReportProgressDelegate reportprogress)
        {
            if (simplificationrules != null)
                if (simplificationrules.Count > 0)
                {
                    int countrules = 0;
                    foreach (var rule in simplificationrules)
                    {
                        string rulemessage = string.Format("4/11 Simplify Lines: {0}/{1} ", (++countrules).ToString(), simplificationrules.Count.ToString());
                        Simplify(simple, rule, reportprogress, rulemessage);
                    }
                }
        }

        /// <summary>
        /// Joins line segments that share end nodes into one line per chain, reduces its points and
        /// stores it as a new line under a fresh style for the rule. simple hands out lines with
        /// their start and end node ids and their index midx. Each source line it uses is kept in
        /// the database with its style set to -1, not deleted. New ids continue above the current
        /// highest line id, so they never clash with existing lines.
        /// </summary>
        private void Simplify(SimplifacionIDs simple, SimplificationRule rule, ReportProgressDelegate reportprogress, string progressmessage)
        {
            int smpline = 0;
            int merges = 0;
            string sql_simple = "begin";
            _connection.Execute(sql_simple);

            string simplecmd = $"update {Line.LinesTablename} set {Line.StyleColumnName}=-1 where {Line._Id}={{0}}";  // -1 signal processed
            long smplineid = _connection.ExecuteScalar<long>($"select max({Line._Id}) from {Line.LinesTablename};");
            var smpstyle = new StyleTags() { Id = new_styleid++, Tags = rule.Tag };

            bool linewasmerged = false;
            Line smpline_line = null;
            Line line = null;
            int midx = 0;
            simple.Prepare(rule.Flag, _connection);

            // Appends the second line's points to the first; used for joins at the current end.
            Action<Line, Line> mergelatlonlists = (l1, l2) => l1.LatLons.AddRange(l2.LatLons);

            // The same line stays current while merges keep happening. GetNextLine is called only
            // after a pass finds nothing more to attach.
            line = simple.GetNextLine(out var start, out var end, out midx);
            while (line != null)
            {
                // Reports about 20 times per rule: with simple.Count 1000 the step is 1000/20+1 =
                // 51, so indexes 0, 51, 102 and so on report, with a percentage of
                // midx/Count*100+1.
                if (midx % (simple.Count / 20 + 1) == 0)
                    reportprogress?.Invoke(progressmessage + rule.Tag, eReportStatus.Progress, (int)(((float)midx / (float)simple.Count) * 100 + 1));

                long newstart = 0;
                long newend = 0;

                // At the start node, a neighbour that also starts there is reversed and put in
                // front, so its points run into this line. Otherwise a neighbour ending there is
                // put in front unchanged. A match index of 0 or less counts as no match. The new
                // start becomes that neighbour's far node.
                var startmidx1 = simple.LineIdxNodeMatchStart(midx, start);
                if (startmidx1 > 0 && getline(simple, startmidx1, ref smpline_line))
                {
                    smpline_line.LatLons.Reverse();
                    line.LatLons.InsertRange(0, smpline_line.LatLons); // prepend
                    _connection.Execute(string.Format(simplecmd, smpline_line.Id)); // remove 
                    linewasmerged = true;
                    newstart = simple.NodeEnd(startmidx1);
                }
                else
                {
                    var endmidx = simple.LineIdxNodeMatchEnd(midx, start);
                    if (endmidx > 0 && getline(simple, endmidx, ref smpline_line))
                    {                        
                        line.LatLons.InsertRange(0, smpline_line.LatLons);  // prepend
                        _connection.Execute(string.Format(simplecmd, smpline_line.Id)); // remove 
                        linewasmerged = true;
                        newstart = simple.NodeStart(endmidx);
                    }
                }

                // The end node mirrors the start: a neighbour starting there is appended
                // unchanged, and one ending there is reversed first. The new end becomes its far
                // node. Both ends can be joined in the same pass.
                var startmidx2 = simple.LineIdxNodeMatchStart(midx, end);
                if (startmidx2 > 0 && getline(simple, startmidx2, ref smpline_line))
                {
                    mergelatlonlists(line, smpline_line); // append
                    _connection.Execute(string.Format(simplecmd, smpline_line.Id)); // remove 
                    linewasmerged = true;
                    newend = simple.NodeEnd(startmidx2);
                }
                else
                {
                    var endmidx = simple.LineIdxNodeMatchEnd(midx, end);
                    if (endmidx > 0 && getline(simple, endmidx, ref smpline_line))
                    {
                        smpline_line.LatLons.Reverse();
                        mergelatlonlists(line, smpline_line); // append                        
                        _connection.Execute(string.Format(simplecmd, smpline_line.Id)); // remove 
                        linewasmerged = true;
                        newend = simple.NodeStart(endmidx);
                    }
                }

                // A node id of 0 counts as unknown and does not replace start or end.
                if (linewasmerged)
                {
                    linewasmerged = false;
                    merges++;
                    if (newend > 0)
                        end = newend;
                    if (newstart > 0)
                        start = newstart;
                }
                else
                {
                    // With no neighbours left, the chain's own source row is marked processed and
                    // its points are reduced with rule.Resolution for both tolerances. It is then
                    // stored under the rule's style and a new id, with a zoom band from
                    // MinZoomSimple to just below MinZoomFull, e.g. 8 to 11.999 for a full zoom of
                    // 12.
                    int reduced1;
                    _connection.Execute(string.Format(simplecmd, line.Id)); // remove 
                    line.LatLons.Reduce(rule.Resolution, rule.Resolution, out reduced1);
                    line.StyleId = smpstyle.Id;
                    line.Id = ++smplineid;
                    line.Flags = 0; // do create qvmaps indexes
                    line.LatLons.Boundingbox.Z0 = rule.MinZoomSimple;
                    line.LatLons.Boundingbox.Z1 = rule.MinZoomFull - 0.001f;
                    AddLine(line); // all done, save....
                    smpline++;
                    line = simple.GetNextLine(out start, out end,out midx);
                }
            }

            // The style row is written only when the rule produced at least one line, with Count
            // set to that number. new_styleid has moved on either way.
            if (smpline > 0)
            {
                smpstyle.Count = smpline;
                SaveStyle(smpstyle);
            }

            _connection.Execute("COMMIT TRANSACTION;");
        }

        /// <summary>
        /// Fetches line midx from simple into l2 and returns whether one was found. l2 is
        /// overwritten even when the result is null.
        /// </summary>
        private bool getline(SimplifacionIDs simple, int midx, ref Line l2)
        {
            l2 = simple.GetLine(midx);
            if (l2 != null)
                return true;
            return false;
        }

        /// <summary>
        /// All the inserts share one transaction.
        /// </summary>
        private void SaveStyles(List<StyleTags> styletags)
        {
            _connection.Execute("BEGIN TRANSACTION;");
            foreach (var styletag in styletags)
            {
                SaveStyle(styletag);
            }
            _connection.Execute("COMMIT TRANSACTION;");
        }

        /// <summary>
        /// INSERT OR REPLACE is keyed on _id, so saving the same id again overwrites count and
        /// tags. An exception whose message is Mismatched with a previous statement. is ignored;
        /// any other is rethrown.
        /// </summary>
        private void SaveStyle(StyleTags styletag)
        {
            try
            {
                string cmd = $"INSERT OR REPLACE INTO {StyleTags.StylesTablename} ([_id],[count],[tags]) VALUES ( ?, ?, ?);";

                object[] args = new object[] {
                    styletag.Id,
                    styletag.Count,
                    styletag.Tags
                };

                _connection.Execute(cmd, args);
            }
            catch (Exception ex)
            {
                if (ex.Message != "Mismatched with a previous statement.")
                    throw;
            }
        }

        /// <summary>
        /// The extent comes from the first non-empty source in the order pois, lines, tiles; a map
        /// with both pois and lines uses only the poi extent. Z0 is always 1. Z1 is the highest poi
        /// minz other than 32, a fixed 32 for lines, or the highest tile minz other than 32. With
        /// all three tables empty, the box keeps BoundingBox's defaults.
        /// </summary>
        public BoundingBox GetBoundingBox()
        {
            BoundingBox b = new BoundingBox();

            int poicount = _connection.ExecuteScalar<int>("SELECT COUNT(*) FROM Pois;");
            int linecount = _connection.ExecuteScalar<int>("SELECT COUNT(*) FROM Lines;");
            int tilecount = _connection.ExecuteScalar<int>("SELECT COUNT(*) FROM Tiles;");

            if (poicount > 0)
            {
                b.X0 = (float)_connection.ExecuteScalar<double>("SELECT min(lon) FROM Pois;");
                b.X1 = (float)_connection.ExecuteScalar<double>("SELECT max(lon) FROM Pois;");
                b.Y0 = (float)_connection.ExecuteScalar<double>("SELECT min(lat) FROM Pois;");
                b.Y1 = (float)_connection.ExecuteScalar<double>("SELECT max(lat) FROM Pois;");

                b.Z0 = 1;
                b.Z1 = (float)_connection.ExecuteScalar<double>("SELECT max(minz) FROM Pois WHERE NOT minz=32;");
            }
            else if (linecount > 0)
            {
                b.X0 = (float)_connection.ExecuteScalar<double>("SELECT min(minX) FROM LinesIndex;");
                b.X1 = (float)_connection.ExecuteScalar<double>("SELECT max(maxX) FROM LinesIndex;");
                b.Y0 = (float)_connection.ExecuteScalar<double>("SELECT min(minY) FROM LinesIndex;");
                b.Y1 = (float)_connection.ExecuteScalar<double>("SELECT max(maxY) FROM LinesIndex;");

                b.Z0 = 1;
                b.Z1 = 32;                                               // use full so its always there
            }
            else if (tilecount > 0)
            {
                b.Z0 = 1;
                b.Z1 = (float)_connection.ExecuteScalar<double>("SELECT max(minz) FROM TilesIndex WHERE NOT minz=32;");

                // The level is formatted by FormatDouble1US and written straight into the SQL. The
                // tile extent then comes only from tiles whose minz equals that value.
                string maxz = LanraVia.Geo.Units.FormatDouble1US(b.Z1);

                b.X0 = (float)_connection.ExecuteScalar<double>($"SELECT min(minX) FROM TilesIndex where minz={maxz};");
                b.X1 = (float)_connection.ExecuteScalar<double>($"SELECT max(maxX) FROM TilesIndex where minz={maxz};");
                b.Y0 = (float)_connection.ExecuteScalar<double>($"SELECT min(minY) FROM TilesIndex where minz={maxz};");
                b.Y1 = (float)_connection.ExecuteScalar<double>($"SELECT max(maxY) FROM TilesIndex where minz={maxz};");
            }

            return b;
        }

        /// <summary>
        /// Stores the box twice. When add_boundingbox is set, it becomes a closed five-point
        /// outline line with Id 1, style 100001 and the map name as label, and Alt carries the zoom
        /// range. It is also copied into the area and zoom fields of _map, which go into the
        /// map-info table. Zooms are truncated to int, e.g. a Z1 of 17.5 gives MaxZoomLevel 17. If
        /// a line with id 1 already exists, AddLine swallows the insert error.
        /// </summary>
        private void CreateMapInfoBoundingBox(bool add_boundingbox)
        {
            var b = GetBoundingBox();

            ListLatLon bounds = new ListLatLon();
            bounds.Add(new LatLon() { Lat = b.Y0, Lon = b.X0, Alt = b.Z0 });
            bounds.Add(new LatLon() { Lat = b.Y0, Lon = b.X1, Alt = b.Z0 });
            bounds.Add(new LatLon() { Lat = b.Y1, Lon = b.X1, Alt = b.Z1 });
            bounds.Add(new LatLon() { Lat = b.Y1, Lon = b.X0, Alt = b.Z1 });
            bounds.Add(new LatLon() { Lat = b.Y0, Lon = b.X0, Alt = b.Z1 });

            Line linebounding = new Line()
            {
                Id = 1,
                Label = _map.Name,
                StyleId = 100001,
            };
            linebounding.LatLons = bounds;

            if (add_boundingbox)
                AddLine(linebounding);

            // save bounding also to maps table

            string cmdcreate = string.Format(LanraVia.Db.MapItem.SqlCreateTableCmd, MapItem.MapInfoTablename);
            int createdtablecount = _connection.Execute(cmdcreate);


            _map.AreaWest = b.X0;
            _map.AreaEast = b.X1;
            _map.AreaSouth = b.Y0;
            _map.AreaNorth = b.Y1;
            _map.MinZoomLevel = (int)b.Z0;
            _map.MaxZoomLevel = (int)b.Z1;

            string cmdinsert = string.Format(LanraVia.Db.MapItem.SqlInsertCmd, MapItem.MapInfoTablename);
            object[] insertargs = _map.SqlInsertArgs;
            int insertedcount = _connection.Execute(cmdinsert, insertargs);
        }

        private void CreateTableStyles()
        {
            string cmd = "CREATE TABLE IF NOT EXISTS [Styles] ([_id] INT, [count] INT, [tags] TEXT, PRIMARY KEY(_id));";
            _connection.Execute(cmd);
        }

        /// <summary>
        /// Repeat calls leave the data table alone, but the RTREE named table plus Index is created
        /// without IF NOT EXISTS, so a second call throws. Its x columns hold each line's longitude
        /// range, y its latitude range and z its zoom range.
        /// </summary>
        internal void CreateTableLines(string tablename = "Lines")
        {
            string cmd = "CREATE TABLE IF NOT EXISTS [" + tablename + "] ([_id] INT, [label] TEXT, [latlons] BLOB, [flags] INT, [style] INT, PRIMARY KEY(_id));";
            _connection.Execute(cmd);

            string cmdrtree = "CREATE VIRTUAL TABLE [" + tablename + "Index] USING RTREE (_id, minx, maxx, miny, maxy, minz, maxz);";

           _connection.Execute(cmdrtree);        
        }

        /// <summary>
        /// Tile rows keep top, left, bottom and right as given, next to the bitmap. Spatial queries
        /// use only TilesIndex.
        /// </summary>
        private void CreateTableTiles(string tablename)
        {
            string cmd = "CREATE TABLE IF NOT EXISTS [" + tablename + "] ([_id] INT, [top] INT, [left] INT, [bottom] INT, [right] INT, [bitmap] BLOB, [flags] INT, [style] INT, PRIMARY KEY(_id));";
            _connection.Execute(cmd);

            string cmdrtree = "CREATE VIRTUAL TABLE [" + tablename + "Index] USING RTREE (_id, minx, maxx, miny, maxy, minz, maxz);";
          _connection.Execute(cmdrtree);
        }

        /// <summary>
        /// Themes are keyed by name, so one name holds one theme.
        /// </summary>
        private void CreateTableRenderThemes()
        {
            string cmd = $"CREATE TABLE IF NOT EXISTS [{RenderTheme.RenderThemesTablename}] ([name] TEXT, [icons] BLOB, [xml] TEXT, PRIMARY KEY(name));";
            _connection.Execute(cmd);
        }

        /// <summary>
        /// Writes the line row, then, unless Flags is -999, an RTREE row from the LatLons bounding
        /// box with X as longitude and Y as latitude. Every exception is swallowed, for example a
        /// duplicate _id. A failure after the first insert leaves the line without an index row.
        /// </summary>
        public void AddLine(Line line)
        {
            try
            {
                object[] args = new object[] {
                    line.Id,
                    line.Label,
                    line.LatLons.ToBytesArray(),
                    line.Flags,
                    line.StyleId
                    };

                string cmd = "INSERT INTO [" + Line.LinesTablename + "] ([_id],[label],[latlons],[flags],[style]) VALUES ( ?, ?, ?, ?, ?);";
                _connection.Execute(cmd, args);

                if (line.Flags != -999)
                {
                    object[] indexargs = new object[] {
                    line.Id,
                    line.LatLons.Boundingbox.X0,
                    line.LatLons.Boundingbox.X1,
                    line.LatLons.Boundingbox.Y0,
                    line.LatLons.Boundingbox.Y1,
                    line.LatLons.Boundingbox.Z0,
                    line.LatLons.Boundingbox.Z1
                    };

                    string cmdindex = "INSERT INTO [" + Line.LinesTablename + "Index] ([_id],[minx],[maxx],[miny],[maxy],[minz],[maxz]) VALUES ( ?, ?, ?, ?, ?, ?, ?);";

                    _connection.Execute(cmdindex, indexargs);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes in the same two steps as AddLine, using the tile's own bounding box. Only the
        /// Mismatched with a previous statement. error is ignored here; others are rethrown.
        /// </summary>
        public void AddTile(Tile tile)
        {
            try
            {
                object[] args = new object[] {
                    tile.Id,
                    tile.Top,
                    tile.Left,
                    tile.Bottom,
                    tile.Right,
                    tile.Bitmap,
                    tile.Flags,
                    tile.StyleId
                    };

                string cmd = $"INSERT INTO [{Tile.TilesTablename}] ([_id],[top],[left],[bottom],[right],[bitmap],[flags],[style]) VALUES ( ?, ?, ?, ?, ?, ?, ?, ?);";
                _connection.Execute(cmd, args);

                if (tile.Flags != -999)
                {
                    object[] indexargs = new object[] {
                    tile.Id,
                    tile.Boundingbox.X0,
                    tile.Boundingbox.X1,
                    tile.Boundingbox.Y0,
                    tile.Boundingbox.Y1,
                    tile.Boundingbox.Z0,
                    tile.Boundingbox.Z1
                    };

                    string cmdindex = "INSERT INTO [" + Tile.TilesTablename + "Index] ([_id],[minx],[maxx],[miny],[maxy],[minz],[maxz]) VALUES ( ?, ?, ?, ?, ?, ?, ?);";

                    _connection.Execute(cmdindex, indexargs);
                }
            }
            catch (Exception ex)
            {
                if (ex.Message != "Mismatched with a previous statement.")
                    throw;
            }
        }

        /// <summary>
        /// Replaces only the bitmap of an existing tile, found by id; position, flags and
        /// TilesIndex stay as they are. An unknown id updates nothing.
        /// </summary>
        public void UpdateTileBitmap(Tile tile)
        {
            try
            {
                object[] args = new object[] {
                    tile.Bitmap,
                    tile.Id };

                string cmd = $"UPDATE {Tile.TilesTablename} SET {Tile.BitmapColumnName}=? WHERE {Tile._Id}=?";
                _connection.ExecuteNoInject(cmd, args);
            }
            catch (Exception ex)
            {
                if (ex.Message != "Mismatched with a previous statement.")
                    throw;
            }
        }

        /// <summary>
        /// lat and lon are declared INT, but SQLite's integer affinity stores a value that is not a
        /// whole number as REAL, so the float coordinates from AddPoi are kept. The RTREE exists
        /// only when HasPoiRTree is set, which CreateNew does before calling this.
        /// </summary>
        private void CreateTablePois(string tablename)
        {
            string cmd = $"CREATE TABLE IF NOT EXISTS [{tablename}] ([_id] INT, [label] TEXT, [info] TEXT, [lat] INT, [lon] INT, [minz] INT, [flags] INT, [style] INT, PRIMARY KEY(_id));";
            _connection.Execute(cmd);

            if (HasPoiRTree)
            {
                string cmdrtree = $"CREATE VIRTUAL TABLE [{tablename}Index] USING RTREE (_id, minx, maxx, miny, maxy, minz, maxz);";
                _connection.Execute(cmdrtree);
            }
        }

        /// <summary>
        /// The index row is a zero-size box at the point, with lon as x and lat as y, and a zoom
        /// range from poi.Z to 32; this matches the minz &lt;= level test in GetPoisInArea. Without
        /// an RTREE, or with Flags -999, only the Pois row is written.
        /// </summary>
        public void AddPoi(Poi poi)
        {
            try
            {
                object[] args = new object[] {
                    poi.Id,
                    poi.Label,
                    poi.Info,
                    poi.Lat,
                    poi.Lon,
                    poi.Z,// minz,
                    poi.Flags,
                    poi.StyleId };

                string cmd = $"INSERT INTO [{Poi.PoisTablename}] ([_id],[label],[info],[lat],[lon],[minz],[flags],[style]) VALUES ( ?, ?, ?, ?, ?, ?, ?, ?);";
                _connection.Execute(cmd, args);

                if (HasPoiRTree && poi.Flags != -999)
                {
                    object[] indexargs = new object[] {
                    poi.Id,
                    poi.Lon,
                    poi.Lon,
                    poi.Lat,
                    poi.Lat,
                    poi.Z,// minz,
                    32 //maxz
                    };
                    string cmdindex = $"INSERT INTO [{Poi.PoisTablename}Index] ([_id],[minx],[maxx],[miny],[maxy],[minz],[maxz]) VALUES ( ?, ?, ?, ?, ?, ?, ?);";

                    _connection.Execute(cmdindex, indexargs);
                }
            }
            catch (Exception ex)
            {
                if (ex.Message != "Mismatched with a previous statement.")
                    throw;
            }
        }

        /// <summary>
        /// The index name is built from table and field, e.g. table T and field f give Index_T_f.
        /// IF NOT EXISTS makes repeat calls do nothing.
        /// </summary>
        private void CreateIndex(string tablename, string fieldname, string collate)
        {
            string cmd = $"CREATE INDEX IF NOT EXISTS Index_{tablename}_{fieldname} ON {tablename} ({fieldname} {collate});";
            _connection.Execute(cmd);
        }

        /// <summary>
        /// Fields a, b and c give an index named Index_T_a_b_c over (a,b,c). The column order
        /// decides which lookups can use it.
        /// </summary>
        private void CreateMultiIndex(string tablename, string[] fields)
        {
            string fieldnames = string.Join("_", fields);
            string fieldlist = string.Join(",", fields);
            string cmd = $"CREATE INDEX IF NOT EXISTS Index_{tablename}_{fieldnames} ON {tablename} ({fieldlist} );";
            _connection.Execute(cmd);
        }

        // optional api for markex

        public void CreateNewWithMarkex(LanraVia.Db.MapItem map, bool createnew = true)
        {
            // With createnew true, a fresh database and an empty theme are started with _id and
            // _styleId at 100, so the first items get 101. With false, an existing database is
            // reopened. Its styles, the named render theme (or else the first one, or else an
            // empty one), and that theme's rules and icons are loaded so that new marks extend
            // them.
            if (createnew)
            {
                CreateNew(map);

                _styleTags = new List<StyleTags>();
                _rules = new List<renderthemeRule>();
                _renderTheme = new RenderTheme() { Name = map.Name };
                _icons = new Dictionary<string, byte[]>();
                _id = 100;
                _styleId = 100;
            }
            else
            {
                // here when we reuse map: its theme keeps its rules and icons, new ones are added to them
                CheckVersion(null);

                _map = map;
                _styleTags = GetAllStyles().ToList();
                _renderTheme = GetRenderTheme(map.Name, true) ?? new RenderTheme() { Name = map.Name };
                // A theme whose XML does not deserialise, or has no rules, gives an empty rule
                // list, and the error is dropped.
                _rules = (HelperX.DeserialiseXmlString<rendertheme>(_renderTheme.Xml, out var ex)?.rule ?? new renderthemeRule[0]).ToList();
                _icons = HelperX.DeserialiseJsonBinary<Dictionary<string, byte[]>>(_renderTheme.Icons) ?? new Dictionary<string, byte[]>();


                // Both counters are pre-incremented, so the next item takes the current maximum
                // plus one.
                _id = _connection.ExecuteScalar<int>($"select max({Line._Id}) from {Line.LinesTablename};");
                _styleId = _connection.ExecuteScalar<int>($"select max({Line._Id}) from {StyleTags.StylesTablename};");
            }
        }

        /// <summary>
        /// Call this after CreateNewWithMarkex and the Add calls. The collected rules become
        /// render-theme XML with a white background, and the icon dictionary is serialised with
        /// HelperX.SerialiseJsonBinary. The theme is saved by name before FinalizeNewMap stores the
        /// collected styles with their counts.
        /// </summary>
        public void FinalizeNewMapWithMarkex(ReportProgressDelegate reportprogress,bool add_boundingbox=true)
        {

            var rendertheme = new rendertheme() {
                rule = _rules.ToArray(),
                version = 1,
                mapbackground = "#FFFFFF" // dummy if deleted somewhere make shure in tagsmapping (used for poi export) 
            };

            _renderTheme.Xml = HelperX.SerialiseXmlString(rendertheme, out Exception ex_not_yet_used);
            _renderTheme.Icons = HelperX.SerialiseJsonBinary(_icons);

            AddRenderTheme(_renderTheme);

            FinalizeNewMap(_styleTags, reportprogress, add_boundingbox);
        }

        /// <summary>
        /// Markex state shared by the Add methods. _id numbers lines and pois from one counter, so
        /// ids never repeat across the two tables in maps built here. _styleId numbers styles.
        /// _styleTags, _rules and _icons gather what FinalizeNewMapWithMarkex writes out. The
        /// collections are null until CreateNewWithMarkex runs.
        /// </summary>
        long _id = 0;
        int _styleId = 0;
        List<StyleTags> _styleTags;
        List<renderthemeRule> _rules;
        RenderTheme _renderTheme;
        Dictionary<string, byte[]> _icons;



        /// <summary>
        /// Only tracks are stored; other mark kinds are ignored. Each track gets one new style and
        /// rule, even if it has no points. Each non-empty segment becomes its own line under that
        /// style, visible from minlevel up to 32, and Count tracks those lines. Coordinates are
        /// narrowed from double to float.
        /// </summary>
        public void AddMarkex(LanraVia.Db.IMarkEx markex,float minlevel=0)
        {
            if (markex is LanraVia.Db.TrackEx)
            {
                // create  a style entry for each track
                var rule = CreateRuleLine(markex.Mark);
                foreach (var seg in markex.Track)
                {
                    ListLatLon latlons = new ListLatLon();

                    foreach (var v in seg)
                    {
                        latlons.Add(new LatLon() { Lat = (float)v.Lat, Lon = (float)v.Lon, Alt = (float)v.Alt });
                    }

                    if (latlons.Count > 0)
                    {
                        var line = new Line()
                        {
                            Id = ++_id,
                            Label = markex.Mark.Name,
                            StyleId = rule.Id,
                            Flags=0
                        };
                        rule.Count++;
                        line.LatLons = latlons;
                        line.LatLons.Boundingbox.Z0 = minlevel;
                        line.LatLons.Boundingbox.Z1 = 32;

                        AddLine(line);         
                    }
                }
            }
        }

        /// <summary>
        /// The poi's style comes from CreateRulePoi, which reuses the style of an identical symbol
        /// string. Count rises either way, so it ends up as the number of pois using that style. A
        /// null Info is stored as the empty string.
        /// </summary>
        public void AddWaypoint(LanraVia.Db.Waypoint mark, byte[] icon,float minlevel = 0)
        {
            var rule = CreateRulePoi(mark, icon);

            var coords= mark.Coordinate;

            var poi = new Poi()
            {
                Id = ++_id,
                Label = mark.Name,
                Info = mark.Info ?? "",
                StyleId = rule.Id,
                Flags=0,
                Lat=(float)coords.Latitude,
                Lon=(float)coords.Longitude,
                Z = minlevel
            };

            rule.Count++;

            AddPoi(poi);
        }

        /// <summary>
        /// Writes the int as eight uppercase hex digits after #. A negative int prints its
        /// two's-complement bits, e.g. -65536 gives #FFFF0000.
        /// </summary>
        private string ColorToXml(int col)
        {
            var argb = HelperX.Color2Argb(col);
            return "#" + col.ToString("X8");

        }

        /// <summary>
        /// Builds a node rule keyed qvmapp=&lt;style string&gt;, using that string as the symbol
        /// source. When the label flag is not set and either label colour is non-zero, a size-10
        /// caption with dy 20 is attached. If a style with the same k=v text already exists, the
        /// rule and icon are dropped and that style is returned. Otherwise the rule, the icon and a
        /// new style with the next _styleId are recorded. _icons.Add throws for a symbol already in
        /// the dictionary that has no matching style.
        /// </summary>
        private StyleTags CreateRulePoi(LanraVia.Db.IMark mark, byte[] icon)
        {
            var markstyle = mark as LanraVia.Db.IMarkStyle;

            var symbol = markstyle.GetStyleToString();

            var rule = new renderthemeRule()
            {
                e = "node",
                k = "qvmapp",
                v = symbol,
                symbol = new renderthemeRuleSymbol()
                {
                    src = symbol,
                },
            };

            if (markstyle.Flagstyle.IsFlagNotSet((int)Db.Flagstyles.LabelFlag))
            {
                var labelstyle = mark.ToLabelStyleExtra(0, 1);
                if (labelstyle.Color != 0 || labelstyle.Color2!=0)
                { // we got text and color -> label
                    rule.caption = new[]
               {
                            new renderthemeRuleCaption() {
                         k= "$vcymaps",
                         fontsize=10,
                         fill=ColorToXml(labelstyle.Color),
                         stroke=ColorToXml(labelstyle.Color2.Value),
                         strokewidth=1,
                         src=symbol, dy = 20
                        }
                        };
                }
            }

            foreach (var s in _styleTags)
            {
                if (s.Tags == rule.k + "=" + rule.v)
                {
                    return s;
                }
            }

            _rules.Add(rule);
            _icons.Add(symbol, icon);

            var style = new StyleTags() { Id = ++_styleId, Tags = rule.k + "=" + rule.v };
            _styleTags.Add(style);
            return style;
        }

        /// <summary>
        /// Makes up to two strokes, Color2 and Size2 first, then Color1 and Size1. A stroke is
        /// skipped when its size is 0 or below or its colour is -1, and width is size divided by
        /// 100, e.g. 250 gives 2.5. Path text follows the same label conditions as CreateRulePoi.
        /// Unlike CreateRulePoi, no existing style is looked up, so each call adds a rule and a
        /// style keyed qvmapl=&lt;mark name&gt;.
        /// </summary>
        private StyleTags CreateRuleLine(LanraVia.Db.IMark mark)
        {
            var markstyle = mark as LanraVia.Db.IMarkStyle;

            List<renderthemeRuleLine> lines = new List<renderthemeRuleLine>();
            renderthemeRulePathText ptext = null;

            if (markstyle.Size2 > 0 && markstyle.Color2!=-1)
            {
                var line = new renderthemeRuleLine()
                {
                    stroke = ColorToXml(markstyle.Color2),
                    strokewidth = (decimal)((float)markstyle.Size2 / 100)
                };
                lines.Add(line);
            }

            if (markstyle.Size1 > 0 && markstyle.Color1 != -1)
            {
                var line = new renderthemeRuleLine()
                {
                    stroke = ColorToXml(markstyle.Color1),
                    strokewidth = (decimal)((float)markstyle.Size1 / 100)
                };
                lines.Add(line);
            }

            if (markstyle.Flagstyle.IsFlagNotSet((int)Db.Flagstyles.LabelFlag))
            {
                var labelstyle = mark.ToLabelStyleExtra(0, 1);
                if (labelstyle.Color != 0 || labelstyle.Color2 != 0)
                { // we got text and color -> label
                    ptext = new renderthemeRulePathText()
                    {
                        k = "$vcymaps",
                        fontsize = 10,
                        fill = ColorToXml(labelstyle.Color),
                        stroke = ColorToXml(labelstyle.Color2.Value),
                        strokewidth = 1,
                    };

                    
                }
            }

            var rule = new renderthemeRule()
            {
                e = "way",
                k = "qvmapl",
                v = mark.Name,
                line = lines.Count > 0 ? lines.ToArray() : null,
                pathText = ptext
            };


            _rules.Add(rule);

            var style = new StyleTags() { Id = ++_styleId, Tags = rule.k + "=" + rule.v };
            _styleTags.Add(style);
            return style;
        }

        /// <summary>
        /// In this variant the strokes depend only on size, and a mark without the label flag
        /// always gets white size-14 path text.
        /// </summary>
        private StyleTags CreateRuleLine_old(LanraVia.Db.IMark mark)
        {
            var markstyle = mark as LanraVia.Db.IMarkStyle;

            List<renderthemeRuleLine> lines = new List<renderthemeRuleLine>();

            if (markstyle.Size2 > 0)
            {
                var line = new renderthemeRuleLine()
                {
                    stroke = ColorToXml(markstyle.Color2),
                    strokewidth = (decimal)((float)markstyle.Size2 / 100)
                };
                lines.Add(line);
            }

            if (markstyle.Size1 > 0)
            {
                var line = new renderthemeRuleLine()
                {
                    stroke = ColorToXml(markstyle.Color1),
                    strokewidth = (decimal)((float)markstyle.Size1 / 100)
                };
                lines.Add(line);
            }

            renderthemeRulePathText ptext = null;

            if (markstyle.Flagstyle.IsFlagNotSet((int)Db.Flagstyles.LabelFlag))
            {
                ptext = new renderthemeRulePathText()
                {
                    k = "$vcymaps",
                    fontsize = 14,
                    fill = "#FFFFFF",
                    stroke = "#FFFFFF",
                    strokewidth = 2,
                };

            }

            var rule = new renderthemeRule()
            {
                e = "way",
                k = "qvmapl",
                v = mark.Name,
                line = lines.Count > 0 ? lines.ToArray() : null,
                pathText = ptext
            };

            _rules.Add(rule);

            var style = new StyleTags() { Id = ++_styleId, Tags = rule.k + "=" + rule.v };
            _styleTags.Add(style);

            return style;
        }

        /// <summary>
        /// GetRenderTheme decides whether the theme exists, and it sees only themes with valid XML.
        /// A new name is inserted. An existing name is replaced by INSERT OR REPLACE through its
        /// name primary key, with the same three values in a different column order.
        /// </summary>
        public void AddRenderTheme(RenderTheme theme)
        {
            string sql= "";
            object[] args;

            if (GetRenderTheme(theme.Name, false) == null)
            {
                sql = $"INSERT INTO {RenderTheme.RenderThemesTablename} ([name],[icons],[xml]) VALUES ( ?, ?, ?);";

                args = new object[] {
                    theme.Name,
                    theme.Icons,
                    theme.Xml,
                    };
            }
            else
            {
                sql = $"INSERT OR REPLACE INTO {RenderTheme.RenderThemesTablename} ([icons],[xml],[name]) VALUES ( ?, ?, ?);";

                args = new object[] {
                    theme.Icons,
                    theme.Xml,
                    theme.Name,
                    };
            }

            _connection.Execute(sql, args);
        }

        /// <summary>
        /// Stores XML under a name with no icons. Any error, such as a name that already exists, is
        /// ignored.
        /// </summary>
        public void AddTagmapping(string xml, string name)
        {
            try
            {
                string cmd1 = $"INSERT INTO {RenderTheme.RenderThemesTablename} ([name],[icons],[xml]) VALUES ( ?, ?, ?);";
                object[] args = new object[] {
                    name,                
                    null,                
                    xml
                    };

                _connection.Execute(cmd1,args);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: database path /maps/city.qmv and theme Day give /maps/city+Day.xml.
        /// </summary>
        public string GetFilenameForEditingRenderTheme(string renderthemenmame)
        {
            var ext = System.IO.Path.GetExtension(_connection.DatabasePath);
            return _connection.DatabasePath.Replace(ext, "+" + renderthemenmame + ".xml");
        }

        /// <summary>
        /// Writes nothing when the name is unknown or its XML is not valid, because GetRenderTheme
        /// skips invalid themes.
        /// </summary>
        public void ExportRenderTheme(Stream writestream, string renderthemenmame)
        {
            var theme = GetRenderTheme(renderthemenmame, false);

            if (theme != null)
                HelperX.CopyStringStream(theme.Xml, writestream);
        }

        /// <summary>
        /// Only an existing valid theme is updated. Its icons are kept, and the XML read from the
        /// stream replaces the old XML.
        /// </summary>
        public void ImportRenderTheme(Stream readstream, string renderthemenmame)
        {
            var theme = GetRenderTheme(renderthemenmame, false);

            if (theme != null)
            {
                theme.Xml = HelperX.CopyStringStream(readstream);
                AddRenderTheme(theme);
            }
        }

        /// <summary>
        /// Themes whose XML fails RenderThemeEx.IsValidRendertheme are dropped. When several remain
        /// and exactly one has an icon blob longer than 10 bytes, that blob is copied onto all of
        /// them. The copy is made only in memory; the database is unchanged.
        /// </summary>
        public List<RenderTheme> GetAllRenderThemes()
        {
            var rt = _connection.QueryVec<RenderTheme>($"SELECT * FROM {RenderTheme.RenderThemesTablename};").Where(theme => RenderThemeEx.IsValidRendertheme(theme.Xml)).ToList();

            if (rt.Count > 1)
            {
                var rtwithicons = rt.Where(r => r.Icons.Length > 10).ToList();
                if (rtwithicons.Count == 1)
                { // fix icons

                    foreach (var r in rt)
                        r.Icons = rtwithicons.FirstOrDefault().Icons;
                }
            }

            return rt;
        }

        public List<string> GetAllRenderThemeNames()
        {
            return GetAllRenderThemes().Select(rt => rt.Name).ToList();
        }

        /// <summary>
        /// A null or empty name returns the first valid theme. Otherwise the name must match
        /// exactly, case included. With no match, default_if_null chooses between null and the
        /// first theme. Every call reads and validates all themes again.
        /// </summary>
        public RenderTheme GetRenderTheme(string renderthemenmame, bool default_if_null)
        {
            var rt = GetAllRenderThemes();

            if (string.IsNullOrEmpty(renderthemenmame))
            {
                return rt.FirstOrDefault();
            }

            foreach (var candidat in rt)
            {
                if (candidat.Name == renderthemenmame)
                {
                    return candidat;
                }
            }

            if (!default_if_null)
                return null;

            return rt.FirstOrDefault(); // render theme has been deleted -> return first found
        }

        private RenderThemeEx GetRenderThemeEx()
        {
            return new RenderThemeEx(GetAllStyles());
        }

        RenderThemeEx _rt = null;

        // quick and dirty
        public RenderThemeEx RenderThemeForPois
        {
            // Built on first access from all styles and the first valid theme, then cached for the
            // object's lifetime, so themes or styles changed later are not picked up.
            // SetRenderTheme gets null when the map has no valid theme.
            get
            {
                if (_rt == null)
                {
                    _rt = GetRenderThemeEx();
                    var firsttheme = GetAllRenderThemes().FirstOrDefault();
                    _rt.SetRenderTheme(firsttheme, null);
                }
                return _rt;
            }
        }

        /// <summary>
        /// Keys are matched by substring, so one key can turn on several lookups, which run in the
        /// order pois, inside, ways, tags. A centre with a positive radius limits every lookup to
        /// that area; otherwise the whole map is searched. Pois from the inside and tags lookups
        /// are skipped when their id is already in the results. Each section checks MaxResults
        /// right after adding a mark.
        /// </summary>
        public async Task<SearchResults> Search(SearchJob search)
        {
            var result = new SearchResults();

            LocationArea whereArea = null;
            if (search.Center != null && search.Radius_meter > 0)
                whereArea = new LocationArea(search.Center, search.Radius_meter);

             if (search.Key.Contains("pois"))
             {
                    var pois = await GetPoisByLabelAsync(search.Phrase, whereArea);

                    foreach (var poi in pois)
                    {
                        var mark = QmvHelper.ToWP(poi, GetUrlItem(poi), RenderThemeForPois);

                        result.Marks.Add(new LanraVia.Db.WaypointEx(mark) { ID = poi.Id });

                        if (result.Marks.Count >= search.MaxResults)
                            break;
                    }               
             }

             if (search.Key.Contains("inside"))
             {
                    var poisinside = await GetPoisByInfoAsync(search.Phrase, whereArea);
                    foreach (var poi in poisinside)
                    { // only insert if not already found (like search in wien)
                        if (result.Marks.Find(m => m.ID == poi.Id) == null)
                        {
                            var mark = QmvHelper.ToWP(poi, GetUrlItem(poi), RenderThemeForPois);
                            result.Marks.Add(new LanraVia.Db.WaypointEx(mark) { ID = poi.Id });

                            if (result.Marks.Count >= search.MaxResults)
                                break;
                        }
                    }                
             }

             if (search.Key.Contains("ways"))
             {
                    var lines = await GetLinesByLabelAsync(search.Phrase, whereArea);

                    foreach (var line in lines)
                    {
                        // Each way costs one extra Styles query to fetch its tags.
                        var mark = QmvHelper.ToWP(line, GetStyle(line.StyleId).Tags, GetUrlItem(line));

                        result.Marks.Add(new LanraVia.Db.WaypointEx(mark) { ID = line.Id });

                        if (result.Marks.Count >= search.MaxResults)
                            break;
                    }
                
             }

             if (search.Key.Contains("tags"))
             {      
                    // In tags mode the phrase is a comma-separated tag list turned into style ids.
                    // search.Where, when not empty, must match the poi label exactly.
                    var styles = GetStylePoiFilter(search.Phrase);
                    var pois = GetPoisByStyleId(styles, search.Where, whereArea);
                    foreach (var poi in pois)
                    {
                        if (result.Marks.Find(m => m.ID == poi.Id) == null)
                        {
                            LanraVia.Db.Waypoint mark = QmvHelper.ToWP(poi, GetUrlItem(poi), RenderThemeForPois);

                            // A poi for which ToWP returns null is skipped.
                            if (mark != null)
                            {
                                result.Marks.Add(new LanraVia.Db.WaypointEx(mark) { ID = poi.Id });

                                if (result.Marks.Count >= search.MaxResults)
                                    break;
                            }
                        }
                    }
                }
            

            // Every mark's Source becomes the offline-result label followed by the map name.
            foreach (var m in result.Marks)
                m.Mark.Source = LanraVia.Localization.AppResources.SearchResultSourceOffline + Map.Name;

            result.Tag = search.Tag;
            return result;
        }

        #region Poifilter

        /// <summary>
        /// Styles whose tags contain highway are kept out of every tag filter. The cache holds each
        /// resolved id set, keyed by tag string, for the object's lifetime.
        /// </summary>
        string[] _poiFilerMustNotContain = new string[] { "highway" };
        Dictionary<string, HashSet<int>> _poiFilterIdsCache = new Dictionary<string, HashSet<int>>();

        /// <summary>
        /// PoiGroup.All returns null, which means no style filter. A group's tag string comes from
        /// poisource.PoiGroupKeys when the group is listed there, otherwise from the enum name, and
        /// a second group is appended after a comma. AllOthers inverts the tag match.
        /// </summary>
        public HashSet<int> GetStylePoiFilter(PoiGroup poigroup, IPoiSource poisource = null, PoiGroup secondpoigroup = PoiGroup.None)
        {
            if (poigroup == PoiGroup.All)
                return null;

            string tagstring;
            if (poisource.PoiGroupKeys.ContainsKey(poigroup))
                tagstring = poisource.PoiGroupKeys[poigroup];
            else
                tagstring = poigroup.ToString();
            if (secondpoigroup != PoiGroup.None)
                tagstring += "," + (poisource.PoiGroupKeys.ContainsKey(secondpoigroup) ? poisource.PoiGroupKeys[secondpoigroup] : secondpoigroup.ToString());

            bool invert = poigroup == PoiGroup.AllOthers;
            return GetStylePoiFilter(tagstring, invert);
        }

        /// <summary>
        /// A category key that parses as a PoiGroup goes through the group overload. Any other key
        /// is used directly as a comma-separated tag string.
        /// </summary>
        public HashSet<int> GetStylePoiFilter(Category cat, IPoiSource poisource)
        {
            HashSet<int> ret;
            if (Enum.TryParse<PoiGroup>(cat.Key, out var group))
                ret = GetStylePoiFilter(group, poisource);
            else
                ret = GetStylePoiFilter(cat.Key, false);
            return ret;
        }

        /// <summary>
        /// Null or empty input gives an empty set, which GetPoisInArea treats as matching nothing,
        /// unlike the null that PoiGroup.All returns. The cache key is the tag string alone. The
        /// try around Add ignores any failing Add, such as one with a duplicate key.
        /// </summary>
        public HashSet<int> GetStylePoiFilter(string tagstring, bool invert = false)
        {
            if (string.IsNullOrEmpty(tagstring))
                return new HashSet<int>();

            if (!_poiFilterIdsCache.ContainsKey(tagstring)) // same filter pioints to us
            {
                HashSet<int> ret = new HashSet<int>();
                var tags = tagstring.Split(new char[] { ',' });
                foreach (var foundstyle in GetStylesContainingTags(tags, _poiFilerMustNotContain, invert))
                {
                    ret.Add(foundstyle.Id);
                }

                try
                {
                    _poiFilterIdsCache.Add(tagstring, ret);
                }
                catch (Exception)
                {
                }
            }

            return _poiFilterIdsCache[tagstring];
        }

        #endregion Poifilter

        /// <summary>
        /// As a portal this source offers no categories and no second label; Description is the
        /// offline search label.
        /// </summary>
        public List<Category> Categories => null;

        public List<Category> Categories2 => null;

        public string Label2 => string.Empty;

        public string Description => LanraVia.Localization.AppResources.SearchResultSourceOffline;
        public LanraVia.Qmv.Pois.CurrentlyVisiblePois CurrentPoiFilter { get; set; }

        /// <summary>
        /// key is the primary key, so adding the same key twice makes PoiCacheAddKey's insert fail.
        /// </summary>
        public void PoiCacheCreateKeyTable()
        {
            string tablename = "Cache";
            string columnname = "key";
            string collate = "COLLATE NOCASE";

            string cmd = $"CREATE TABLE IF NOT EXISTS [{tablename}] ([{columnname}] TEXT, PRIMARY KEY({columnname}));";
            _connection.Execute(cmd);

            string cmdcreate = $"CREATE INDEX IF NOT EXISTS Index_{tablename}_{columnname} ON {tablename} ({columnname} {collate});";
            _connection.Execute(cmdcreate);
        }

        /// <summary>
        /// Returns false after the connection is disposed: the null-conditional makes the left side
        /// null, and null != null is false.
        /// </summary>
        public bool PoiCacheHasKey(string key)
        {
            string query = $"SELECT * FROM Cache WHERE key=?";
            return _connection?.Query<Keys>(query, false, key).FirstOrDefault() != null;
        }

        /// <summary>
        /// Does nothing after the connection is disposed. A key that is already present raises the
        /// primary-key error.
        /// </summary>
        public void PoiCacheAddKey(string key)
        {
            string query = $"INSERT INTO Cache (key) VALUES (?);";
            var ret= _connection?.Execute(query, key);
        }

        /// <summary>
        /// Registers a poi rule and icon for iconname with the label flag set, so no caption is
        /// added. The style it creates or finds is not returned. The rule reaches the database only
        /// through FinalizeNewMapWithMarkex.
        /// </summary>
        public void PoiCacheCreateRulePoi(string iconname, byte[] icon)
        {
            var mark = new LanraVia.Db.Waypoint { Symbol = iconname, Flagstyle = (int)LanraVia.Db.Flagstyles.LabelFlag };
            var rule = CreateRulePoi(mark, icon);
        }
        /// <summary>
        /// Drops Bitmaps, Lines, Pois and Styles; the RTREE tables, Tiles, render themes, map info
        /// and Cache stay in place.
        /// </summary>
        public void ClearCache()
        {
            try
            {
                _connection.Execute("DROP TABLE IF EXISTS [Bitmaps];");
                _connection.Execute("DROP TABLE IF EXISTS [Lines];");
                _connection.Execute("DROP TABLE IF EXISTS [Pois];");
                _connection.Execute("DROP TABLE IF EXISTS [Styles];");
            }
            catch (Exception)
            {
                // maps created before masterdb wont have styles -> fails silently, createed new from master
            }
        }
    }
}
