/*
 * Runs a background loop that wakes on a signal or every ten seconds and walks the map's layers
 * from highest DrawOrder down, running each layer's pending tile jobs while under the configured
 * concurrency limit. The constructor starts the loop, EsF only wakes it, and Xs7 wakes it and
 * requests cancellation. After a pass that leaves a layer with no work, the layer's May2 runs and
 * a render is requested.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using LanraVia;
using SylaNor.Maps;
using System.Collections.Generic;
using System.Linq;
using BelviVo;
using SylaNor.Maps.World;

namespace cq
{
    public class TileLoader
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public TileLoader(IMapControlQvx1 m)
        {
            map = m;
            Start();
        }

        AutoResetEvent refresh;
        CancellationTokenSource cts;
        IMapControlQvx1 map;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Xs7()
        {
            // Setting the event before cancelling wakes a loop blocked in WaitOne, but the current
            // pass still runs before the while condition sees the cancellation.
            refresh.Set();
            if (cts != null)
                cts.Cancel();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void EsF()
        {
            refresh.Set();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Start()
        {
            refresh = new AutoResetEvent(false);
            cts = new CancellationTokenSource();
            var ct = cts.Token;

            _ = Task.Run(async () =>
            {
                while (!ct.IsCancellationRequested)
                {
                    // The result is ignored, so a timeout starts a pass just as a signal does.
                    refresh.WaitOne(TimeSpan.FromMilliseconds(10000));

                    if (map.Layer.Basemap == null)
                        continue;

                    Dictionary<string, bool> levelkeysCurrentlyInView = new Dictionary<string, bool>();

                    var localMaps = map.Layer.OrderByDescending(l => l.DrawOrder);

                    foreach (var jobpreparer in localMaps)
                    {
                        if (jobpreparer.TilePreparer.Oacx() > 0)
                        {
                            var preperrs = jobpreparer.TilePreparer.Hacn().Where(j => !j.fBz()).ToList();

                            foreach (var prepper in preperrs)
                            {
                                // The limit is checked before each job, so jobs past it are
                                // skipped in this pass.
                                if (jobpreparer.TilePreparer.iacg() < QvxApp.Settings.Maps.MaxConcurrentTileJobs)
                                {
                                    prepper.SBs().FullyCovering = levelkeysCurrentlyInView.ContainsKey(prepper.SBs().LevelKey);

                                    if (prepper.SBs().FullyCovering)
                                    {
                                        jobpreparer.TilePreparer.gacb(true);
                                    }

                                    // Awaiting here runs the jobs one at a time.
                                    await jobpreparer.TilePreparer.DoJob(prepper);

                                    if (prepper.SBs().FullyCovering)
                                    {
                                        // A key is recorded only if FullyCovering is still true
                                        // after DoJob.
                                        levelkeysCurrentlyInView[prepper.SBs().LevelKey] = true;
                                    }
                                }
                            }

                            if (jobpreparer.TilePreparer.Oacx() == 0)
                            {
                                jobpreparer.May2();
                                map.paoo(eRenderLoopFlags.Render);
                            }
                        }
                    }
                }
            }, ct).ContinueWith(task => HelperSystem.SYk(task, "Tile preparation loop"));
        }
    }
}
