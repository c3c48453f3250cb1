/*
 * Runs a background loop that prepares pending map tiles layer by layer, woken by Wake or every
 * ten seconds. The constructor stores the map control and starts the loop at once. Each pass walks
 * layers from highest draw order down and runs the unloaded jobs of each layer's job queue. When a
 * queue drains, it clears that layer's tiles and requests a render.
 */
using BelviVo;
using SylaNor.Maps;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Imaging
{
    public class TileLoader
    {

        object wakeEvent = null;
        object cancellation = null;
        object mapControl;

        public TileLoader(IMapControlQvx1 sender)
        {
            mapControl = sender;

            Start();

        }

        private void Start()
        {
            wakeEvent = new AutoResetEvent(false);
            cancellation = new CancellationTokenSource();
            CancellationToken f_ = ((CancellationTokenSource)cancellation).Token;

            System.Threading.Tasks.Task.Run(async () =>
            {

                // WaitOne returns on Wake or after ten seconds, so passes run even with no signal;
                // cancellation is checked only between passes.
                while (!f_.IsCancellationRequested)
                {
                    ((WaitHandle)wakeEvent).WaitOne(TimeSpan.FromSeconds(10));

                    var control = (IMapControlQvx1)mapControl;
                    // Without a basemap the whole pass is skipped.
                    if (((Layers)control.Layer).Basemap == null)
                    {
                        continue;
                    }

                    // Holds level keys whose jobs finished with FullyCovering set. A later job at
                    // the same level, in this pass, is then marked fully covering and its queue
                    // paused before it runs.
                    var coveredLevels = new Dictionary<string, bool>();
                    var rbs = ((IEnumerable<IMapLayer>)control.Layer).OrderByDescending(l => l.DrawOrder);

                    foreach (IMapLayer item in rbs)
                    {
                        var preparer = (IJobQueue)item.TilePreparer;
                        if (preparer.GetQueuedCount() <= 0)
                        {
                            continue;
                        }

                        var pending = preparer.GetJobs().Where(j => !j.IsLoaded()).ToList();

                        foreach (var jd in pending)
                        {
                            // Jobs past the concurrency limit are skipped for this pass rather
                            // than awaited; a later pass picks them up.
                            if (preparer.GetActiveCount() >= QvxApp.Settings.Maps.MaxConcurrentTileJobs)
                            {
                                continue;
                            }

                            jd.GetArea().FullyCovering = coveredLevels.ContainsKey(jd.GetArea().LevelKey);
                            if (jd.GetArea().FullyCovering)
                            {
                                preparer.SetPaused(true);
                            }

                            await preparer.DoJob(jd).ConfigureAwait(false);

                            if (jd.GetArea().FullyCovering)
                            {
                                coveredLevels[jd.GetArea().LevelKey] = true;
                            }
                        }

                        if (preparer.GetQueuedCount() == 0)
                        {
                            item.ClearTiles();
                            control.Render(eRenderLoopFlags.Render);
                        }
                    }

                }

            }
                   , f_).ContinueWith(task =>
                   {
                       // Only faulted tasks are traced, with a looked-up message.
                       HelperSystem.TraceIfFaulted(task, StringTable.Lookup(228994));
                   });

        }



        public void Wake()
        {
            ((AutoResetEvent)wakeEvent).Set();

        }
        /// <summary>
        /// Set after Cancel wakes a waiting loop so it sees cancellation at once, not after up to
        /// ten seconds.
        /// </summary>
        public void Shutdown()
        {
            ((CancellationTokenSource)cancellation).Cancel();
            ((AutoResetEvent)wakeEvent).Set();

        }


    }
}
