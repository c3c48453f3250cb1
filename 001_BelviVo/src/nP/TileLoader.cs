/*
 * A background task started in the constructor waits on an auto-reset event, then walks the map's
 * layers in descending draw order and awaits each preparer's unfinished jobs one by one, capped by
 * a configured limit. Once a preparer reports no work left, its layer is notified and a render is
 * requested. One public method stops the loop, the other wakes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace nP
{
	// tile renderer and download scheduler

	public class TileLoader
	{
		SylaNor.Maps.IMapControlQvx1 mapControl;

		AutoResetEvent renderSignal;

		CancellationTokenSource cancellation;

		public TileLoader(SylaNor.Maps.IMapControlQvx1 control)
		{
			mapControl = control;

			renderSignal = new AutoResetEvent(false);

			cancellation = new CancellationTokenSource();

			var token = cancellation.Token; //temp var, needed for lambda

			var t = Task.Run(async () =>
				{
					while (!token.IsCancellationRequested)
					{
						// The timeout lets the loop run a pass even when nothing signals it.
						renderSignal.WaitOne(TimeSpan.FromSeconds(10000));

						if (mapControl.Layer.Basemap == null) continue;

						var coveredLevels = new Dictionary<string, bool>();

						//base map hast higher priority than map layers
						var layers = mapControl.Layer.OrderByDescending(l => l.DrawOrder);

						foreach (var layer in layers)
						{
							var preparer = (Hb3)layer.TilePreparer;

							if (preparer.uq7W() > 0)
							{
								var jobs = preparer.Hq7Z().Where(j => !j.cez()).ToList();

								foreach (var job in jobs)
									if (preparer.dq73() < BelviVo.QvxApp.Settings.Maps.MaxConcurrentTileJobs)
									{
										job.Ten().FullyCovering = coveredLevels.ContainsKey(job.Ten().LevelKey);

										if (job.Ten().FullyCovering) preparer.cq7d(true);

										var jobTask = preparer.DoJob(job);

										// Awaiting each job serializes all jobs within a pass.
										await jobTask;

										if (job.Ten().FullyCovering) coveredLevels[job.Ten().LevelKey] = true;
									}

								// tile download scheduler done within "preparer.DoJob(job);", blocking

								if (preparer.uq7W() == 0)
								{
									layer.VqLn();

									//trigger render comes after jobs are done, so that avoid resource concurrency
									mapControl.TqCC(SylaNor.Maps.World.eRenderLoopFlags.Render);
								}
							}
						}
					}
				}, token);

			t.ContinueWith(task => 
					BelviVo.HelperSystem.Mks(task,"[NP Tile Renderer]"));
		}

		public void LnB()
		{
			cancellation.Cancel();
			// Setting the event after cancelling wakes the waiting loop so it sees the
			// cancellation promptly.
			renderSignal.Set();
		}

		public void in1()
		{
			// Several signals arriving while a pass runs collapse into one further pass.
			renderSignal.Set();
		}

	}
}
