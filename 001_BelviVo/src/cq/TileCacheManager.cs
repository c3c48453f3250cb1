/*
 * Keeps one render job per level key for a map layer, renders each job's tile image asynchronously
 * and keeps rendered images in a 500-entry cache keyed by level key. lac8 brings the job set in
 * line with a dictionary of level areas, DoJob fills a job's image from the cache or by rendering
 * through the layer, and both ask the globe's tile preparer loop for another pass. Dace, also run
 * by the 120-second timer, clears the cache and calls msE(false) on every job. Dispose stops the
 * timer and cancels the jobs' tokens.
 */
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo;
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

namespace cq
{
    public class TileCacheManager : IG3, IDisposable
    {
        /// <summary>
        /// Keyed by the same strings as the levels passed to lac8; each value holds its area,
        /// cancellation source, Busy flag and image.
        /// </summary>
        ConcurrentDictionary<string, TGg> _jobs;
        /// <summary>
        /// Stored as object and cast on each use: the layer is a TGJ, the map control an
        /// IMapControlQvx1.
        /// </summary>
        object _layer;
        object _mapControl;
        ObjectCache<string, nNo> _tileCache;
        object _refreshTimer;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TileCacheManager(TGJ layer, IMapControlQvx1 mapControl)
        {
            _jobs = new ConcurrentDictionary<string, TGg>();
            _layer = layer;
            _mapControl = mapControl;

            // The cache name is built from the mark's name, so each layer gets its own named
            // cache.
            _tileCache = new ObjectCache<string, nNo>(500, "MapTiles-" + (string)((TGJ)_layer).MarkEx.Mark.Name);
            // 120sec
            if (((TGJ)_layer).MarkEx is MapEx && ((MapItem)((TGJ)_layer).MarkEx.Mark).UseServerAuto)
            {
                // 120000 ms is 120 s, used as both due time and period: first refresh after two
                // minutes, then every two minutes. Without a MapEx mark using UseServerAuto the
                // timer stays null, which the null-conditional in Dispose allows for.
                int period = 120000;
                _refreshTimer = new System.Threading.Timer(OnRefreshTimer, null, period, period);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            ((System.Threading.Timer)_refreshTimer)?.Dispose();
            // Cancelling each token stops renders still running in DoJob; jobs without a source
            // are skipped.
            foreach (var entry in _jobs)
            {
                TGg job = entry.Value;
                var cts = job?.Ss0();
                if (cts == null)
                    continue;
                cts.Cancel();
            }
            _jobs.Clear();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void OnRefreshTimer(object sender) => Dace();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void RequestTilePreparation()
        {
            // refresh
            var wgl = _mapControl as SylaNor.Maps.World.WorldGlobeOGL;
            wgl.TilePreparerLoop.EsF();
        }
        public bool Busy { get; set; } = false;
        public ICollection<TGg> Jobs => _jobs.Values;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public async Task DoJob(TGg job)
        {
            // Each early return happens before Busy is set, so these paths leave the job's state
            // unchanged.
            if (job.Ss0().IsCancellationRequested) return;
            var mapControl = (IMapControlQvx1)_mapControl;
            var layer = (TGJ)_layer;
            if (mapControl.Layer.Basemap == null) return;
            if (job.fBz()) return;
            if (job.Busy) return;
            job.Busy = true;

            bool changed = false;
            // A hidden layer renders nothing; a repaint is asked for only when the job holds an
            // image.
            if (!layer.Visible)
            {
                changed = job.Image != null;
            }
            // cache
            else if (_tileCache.TryGetValue(job.SBs().LevelKey, out var image))
            {
                job.Image = image;
                changed = true;
            }
            else if (mapControl.Layer.Basemap != null)
            {
                // The renderer takes the basemap's original tile size so the overlay tile matches
                // the basemap tile.
                var size = ((TGJ)mapControl.Layer.Basemap).OriginalTilePixelSize;
                var gr = new GraphicsRendererImg32OpenCv(size.Width, size.Height, QvxApp.Settings.Maps.TileSegmentCount, true);
                gr.NeedBackground = MapSourceExtensions.Fg4((TGJ)_layer);
                var failed = false;

                try
                {
                    await layer.Fayx(job.SBs(), gr, null, job.Ss0().Token);

                    if (layer.MarkEx is MapEx)
                    {
                        byte alpha = (layer.MarkEx.Mark as MapItem).OverlayAlpha;
                        // 255 is fully opaque, so Jxm is called only for a lower overlay alpha.
                        if (alpha != 255)
                            gr.Image.Jxm(alpha);
                    }
                    // FullyCovering is set only when both oxH and uxV are false for the image.
                    if (!gr.Image.oxH() && !gr.Image.uxV())
                        job.SBs().FullyCovering = true;
                }
                catch (Exception)
                {
                    failed = true;
                }

                // An exception, oxH being true or a cancelled token all leave the job without an
                // image; for example, a cancelled render of a job that had an image clears it and
                // sets changed, so the layer is repainted.
                if (failed || gr.Image.oxH() || job.Ss0().Token.IsCancellationRequested)
                {
                    changed = job.Image != null;
                    job.Image = null;
                }
                else
                {
                    job.Image = gr.Image;
                    // The cache is written only with this setting on, while the lookup above runs
                    // regardless of it.
                    if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
                    {
                        // current aktuell first also index 0
                        _tileCache.AddItem(job.SBs().LevelKey, job.Image);
                    }
                    changed = true;
                }
            }

            if (changed)
                mapControl.paoo(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);
            // Reached on every path that set Busy, so msE(true) runs and Busy is cleared whatever
            // the outcome.
            job.msE(true);
            job.Busy = false;
            RequestTilePreparation();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void lac8(System.Collections.Generic.Dictionary<string, LocationArea> levels)
        {
            int cntNew = 0;
            // remove old
            foreach (var entry in _jobs)
            {
                // First pass: drop and cancel jobs whose key is no longer among the levels.
                if (levels.ContainsKey(entry.Key)) continue;
                // new not contained old
                _jobs.TryRemove(entry.Key, out var removed);
                removed.Ss0().Cancel();
            }
            foreach (var entry in levels)
            {
                // Existing keys keep their job, image and token; only unseen keys get a fresh job
                // and source.
                if (_jobs.ContainsKey(entry.Key)) continue;
                TGg job = new TGg();
                job.eBK(entry.Value);
                job.Wsh(new CancellationTokenSource());
                _jobs.TryAdd(entry.Key, job);

                cntNew++;
            }
            if (cntNew > 0)
            {
                // PayK runs only while no job is busy; with three new jobs and one rendering, iacg
                // returns 1 and PayK is skipped, though preparation is still requested.
                if (iacg() == 0)
                    ((TGJ)_layer).PayK();
                RequestTilePreparation();
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dace()
        {
            // The cache is cleared first so that jobs rendered again do not pick up the old images
            // from it.
            HacW();
            foreach (TGg job in Jobs)
                job.msE(false);
            Busy = false;
            ((TGJ)_layer).PayK();
            RequestTilePreparation();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void HacW()
        {
            // global cache
            _tileCache.Clear();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public nNo UacY(string LevelKey)
        {
            // Unknown keys give null, as does a known job that has no image yet.
            if (_jobs.ContainsKey(LevelKey))
                return (nNo)_jobs[LevelKey].Image;
            return null;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int mac4() => _jobs.Count;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int Oacx() => _jobs.Count(j => !j.Value.fBz());
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int iacg() => _jobs.Count(j => j.Value.Busy);
    }
}
