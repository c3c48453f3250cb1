/*
 * Reads points of interest from a SQLite database with Mapsforge-style POI tables and draws them
 * as labeled marks on the world map. Initialize reads the metadata table, builds a MapItem from it
 * and registers it with PoiManager. TryLoadTables accepts a database only when its POI tables are
 * present. Init sets up the marks renderer, render theme, id cache and POI source for a mark.
 * RenderTilesAsync then queries every visible category inside the current tile bounds and renders
 * each POI id not yet cached, while data or theme changes clear the cache and marks so everything
 * is drawn again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OpenTK;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Pois;
using LanraVia.Qmv;
using BelviVo.Renderthemes;
using SylaNor.Maps.Export;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source.Sqlite;
using SylaNor.Maps.World;
using SQLite;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;

namespace SylaNor.Maps.Source
{
    public class MapsforgePoisVectorMapSource : VectorMapSource, ISqliteMapType
    {
        private SQLiteConnectionEx _connection;
        private MapItem _mapInfo;

        public SQLiteConnectionEx Connection
        {
            private get { return _connection; }
            set
            {
                _connection = value;
            }
        }


        public MapItem MapInfo
        {
            get { return _mapInfo; }
            private set
            {
                _mapInfo = value;
            }
        }

        /// <summary>
        /// Connection must be set first, because both the query and DatabasePath read it. Info
        /// takes the value of the osm_base_date row, or null when there is no such row.
        /// </summary>
        public void Initialize()
        {
            var metadata = Connection.Query<metadata>("select * from metadata", false);

            MapInfo = new MapItem
            {
                Name = $"{Path.GetFileNameWithoutExtension(Connection.DatabasePath).ToProperCase(true)} POIs", Url = this.Connection.DatabasePath, Info = metadata.FirstOrDefault(m => m.name == "osm_base_date")?.value
            };
            // An offset of zero makes RenderTilesAsync render POIs at the current zoom unchanged.
            MapInfo.Vecmapsettings = new VecmapSettings {ZoomOffsetPois = 0};

            PoiManager.Create(MapInfo, null, null);
        }

        /// <summary>
        /// Only the table names are compared, and metadata is not required. An empty list returns
        /// false.
        /// </summary>
        public bool TryLoadTables(List<TableItem> tableItems)
        {
            return tableItems.FirstOrDefault(t => t.name == "poi_data") != null &&
                   tableItems.FirstOrDefault(t => t.name == "poi_categories") != null &&
                   tableItems.FirstOrDefault(t => t.name == "poi_ways") != null;
        }

        public class metadata
        {
            public string name { get; set; }
            public string value { get; set; }

            public static string CreateTableCommand { get; } = @"CREATE TABLE IF NOT EXISTS metadata (
  name TEXT,
  value TEXT );";
        }


        public class poi_data
        {
            public int id { get; set; }
            public string data { get; set; }
            public int category { get; set; }

            public static string CreateTableCommand { get; } = @"
CREATE TABLE IF NOT EXISTS poi_data(
  id        INT,
  data BLOB,
  category  INT
);";

            public static string CreateIndexCommand { get; } = @"create unique index ID_poi_data_IDX on poi_data (id asc)";
        }

        /// <summary>
        /// This is the row shape QueryPois returns. maxLat and maxLon become the POI position in
        /// ToPointOfInterest.
        /// </summary>
        public class poi_data_ll
        {
            public int id { get; set; }
            public string data { get; set; }
            public int category { get; set; }
            public double maxLon { get; set; }
            public double maxLat { get; set; }
        }

        public class poi_categories
        {
            public int id { get; set; }
            public string name { get; set; }
            public int parent { get; set; }

            public static string CreateTableCommand { get; } = @"
CREATE TABLE IF NOT EXISTS poi_categories(
  id        INT,
  name      TEXT,
  parent    INT
);";
        }

        /// <summary>
        /// The renderer is created and added to the world render objects before base.Init runs. The
        /// POI source is also stored on the MapEx, so the map and this source share one instance.
        /// </summary>
        public override void Init(IMarkEx mark, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
        {
            _poisRenderer = new MapmarksRendererWorld(mapControl, mark.Mark.Name);
            RenderObjectTools.AddUnique(RenderObjectsWorld, _poisRenderer);

            _mapItem = (MapItem) mark.Mark;
            _mapex = mark as MapEx;
            _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
            _vmapSettings = _mapItem.Vecmapsettings;
            _cache = new ObjectCache<int, bool>(10000, _mapItem.Name);
            _poiSource = BelviVo.PointsOfInterest.PoiManager.GetPoiSource(_mapItem, _renderThemeEx);
            _mapex.PoiSource = _poiSource;

            base.Init(mark, mapControl, progress);

            InitializeProjection();
        }

        /// <summary>
        /// A render theme effect change only clears the POIs. A mark change also reloads the theme
        /// when its name no longer matches the settings and pushes it into the POI source, so
        /// rendering and queries use the same theme.
        /// </summary>
        public override void OnDataChanged(IMarkEx mark, WhatsChanging whatsChanging)
        {
            base.OnDataChanged(mark, whatsChanging);

            _mapItem = (MapItem) mark.Mark;
            _vmapSettings = _mapItem.Vecmapsettings;

            if (whatsChanging == WhatsChanging.RenderThemeEffect)
            {
                ClearPois();
            }
            else if (whatsChanging == WhatsChanging.Mark)
            {
                ClearPois();

                if (_renderThemeEx?.Name != _mapItem.Vecmapsettings.RenderTheme)
                {
                    _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
                    _poiSource.RenderthemeEx = _renderThemeEx;
                }
            }
        }

        /// <summary>
        /// Nothing is cleared here; the method only refreshes the statistic with the current label
        /// count.
        /// </summary>
        public override void ClearTiles()
        {
            RenderStatistic= String.Format("Labels: {0} ", _poisRenderer.Count);
        }

        /// <summary>
        /// The cache and the marks must be cleared together. Otherwise cached ids would be skipped
        /// on the next render even though their marks are gone.
        /// </summary>
        void ClearPois()
        {
            RenderStatistic = "";

            _cache.Clear();

            _poisRenderer.ClearMarks();
        }

        protected override void ResetTileCache()
        {
            base.ResetTileCache();

            ClearPois();
        }
        
        /// <summary>
        /// Nothing is awaited; hit collection is handed straight to the renderer.
        /// </summary>
        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
        {
            _poisRenderer.CollectVisibleMarks(parameter, hits);
        }

        protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);

            // For example, current zoom 14 with offset 0 gives 14, and with offset 2 gives 16.
            var zoomOffsetPois = _currentZoom + _vmapSettings.ZoomOffsetPois;

            foreach (var category in _mapex.VisiblePoiCategories)
            {
                using (var enumerator = QueryPois(_tile.North, _tile.South, _tile.East, _tile.West, category.Key)
                    .GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var poi = enumerator.Current;

                        // The cache stops a POI from being drawn twice when it lies in several
                        // tiles. Only ids that RenderPoi reports as drawn are cached, so rejected
                        // POIs are tried again on later tiles.
                        if (!_cache.ContainsKey(poi.id))
                        {
                            if (MapsforgeHelpers.RenderPoi(ToPointOfInterest(poi), zoomOffsetPois, _vmapSettings.IconFactor, _vmapSettings.FontFactor, null, _renderThemeEx, _mapControl, _poisRenderer, poi.data))
                            {
                                _cache.AddItem(poi.id, true);
                            }
                        }

                        // Cancellation is checked after each row, and returning here also skips
                        // the print export.
                        if (cancellationtoken.IsCancellationRequested)
                            return;
                    }
                }

                // When printing, the marks collected so far are exported after each category's
                // rows.
                if (graphics.IsPrinting)
                {
                    _scene.ApplySettings(_tile.Level, _vmapSettings);
                    _poisRenderer.ExportMarks(_scene, _tile, graphics.ExportParameter);
                }
            }
        }

        private ObjectCache<int, bool> _cache;

        /// <summary>
        /// The layer is fixed at 0, and the tags come from splitting the data string.
        /// </summary>
        PointOfInterest ToPointOfInterest(poi_data_ll a)
        {
            return new MapsforgeSharp.Core.Datastore.PointOfInterest((sbyte) 0, MapsforgeHelpers.SplitTags(a.data),
                new MapsforgeSharp.Core.Model.LatLong(a.maxLat, a.maxLon));
        }

        private IEnumerable<poi_data_ll> QueryPois(double north, double south, double east, double west, string cat)
        {
            // The bounds go in west, south, east, north order, followed by the category, and are
            // passed as they are to GetMapQuery.
            var parameters = new object[] { west, south, east, north, cat };
            var queryText = ((BelviVo.PointsOfInterest.MapsforgePoiSource)_poiSource).GetMapQuery(cat, parameters);

            // The query runs on the POI source's view model connection, not on the Connection
            // property.
            return _poiSource.Viewmodel.GetConenction().QueryVec<poi_data_ll>(queryText);
        }

        private MapItem _mapItem;
        private MapEx _mapex;
        private RenderThemeEx _renderThemeEx;
        private IPoiSource _poiSource;
        private MapmarksRendererWorld _poisRenderer;
    }
}
