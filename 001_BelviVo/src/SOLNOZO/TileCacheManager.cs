/*
 * Keeps one render job per area key, renders each job's tile image asynchronously through the
 * host, and can reuse finished images from a cache keyed by level key. tpAz brings the job
 * dictionary in line with a requested area set, cancelling jobs for dropped keys and creating new
 * ones, each with its own cancellation source. DoJob renders one job, stores or clears its image,
 * marks the layer dirty when the image changed and asks the tile preparer loop for another pass.
 * gpAE clears the cache and resets each job through vEw(false); a timer calls it for map items
 * with UseServerAuto. Dispose stops the timer and cancels the jobs' tokens.
 */
using Eto.Drawing;
using LanraVia;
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

namespace SOLNOZO
{
    public class TileCacheManager : oxu, IDisposable
    {
        #region Jobs
        /// <summary>
        /// Concurrent because the timer callback reaches gpAE on a thread-pool thread while other
        /// calls add and remove entries.
        /// </summary>
        private ConcurrentDictionary<string, Mxb> jobs;
        public ICollection<Mxb> Jobs { get { return jobs.Values; } }

        private Sxw host;
        private IMapControlQvx1 mapControl;
        private ObjectCache<string, PixelImage> tileCache;
        private Timer refreshTimer;

        public TileCacheManager(Sxw host, IMapControlQvx1 mapControl)
        {
            jobs = new ConcurrentDictionary<string, Mxb>();
            this.host = host;
            this.mapControl = mapControl;
            tileCache = new ObjectCache<string, PixelImage>(500, "" + host.MarkEx.Mark.Name);

            if (host.MarkEx is LanraVia.Db.MapEx && (host.MarkEx.Mark as LanraVia.Db.MapItem).UseServerAuto)
            {
                // Timer periods are in milliseconds, so the first refresh comes after two minutes
                // and then every two minutes.
                int interval = 120000;
                refreshTimer = new Timer(OnRefreshTimer, null, interval, interval);
            }
        }

        public void Dispose()
        {
            if (refreshTimer != null)
            {
                refreshTimer.Dispose();
            }

            foreach (var item in jobs)
            {
                if (item.Value == null)
                { continue; }
                // Jobs without a token source have nothing to cancel and are skipped.
                var ctx = item.Value.WEW();
                if (ctx == null)
                { continue; }
                ctx.Cancel();
            }

            jobs.Clear();
        }

        private void OnRefreshTimer(object state)
        {
            gpAE();
        }

        private void RequestTileUpdate()
        {
            ((Kxo)(mapControl as WorldGlobeOGL).TilePreparerLoop).UEO();
        }

        /// <summary>
        /// Returns early when the job is cancelled, the basemap is missing, QEo is true or the job
        /// is busy; Busy is set before the first await so a repeat call for the same job stops at
        /// that guard.
        /// </summary>
        public async Task DoJob(Mxb job)
        {
            if (job.WEW().IsCancellationRequested)
            { return; }

            if (mapControl.Layer.Basemap == null)
            { return; }

            if (job.QEo())
            { return; }

            if (job.Busy)
            { return; }

            job.Busy = true;
            bool changed = false;

            if (host.Visible)
            {
                PixelImage cached;
                // A cache hit reuses the stored image without rendering.
                if (tileCache.TryGetValue(job.SE3().LevelKey, out cached))
                {
                    job.Image = cached;
                    changed = true;
                }
                else if (mapControl.Layer.Basemap != null)
                {
                    // The render target matches the basemap's original tile size, so a 256x256
                    // tile gives a 256x256 image.
                    Size tileSize = ((Sxw)mapControl.Layer.Basemap).OriginalTilePixelSize;
                    GraphicsRendererImg32OpenCv big = new GraphicsRendererImg32OpenCv(tileSize.Width, tileSize.Height, QvxApp.Settings.Maps.TileSegmentCount, true);
                    big.NeedBackground = MapSourceExtensions.uxz(host);
                    var failed = false;

                    try
                    {
                        await host.kpUB(job.SE3(), big, null, job.WEW().Token);

                        if (host.MarkEx is LanraVia.Db.MapEx)
                        {
                            byte alpha = (host.MarkEx.Mark as LanraVia.Db.MapItem).OverlayAlpha;
                            // 255 leaves the image unchanged, so PCK runs only for lower alpha
                            // values.
                            if (alpha != 255)
                            {
                                big.Image.PCK(alpha);
                            }
                        }

                        if (!big.Image.DC8() && !big.Image.cCj())
                        {
                            // FullyCovering is set only when both DC8 and cCj return false.
                            job.SE3().FullyCovering = true;
                        }
                    }
                    catch (Exception)
                    {
                        failed = true;
                    }

                    // Failure, DC8 or cancellation clears the image; changed is true only if an
                    // image was actually removed, so an already empty job causes no redraw.
                    if (failed || big.Image.DC8() || job.WEW().Token.IsCancellationRequested)
                    {
                        changed = job.Image != null;
                        job.Image = null;
                    }
                    else
                    {
                        job.Image = big.Image;
                        // New images go into the cache only while the UseInternalCaches setting is
                        // on.
                        if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
                        {
                            tileCache.AddItem(job.SE3().LevelKey, job.Image);
                        }
                        changed = true;
                    }
                }
            }
            else
            {
                // A hidden host renders nothing, but an existing image still counts as a change so
                // the layer redraws.
                changed = job.Image != null;
            }

            if (changed)
            {
                mapControl.dpZ5(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);
            }

            // Every path that gets past the guards ends here, including cache hits and hidden
            // hosts; gpAE undoes this with vEw(false).
            job.vEw(true);
            job.Busy = false;
            RequestTileUpdate();
        }

        public void tpAz(Dictionary<string, LocationArea> areas)
        {
            int added = 0;

            foreach (var item in jobs)
            {
                // Cancelling the removed job's token lets a render already in progress end at its
                // next cancellation check.
                if (!areas.ContainsKey(item.Key))
                {
                    Mxb removed;
                    jobs.TryRemove(item.Key, out removed);
                    removed.WEW().Cancel();
                }
            }

            foreach (var area in areas)
            {
                if (!jobs.ContainsKey(area.Key))
                {
                    Mxb job = new Mxb();
                    job.kEv(area.Value);
                    job.eE5(new CancellationTokenSource());
                    jobs.TryAdd(area.Key, job);
                    added++;
                }
            }

            if (added > 0)
            {
                // If three new areas are added and no job is busy, host.CpUU runs before the
                // update request.
                if (epAu() == 0)
                {
                    host.CpUU();
                }
                RequestTileUpdate();
            }
        }

        public int dpAd()
        {
            return jobs.Count;
        }

        public int FpA8()
        {
            int c = 0;
            // Counts jobs whose QEo returns false.
            c = jobs.Count(j => j.Value.QEo() == false);
            return c;
        }

        public int epAu()
        {
            int c = 0;
            c = jobs.Count(j => j.Value.Busy);
            return c;
        }

        #endregion

        public void gpAE()
        {
            KpAg();

            foreach (var item in jobs.Values)
            {
                item.vEw(false);
            }
            // Only set to false within this class; the property setter is the only other way to
            // change it.
            RefreshPending = false;
            host.CpUU();
            RequestTileUpdate();
        }

        public void KpAg()
        {
            tileCache.Clear();
        }

        public PixelImage XpA9(string k)
        {
            // Returns null for an unknown key or for a job that has no image yet.
            if (jobs.ContainsKey(k))
            {
                return jobs[k].Image;
            }
            return null;
        }

        bool refreshPending;

        public bool RefreshPending { get { return refreshPending; } set { refreshPending = value; } }
    }
}
