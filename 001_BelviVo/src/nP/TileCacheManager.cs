/*
 * Keeps one render job per area key, fills each job's image from a level cache or by rendering the
 * layer offscreen, and marks the map dirty when a job's image changes. Iq7N syncs the job set to a
 * dictionary of areas: it cancels and drops jobs whose key is gone and adds new ones, each with
 * its own cancellation source. DoJob is the per-job worker. It skips cancelled, already flagged or
 * busy jobs, renders, calls RnE(true) and then triggers the globe's tile preparer loop. uq7P
 * clears the level cache and calls RnE(false) on every job so all are redone, while Dispose
 * cancels every job and empties the set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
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

namespace nP
{
    public class TileCacheManager : Hb3, IDisposable
    {
        // collection of job objects being processed or waiting to be processed
        private ConcurrentDictionary<string, pbT> jobs;

        // the map layer whose tiles are rendered by these jobs
        private object layer;

        // the map control this cache belongs to
        private object mapControl;

        // reference to cached level images
        private ObjectCache<string, utL> levelCache;

        // timer whose callback restarts all jobs
        private object restartTimer;

        /// <summary>
        /// Only read through uq7S, set through cq7d, and cleared by uq7P.
        /// </summary>
        private bool pendingRestart;

        public void Dispose()
        {
            ((Timer)this.restartTimer)?.Dispose();

            // Cancelling each token makes a DoJob that is still rendering discard its result,
            // because the result is kept only when the token is not cancelled.
            foreach (KeyValuePair<string, pbT> entry in this.jobs)
            {
                pbT job = entry.Value;
                job?.hnP()?.Cancel();
            }

            this.jobs.Clear();
        }

        /// <summary>
        /// Timer callback; restarts everything the same way a direct uq7P call does.
        /// </summary>
        private void OnRestartTimer(object state)
        {
            this.uq7P();
        }

        // trigger the globe's tile preparer loop
        private void TriggerTilePreparer()
        {
            (this.mapControl as WorldGlobeOGL).TilePreparerLoop.in1();
        }

        public bool uq7S()
        {
            return this.pendingRestart;
        }

        public void cq7d(bool value)
        {
            this.pendingRestart = value;
        }

        // all jobs
        public ICollection<pbT> Hq7Z()
        {
            return this.jobs.Values;
        }

        public async Task DoJob(pbT job)
        {
            if (job.hnP().IsCancellationRequested)
            {
                return;
            }

            IMapControlQvx1 control = (IMapControlQvx1)this.mapControl;
            // Returning here sets neither Busy nor RnE, so the job is left as it was for a later
            // pass.
            if (control.Layer.Basemap == null || job.cez() || job.Busy)
            {
                return;
            }

            // Busy is set before the first await, so another DoJob call on the same job returns at
            // the check above while this one renders.
            job.Busy = true;
            bool changed = false;
            ubA source = (ubA)this.layer;
            if (source.Visible)
            {
                utL cachedImage;
                // A cache hit under the job's LevelKey reuses the stored image and skips rendering
                // entirely.
                if (this.levelCache.TryGetValue(job.Ten().LevelKey, out cachedImage))
                {
                    job.Image = cachedImage;
                    changed = true;
                }

                else if (control.Layer.Basemap != null)
                {
                    Size tileSize = ((ubA)control.Layer.Basemap).OriginalTilePixelSize;
                    GraphicsRendererImg32OpenCv renderer = new GraphicsRendererImg32OpenCv(tileSize.Width, tileSize.Height, QvxApp.Settings.Maps.TileSegmentCount, true);
                    renderer.NeedBackground = source.CmZ();
                    var failed = false;
                    try
                    {
                        await source.rqLW(job.Ten(), renderer, null, job.hnP().Token);
                        if (source.MarkEx is MapEx)
                        {
                            // An overlay alpha below 255 is applied to the whole rendered image.
                            byte alpha = (((IMarkEx)source.MarkEx).Mark as MapItem).OverlayAlpha;
                            if (alpha != 255)
                            {
                                renderer.Image.DS6(alpha);
                            }
                        }

                        // FullyCovering is set only when both NS8 and SSu return false for the
                        // rendered image.
                        if (!renderer.Image.NS8() && !((utL)renderer.Image).SSu())
                        {
                            job.Ten().FullyCovering = true;
                        }
                    }

                    catch (Exception)
                    {
                        // Any exception is swallowed and handled like a cancelled or empty render
                        // below.
                        failed = true;
                    }

                    // The image is kept only if rendering did not throw, NS8 is false and the
                    // token is still live; otherwise the image is cleared, and that counts as a
                    // change only if the job had one before.
                    if (!failed && !renderer.Image.NS8() && !job.hnP().Token.IsCancellationRequested)
                    {
                        job.Image = (utL)renderer.Image;
                        if (QvxApp.Settings.Maps.TestDebug.UseInternalCaches)
                        {
                            // With internal caches enabled, later jobs with the same LevelKey take
                            // the cache-hit path instead of rendering.
                            this.levelCache.AddItem(job.Ten().LevelKey, job.Image);
                        }

                        changed = true;
                    }

                    else
                    {
                        changed = job.Image != null;
                        job.Image = null;
                    }
                }
            }

            else
            {
                // A hidden layer leaves the image in place but still requests a redraw if one
                // exists.
                changed = job.Image != null;
            }

            if (changed)
            {
                control.TqCC(eRenderLoopFlags.LayerDirty | eRenderLoopFlags.Delayed);
            }

            // RnE(true) runs even after a failed render, so that job is not retried until uq7P
            // resets it.
            job.RnE(true);
            job.Busy = false;
            this.TriggerTilePreparer();
        }

        public void Iq7N(Dictionary<string, LocationArea> areas)
        {
            int added = 0;
            // ConcurrentDictionary allows removal while it is being enumerated.
            foreach (KeyValuePair<string, pbT> entry in this.jobs)
            {
                if (!areas.ContainsKey(entry.Key))
                {
                    pbT removed;
                    this.jobs.TryRemove(entry.Key, out removed);
                    removed.hnP().Cancel();
                }
            }

            foreach (KeyValuePair<string, LocationArea> area in areas)
            {
                if (!this.jobs.ContainsKey(area.Key))
                {
                    var newJob = new pbT();
                    newJob.reI(area.Value);
                    // Each job gets its own token source so that it can be cancelled on its own
                    // when its area disappears.
                    newJob.uni(new CancellationTokenSource());
                    pbT job = newJob;
                    this.jobs.TryAdd(area.Key, job);
                    added++;
                }
            }

            // For example, adding 3 areas while dq73 reports 0 busy jobs calls IqL5 on the layer
            // and then wakes the preparer. If a job is busy, only the preparer is woken.
            if (added > 0)
            {
                int busy = this.dq73();
                if (busy == 0)
                {
                    ((ubA)this.layer).IqL5();
                }

                this.TriggerTilePreparer();
            }
        }

        // clear the cache and restart all jobs
        public void uq7P()
        {
            // The cache is cleared first so that reset jobs render again instead of reusing stale
            // cached images.
            this.Nq7s();
            foreach (pbT job in this.jobs.Values)
            {
                job.RnE(false);
            }

            this.cq7d(false);
            ((ubA)this.layer).IqL5();
            this.TriggerTilePreparer();
        }

        public void Nq7s()
        {
            this.levelCache.Clear();
        }

        public utL vq7e(string key)
        {
            if (this.jobs.ContainsKey(key))
            {
                return jobs[key].Image;
            }

            return null;
        }

        // total amount of jobs
        public int qq72()
        {
            return this.jobs.Count;
        }

        // amount of jobs not yet rendered
        public int uq7W()
        {
            // Counts jobs whose cez flag is false, which RnE(true) in DoJob and RnE(false) in uq7P
            // change.
            int count = this.jobs.Count(entry => !entry.Value.cez());
            return count;
        }

        // amount of jobs currently being processed
        public int dq73()
        {
            int count = this.jobs.Count(entry => entry.Value.Busy);
            return count;
        }
    }
}
