/*
 * A background task wakes when signalled, or after at most ten seconds, and, while the map has a
 * basemap, runs tile jobs for each layer from highest DrawOrder down, skipping jobs while WYRv()
 * is at MaxConcurrentTileJobs. Level keys found fully covering in a pass flag later jobs at the
 * same level. RUZ wakes and cancels the loop, and jU8 only wakes it; both need StartTileWorker to
 * have run first, since it creates the event and token source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace id
{
    public class TileLoader
    {
        AutoResetEvent _wakeEvent;
        CancellationTokenSource _cancelSource;
        SylaNor.Maps.IMapControlQvx1 _mapControl;

        public void RUZ()
        {
            // Waking the wait lets the loop reach its cancellation check without waiting out the
            // timeout, though one more pass may run first.
            _wakeEvent.Set();
            _cancelSource.Cancel();
        }

        public void jU8()
        {
            _wakeEvent.Set();
        }

        void StartTileWorker()
        {
            _wakeEvent = new AutoResetEvent(false);

            _cancelSource = new CancellationTokenSource();
            var cancelToken = _cancelSource.Token;

            var task = Task.Run(async () =>
            {
                while (true)
                {
                    if (cancelToken.IsCancellationRequested) break;
                    var result = _wakeEvent.WaitOne(TimeSpan.FromSeconds(10));

                    {
                        if (_mapControl.Layer.Basemap != null)
                        {
                            // Rebuilt on every pass, so coverage never carries over between
                            // passes.
                            Dictionary<string, bool> fullCoveredLevels = new Dictionary<string, bool>();

                            // Lower layers see coverage from higher ones: if a DrawOrder 5 job
                            // leaves level "L" fully covering, a DrawOrder 2 job at "L" gets
                            // FullyCovering set and zYRy(true) called.
                            foreach (var o in _mapControl.Layer.OrderByDescending(l => l.DrawOrder))
                            {
                                if (o.TilePreparer.RYR5() <= 0) continue;
                                var extraAreas = o.TilePreparer.JYRw().Where(j => j.MUs() == false).ToList();
                                foreach (var o2 in extraAreas)
                                {
                                    if (o.TilePreparer.WYRv() >= BelviVo.QvxApp.Settings.Maps.MaxConcurrentTileJobs) continue;
                                    o2.gUB().FullyCovering = fullCoveredLevels.ContainsKey(o2.gUB().LevelKey);
                                    if (o2.gUB().FullyCovering) o.TilePreparer.zYRy(true);
                                    await o.TilePreparer.DoJob(o2);
                                    // A level is recorded only if FullyCovering is still true
                                    // after DoJob.
                                    if (o2.gUB().FullyCovering == false) continue;
                                    fullCoveredLevels[o2.gUB().LevelKey] = true;
                                }
                                // Runs eYSp and requests a render only when RYR5() ends at exactly
                                // zero.
                                if (o.TilePreparer.RYR5() != 0) continue;
                                o.eYSp();
                                _mapControl.FY6K(SylaNor.Maps.World.eRenderLoopFlags.Render);
                            }
                        }
                    }
                }
            }, cancelToken);

            // Hands the finished task to HNF whatever its outcome.
            task.ContinueWith(t =>
            {
                BelviVo.HelperSystem.HNF(t, BelviVo.errors.xuZK);
            });
        }
    }
}
