/*
 * Runs a background loop that, when signalled or every 10 seconds, walks the map's layers from
 * highest draw order down and runs tile preparation jobs for locations not yet prepared. The
 * constructor starts the loop, MustStartTileDownload wakes it and StopJobThread cancels it, all
 * through one shared auto-reset event and cancellation source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelviVo;
using SylaNor.Maps.World;
using LanraVia;
using LanraVia.Database;
using LanraVia.Geo;
using LanraVia.Settings;
using LanraVia.Log;
using LanraVia.Misc;
using LanraVia.Map;

namespace CALRIRO
{
    /// <summary>
    /// Contains the code for queueing the job to download missing tiles
    /// </summary>
    public class MapWin
    {
        SylaNor.Maps.IMapControlQvx1 mMapControl;
        /// <summary>
        /// Auto-reset, so several Set calls made before the loop waits wake it only once.
        /// </summary>
        AutoResetEvent mJobQueueReadyForWork = new AutoResetEvent(false);
        CancellationTokenSource mJobThreadCancellationTokenSource = new CancellationTokenSource();


        public MapWin(SylaNor.Maps.IMapControlQvx1 map)
        {
            mMapControl = map;
            CreateJobThread();
        }


        public void StopJobThread()
        {
            // Cancel comes before Set so the woken loop sees the request at its while check; the
            // reverse order could leave it waiting another 10 seconds.
            mJobThreadCancellationTokenSource.Cancel();
            // Trigger the thread so it can stop
            mJobQueueReadyForWork.Set();
        }


        /// <summary>
        /// Simply triggers the execution thread to wake up and start preparing the tiles.
        /// </summary>
        public void MustStartTileDownload()
        {
            // Trigger the thread
            mJobQueueReadyForWork.Set();
        }




        void CreateJobThread()
        {
            var token = mJobThreadCancellationTokenSource.Token;
            // The token stops the task from starting if cancellation came first; the continuation
            // passes the finished task, faulted or not, to HelperSystem.HandleThreadCrash.
            Task.Run(async () =>
            {
                await DownloadThreadAsync(token);
            }, token).ContinueWith(task => HelperSystem.HandleThreadCrash(task, ""));
        }





        async Task DownloadThreadAsync(CancellationToken aToken)
        {
            while (!aToken.IsCancellationRequested)
            {
                // Returns on a signal or after 10 seconds, so pending tiles are also picked up by
                // polling.
                mJobQueueReadyForWork.WaitOne(TimeSpan.FromSeconds(10));

                if (mMapControl.Layer.Basemap == null)
                    continue;

                var LocationAreaAlreadyTriedKeys = new Dictionary<string, bool>();

                var layerStages = from x in mMapControl.Layer orderby x.DrawOrder descending select x;

                // Check all the layers
                foreach (var layerStage in layerStages)
                {
                    if (layerStage.TilePreparer.GetPendingTileCount() <= 0)
                        continue;

                    // ToList takes a snapshot of unprepared locations before any job runs.
                    var locations = (from x in layerStage.TilePreparer.GetLocations() where x.IsPrepared() == false select x).ToList();

                    foreach (var location in locations)
                    {
                        // At MaxConcurrentTileJobs the location is skipped until a later pass, not
                        // waited on.
                        int concurrentJobs = layerStage.TilePreparer.GetRunningJobCount();
                        // Check how many concurrently running tile jobs
                        if (concurrentJobs >= QvxApp.Settings.Maps.MaxConcurrentTileJobs)
                        {
                            // All jobs are running, so skip this location.
                            continue;
                        }

                        // The dictionary starts empty each pass, so FullyCovering is true only for
                        // a LevelKey recorded earlier in this pass.
                        location.GetArea().FullyCovering = LocationAreaAlreadyTriedKeys.ContainsKey(location.GetArea().LevelKey);

                        if (location.GetArea().FullyCovering)
                            layerStage.TilePreparer.MarkCovered(true);

                        // Run the job
                        await layerStage.TilePreparer.DoJob(location);

                        // Records the key only if FullyCovering is still true after the job.
                        if (location.GetArea().FullyCovering)
                            LocationAreaAlreadyTriedKeys[location.GetArea().LevelKey] = true;
                    }

                    // Once a layer has no pending tiles, its tiles are refreshed and a render is
                    // requested.
                    if (layerStage.TilePreparer.GetPendingTileCount() == 0)
                    {
                        layerStage.RefreshTiles();
                        mMapControl.RequestRender(eRenderLoopFlags.Render);
                    }
                }
            }
        }
    }
}
