/*
 * Weather icons are drawn as map marks rather than tile imagery: for each tile, one weather search
 * is made near the tile center, and the first mark found is added to a marks renderer. A cache
 * keyed by the tile's level key limits this to one request per key. An hourly timer clears both
 * the marks and the cache, then restarts tile preparation so the icons are fetched again.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using LanraVia.Portal.Weather;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Point = System.Drawing.Point;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Map layer showing weather icons (OpenWeather.org)
    /// </summary>
    public class WeatherIconsLayer : VectorMapSource
    {
        #region Data
        private Random _rnd;
        /// <summary>
        /// Only the presence of a key matters; the stored value is always true.
        /// </summary>
        private ObjectCache<string, bool> _iconCache;
        /// <summary>
        /// Replaced on each StartAutorefresh, so only one timer is live at a time.
        /// </summary>
        private Timer _autorefreshTimer;
        private MapmarksRendererWorld _iconsRenderer;
        #endregion

        public override LocationArea Boundingbox => _mainLayer.Boundingbox;

        public override void Init(IMarkEx optionMark, IMapControlQvx1 mapControl, ReportProgressDelegate feedback)
        {
            // StartAutorefresh calls into the renderer and the cache, so both must be created
            // before it runs.
            _iconsRenderer = new MapmarksRendererWorld(mapControl, optionMark.Mark.Name);
            RenderObjectTools.AddUnique(RenderObjectsWorld, _iconsRenderer);
            DrawOrder = 1001;
            _iconCache = new ObjectCache<string, bool>();
            _rnd = new Random();
            StartAutorefresh();
            base.Init(optionMark, mapControl, feedback);
        }

        public override void Dispose()
        {
            base.Dispose();
            _iconsRenderer.ClearMarks();
            _iconCache.Clear();
            _autorefreshTimer.Dispose();
        }

        protected override void ResetTileCache()
        {
            base.ResetTileCache();
            StartAutorefresh();
        }

        // Delete outdated data periodically
        private void StartAutorefresh()
        {
            // Remove expired cached data
            _iconsRenderer.ClearMarks();
            _iconCache.Clear();
            _autorefreshTimer?.Dispose();
            // 60*60*1000 ms is 3,600,000 ms, so the first tick comes one hour after the timer
            // starts and every hour after that.
            _autorefreshTimer = new Timer(autorefreshTimer_Tick, null, 60*60*1000, 60*60*1000);
        }

        private void autorefreshTimer_Tick(object state)
        {
            _iconsRenderer.ClearMarks();
            _iconCache.Clear();
            // Restarting tile preparation renders the tiles again, and because the cache is now
            // empty each tile triggers a fresh search.
            TilePreparer.Start();
        }

        protected override async Task RenderTilesAsync(System.Threading.CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);

            // This layer has no real data. Just determine positions of weather icons for current bbox and bbox size
            string cacheKey = _tile.LevelKey;
            if (_iconCache.ContainsKey(cacheKey))
            {
                return;
            }

            double lat = _tile.Center.Latitude;
            double lon = _tile.Center.Longitude;

            // Add some distortion so that weather icons don't exactly overlap
            double posHeterogenity = _tile.Width / 3;
            lat += posHeterogenity * (_rnd.NextDouble() - 0.5);
            lon += posHeterogenity * (_rnd.NextDouble() - 0.5);
            SearchJob request = new SearchJob(eSearchWhere.CountriesPlaceNames)
            {
                Center = new Coordinate(lat, lon)
            };

            var response = await OpenWeather.Instance().Search(request);
            if (response.HasResult)
            {
                _iconsRenderer.AddMark(response.Marks.FirstOrDefault(), false, true);
            }
            // The key is cached even when the search returns nothing, so that tile is not searched
            // again until the next refresh.
            _iconCache.AddItem(cacheKey, true);
        }
    }
}
