/*
 * Produces raster tile images for one map layer, with one job per requested location area.
 * UpdateScanAreas keeps the job dictionary in step with the areas the map asks for: it cancels
 * jobs for dropped areas and creates jobs for new ones. DoJob renders a job's image through the
 * layer, reuses or fills a per-level image cache, and asks the map to redraw. When the layer's
 * mark is a MapEx with UseServerAuto, a two-minute timer calls DoTimeCheck, which empties the
 * level cache and calls xUH(false) on every job so the layer and the tile preparer run again.
 */
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable IDE1006

namespace id
{
    /// <summary>
    /// Vector Selected Marks Map Producer
    /// </summary>
    public class VSP : pSg, IDisposable
    {
        /// <summary>
        /// Jobs use the same keys as the area dictionary passed to UpdateScanAreas. The dictionary
        /// is concurrent because the timer callback runs on a thread-pool thread while other calls
        /// also read and change it.
        /// </summary>
        private readonly ConcurrentDictionary<string, BSC> _cache;
        private readonly lSW _layerMapEx;
        private readonly IMapControlQvx1 _mapController;
        /// <summary>
        /// Rendered images keyed by each area's LevelKey, holding up to 500 entries under a name
        /// built from the mark's name, so DoJob can skip rendering a level that was already drawn.
        /// </summary>
        private readonly ObjectCache<string, h2t> _levelCache;

        /// <summary>
        /// Created only for MapEx marks with UseServerAuto and null otherwise, which is why Dispose
        /// uses the null-conditional call.
        /// </summary>
        private readonly System.Threading.Timer _timedScanForOutlatedTimer;
        private bool _timerStarted;

        #region Ctor, Dispose

        public VSP(lSW layerMapEx, IMapControlQvx1 m)
        {
            _cache = new ConcurrentDictionary<string, BSC>();
            _layerMapEx = layerMapEx;
            _mapController = m;
            _levelCache = new ObjectCache<string, h2t>(500,
                nameof(VSP) + "." + _layerMapEx.MarkEx.Mark.Name);

            /* Timer */
            if (_layerMapEx.MarkEx is MapEx)
            {
                if ((_layerMapEx.MarkEx.Mark as MapItem).UseServerAuto)
                {
                    // 120000 ms is two minutes, used as both the first delay and the period.
                    int time = 120000;
                    _timedScanForOutlatedTimer = new System.Threading.Timer(DId, null, time, time);
                }
            }
        }

        public void Dispose()
        {
            _timedScanForOutlatedTimer?.Dispose();

            // Each job's token is cancelled so a render still awaited in DoJob sees the
            // cancellation. Null jobs and null sources are skipped.
            foreach (KeyValuePair<string, BSC> kv in _cache)
            {
                var b = kv.Value;
                if (b == null) continue;
                var c = b.aUu();
                if (c == null) continue;
                c.Cancel();
            }

            _cache.Clear();
        }

        private void DId(object state)
        {
            DoTimeCheck();
        }

        #endregion Ctor, Dispose

        #region Info

        private void RequestTilePreparation()
        {
            var m = _mapController as SylaNor.Maps.World.WorldGlobeOGL;
            // Called after jobs are added, finished or reset, so the globe's tile preparer loop
            // runs again.
            m.TilePreparerLoop.jU8();
        }

        /// <summary>
        /// Only DoTimeCheck writes this in the code shown, and it sets it to false.
        /// </summary>
        public bool TimerStart { get => _timerStarted; set => _timerStarted = value; }

        public ICollection<BSC> AllJobs => _cache.Values;

        #endregion Info

        #region Scan, Prepare

        /// <summary>
        /// Early returns on cancellation, MUs() or an already busy job leave Busy, xUH and the tile
        /// preparer untouched. Every other path ends by calling xUH(true), clearing Busy and
        /// requesting tile preparation, even when no basemap is set.
        /// </summary>
        public async Task DoJob(BSC job)
        {
            /* Non-Blocking ! */
            bool changed = false;

            if (job.aUu().IsCancellationRequested)
                return;

            if (_mapController.Layer.Basemap != null)
            {
                if (job.MUs())
                    return;

                if (job.Busy)
                    return;

                // Busy is set before the first await, so a later DoJob call on the same job
                // returns at the Busy check above.
                job.Busy = true;

                if (_layerMapEx.Visible != true)
                {
                    // When the layer is hidden, nothing is rendered, and a repaint is requested
                    // only if the job still holds an image.
                    changed = job.Image != null;
                }
                else if (_levelCache.TryGetValue(job.gUB().LevelKey, out h2t cached))
                {
                    job.Image = cached;
                    changed = true;
                }
                else
                {
                    // The canvas takes the basemap's original tile size, so a 256x256 basemap
                    // gives a 256x256 image.
                    Size size = ((lSW)_mapController.Layer.Basemap).OriginalTilePixelSize;
                    GraphicsRendererImg32OpenCv im = new GraphicsRendererImg32OpenCv(size.Width, size.Height, QvxApp.Settings.Maps.TileSegmentCount, true);
                    im.NeedBackground = _layerMapEx.Kh3();
                    var failed = false;

                    try
                    {
                        var t = _layerMapEx.MYSl(job.gUB(), im, null, job.aUu().Token);

                        await t;

                        if (_layerMapEx.MarkEx is MapEx)
                        {
                            byte alpha = (_layerMapEx.MarkEx.Mark as MapItem).OverlayAlpha;
                            // 255 is the byte maximum; any lower OverlayAlpha is passed to Jli.
                            if (alpha != 255)
                                im.Image.Jli(alpha);
                        }

                        var i = im.Image;

                        // FullyCovering is set only when both Yly() and KlX() return false for the
                        // image.
                        if (i.Yly() != true && i.KlX() != true)
                            job.gUB().FullyCovering = true;
                    }
                    catch (Exception)
                    {
                        // Any exception from the awaited render, including cancellation, counts as
                        // a failed render.
                        failed = true;
                    }

                    // A failure, a true Yly() or a cancellation discards the result, and changed
                    // is true only if an older image is being removed.
                    if (failed || im.Image.Yly() || job.aUu().Token.IsCancellationRequested)
                    {
                        changed = job.Image != null;
                        job.Image = null;
                    }
                    else
                    {
                        job.Image = im.Image;

                        // Only successful renders enter the level cache, and only when the
                        // UseInternalCaches setting is on.
                        if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
                            _levelCache.AddItem(job.gUB().LevelKey, job.Image);

                        changed = true;
                    }
                }
            }

            if (changed)
                _mapController.FY6K(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);

            job.xUH(true);
            job.Busy = false;
            RequestTilePreparation();
        }

        /// <summary>
        /// Requested area list - something has changed
        /// </summary>
        public void UpdateScanAreas(Dictionary<string, LanraVia.Geo.LocationArea> ld)
        {
            // Counts the jobs created in this call. A call that only removes areas triggers
            // neither KYSW nor tile preparation.
            int jcbsc = 0;

            /* Delete old's Locations/LocationJobs */
            foreach (KeyValuePair<string, BSC> kv in _cache)
            {
                if (ld.ContainsKey(kv.Key) != true)
                {
                    BSC job = null;
                    _cache.TryRemove(kv.Key, out job);
                    // The removed job's token is cancelled so a DoJob still awaiting its render
                    // sees it.
                    job.aUu().Cancel();
                }
            }
            /* Add the new one */
            foreach (KeyValuePair<string, LanraVia.Geo.LocationArea> kv in ld)
            {
                // Existing keys keep their job, image and token; only unseen keys get a new job
                // with its area and a new token source.
                if (_cache.ContainsKey(kv.Key) != true)
                {
                    var job = new BSC();
                    job.JUV(kv.Value);
                    job.lU2(new CancellationTokenSource());
                    _cache.TryAdd(kv.Key, job);
                    ++jcbsc;
                }
            }

            if (jcbsc > 0)
            {
                // KYSW runs only while no job is busy; otherwise only tile preparation is
                // requested.
                if (CountBusy == 0)
                {
                    _layerMapEx.KYSW();
                }
                RequestTilePreparation();
            }

            /* If something changed - the jobs must be started */
        }

        /// <summary>
        /// Runs from the timer and can also be called directly. It empties the level cache, calls
        /// xUH(false) on every job, clears TimerStart, then calls KYSW and requests tile
        /// preparation.
        /// </summary>
        public void DoTimeCheck() //Running permanent
        {
            ClearLevelCache();

            foreach (BSC job in _cache.Values)
            {
                job.xUH(false);
            }

            TimerStart = false;

            _layerMapEx.KYSW();

            RequestTilePreparation();
        }

        public void ClearLevelCache()
        {
            _levelCache.Clear();
        }

        /// <summary>
        /// Returns the image of the job stored under the given area key, or null when the key is
        /// unknown or the job has no image yet.
        /// </summary>
        public h2t TryGetJob(string lev)
        {
            if (_cache.ContainsKey(lev))
                return _cache[lev].Image;

            return null;
        }

        #endregion Scan, Prepare

        #region helpers

        public int CountAll { get => _cache.Count; }

        public int CountFinished { get => _cache.Count(ac => !ac.Value.MUs()); }

        public int CountBusy { get => _cache.Count(job => job.Value.Busy); }

        #endregion helpers
    }
}
