/*
 * Drives the globe's map export as a resumable state machine. On first entry it clears the
 * parameter's error and sets its status to preparing, then either captures the viewport as one
 * page or resolves a WGS area and awaits ExportWorld.ExportMapAsync. While that task is pending,
 * the awaiter is stored, the state is set to 0 and MoveNext returns; the next MoveNext then
 * resumes in the awaiter branch. Any exception sets state -2 and faults the builder's task.
 */
using System;

using LanraVia.Geo;

using System.Threading;

using System.Collections.Generic;

using System.Runtime.CompilerServices;

using BelviVo;

using SylaNor.Maps.Export;

using Imaging;

using OpenTK;

namespace SylaNor.Maps.World
{
	public partial class WorldGlobeOGL : IMapControlQvx1
	{
		private partial struct ExportWorldStateMachine : IAsyncStateMachine
		{
			void IAsyncStateMachine.MoveNext()
			{
				int state = State;
				WorldGlobeOGL globe = Globe;
				try
				{
					TaskAwaiter taskAwaiter;
					if (state != 0)
					{
						parameter.Error = null;
						parameter.Status = ExportStatus.Preparing;
						// A default What exports exactly what is on screen, as one page sized to
						// the viewport rectangle.
						if (parameter.What == default(ExportWhat))
						{
							Preparation preparation = parameter.Prepare;
							preparation.Pages = new List<Preparation.Page>
							{
								new Preparation.Page
								{
									out_pixel_w = globe._vpRect.Width,
									out_pixel_h = globe._vpRect.Height()
								}
							};
							// Outside prepare mode the thread blocks on _exportWaiter, with no
							// timeout, after requesting a render that saves the renderbuffer;
							// _exportBuffer is then passed as the single tile at offset 0,0.
							if (!prepare)
							{
								globe._exportWaiter = new AutoResetEvent(false);
								globe.Render(eRenderLoopFlags.SaveRenderbuffer);
								globe._exportWaiter.WaitOne();
								preparation.ProcessTileAction(globe._exportBuffer, 0, 0, 0, null);
								parameter.Status = ExportStatus.Success;
							}
						}
						else
						{
							LocationArea locationArea = parameter.AreaWgs;
							// A caller-supplied area is kept as is; only a null area is derived
							// from What.
							if (locationArea is null)
							{
								switch (parameter.What)
								{
								case ExportWhat.CurrentMapDetail:
									locationArea = globe.CurrentMapDetail.Scale(0.95, false);
									break;
								case ExportWhat.CurrentSelection:
									locationArea = QvxApp.CommandManager.Selection.BoundingBox.Scale(1.2, true);
									break;
								case ExportWhat.SelectWithRectangle:
									throw new Exception(StringResources.aJl2(226370));
								case ExportWhat.MainmapExtents:
									IMapLayer firstMap = globe.Layer.FirstVisibeMap;
									// With no visible map, both MarkEx and the area stay null, so
									// the fallback below uses the main layer's box.
									parameter.FirstMapVisible = firstMap?.MarkEx;
									firstMap = globe.Layer.FirstVisibeMap;
									locationArea = firstMap?.Boundingbox;
									break;
								}
								// The chosen area is cut to the main layer's bounding box (Union keeps
								// the overlap); an invalid or null area falls back to that box alone.
								if (LocationArea.IsValid(locationArea))
								{
									parameter.AreaWgs = locationArea.Union(globe._mainLayer.Boundingbox);
								}
								else
								{
									parameter.AreaWgs = globe._mainLayer.Boundingbox;
								}
							}
							taskAwaiter = new ExportWorld(globe).ExportMapAsync(parameter, prepare).GetAwaiter();
							if (!taskAwaiter.IsCompleted)
							{
								State = state = 0;
								awaiter = taskAwaiter;
								builder.AwaitUnsafeOnCompleted(ref taskAwaiter, ref this);
								return;
							}
							taskAwaiter.GetResult();
						}
					}
					else
					{
						taskAwaiter = awaiter;
						awaiter = default(TaskAwaiter);
						// GetResult rethrows any failure of the finished export into the catch
						// below.
						State = state = -1;
						taskAwaiter.GetResult();
					}
				}
				catch (Exception exception)
				{
					State = -2;
					builder.SetException(exception);
					return;
				}
				State = -2;
				builder.SetResult();
			}

			void IAsyncStateMachine.SetStateMachine(IAsyncStateMachine stateMachine)
			{
				builder.SetStateMachine(stateMachine);
			}
		}

		internal enum eVisibilityCheckResult
		{
			fulloutside = 0,
			partially = 1,
			fullinsidealmost = 2,
			fullinside = 3
		}
		private struct sAnimation
		{
			internal int Mode;

			internal Vector3 RotationAxis;

			internal Vector3 RotationCenter;

			internal Vector3 TranslationDelta;

			internal float RotationAngle;
		}
	}
}
