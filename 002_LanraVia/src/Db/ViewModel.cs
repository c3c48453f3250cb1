/*
 * Wraps one SQLite database connection for marks: waypoints, tracks, routes, maps, categories,
 * projects, drawings and photos, plus the child points of tracks, routes, projects and drawings.
 * Every read, save, count, delete and restore is handed to a private DataModel. The Whichtables
 * bit set records which data kinds the database holds, and many list getters return empty results
 * when the matching bit is off. The full constructor checks the stored version, builds Whichtables
 * and creates the tables a new database needs. Categories group records by datatype and are
 * created on demand under a default name. The class also remembers UI-selected ids per datatype
 * and a current online track that grows through AddTrackPoint.
 */
using LanraVia.Geo;
using LanraVia.Localization;
using SQLite;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using static LanraVia.Geo.Calculations;

namespace LanraVia.Db
{
    /// <summary>
    /// PropertyChanged is raised only by the DisplayName and DisplayInfo setters; every other
    /// property is a plain field wrapper and notifies no one.
    /// </summary>
    public class ViewModel : INotifyPropertyChanged, IDisposable
    {
        DefaultDbs.DbType _dbtype;
        bool _isTemp;
        private bool _IsStandarddb;
        private bool _CantUse;
        private string _CantUseReason;
        private bool _isnewdb;
        private string _name;
        private string _path;
        private string _Info;
        private string _displayName;
        private string _displayInfo;
        /// <summary>
        /// All data access goes through this object. It stays null when the version check in the
        /// full constructor fails, and Dispose sets it back to null, so IsReadOnly and IsDisposed
        /// both report true in those states.
        /// </summary>
        private DataModel Datamodel;
        public DefaultDbs.DbType DbType { get => _dbtype; set => _dbtype = value; }
        public bool IsTemp { get => _isTemp; set => _isTemp = value; }
        public bool IsStandardDb { get => _IsStandarddb; set => _IsStandarddb = value; }
        /// <summary>
        /// Null-safe for the view model itself; it is true when Path ends with Enums.ExtQmv,
        /// compared through the EndsWithCaseInvariant helper.
        /// </summary>
        public static bool IsQmv(ViewModel viemodel) { return viemodel != null && viemodel.Path.EndsWithCaseInvariant(Enums.ExtQmv); }
        public bool CantUse { get => _CantUse; set => _CantUse = value; }
        public string CantUseReason { get => _CantUseReason; set => _CantUseReason = value; }
        public bool IsNewDb { get => _isnewdb; set => _isnewdb = value; }
        public string Name { get => _name; set => _name = value; }
        public string Path { get => _path; set => _path = value; }
        public string Info { get => _Info; set => _Info = value; }
        // Not in db, but viewmodel, different text to display if different in a list view.
        public string DisplayName { get => _displayName; set { if (value != _displayName) { _displayName = value; NotifyPropertyChanged("DisplayName"); } } }
        /// <summary>
        /// As with DisplayName, only a real change raises PropertyChanged, so assigning the same
        /// text twice notifies once.
        /// </summary>
        public string DisplayInfo { get => _displayInfo; set { if (value != _displayInfo) { _displayInfo = value; NotifyPropertyChanged("DisplayInfo"); } } }
        /// <summary>
        /// Bit flags of the data kinds this database holds. They are read through the Has
        /// properties and extended with |= in the constructor, in CreateTables and in
        /// CreateTable(Categorie). Nothing here ever clears a bit.
        /// </summary>
        private EnumsConsts.eDatatypes Whichtables;
        /// <summary>
        /// This map and SelectedMarkId hold the last category and mark id the UI chose for each
        /// datatype. InitSelected seeds both with 0 for Waypoint, Track, Route and Map.
        /// </summary>
        private Dictionary<EnumsConsts.eDatatypes, int> SelectedCategorieId;
        private Dictionary<EnumsConsts.eDatatypes, int> SelectedMarkId;
        /// <summary>
        /// Backing field for CurrentOnlineTrack, which is used by GetOnlineTrack,
        /// NeedNewOnlineTrack, OnlineTrackEx and DeleteOnlineTrack.
        /// </summary>
        Track _onlinetrack;

        //constructors
        public ViewModel(SQLiteConnectionEx conn, string path, string name, EnumsConsts.eDatatypes whichtables)
        {
            // Isnew reports a database without version data, and mess carries the text that is
            // stored in CantUseReason on failure.
            if (!QvmdbVersion.CheckVersion(conn, out bool Isnew, out string mess))
            {
                CantUse = true;
                CantUseReason = mess;
                return;
            }
            Name = name;
            Path = path;
            IsNewDb = Isnew;
            Datamodel = new DataModel(conn);
            // The Categorie table has to exist before the category query below and before
            // CreateTables adds default categories.
            if (Isnew)
            {
                QvmdbVersion.WriteVersion(Datamodel._conn);
                Datamodel.CreateTable<Categorie>();
            }
            Whichtables = whichtables;
            // None means the data kinds come from what is stored: categories of datatype Waypoint
            // and Track give Whichtables = Waypoint | Track. In a brand-new database the category
            // table is empty, so Whichtables stays None.
            if (Whichtables == EnumsConsts.eDatatypes.None)
            {
                foreach (var cat in GetCategories(false))
                    Whichtables |= cat.Datatype;
            }
            // GetSelectedMarkId, SetSelectedMarkId and their category counterparts need these
            // maps. Instances made by the early-return path or by the connection-only constructor
            // never have them.
            InitSelected();
            if (Isnew) CreateTables();

            // When the DataModel reports AutoClose, the connection is closed again right after
            // setup.
            if (Datamodel.AutoClose) Close();
        }

        /// <summary>
        /// A lightweight wrapper with no version check, no Name and no Whichtables bits, so every
        /// Has property is false and the list getters return empty. The selected-id maps are not
        /// created either.
        /// </summary>
        public ViewModel(SQLiteConnectionEx conn)
        {
            Datamodel = new DataModel(conn);
            Path = conn.DatabasePath;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Points this instance at another file. Name is the file name without its extension, so a
        /// path ending in trips.db gives "trips". Whichtables and the selected ids are kept from
        /// before.
        /// </summary>
        public void ReOpen(string path, bool open_readonly)
        {
            Name = System.IO.Path.GetFileNameWithoutExtension(path);
            Path = path;
            var conn = new SQLiteConnectionEx(path, open_readonly, false);
            Datamodel = new DataModel(conn);
            if (Datamodel.AutoClose) Close();
        }

        /// <summary>
        /// Returns null after Dispose or after a failed version check, because Datamodel is null
        /// then.
        /// </summary>
        public SQLiteConnectionEx GetConenction()
        {
            return this.Datamodel?._conn;
        }

        /// <summary>
        /// Equality depends on Name alone, so two instances over different paths that share a Name
        /// compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this.Name == (obj as ViewModel)?.Name;
        }

        public bool IsSameViewmodel => Datamodel.IsReadOnly;
        /// <summary>
        /// A missing DataModel counts as read-only. NeedRecalcSummary and GetSummary check this
        /// before they write anything.
        /// </summary>
        public bool IsReadOnly => this.Datamodel == null || Datamodel.IsReadOnly;

        public void Close()
        {
            Datamodel?.Close();
        }
        /// <summary>
        /// Closes first and then drops the DataModel. Calling it again is harmless because Close
        /// uses a null-conditional call.
        /// </summary>
        public void Dispose()
        {
            Close();
            Datamodel = null;
        }
        public bool IsDisposed => Datamodel == null;
        public int Vacuum()
        {
            return this.Datamodel.Vacuum();
        }

        /// <summary>
        /// Runs for a new database from the full constructor. For each kind set in Whichtables it
        /// makes sure a default category exists and then creates that kind's tables. Map tiles get
        /// a table but no category. Poi always gets its own named category.
        /// </summary>
        private void CreateTables()
        {
            bool needs_defaultcatid = true;
            // When Whichtables is still None here, it is rebuilt from the stored categories and no
            // default categories are added. In a fresh database with no categories this leaves
            // every flag off, so no tables are created below.
            if (Whichtables == EnumsConsts.eDatatypes.None)
            {
                foreach (var cat in GetCategories(false))
                {
                    Whichtables |= cat.Datatype;
                }
                needs_defaultcatid = false;
            }
            //EnumsConsts.eDatatypes.Waypoint
            if (HasWps)
            {
                // GetOrCreateCategorieId with a null name uses the default category name. Through
                // CreateTable(Categorie) it also creates this kind's tables and saves the category
                // before the explicit CreateTable call below.
                if (needs_defaultcatid) GetOrCreateCategorieId(null, EnumsConsts.eDatatypes.Waypoint);
                this.Datamodel.CreateTable<Waypoint>();
                // Sample records are written only when the database name equals the localized
                // AppResources.DbMyData text.
                if (Name == AppResources.DbMyData) Datamodel.DebugFillSomeTestData(EnumsConsts.eDatatypes.Waypoint);
            }
            //EnumsConsts.eDatatypes.Track
            if (HasTracks)
            {
                if (needs_defaultcatid) GetOrCreateCategorieId(null, EnumsConsts.eDatatypes.Track);
                this.Datamodel.CreateTable<Track>();
                this.Datamodel.CreateTable<Trackpoint>();
                if (Name == AppResources.DbMyData) Datamodel.DebugFillSomeTestData(EnumsConsts.eDatatypes.Track);
            }
            //EnumsConsts.eDatatypes.Route
            if (HasRoutes)
            {
                if (needs_defaultcatid) GetOrCreateCategorieId(null, EnumsConsts.eDatatypes.Route);
                this.Datamodel.CreateTable<Route>();
                this.Datamodel.CreateTable<RouteWaypoint>();
                if (Name == AppResources.DbMyData) Datamodel.DebugFillSomeTestData(EnumsConsts.eDatatypes.Route);
            }
            // EnumsConsts.eDatatypes.Map
            if (HasMaps)
            {
                if (needs_defaultcatid) GetOrCreateCategorieId(null, EnumsConsts.eDatatypes.Map);
                this.Datamodel.CreateTable<MapItem>();
                // On platforms where PlatformDependant.IsQvX is false,
                // OnlineMapsPoisQv.CheckCreateContent is run against this database. Its out result
                // is discarded.
                if (!PlatformDependant.IsQvX) OnlineMapsPoisQv.CheckCreateContent(this, true, out _);
            }

            // EnumsConsts.eDatatypes.MapTile
            if (HasMapTiles)
            {
                this.Datamodel.CreateTable<MapTile>();
            }

            //poi
            if (Has(EnumsConsts.eDatatypes.Poi))
            {
                // GetOrCreateCategorieId folds Poi into Waypoint, so this category is stored with
                // datatype Waypoint under the name Enums.PoiCategorie.
                GetOrCreateCategorieId(Enums.PoiCategorie, EnumsConsts.eDatatypes.Poi);
                this.Datamodel.CreateTable<PoiMark>();
            }
        }

        /// <summary>
        /// These properties and Has all read Whichtables through HelperX.IsFlagSet, so they reflect
        /// a new bit as soon as CreateTable(Categorie) adds it.
        /// </summary>
        public bool HasWps => HelperX.IsFlagSet((int)Whichtables, (int)EnumsConsts.eDatatypes.Waypoint);
        public bool HasMaps => HelperX.IsFlagSet((int)Whichtables, (int)EnumsConsts.eDatatypes.Map);
        public bool HasMapTiles => HelperX.IsFlagSet((int)Whichtables, (int)EnumsConsts.eDatatypes.MapTile);
        public bool HasTracks => HelperX.IsFlagSet((int)Whichtables, (int)EnumsConsts.eDatatypes.Track);
        public bool HasRoutes => HelperX.IsFlagSet((int)Whichtables, (int)EnumsConsts.eDatatypes.Route);
        public bool Has(EnumsConsts.eDatatypes datatype) => HelperX.IsFlagSet((int)Whichtables, (int)datatype);

        /// <summary>
        /// A new FileObject that copies the current Name and Path; it does not track later changes.
        /// </summary>
        public FileObject GetDbFileobject()
        {
            return new FileObject() { Name = this.Name, Path = this.Path };
        }
        //
        // Savings
        //
        public int SaveMapTile(int z, int x, int y, byte[] image)
        {
            MapTile tile = new MapTile() { Z = z, X = x, Y = y, Tile = image };
            return Datamodel.SaveMapTile(tile);
        }
        /// <summary>
        /// Tiles are keyed by level plus the area's west and north edges. Pixel areas use the edges
        /// truncated to int. WGS84 areas multiply degrees by 100000 and truncate, so West 8.541694
        /// becomes 854169. Any other unit leaves tile null, and that null is passed to
        /// Datamodel.SaveMapTile.
        /// </summary>
        public int SaveMapTile(LocationArea area, byte[] image)
        {
            MapTile tile = null;
            if (area.Unit == Units.eUnits.CoordinatePixel) tile = new MapTile() { Z = area.Level, X = (int)(area.West), Y = (int)(area.North), Tile = image };
            else if (area.Unit == Units.eUnits.CoordinateWgs84) tile = new MapTile() { Z = area.Level, X = (int)(area.West * 100000), Y = (int)(area.North * 100000), Tile = image };
            return Datamodel.SaveMapTile(tile);
        }
        public int SaveMapTile(MapTile tile)
        {
            return Datamodel.SaveMapTile(tile);
        }
        /// <summary>
        /// Each typed Save method forwards to DataModel.SaveItem for its type and returns that int
        /// result. SaveMark picks among them by runtime type.
        /// </summary>
        public int SaveWaypoint(Waypoint item)
        {
            return this.Datamodel.SaveItem<Waypoint>(item);
        }
        public int SaveProject(Project item)
        {
            return this.Datamodel.SaveItem<Project>(item);
        }
        public int SaveTrack(Track item)
        {
            return this.Datamodel.SaveItem<Track>(item);
        }
        public int SaveRoute(Route item)
        {
            return this.Datamodel.SaveItem<Route>(item);
        }
        public int SaveDrawing(Drawing item)
        {
            return this.Datamodel.SaveItem<Drawing>(item);
        }
        public int SaveMap(MapItem item)
        {
            return this.Datamodel.SaveItem<MapItem>(item);
        }
        public int SaveCategorie(Categorie item)
        {
            return this.Datamodel.SaveItem<Categorie>(item);
        }
        public int SaveProjParams(ProjParams item)
        {
            return this.Datamodel.SaveItem<ProjParams>(item);
        }

        /// <summary>
        /// The mark must also implement IMarkSync. KeepDates is switched on only for the duration
        /// of this one SaveMark call.
        /// </summary>
        public int SaveMarkKeepDatesc(IMark mark)
        {
            (mark as IMarkSync).KeepDates = true;
            int res = SaveMark(mark);
            (mark as IMarkSync).KeepDates = false;
            return res;
        }
        /// <summary>
        /// Dispatches by runtime type, and the order of the tests matters. Trackpoints and route
        /// waypoints go to SavePoint, which refuses points without a parent. PoiMark is tested
        /// before Waypoint so that it is saved through its ToWp conversion. A type matched by no
        /// test returns 0.
        /// </summary>
        public int SaveMark(IMark mark)
        {
            if (mark is Trackpoint || mark is RouteWaypoint)
                return SavePoint((IMarkPoint)mark);
            if (mark is PoiMark)
                return SaveWaypoint((mark as PoiMark).ToWp);

            if (mark is Waypoint)
                return SaveWaypoint((Waypoint)mark);
            if (mark is Route)
                return SaveRoute((Route)mark);
            if (mark is Track)
                return SaveTrack((Track)mark);
            if (mark is MapItem)
                return SaveMap((MapItem)mark);
            if (mark is Categorie)
                return SaveCategorie((Categorie)mark);
            if (mark is Project)
                return SaveProject((Project)mark);
            if (mark is Drawing)
                return SaveDrawing((Drawing)mark);
            if (mark is Photo)
                return this.Datamodel.SaveItem<Photo>((Photo)mark);
            return 0;
        }
        public IEnumerable<PoiMark> GetPoiMarks(string tilekey)
        {
            // Uses category 0, an empty sort and a parameterized TileKey filter, so the key is
            // passed as a bound value.
            return this.Datamodel.GetItems<PoiMark>(0, "", "TileKey = ?", new object[] { tilekey });
        }

        public int SavePoiMarks(IEnumerable<PoiMark> pois)
        {
            // The sequence is materialized into a list before being handed to DataModel.SaveItems.
            return this.Datamodel.SaveItems(pois.ToList());
        }

        public MapTile GetMapTile(int z, int x, int y)
        {
            return Datamodel.GetMapTile(z, x, y);
        }

        /// <summary>
        /// Converts the area to a tile key exactly as SaveMapTile(LocationArea) does, so a tile
        /// saved for an area is found again with the same area. Units other than pixels and WGS84
        /// give null.
        /// </summary>
        public MapTile GetMapTile(LocationArea area)
        {
            if (area.Unit == Units.eUnits.CoordinatePixel)
                return GetMapTile(area.Level, (int)(area.West), (int)(area.North));
            else if (area.Unit == Units.eUnits.CoordinateWgs84)
                return GetMapTile(area.Level, (int)(area.West * 100000), (int)(area.North * 100000));
            else
                return null;
        }

        /// <summary>
        /// Compares exact runtime types, so a derived type falls through to null. A waypoint gives
        /// an area joined from its single coordinate, a map uses its own Area(0), and tracks and
        /// routes have their area computed by the DataModel from their child points by parent id.
        /// </summary>
        public LocationArea GetArea(IMark mark)
        {
            System.Type tp = mark.GetType();
            if (tp == typeof(Waypoint))
            {
                LocationArea area = new LocationArea();
                area.Join(((Waypoint)mark).Coordinate);
                return area;
            }
            if (tp == typeof(MapItem))
            {
                return ((MapItem)mark).Area(0);
            }
            if (tp == typeof(Track))
            {
                return Datamodel.GetArea<Trackpoint>(mark.Id);
            }
            if (tp == typeof(Route))
            {
                return Datamodel.GetArea<RouteWaypoint>(mark.Id);
            }
            return null;
        }

        /// <summary>
        /// Finds the first record with this name. An idcat of 0 means any category: a name "Alps"
        /// with idcat 3 gives "name=? and idcat=?" with the arguments "Alps" and 3. Tracks, routes,
        /// waypoints and maps are searched only when their flag is set. Categories, projects,
        /// drawings and photos use the name-only overload and ignore idcat. Any exception yields
        /// null.
        /// </summary>
        public IMark FindFirstMark(string name, EnumsConsts.eDatatypes datatype, int idcat = 0)
        {
            try
            {
                object[] args = idcat == 0 ? new object[] { name } : new object[] { name, idcat };
                string where = idcat == 0 ? "name=?" : "name=? and idcat=?";
                if (datatype == EnumsConsts.eDatatypes.Track && HasTracks)
                {
                    var track = Datamodel.GetItems<Track>(0, null, where, args).FirstOrDefault();
                    if (track != null) return track;
                }
                else if (datatype == EnumsConsts.eDatatypes.Route && HasRoutes)
                {
                    var track = Datamodel.GetItems<Route>(0, null, where, args).FirstOrDefault();
                    if (track != null) return track;
                }
                else if (datatype == EnumsConsts.eDatatypes.Waypoint && HasWps)
                {
                    var track = Datamodel.GetItems<Waypoint>(0, null, where, args).FirstOrDefault();
                    if (track != null) return track;
                }
                else if (datatype == EnumsConsts.eDatatypes.Map && HasMaps)
                {
                    var track = Datamodel.GetItems<MapItem>(0, null, where, args).FirstOrDefault();
                    if (track != null) return track;
                }
                else if (datatype == EnumsConsts.eDatatypes.Categorie)
                {
                    var track = Datamodel.GetItems<Categorie>(name).FirstOrDefault();
                    if (track != null) return track;
                }
                else if (datatype == EnumsConsts.eDatatypes.Project)
                {
                    var track = Datamodel.GetItems<Project>(name).FirstOrDefault();
                    if (track != null) return track;
                }
                else if (datatype == EnumsConsts.eDatatypes.Drawing)
                {
                    var drawing = Datamodel.GetItems<Drawing>(name).FirstOrDefault();
                    if (drawing != null) return drawing;
                }
                else if (datatype == EnumsConsts.eDatatypes.Photo)
                {
                    var track = Datamodel.GetItems<Photo>(name).FirstOrDefault();
                    if (track != null) return track;
                }
            }
            catch (Exception) { }
            return null;
        }

        public List<Meta> GetAllMetas()
        {
            // Lists meta rows, leaving out the "ver" key and every key that begins with "exp" per
            // SQL LIKE.
            return Datamodel._conn.QuerySimple<Meta>($"SELECT Key, Created, IsCrypt FROM Meta WHERE Key <> 'ver' and Key not like 'exp%'").ToList();
        }

        //
        // Selectings
        //
        public SQLite.TableQuery<T> Table<T>() where T : new()
        {
            return Datamodel.Table<T>();
        }

        /// <summary>
        /// This getter and the ones below for tracks, routes and maps return an empty sequence
        /// without touching the database when their kind is not in Whichtables.
        /// </summary>
        public IEnumerable<Waypoint> GetWaypoints(int catid, string sort = null, string where = null)
        {
            return HasWps ? Datamodel.GetItems<Waypoint>(catid, sort, where) : Enumerable.Empty<Waypoint>();
        }

        public IEnumerable<Track> GetTracks(int catid, string sort = null, string where = null)
        {
            return HasTracks ? Datamodel.GetItems<Track>(catid, sort, where) : Enumerable.Empty<Track>();
        }

        public IEnumerable<Route> GetRoutes(int catid, string sort = null, string where = null)
        {
            return HasRoutes ? Datamodel.GetItems<Route>(catid, sort, where) : Enumerable.Empty<Route>();
        }

        public IEnumerable<MapItem> GetMaps(int catid = 0, string sort = null, string where = null)
        {
            return HasMaps ? Datamodel.GetItems<MapItem>(catid, sort, where) : Enumerable.Empty<MapItem>();
        }

        /// <summary>
        /// Goes through GetMarks, so a failing query yields an empty sequence rather than an
        /// exception.
        /// </summary>
        public IEnumerable<Categorie> GetCategories(int catid, string sort = null, string where = null)
        {
            return GetMarks<Categorie>(catid, sort, where);
        }

        public IMark FindByGuid(IMark mark)
        {
            return Datamodel.FindByGuid(mark);
        }

        /// <summary>
        /// Any exception thrown while building the query, for example for a missing table, is
        /// turned into an empty sequence.
        /// </summary>
        public IEnumerable<T> GetMarks<T>(int catid, string sort = null, string where = null) where T : IMark, new()
        {
            try
            {
                return Datamodel.GetItems<T>(catid, sort, where);
            }
            catch (Exception)
            {
                return Enumerable.Empty<T>();
            }
        }

        public IEnumerable<T> GetPointsInArea<T>(LocationArea area) where T : IMarkPoint, new()
        {
            try
            {
                return Datamodel.GetPointsInArea<T>(area);
            }
            catch (Exception)
            {
                return Enumerable.Empty<T>();
            }
        }
        /// <summary>
        /// Builds a SQL fragment such as " AND idparent in (4,7,9)" from the distinct parent ids of
        /// the points inside the area, for a caller to append to a where clause. It returns null
        /// when the table kind is off, when no point lies in the area, or on error.
        /// </summary>
        public string GetParentsIdInArea<T>(LocationArea area) where T : IMarkPoint, new()
        {
            if (typeof(T) == typeof(RouteWaypoint) && !HasRoutes) return null;
            if (typeof(T) == typeof(Trackpoint) && !HasTracks) return null;
            try
            {
                var idparents = Datamodel.GetPointsInArea<T>(area).Select(p => p.IdParent).Distinct().ToList();
                if (idparents.Count > 0) return " AND idparent in (" + string.Join(",", idparents) + ")";
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// Only waypoints carrying the Shared flag are returned, and only when waypoints are
        /// enabled.
        /// </summary>
        public IEnumerable<Waypoint> SharedWaypoints()
        {
            return HasWps ? Datamodel.GetItemsFlag<Waypoint>(EnumsConsts.eFlag.Shared) : Enumerable.Empty<Waypoint>();
        }
        public IEnumerable<Waypoint> VisibleWaypoints()
        {
            return HasWps ? Datamodel.GetVisibleItems<Waypoint>() : Enumerable.Empty<Waypoint>();
        }

        public IEnumerable<Track> VisibleTracks()
        {
            return HasTracks ? Datamodel.GetVisibleItems<Track>() : Enumerable.Empty<Track>();
        }
        public IEnumerable<Route> VisibleRoutes()
        {
            return HasRoutes ? Datamodel.GetVisibleItems<Route>() : Enumerable.Empty<Route>();
        }
        public IEnumerable<MapItem> VisibleMaps()
        {
            return HasMaps ? Datamodel.GetVisibleItems<MapItem>() : Enumerable.Empty<MapItem>();
        }

        /// <summary>
        /// Maps on layer 0 count as main maps; Overlays returns every map on any other layer.
        /// </summary>
        public IEnumerable<MapItem> MainMaps()
        {
            return HasMaps ? Datamodel.GetItemsOnLayer<MapItem>(0) : Enumerable.Empty<MapItem>();
        }
        public IEnumerable<MapItem> Overlays()
        {
            return HasMaps ? Datamodel.GetItemsNotOnLayer<MapItem>(0) : Enumerable.Empty<MapItem>();
        }

        /// <summary>
        /// The single-record getters by id do not check Whichtables, unlike the list getters above.
        /// </summary>
        public Waypoint GetWaypoint(int id)
        {
            return Datamodel.GetItem<Waypoint>(id);
        }
        public RouteWaypoint GetRouteWaypoint(int id)
        {
            return Datamodel.GetItem<RouteWaypoint>(id);
        }
        public Track GetTrack(int id)
        {
            return Datamodel.GetItem<Track>(id);
        }

        public Route GetRoute(int id)
        {
            return Datamodel.GetItem<Route>(id);
        }

        public MapItem GetMap(int id)
        {
            return Datamodel.GetItem<MapItem>(id);
        }

        public Categorie GetCategorie(int id)
        {
            return Datamodel.GetItem<Categorie>(id);
        }

        /// <summary>
        /// Maps the datatype to a CLR type through DbHelper and then dispatches on that type.
        /// Trackpoints are read through GetPoint, and unknown types give null.
        /// </summary>
        public IMark GetMark(int id, EnumsConsts.eDatatypes datatype)
        {
            var tp = DbHelper.DatatypesToType(datatype);
            return GetMark(id, tp);
        }
        public IMark GetMark(int id, Type tp)
        {
            if (tp == typeof(Waypoint))
                return GetWaypoint(id);
            if (tp == typeof(Route))
                return GetRoute(id);
            if (tp == typeof(RouteWaypoint))
                return GetRouteWaypoint(id);
            if (tp == typeof(Trackpoint))
                return Datamodel.GetPoint<Trackpoint>(id);
            if (tp == typeof(Track))
                return GetTrack(id);
            if (tp == typeof(MapItem))
                return GetMap(id);
            if (tp == typeof(Categorie))
                return GetCategorie(id);
            if (tp == typeof(Project))
                return this.Datamodel.GetItem<Project>(id);
            if (tp == typeof(Drawing))
                return this.Datamodel.GetItem<Drawing>(id);
            if (tp == typeof(DrawingEntity))
                return this.Datamodel.GetItem<DrawingEntity>(id);
            if (tp == typeof(Photo))
                return this.Datamodel.GetItem<Photo>(id);
            return null;
        }

        /// <summary>
        /// The counts do not check Whichtables and go straight to the DataModel.
        /// </summary>
        public int CountMaps =>
            Datamodel.ItemCount<MapItem>();


        public int CountWaypoints =>
            Datamodel.ItemCount<Waypoint>();
        public int CountPois =>
            Datamodel.ItemCount<PoiMark>();
        public int CountTracks =>
            Datamodel.ItemCount<Track>();

        public int CountRoutes =>
            Datamodel.ItemCount<Route>();

        public int CountProjects =>
            Datamodel.ItemCount<Project>();

        public int CountTiles =>
            Datamodel.TileCount();

        //
        // Invisibilty
        //

        public void SetAllMapsVisible(bool visible)
        {
            Datamodel.SetAllVisible<MapItem>(visible);
        }
        /// <summary>
        /// Covers waypoints, tracks and routes; maps are handled separately by SetAllMapsVisible.
        /// </summary>
        public void SetAllMarksVisible(bool visible)
        {
            Datamodel.SetAllVisible<Waypoint>(visible);
            Datamodel.SetAllVisible<Track>(visible);
            Datamodel.SetAllVisible<Route>(visible);
        }
        //
        // Deletions
        //
        internal int DeleteItem(int id, System.Type tp, DeleteMode deletemode)
        {
            if (tp == typeof(Waypoint))
                return DeleteWaypoint(id, deletemode);
            if (tp == typeof(Route))
                return DeleteRoute(id, deletemode);
            if (tp == typeof(Track))
                return DeleteTrack(id, deletemode);
            if (tp == typeof(MapItem))
                return DeleteMap(id, deletemode);
            if (tp == typeof(Trackpoint))
                return DeleteTrackpoint(id, deletemode);
            if (tp == typeof(RouteWaypoint))
                return DeleteRouteWaypoint(id, deletemode);
            if (tp == typeof(Project))
                return DeleteProject(id, deletemode);
            if (tp == typeof(ProjectItem))
                return DeleteProjectItem(id, deletemode);
            if (tp == typeof(Drawing))
                return DeleteDrawing(id, deletemode);
            if (tp == typeof(Photo))
                return DeletePhoto(id, deletemode);
            return 0;
        }
        public int DeleteAllTiles()
        {
            return Datamodel.DeleteAllTiles();
        }
        /// <summary>
        /// When anything was deleted, the in-memory mark's Id is reset to 0 so it no longer carries
        /// the removed id. DeleteItemKeepId leaves the Id as it is.
        /// </summary>
        public int DeleteItem(IMark mark, DeleteMode deletemode)
        {
            int cnt = DeleteItem(mark.Id, mark.GetType(), deletemode);
            if (cnt != 0) mark.Id = 0;
            return cnt;
        }
        public int DeleteItemKeepId(IMark mark, DeleteMode deletemode)
        {
            if (mark is Categorie)
                return DeleteCategorie(mark as Categorie, deletemode);
            return DeleteItem(mark.Id, mark.GetType(), deletemode);
        }

        /// <summary>
        /// Same dispatch keyed by datatype. It also covers the child kinds Trackpoint, RouteWP and
        /// ProjectItem, and returns 0 for Categorie and for unlisted kinds.
        /// </summary>
        public int DeleteItem(int id, EnumsConsts.eDatatypes datatype, DeleteMode deletemode)
        {
            if (datatype == EnumsConsts.eDatatypes.Waypoint)
                return DeleteWaypoint(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Map)
                return DeleteMap(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Track)
                return DeleteTrack(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Trackpoint)
                return DeleteTrackpoint(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Route)
                return DeleteRoute(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.RouteWP)
                return DeleteRouteWaypoint(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Project)
                return DeleteProject(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Drawing)
                return DeleteDrawing(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.ProjectItem)
                return DeleteProjectItem(id, deletemode);
            if (datatype == EnumsConsts.eDatatypes.Photo)
                return DeletePhoto(id, deletemode);
            return 0;
        }

        public int DeleteRouteWaypoint(int id, DeleteMode deletemode)
        {
            return Datamodel.DeletePoint<RouteWaypoint>(id, deletemode);
        }
        public int DeleteRouteWaypoints(int idparent, DeleteMode deletemode)
        {
            return Datamodel.DeletePoints<RouteWaypoint>(idparent, deletemode);
        }
        public int DeleteProjectItem(int id, DeleteMode deletemode)
        {
            return Datamodel.DeletePoint<ProjectItem>(id, deletemode);
        }
        public int DeleteProjectItems(int idparent, DeleteMode deletemode)
        {
            return Datamodel.DeletePoints<ProjectItem>(idparent, deletemode);
        }
        public int DeleteTrackpoint(int id, DeleteMode deletemode)
        {
            return Datamodel.DeletePoint<Trackpoint>(id, deletemode);
        }
        public int DeleteTrackpoints(int idparent, DeleteMode deletemode)
        {
            return Datamodel.DeletePoints<Trackpoint>(idparent, deletemode);
        }

        public int DeleteWaypoint(int id, DeleteMode deletemode)
        {
            return Datamodel.DeleteItem<Waypoint>(id, deletemode);
        }

        /// <summary>
        /// Child entities are removed only in DeleteMode.Delete; other modes act on the drawing row
        /// alone. The result adds both counts, so a drawing with 5 entities gives 6. DeleteProject,
        /// DeleteRoute and DeleteTrack follow the same pattern.
        /// </summary>
        public int DeleteDrawing(int id, DeleteMode deletemode)
        {
            int cnt = 0, cnt2 = 0;
            if (deletemode == DeleteMode.Delete)
                cnt = DeleteDrawingEntities(id, deletemode);
            cnt2 = Datamodel.DeleteItem<Drawing>(id, deletemode);
            return cnt + cnt2;
        }

        public int DeleteDrawingEntities(int idparent, DeleteMode deletemode)
        {
            return Datamodel.DeletePoints<DrawingEntity>(idparent, deletemode);
        }
        public int DeleteProject(int id, DeleteMode deletemode)
        {
            int cnt = 0, cnt2 = 0;
            if (deletemode == DeleteMode.Delete)
                cnt = DeleteProjectItems(id, deletemode);
            cnt2 = Datamodel.DeleteItem<Project>(id, deletemode);
            return cnt + cnt2;
        }

        public int DeleteRoute(int id, DeleteMode deletemode)
        {
            int cnt = 0, cnt2 = 0;
            if (deletemode == DeleteMode.Delete)
                cnt = DeleteRouteWaypoints(id, deletemode);
            cnt2 = Datamodel.DeleteItem<Route>(id, deletemode);
            return cnt + cnt2;
        }

        public int DeleteTrack(int id, DeleteMode deletemode)
        {
            int cnt = 0, cnt2 = 0;
            if (deletemode == DeleteMode.Delete)
                cnt = Datamodel.DeletePoints<Trackpoint>(id, deletemode);
            cnt2 = Datamodel.DeleteItem<Track>(id, deletemode);
            return cnt + cnt2;
        }

        public int DeleteMap(int id, DeleteMode deletemode)
        {
            return Datamodel.DeleteItem<MapItem>(id, deletemode);
        }

        public int DeletePhoto(int id, DeleteMode deletemode)
        {
            return Datamodel.DeleteItem<Photo>(id, deletemode);
        }

        /// <summary>
        /// In Delete mode the category's contents go first. Maps and waypoints are cleared per
        /// table by category id, and other kinds are deleted record by record through DeleteItem,
        /// so tracks and routes take their points with them. The returned count covers only the
        /// category row.
        /// </summary>
        public int DeleteCategorie(Categorie cat, DeleteMode deletemode)
        {
            if (deletemode == DeleteMode.Delete)
            {
                if (cat.Datatype == EnumsConsts.eDatatypes.Map)
                    Datamodel.DeleteAllFromTable<MapItem>(cat.Id, deletemode);
                else if (cat.Datatype == EnumsConsts.eDatatypes.Waypoint)
                    Datamodel.DeleteAllFromTable<Waypoint>(cat.Id, deletemode);
                else
                {
                    var marks = GetCategorieRecords(cat.Datatype, cat.Id, null, null);
                    foreach (var item in marks)
                    {
                        DeleteItem(item.Id, cat.Datatype, deletemode);
                    }
                }
            }
            return Datamodel.DeleteItem<Categorie>(cat.Id, deletemode);
        }

        public int RestoreItem(IMark mark)
        {
            // The DataModel receives the CLR type name, for example "Track", to identify the
            // table.
            string typename = mark.GetType().Name;
            return Datamodel.RestoreItem(mark.Id, typename);
        }

        //
        // Points
        //
        public IMarkPoint GetPoint(int id, System.Type tp)
        {
            if (tp == typeof(Trackpoint))
                return Datamodel.GetPoint<Trackpoint>(id);
            if (tp == typeof(RouteWaypoint))
                return Datamodel.GetPoint<RouteWaypoint>(id);
            if (tp == typeof(ProjectItem))
                return Datamodel.GetPoint<ProjectItem>(id);
            if (tp == typeof(DrawingEntity))
                return Datamodel.GetPoint<DrawingEntity>(id);
            return null;
        }
        /// <summary>
        /// A point with IdParent 0 is not saved and 0 is returned, so its parent has to be saved
        /// first. Only the four exact child-point types are written.
        /// </summary>
        public int SavePoint(IMarkPoint mark)
        {
            if (mark.IdParent == 0) // a bit unpretty test.
                return 0;
            System.Type tp = mark.GetType();
            if (tp == typeof(Trackpoint))
                return Datamodel.SavePointItem<Trackpoint>((mark as Trackpoint));
            if (tp == typeof(RouteWaypoint))
                return Datamodel.SavePointItem<RouteWaypoint>((mark as RouteWaypoint));
            if (tp == typeof(ProjectItem))
                return Datamodel.SavePointItem<ProjectItem>((mark as ProjectItem));
            if (tp == typeof(DrawingEntity))
                return Datamodel.SavePointItem<DrawingEntity>((mark as DrawingEntity));

            return 0;
        }
        /// <summary>
        /// Forwards the whole list to DataModel.SavePoints without the parent check that SavePoint
        /// applies.
        /// </summary>
        public int SavePointsAdd<T>(List<T> points)
        {
            return Datamodel.SavePoints<T>(points);
        }

        /// <summary>
        /// Gives the position the DataModel assigns for a new child point of a track or route. Any
        /// other parent type gives 0.
        /// </summary>
        public int GetNewPos(IMark parent)
        {
            System.Type tp = parent.GetType();
            if (tp == typeof(Track))
                return Datamodel.GetNewPos<Trackpoint>(parent.Id);
            if (tp == typeof(Route))
                return Datamodel.GetNewPos<RouteWaypoint>(parent.Id);
            return 0;
        }

        /// <summary>
        /// For a parent that is neither a track nor a route, nothing is written; the debugger
        /// breaks here only when one is attached.
        /// </summary>
        public void InsertAtPos(IMark parent, int pos, int count)
        {
            System.Type tp = parent.GetType();
            if (tp == typeof(Track))
                Datamodel.InsertAtPos<Trackpoint>(parent.Id, pos, count);
            else if (tp == typeof(Route))
                Datamodel.InsertAtPos<RouteWaypoint>(parent.Id, pos, count);
            else
            {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
        }

        /// <summary>
        /// Clearing Summary marks it stale, and GetSummary rebuilds it when it next sees an empty
        /// value. The cleared value is stored only for saved marks with a non-zero Id and only when
        /// writable.
        /// </summary>
        public void NeedRecalcSummary(IMark mark)
        {
            if (!IsReadOnly)
            {
                mark.Summary = string.Empty;
                if (mark.Id != 0) Datamodel.SaveItem<IMark>(mark);
            }
        }

        /// <summary>
        /// Computes statistics over the segments, takes the summary text and copies the figures
        /// onto the mark through IStatistic. Nothing is saved here.
        /// </summary>
        public void UpdateTrackStatistic(IMark mark, Segments points)
        {
            var stats = new Statistic.StatsManager(points);
            mark.Summary = stats.Summary;
            stats.CopyStatistics(mark as Statistic.IStatistic);
        }

        /// <summary>
        /// Returns true when GetSummary produced text that differs from the value held before.
        /// GetSummary may also have stored a recomputed track summary.
        /// </summary>
        public bool UpdateSummary(IMark mark)
        {
            var org = mark.Summary;
            var newsum = this.GetSummary(mark);
            return org != newsum;
        }

        /// <summary>
        /// Unsaved or read-only marks keep whatever summary they have. When the summary is empty, a
        /// track is recomputed from its segments and saved, and a route gets the fixed localized
        /// Locals.RouteWptsStr text without it being stored. Any other mark takes its Info
        /// shortened by Ellipse(40), set in memory only.
        /// </summary>
        public string GetSummary(IMark mark)
        {
            if (mark.Id == 0 || IsReadOnly)
            {
                return mark.Summary;
            }
            if (string.IsNullOrEmpty(mark.Summary))
            {
                if (mark is Track)
                {
                    var points = GetSegments(mark);
                    UpdateTrackStatistic(mark, points);
                    Datamodel.SaveItem<IMark>(mark);
                }
                else if (mark is Route)
                {
                    return Locals.RouteWptsStr;
                }
                else
                {
                    mark.Summary = mark.Info.Ellipse(40);
                }
            }
            return mark.Summary;
        }

        /// <summary>
        /// Counts child points by parent id for tracks and routes; other types give 0.
        /// </summary>
        public int GetPointsCount(IMark mark)
        {
            Type tp = mark.GetType();
            if (tp == typeof(Track))
                return Datamodel.GetPointsCount<Trackpoint>(mark.Id);
            else if (tp == typeof(Route))
                return Datamodel.GetPointsCount<RouteWaypoint>(mark.Id);
            return 0;
        }

        /// <summary>
        /// This getter and the three below read child points by the parent mark's Id, with optional
        /// sort and where text passed through unchanged.
        /// </summary>
        public IEnumerable<Trackpoint> GetTrackPoints(IMark mark, string sort = null, string where = null)
        {
            return Datamodel.GetPoints<Trackpoint>(mark.Id, sort, where);
        }

        public IEnumerable<RouteWaypoint> GetRouteWaypoints(IMark mark, string sort = null, string where = null)
        {
            return Datamodel.GetPoints<RouteWaypoint>(mark.Id, sort, where);
        }
        public IEnumerable<ProjectItem> GetProjectItems(IMark mark, string sort = null, string where = null)
        {
            return Datamodel.GetPoints<ProjectItem>(mark.Id, sort, where);
        }
        public IEnumerable<DrawingEntity> GetDrawingEntities(IMark mark, string sort = null, string where = null)
        {
            return Datamodel.GetPoints<DrawingEntity>(mark.Id, sort, where);
        }

        /// <summary>
        /// A track's points become one Segments object. A route gets one Segment per route
        /// waypoint. Any other mark gets an empty Segments.
        /// </summary>
        public Segments GetSegments(IMark mark)
        {
            if (mark is Track)
                return new Segments(GetTrackPoints(mark));
            if (mark is Route)
            {
                Segments segments = new Segments();
                foreach (var wp in GetRouteWaypoints(mark))
                {
                    Segment sm = new Segment() { RouteWP = wp };
                    segments.Add(sm);
                }
                return segments;
            }
            return new Segments();
        }

        //
        // This is a helperclass for GUI to "remember" which record
        // was selected last time.
        //

        private void InitSelected()
        {
            SelectedCategorieId = new Dictionary<EnumsConsts.eDatatypes, int>();
            SelectedMarkId = new Dictionary<EnumsConsts.eDatatypes, int>();

            SelectedCategorieId.Add(EnumsConsts.eDatatypes.Waypoint, 0);
            SelectedCategorieId.Add(EnumsConsts.eDatatypes.Track, 0);
            SelectedCategorieId.Add(EnumsConsts.eDatatypes.Route, 0);
            SelectedCategorieId.Add(EnumsConsts.eDatatypes.Map, 0);
            SelectedMarkId.Add(EnumsConsts.eDatatypes.Waypoint, 0);
            SelectedMarkId.Add(EnumsConsts.eDatatypes.Track, 0);
            SelectedMarkId.Add(EnumsConsts.eDatatypes.Route, 0);
            SelectedMarkId.Add(EnumsConsts.eDatatypes.Map, 0);
        }

        /// <summary>
        /// Remove followed by Add works as an insert-or-replace, so keys that were not seeded can
        /// be set too. SetSelectedMarkId below works the same way.
        /// </summary>
        public void SetSelectedCategorieId(EnumsConsts.eDatatypes datatype, int id)
        {
            SelectedCategorieId.Remove(datatype);
            SelectedCategorieId.Add(datatype, id);
        }
        public void SetSelectedMarkId(EnumsConsts.eDatatypes datatype, int id)
        {
            SelectedMarkId.Remove(datatype);
            SelectedMarkId.Add(datatype, id);
        }
        public int GetSelectedMarkId(EnumsConsts.eDatatypes datatype)
        {
            return SelectedMarkId[datatype];
        }
        public int GetSelectedCategorieId(EnumsConsts.eDatatypes datatype)
        {
            return SelectedCategorieId[datatype];
        }

        /// <summary>
        /// Creates the tables for the datatype of a categorie
        /// that is not yet stored, and saves the categorie.
        /// </summary>
        public int CreateTable(Categorie cat)
        {
            // Tables are created only when no category with this Id is stored yet. Poi shares the
            // Waypoint table, and kinds with no case here get no table but still get their flag
            // and a saved row. The result is SaveCategorie's value, or 0 when the category already
            // existed.
            if (this.Datamodel.GetItem<Categorie>(cat.Id) == null)
            {
                switch (cat.Datatype)
                {
                    case EnumsConsts.eDatatypes.Waypoint:
                    case EnumsConsts.eDatatypes.Poi:
                        Datamodel.CreateTable<Waypoint>();
                        break;
                    case EnumsConsts.eDatatypes.ProjParams:
                        Datamodel.CreateTable<ProjParams>();
                        break;
                    case EnumsConsts.eDatatypes.Track:
                        Datamodel.CreateTable<Track>();
                        Datamodel.CreateTable<Trackpoint>();
                        break;
                    case EnumsConsts.eDatatypes.Route:
                        Datamodel.CreateTable<Route>();
                        Datamodel.CreateTable<RouteWaypoint>();
                        break;
                    case EnumsConsts.eDatatypes.Map:
                        Datamodel.CreateTable<MapItem>();
                        break;
                    case EnumsConsts.eDatatypes.Project:
                        Datamodel.CreateTable<Project>();
                        Datamodel.CreateTable<ProjectItem>();
                        break;
                    case EnumsConsts.eDatatypes.Drawing:
                        Datamodel.CreateTable<Drawing>();
                        Datamodel.CreateTable<DrawingEntity>();
                        break;
                    case EnumsConsts.eDatatypes.Photo:
                        Datamodel.CreateTable<Photo>();
                        break;
                }
                // Setting the bit makes the Has properties and the list getters treat this kind as
                // present from now on.
                this.Whichtables |= cat.Datatype;
                return this.SaveCategorie(cat);
            }
            return 0;
        }
        public void CreateTable<T>()
        {
            Datamodel.CreateTable<T>();
        }

        /// <summary>
        /// Returns the id of the first stored category of this datatype, creating the default
        /// category when there is none.
        /// </summary>
        public int NewItemCategorieId(EnumsConsts.eDatatypes datatype)
        {
            var ca = Datamodel.GetCategories(datatype).FirstOrDefault();
            if (ca != null) return ca.Id;
            var cat = GetOrCreateCategorie(datatype);
            return cat.Id;
        }

        /// <summary>
        /// An IdCat of 0 means the mark has no category yet; it then gets the first category of its
        /// own datatype.
        /// </summary>
        public void SetDefaultCategorieIfNull(IMark mark)
        {
            if (mark.IdCat == 0)
            {
                EnumsConsts.eDatatypes datatype = DbHelper.Datatype(mark);
                mark.IdCat = NewItemCategorieId(datatype);
            }
        }

        public IEnumerable<Categorie> GetCategories()
        {
            return Datamodel.GetItems<Categorie>();
        }

        public List<Categorie> GetCategories(EnumsConsts.eDatatypes datatype)
        {
            // Datatypes not in Whichtables give an empty list and create nothing.
            if (HelperX.IsFlagNotSet((int)Whichtables, (int)datatype)) return new List<Categorie>();

            var cats = Datamodel.GetCategories(datatype).ToList();

            // make new category entry if empty.
            if (cats == null || cats.Count == 0)
            {
                // With no category yet, a default-named one is saved and the method calls itself
                // once to read it back, counts included.
                Datamodel.SaveItem<Categorie>(new Categorie() { Name = DbHelper.CategorieDefaultName(datatype), Datatype = datatype });
                return GetCategories(datatype);
            }

            foreach (var cat in cats)
            {
                // Each category's Summary shows its record count formatted through
                // DbHelper.CountRecords.
                cat.Summary = DbHelper.CountRecords(datatype, GetCategorieRecordsCount(datatype, cat.Id));
            }

            return cats;
        }
        public List<string> GetCategoriesNames(EnumsConsts.eDatatypes datatype)
        {
            List<string> list = new List<string>();
            // The names are lowercased before they are added to the list.
            foreach (var cat in GetCategories(datatype))
                list.Add(cat.Name.ToLower());
            return list;
        }
        /// <summary>
        /// An unusable database gives an empty list. With computecounts, the result is materialized
        /// first so the counts stay on the same objects that are returned.
        /// </summary>
        public IEnumerable<Categorie> GetCategories(bool computecounts)
        {
            if (CantUse) return new List<Categorie>();
            var res = Datamodel.GetItems<Categorie>();
            if (computecounts)
            {
                res = res.ToList();
                foreach (Categorie cat in res)
                {
                    cat.CountRecords = GetCategorieRecordsCount(cat.Datatype, cat.Id);
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the records of one category for the kinds that have records. Categorie, Poi and
        /// other kinds give an empty sequence.
        /// </summary>
        public IEnumerable<IMark> GetCategorieRecords(EnumsConsts.eDatatypes datatype, int idcat, string sort = null, string where = null)
        {
            switch (datatype)
            {
                case EnumsConsts.eDatatypes.Waypoint:
                    return Datamodel.GetItems<Waypoint>(idcat, sort, where);
                case EnumsConsts.eDatatypes.Track:
                    return Datamodel.GetItems<Track>(idcat, sort, where);
                case EnumsConsts.eDatatypes.Route:
                    return Datamodel.GetItems<Route>(idcat, sort, where);
                case EnumsConsts.eDatatypes.Map:
                    return Datamodel.GetItems<MapItem>(idcat, sort, where);
                case EnumsConsts.eDatatypes.Project:
                    return Datamodel.GetItems<Project>(idcat, sort, where);
                case EnumsConsts.eDatatypes.Drawing:
                    return Datamodel.GetItems<Drawing>(idcat, sort, where);
                case EnumsConsts.eDatatypes.Photo:
                    return Datamodel.GetItems<Photo>(idcat, sort, where);

                default:
                    return Enumerable.Empty<IMark>();
            }
        }

        /// <summary>
        /// Any failure, such as a missing table, and any unlisted datatype both count as 0.
        /// </summary>
        public int GetCategorieRecordsCount(EnumsConsts.eDatatypes datatype, int idcat)
        {
            try
            {
                switch (datatype)
                {
                    case EnumsConsts.eDatatypes.Waypoint:
                        return Datamodel.ItemCount<Waypoint>(idcat);
                    case EnumsConsts.eDatatypes.Track:
                        return Datamodel.ItemCount<Track>(idcat);
                    case EnumsConsts.eDatatypes.Route:
                        return Datamodel.ItemCount<Route>(idcat);
                    case EnumsConsts.eDatatypes.Map:
                        return Datamodel.ItemCount<MapItem>(idcat);
                    case EnumsConsts.eDatatypes.Project:
                        return Datamodel.ItemCount<Project>(idcat);
                    case EnumsConsts.eDatatypes.Drawing:
                        return Datamodel.ItemCount<Drawing>(idcat);
                    case EnumsConsts.eDatatypes.Photo:
                        return Datamodel.ItemCount<Photo>(idcat);

                    default:
                        return 0;
                }
            }
            catch (Exception) { }
            return 0;
        }

        /// <summary>
        /// Get the first (default) categorie.
        /// Create a new one if empty.
        /// </summary>
        /// <param name="datatype"></param>
        /// <returns></returns>
        public Categorie GetOrCreateCategorie(EnumsConsts.eDatatypes datatype)
        {
            return GetOrCreateCategorie(null, datatype, out _);
        }

        /// <summary>
        /// Poi is folded into Waypoint, and a null or empty name becomes the default name for the
        /// datatype. An existing match on name and datatype is returned unchanged. Otherwise
        /// CreateTable builds the tables, sets the flag and saves the new category; SaveCategorie
        /// runs again only if the Id is still 0. The out flag tells the caller which path was
        /// taken.
        /// </summary>
        public Categorie GetOrCreateCategorie(string name, EnumsConsts.eDatatypes datatype, out bool didnt_exist_before)
        {
            if (datatype == EnumsConsts.eDatatypes.Poi)
                datatype = EnumsConsts.eDatatypes.Waypoint;

            if (string.IsNullOrEmpty(name))
                name = DbHelper.CategorieDefaultName(datatype);

            var cat = Datamodel.GetCategorie(name, datatype);
            if (cat != null)
            {
                didnt_exist_before = false;
                return cat;
            }

            didnt_exist_before = true;
            var item = new Categorie() { Name = name, Datatype = datatype };
            CreateTable(item);
            if (item.Id == 0) SaveCategorie(item);
            return item;
        }

        /// <summary>
        /// Unlike GetOrCreateCategorie, only a null name is replaced by the default, so an empty
        /// string is looked up as it is. It returns the existing Id, the new Id, or SaveCategorie's
        /// result when the Id is still 0.
        /// </summary>
        public int GetOrCreateCategorieId(string name, EnumsConsts.eDatatypes datatype)
        {
            if (datatype == EnumsConsts.eDatatypes.Poi)
                datatype = EnumsConsts.eDatatypes.Waypoint;
            if (name == null)
                name = DbHelper.CategorieDefaultName(datatype);
            var cat = Datamodel.GetCategorie(name, datatype);
            if (cat != null) return cat.Id;

            var item = new Categorie() { Name = name, Datatype = datatype };
            CreateTable(item);
            if (item.Id == 0)
                return SaveCategorie(item);
            return item.Id;
        }

        // Track

        public Track GetOrCreateTrack(string name, bool create_ifnot_exist, int color1 = 0, int color2 = 0)
        {
            // Takes the first track with this name from any category; it stays null when none
            // exists and creating is off.
            Track t = Datamodel.GetItems<Track>(name).FirstOrDefault();
            if ((t == null) & create_ifnot_exist)
            {
                // New tracks go into the Locals.IndividualTracksCategorie category, which is
                // created if missing. They are visible, have Size1 75 and are stamped with the
                // current UTC time.
                t = new Track()
                {
                    IdCat = GetOrCreateCategorieId(Locals.IndividualTracksCategorie, EnumsConsts.eDatatypes.Track),
                    Name = name,
                    Visible = true,
                    Size1 = 75,
                    Datetime = DateTime.UtcNow
                };
                // A colour of 0 means "not given", so the Track's own default colour is kept.
                if (color1 != 0) t.Color1 = color1;
                if (color2 != 0) t.Color2 = color2;
                this.SaveTrack(t);
            }
            return t;
        }

        public Track CurrentOnlineTrack { get => _onlinetrack; set => _onlinetrack = value; }

        /// <summary>
        /// The current track is reused while it exists and is not deleted. Otherwise, and only when
        /// a name is given, the track name is built from that name, '_' and
        /// HelperX.TodayToString(), for example "Log_" followed by today's text. The tracklog
        /// style, visibility and the StateOnline_waiting flag are set in memory and not saved here.
        /// </summary>
        public Track GetOnlineTrack(string _name = null, bool create_ifnot_exist = false)
        {
            if ((CurrentOnlineTrack == null || CurrentOnlineTrack.Deleted) && _name != null)
            {
                var name = _name + '_' + HelperX.TodayToString();
                CurrentOnlineTrack = GetOrCreateTrack(name, create_ifnot_exist);
                Style.DefaultStyles.ApplyDefaultStyle(Style.DefaultStyles.StyleTypes.TracklogStyle, CurrentOnlineTrack);
                if (CurrentOnlineTrack != null)
                {
                    CurrentOnlineTrack.Visible = true;
                    CurrentOnlineTrack.Flags |= EnumsConsts.eFlag.StateOnline_waiting;
                }
            }
            return CurrentOnlineTrack;
        }

        /// <summary>
        /// A missing or deleted track always calls for a new one. With newtrackeachday, a track
        /// whose local day of month differs from today's is dropped, so the next GetOnlineTrack
        /// call builds a fresh one.
        /// </summary>
        public bool NeedNewOnlineTrack(bool newtrackeachday)
        {
            if (CurrentOnlineTrack == null || CurrentOnlineTrack.Deleted) return true; // Deleted
            if (newtrackeachday)
            {
                if (CurrentOnlineTrack.DatetimeLocal.Day != DateTime.Now.Day)
                {
                    CurrentOnlineTrack = null;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A new TrackEx is built on every read, around whatever the current online track is,
        /// including null.
        /// </summary>
        public TrackEx OnlineTrackEx => new TrackEx(_onlinetrack, this);

        /// <summary>
        /// Deletes the track together with its points. The field is cleared only when something was
        /// actually removed, so a failed delete keeps the reference.
        /// </summary>
        public int DeleteOnlineTrack()
        {
            int ret = 0;
            if (_onlinetrack != null)
            {
                ret = DeleteTrack(_onlinetrack.Id, DeleteMode.Delete);
                if (ret > 0) _onlinetrack = null;
            }
            return ret;
        }

        /// <summary>
        /// Appends a point at the next position of the track. With a previous point, TotalMeters
        /// adds the step to the running distance, so 1200 m before and a 35 m step give 1235.
        /// TotalSeconds is the time from the track's own Datetime to this coordinate. The point is
        /// written directly, skipping SavePoint's parent check.
        /// </summary>
        public Trackpoint AddTrackPoint(Track track, Coordinate coo, bool firstpoint, bool setneedrecalc = true, Trackpoint previouspoint = null)
        {
            Trackpoint point = new Trackpoint()
            {
                Coordinate = coo,
                Fp = firstpoint,
                IdParent = track.Id,
                Pos = Datamodel.GetNewPos<Trackpoint>(track.Id)
            };

            if (previouspoint != null)
            {
                var meters = CalcDistanceMeter(coo, previouspoint.Coordinate);
                point.TotalMeters = previouspoint.TotalMeters + meters;
                point.TotalSeconds = (coo.Datetime - track.Datetime).TotalSeconds;
            }

            this.Datamodel.SavePointItem<Trackpoint>(point);
            // Clears the track's stored summary so GetSummary recomputes its statistics next time.
            if (setneedrecalc) NeedRecalcSummary(track);
            return point;
        }

        /// <summary>
        /// Each read looks up the Locals.ActiveRoutesCategorie route category and creates it when
        /// it is missing.
        /// </summary>
        public int ActiveRoutesCategorieId => GetOrCreateCategorieId(Locals.ActiveRoutesCategorie, EnumsConsts.eDatatypes.Route);

        //
        // INotifyPropertyChanged
        //

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional invoke makes this a no-op when there are no subscribers.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            // Raise the PropertyChanged event, passing the name of the property whose value has changed.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
