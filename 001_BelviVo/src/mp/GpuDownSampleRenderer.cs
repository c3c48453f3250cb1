/*
 * Runs a background loop that works through pending tile-preparation jobs for the owner's layers,
 * waking on Trigger or every ten seconds. Layers are visited from highest draw order down, and
 * unstarted jobs run one at a time, awaited, while the layer's running-job count is under the
 * configured limit. When a layer's job count reaches zero, the layer is notified and a render is
 * requested. Terminate stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BelviVo;

namespace mp
{
  public class GpuDownSampleRenderer
  {
    public GpuDownSampleRenderer(SylaNor.Maps.IMapControlQvx1 owner)
    {
      _Owner = owner;
      _Start();
    }
    public void Terminate()
    {
      // Cancel comes before Set, so the woken loop sees cancellation at its while check instead of
      // running another pass.
      _CancelTokenSource.Cancel();
      _WaitHandle.Set();
    }

    public void Trigger()
    {
      _WaitHandle.Set();
    }

    void _Start()
    {
      _CancelTokenSource = new CancellationTokenSource();
      _WaitHandle = new AutoResetEvent(false);
      var cancelToken = _CancelTokenSource.Token;


      var taskHandle = Task.Run(async () =>
          {
            while (!cancelToken.IsCancellationRequested)
            {
              // An AutoResetEvent resets itself, so several Trigger calls before one wake give a
              // single pass.
              _WaitHandle.WaitOne(TimeSpan.FromSeconds(10));
              if (_Owner.Layer.Basemap == null)
                continue;
              // This map is rebuilt each pass and shared across all layers. A level key recorded
              // here marks later jobs with that key as fully covering.
              var fullyCoveredLevels = new Dictionary<string, bool>();
              foreach (var layer in _Owner.Layer.OrderByDescending(l => l.DrawOrder))
              {
                if (layer.TilePreparer.GetJobCount() <= 0)
                  continue;
                var jobs = layer.TilePreparer.GetJobs().Where(j => !j.IsStarted()).ToList();
                foreach (var job in jobs)
                {
                  if (layer.TilePreparer.GetRunningJobCount() >= QvxApp.Settings.Maps.MaxConcurrentTileJobs)
                    continue;
                  job.GetArea().FullyCovering = fullyCoveredLevels.ContainsKey(job.GetArea().LevelKey);
                  if (job.GetArea().FullyCovering)
                    layer.TilePreparer.SetFullyCovering(true);
                  await layer.TilePreparer.DoJob(job);
                  if (job.GetArea().FullyCovering)
                    fullyCoveredLevels[job.GetArea().LevelKey] = true;
                }
                if (layer.TilePreparer.GetJobCount() == 0)
                {
                  layer.OnJobsFinished();
                  _Owner.RequestRender(SylaNor.Maps.World.eRenderLoopFlags.Render);
                }
              }
            }
          }, _CancelTokenSource.Token).ContinueWith(HelperSystem.Log);

    }

    System.Threading.CancellationTokenSource _CancelTokenSource;
    System.Threading.AutoResetEvent _WaitHandle;
    SylaNor.Maps.IMapControlQvx1 _Owner;
  }
}
