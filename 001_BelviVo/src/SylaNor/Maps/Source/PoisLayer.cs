/*
 * Draws points of interest as a map layer on top of vector tiles. Init reads the map item's
 * settings (server loading, tile cache, minimum level, render theme) and creates the marks
 * renderer. RenderTilesAsync then either exports the marks for printing or calls
 * RenderSceneTileAsync. That method walks each visible category and each sub-tile, takes marks
 * from the tile cache or the server, and hands them to StorePoiMarks. _jobCache is shared by
 * rendering and OnDataChanged: it records which category and tile keys were started, and
 * OnDataChanged drops keys when categories are hidden or the definition changes. Subclasses supply
 * the search, storage, scale and level-key logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using LanraVia.Pois;
using SylaNor.Maps.World;
using LanraVia.Portal;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Export;
using LanraVia.Geo;
using LanraVia.Db;
using BelviVo;
using BelviVo.Renderthemes;
using LanraVia;
using LanraVia.Qmv;
namespace SylaNor.Maps.Source
{
    public class PoisLayer : VectorMapSource
    {
        protected internal MapmarksRendererWorld _poisRenderer;
        protected ViewModel _cache;
        /// <summary>
        /// Holds keys of category and tile combinations whose load has started; only the keys are
        /// used, the bool value is always true.
        /// </summary>
        protected ObjectCache<string, bool> _jobCache;
        protected MapItem _mapItem;
        protected MapEx _mapex;
        protected RenderThemeEx _renderThemeEx;
        protected int _levelMin;
        protected bool _useCache;
        protected bool _loadFromServer;
        private List<Category> _currentsCats;
        /// <summary>
        /// Minimum level per category key, filled lazily by RenderSceneTileAsync; nothing here
        /// clears it, so GetLevelMin runs once per key.
        /// </summary>
        private Dictionary<string, int> _catMinLayer;

        public PoisLayer()
        {
            _jobCache = new ObjectCache<string, bool>();
            _catMinLayer = new Dictionary<string, int>();
            _currentsCats = new List<Category>();
        }

        public override void Init(IMarkEx mark, IMapControlQvx1 mapview, ReportProgressDelegate progress)
        {
            _poisRenderer = new MapmarksRendererWorld(mapview, ((IMark)mark.Mark).Name);
            RenderObjectTools.AddUnique(RenderObjectsWorld, _poisRenderer);

            ((IMark)mark.Mark).Layer = 70000;
            _mapex = mark as MapEx;
            _mapItem = mark.Mark as MapItem;
            _renderThemeEx = (RenderThemeEx)RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
            _vmapSettings = _mapItem.Vecmapsettings;
            // "-SNAP" is tested first, so a URL containing both markers gets 12; "-REAL" alone
            // gives 1 and neither gives 0.
            _levelMin = LanraVia.Extensions.ContainsCaseInvariant(_mapItem.Url, "-SNAP") ? 12 : LanraVia.Extensions.ContainsCaseInvariant(_mapItem.Url, "-REAL") ? 1 : 0;
            _loadFromServer = _mapItem.UseServer;
            _useCache = _mapItem.UseCache;
            // With caching off _cache stays null, and the render loop then never reads it.
            _cache = _useCache ? ((IDbOperations)QvxApp.DatabaseFactory).GetTileCache(_mapItem) : null;
            // PoiSource is created before base.Init, so the source exists by the time the base
            // class starts its own initialisation.
            _mapex.PoiSource = PoiManager.Create(_mapItem, _renderThemeEx, null);
            base.Init(mark, mapview, progress);

        }
        public override void Dispose()
        {
            base.Dispose();
            // Base disposal runs first; then the job cache and the tile cache are released if they
            // exist.
            if(_jobCache != null) _jobCache.Dispose();
            if(_cache != null) _cache.Dispose();
            
        }

        public override void OnDataChanged(IMarkEx mark, WhatsChanging what)
        {
            // The fields are refreshed from the incoming mark on every change, before either
            // branch reads _mapex or _vmapSettings.
            MarkEx = mark;
            _mapex = mark as MapEx;
            _mapItem = mark.Mark as MapItem;
            _vmapSettings = (VecmapSettings)_mapItem.Vecmapsettings;
            _loadFromServer = _mapItem.UseServer;
            _useCache = _mapItem.UseCache;
            _cache = _useCache ? ((IDbOperations)QvxApp.DatabaseFactory).GetTileCache(_mapItem) : null;
            if (what == WhatsChanging.VisiblePoiCategories)
            {
                List<Category> visibleCats = _mapex.VisiblePoiCategories;
                // _currentsCats holds the categories drawn in the last render pass; any that is no
                // longer visible has its marks removed and its job keys forgotten, so showing it
                // again reloads its tiles.
                foreach (Category cat in _currentsCats)
                {
                    if (visibleCats.Find(c => c.Key == cat.Key) != null)
                        continue;

                    _poisRenderer.RemoveMarksByKey(cat.Key);
                    // Keys are matched by substring on the category key, since each job key begins
                    // with that key.
                    foreach (KeyValuePair<string, bool> job in _jobCache.Where(j => j.Key.Contains(cat.Key)))
                    {
                        _jobCache.RemoveItem(job.Key);
                    }
                }
            }
            else if (what == WhatsChanging.ChangedMarkDefinition)
            {
                // A changed definition discards every mark and every job key, so the next render
                // pass reloads all tiles; the theme is rebuilt only when its name differs from the
                // settings.
                _poisRenderer.ClearMarks();
                if (_jobCache != null) _jobCache.Clear();
                if (_renderThemeEx == null || _renderThemeEx.Name != _vmapSettings.RenderTheme)
                {
                    _renderThemeEx = (RenderThemeEx) RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
                    ((MapEx) mark).PoiSource.RenderthemeEx = _renderThemeEx;
                }
            }
            base.OnDataChanged(mark, what);
        }

        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
        {
            // Only marks the renderer already holds are returned; nothing is loaded here.
            _poisRenderer.CollectVisibleMarks(parameter, hits);
        }

        /// <summary>
        /// Subclasses must return the marks for one tile and category, with HasError set when
        /// loading failed.
        /// </summary>
        protected virtual async Task<SearchResults> SearchPoisAsync(LocationArea tile, string cacheKey, int zoomOffset, Category cat)
        {
            throw new Exception("To be overridden");
        }

        /// <summary>
        /// By default every category shares the level minimum derived from the URL in Init.
        /// </summary>
        protected virtual int GetLevelMin(Category cat)
        {
            return _levelMin;
        }

        /// <summary>
        /// The empty default makes job and cache keys the same on every level.
        /// </summary>
        protected virtual string GetLevelKey(int zoomOffset)
        {
            return "";
        }

        protected virtual void StorePoiMarks(IEnumerable<PoiMark> pois, Category cat, int zoomOffset)
        {
            throw new Exception("To be overridden");
        }

        protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            // The base tiles are drawn before the marks, so the marks end up on top.
            await base.RenderTilesAsync(cancellationtoken, graphics);

            if (graphics.IsPrinting)
            {
                _poisRenderer.ExportMarks(_scene, _tile, (MapExportParameter)graphics.ExportParameter);
                return;
            }

            if (cancellationtoken.IsCancellationRequested)
                return;

            await RenderSceneTileAsync(_tile, cancellationtoken, graphics, _scene);
        }

        protected virtual double GetLevelScale(int zoomLevel)
        {
            throw new NotSupportedException();
        }

        internal async Task RenderSceneTileAsync(LocationArea scenetile, CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics, IRenderScene scene)
        {
            if (graphics.IsPrinting)
            {
                _poisRenderer.ExportMarks(scene, _tile, (MapExportParameter)graphics.ExportParameter);
                return;
            }

            // The tile level is shifted by the POI zoom offset; for example level 11 with offset 1
            // gives 12, which meets the minimum of 12 for a "-SNAP" URL, while offset 0 would
            // suspend the renderer.
            int currentLevel = scenetile.Level + _mapItem.Vecmapsettings.ZoomOffsetPois;
            _poisRenderer.Suspended = currentLevel < _levelMin;
            if (_poisRenderer.Suspended)
                return;

            var scale = GetLevelScale(scenetile.Level);
            // The scene tile is split into smaller tiles at the scale the subclass gives for this
            // level, and each piece is loaded on its own.
            var tiles = scenetile.GetTilesAtSize(scale);
            string levelKey = GetLevelKey(scenetile.Level);
            // Storing the visible list lets OnDataChanged later find the categories that were
            // hidden.
            _currentsCats = _mapex.VisiblePoiCategories;

            foreach (Category cat in _currentsCats)
            {
                int minLayerForCat;
                if (!_catMinLayer.TryGetValue(cat.Key, out minLayerForCat))
                {
                    minLayerForCat = GetLevelMin(cat);
                    _catMinLayer.Add(cat.Key, minLayerForCat);
                }

                if (currentLevel < minLayerForCat)
                    continue;

                foreach (LocationArea tile in tiles)
                {
                    // This key names the job, the cache lookup and the search, so a category, tile
                    // and level are loaded at most once while the key stays recorded.
                    string key = cat.Key + "-" + tile.ToStringNWS + levelKey;
                    if (_jobCache != null)
                    {
                        // The key is recorded before the tile is loaded, so later passes skip it
                        // even while its load is still running. It stays recorded until a category
                        // is hidden, the mark definition changes, or its load fails or is cancelled.
                        if (_jobCache.ContainsKey(key))
                            continue;
                        _jobCache.AddItem(key, true);
                    }

                    IEnumerable<PoiMark> all = null;
                    if (_useCache)
                    {
                        var cache = _cache;
                        all = cache != null ? cache.GetPoiMarks(key) : null;
                    }

                    if (_loadFromServer)
                    {
                        // The server is asked only when the cache returned nothing, so a tile with
                        // any cached entry, even the empty marker below, is not searched again.
                        PoiMark first = all != null ? all.FirstOrDefault() : null;
                        if (first == null)
                        {
                            var searchResults = await SearchPoisAsync(tile, key, currentLevel, cat);
                            if (searchResults.HasError)
                            {
                                // Dropping the key lets a later pass retry this tile; the return
                                // also skips all remaining tiles and categories of this pass.
                                if (_jobCache != null) _jobCache.RemoveItem(key);
                                return;
                            }

                            all = searchResults.Marks.Select(m => m.Mark as PoiMark);
                            if (_useCache)
                            {
                                // The tile key comes from Item1 of the search tag, and is null
                                // when the tag is not a string pair.
                                var parameters = searchResults.Tag as Tuple<string, string>;
                                string tileKey = parameters != null ? parameters.Item1 : null;
                                foreach (PoiMark poi in all)
                                {
                                    poi.TileKey = tileKey;
                                    ((Waypoint)poi).IdCat = 1;
                                }

                                // When nothing is saved, an empty marker is stored for the tile;
                                // when only part is saved, for example 7 of 10 marks, only marks
                                // with a positive Id are kept.
                                int saved = _cache.SavePoiMarks(all);
                                if (saved == 0)
                                {
                                    // an empty marker records that this tile has already been searched
                                    PoiMark empty = new PoiMark();
                                    empty.Name = "";
                                    empty.Flags = int.MinValue;
                                    empty.OriginalId = DateTime.Now.Ticks;
                                    empty.IdCat = 1;
                                    empty.TileKey = tileKey;
                                    _cache.SavePoiMarks(new List<PoiMark> { empty });
                                }
                                else if (saved < all.Count())
                                {
                                    all = all.Where(p => p.Id > 0);
                                }
                            }
                        }
                    }

                    if (cancellationtoken.IsCancellationRequested)
                    {
                        // After cancellation the loaded marks are not stored, and removing the key
                        // lets a later pass load the tile again.
                        if (_jobCache != null) _jobCache.RemoveItem(key);
                        return;
                    }

                    // With neither cache nor server in use there is nothing to store.
                    if (all != null)
                        StorePoiMarks(all, cat, _vmapSettings.ZoomOffsetPois);
                }
            }
        }

    }

}
