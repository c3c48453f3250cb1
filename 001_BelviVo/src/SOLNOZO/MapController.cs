/*
 * Runs one background loop that fills map tiles for a map control's layers. The constructor starts
 * the loop, PerfectFill wakes it, and Dispose cancels it and wakes it so it can exit. Each pass
 * walks the layers from highest DrawOrder down and awaits one tile job at a time for each
 * unfinished view while the layer's running count is under MaxConcurrentTileJobs. A render is
 * requested once a layer has no pending jobs. Within a pass, level keys of views that ended fully
 * covering are shared across all layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Geo;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps;
using SylaNor.Maps.World;

namespace SOLNOZO
{

    /// <summary>
    /// マップコントローラ。地図を扱う。
    /// </summary>
    public class MapController
    {
        // QvX mapControl viewModel
        object mapControlModel;
        
        /// <summary>
        /// Created unsignaled, so the first pass waits for a Set or for the 10 s timeout.
        /// </summary>
        AutoResetEvent tileArrivedEvent_perfectFill;
        CancellationTokenSource jobCanceler;

        public MapController( IMapControlQvx1 aMapControlModel )
        {
            mapControlModel = aMapControlModel;
            tileJobManageThread();
        }

        /// <summary>
        /// タイル処理ループを起こす
        /// </summary>
        public void PerfectFill()
        {
            tileArrivedEvent_perfectFill.Set();
        }

        public void Dispose()
        {
            //内部を完全に停止する
            jobCanceler.Cancel();
            // Without this Set, the loop could sit in its wait for up to 10 s before it sees the
            // cancellation. A pass that is already running still finishes first.
            tileArrivedEvent_perfectFill.Set();
        }

        void tileJobManageThread()
        {
            tileArrivedEvent_perfectFill = new AutoResetEvent(false);
            jobCanceler = new CancellationTokenSource();
            // The token only stops the task if it is already canceled before starting; the loop
            // itself polls IsCancellationRequested.
            var t = Task.Run( asyncLoop, jobCanceler.Token );
            t.ContinueWith( (task)=>HelperSystem.ObserveTask( task, "MapController::tileJobManageThread()" ) );
        }
        
        /// <summary>
        /// ★バックグラウンドタスク
        /// </summary>
        async Task asyncLoop()
        {
            var iMapControlModel = (IMapControlQvx1)mapControlModel;

            while( !jobCanceler.IsCancellationRequested )
            {
                // Wakes on PerfectFill or Dispose, or after 10 s, so skipped jobs are retried.
                // AutoResetEvent merges several Set calls made before this wait into one pass.
                tileArrivedEvent_perfectFill.WaitOne(TimeSpan.FromSeconds(10));

                if( iMapControlModel.Layer.Basemap != null )
                {
                    var checkedKeys = new Dictionary<string, bool>();
                    // Higher DrawOrder runs first, so upper layers record level keys that lower
                    // layers then start from.
                    var layersO = ((IEnumerable<LayerRenderer>)iMapControlModel.Layer).OrderByDescending( l=>l.DrawOrder );
                    foreach( var layer in layersO )
                    {
                        if( ((TileJobRunner)layer.TilePreparer).PendingJobCount() <= 0 ) { continue; }
                        var allViews = ((TileJobRunner)layer.TilePreparer).GetViews();
                        var niceViews = allViews.Where(g=>!g.IsCompleted()).ToList();
                        foreach( var currentView in niceViews )
                        {
                            // Views skipped here at the limit wait for the next wake-up.
                            if( ((TileJobRunner)layer.TilePreparer).RunningJobCount() < ((MapSettings)QvxApp.Settings.Maps).MaxConcurrentTileJobs )
                            {
                                ((LocationArea)currentView.GetArea()).FullyCovering = checkedKeys.ContainsKey( (string)((LocationArea)currentView.GetArea()).LevelKey );
                                if( ((LocationArea)currentView.GetArea()).FullyCovering ) { ((TileJobRunner)layer.TilePreparer).SetCovered( true ); }

                                var doJobTask = ((TileJobRunner)layer.TilePreparer).DoJob( currentView );
                                await doJobTask;//非同期待機

                                // Records the key so later views with the same LevelKey in this
                                // pass start marked FullyCovering.
                                if( ((LocationArea)currentView.GetArea()).FullyCovering ) { checkedKeys[ (string)((LocationArea)currentView.GetArea()).LevelKey ] = true; }
                            }
                        }

                        if( ((TileJobRunner)layer.TilePreparer).PendingJobCount() == 0 )
                        {
                            layer.OnJobsFinished();
                            iMapControlModel.RequestRender( eRenderLoopFlags.Render );
                        }
                    }
                }
            }
        }
    }
}
