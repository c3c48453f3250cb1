using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Imaging;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using LanraVia.Geo;
using LanraVia.Maps;
using SylaNor.Maps.Export;
using SylaNor.Maps.World.Shape;
using SylaNor.Maps.Dashboard;

namespace SylaNor.Maps.World
{
	/// <summary>
	/// The members of the map control that its interface asks for and the other pieces call:
	/// requests to the render loop, the viewport, the zoom level, disposal of OpenGL objects on
	/// the render thread, and the start of a map export.
	/// </summary>
	public partial class WorldGlobeOGL : IMapControlQvx1
	{
		public int Level => _tileLevel;

		public Vector2 ViewportSize => new Vector2(_vpRect.Width, _vpRect.Height());

		/// <summary>
		/// The object is disposed by the render loop, which holds the OpenGL context.
		/// </summary>
		public void RegisterDisposable(IDisposable disposable)
		{
			_oglTrash.Add(disposable);
		}

		/// <summary>
		/// Adds the request to the render loop and wakes it.
		/// </summary>
		public void Render(eRenderLoopFlags restarter)
		{
			if (_ignoreRenderEvents)
				return;
			// A delayed request waits in the event timer until the requests stop for 100 ms.
			if (restarter.HasFlag(eRenderLoopFlags.Delayed))
			{
				lock (_renderFlagsLock)
					_loopeventTimerFlags |= restarter & ~eRenderLoopFlags.Delayed;
				_loopeventTimer?.Change(100, Timeout.Infinite);
				return;
			}
			lock (_renderFlagsLock)
				_renderLoopFlag |= restarter;
			_signalLoop?.Set();
		}

		public void Render(eRenderLoopFlags restarter, CurrentMouseKeysStatus status)
		{
			if (restarter.HasFlag(eRenderLoopFlags.KeyEvent))
				_keys = status;
			else
				_mouse = status;
			Render(restarter);
		}

		void RequestRender(eRenderLoopFlags restarter) => Render(restarter);

		/// <summary>
		/// Takes the request out of the pending ones; true when it was pending.
		/// </summary>
		bool TakeRequest(eRenderLoopFlags flag)
		{
			lock (_renderFlagsLock)
			{
				if (!_renderLoopFlag.HasFlag(flag))
					return false;
				_renderLoopFlag &= ~flag;
				return true;
			}
		}

		/// <summary>
		/// Starts the render loop with a fresh cancellation source and an empty bin for the OpenGL
		/// objects to dispose.
		/// </summary>
		void StartRenderLoop()
		{
			_oglTrash = new ConcurrentBag<IDisposable>();
			_cancelTokenSource = new CancellationTokenSource();
			MainLoop();
		}

		/// <summary>
		/// Creates the stopped event timer that hands the delayed requests on to the render loop.
		/// </summary>
		void CreateLoopEventTimer()
		{
			_loopeventTimer = new Timer(state =>
			{
				eRenderLoopFlags flags;
				lock (_renderFlagsLock)
				{
					flags = _loopeventTimerFlags;
					_loopeventTimerFlags = eRenderLoopFlags.None;
				}
				Render(flags);
			}, null, Timeout.Infinite, Timeout.Infinite);
		}

		/// <summary>
		/// The render worker ends only when it is cancelled, so the loop is not run again.
		/// </summary>
		void Stop()
		{
			_renderLoopFlag = eRenderLoopFlags.CancelLoop;
		}

		/// <summary>
		/// Draws one frame on the render thread: the world objects with the camera, then the
		/// screen objects over them. The OpenGL objects handed in for disposal go first, and the
		/// first frame after a camera change asks for the resolution to be taken from it.
		/// </summary>
		void Render()
		{
			while (_oglTrash.TryTake(out IDisposable trash))
				trash.Dispose();
			SetClearColor(0f, 0f, 0f, 1f);
			ClearBuffers(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
			EnableCapability(EnableCap.DepthTest);
			EnableCapability(EnableCap.Blend);
			SetBlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
			RefreshChangedLayerObjects();
			RenderObjects(_renderObjectsWorld.Concat(Layer.SelectMany(l => l.RenderObjectsWorld ?? new List<IRenderObject>())), _projWorld, _viewWorld);
			DisableCapability(EnableCap.DepthTest);
			RenderObjects(_renderObjectsScreen.Concat(Layer.Select(l => l.RenderObjectScreen).Where(o => o != null)), _projScreen, _viewScreen);
			DoneNativeRender(_worldControl);
			_rendered = true;
			if (_needResolutionCalc)
			{
				_needResolutionCalc = false;
				Render(eRenderLoopFlags.ResolutionChanged);
			}
		}

		/// <summary>
		/// Objects with RenderLast are drawn after the others; hidden objects are skipped.
		/// </summary>
		void RenderObjects(IEnumerable<IRenderObject> objects, Matrix4 projection, Matrix4 view)
		{
			var shaderParams = new List<Tuple<string, object>>
			{
				new Tuple<string, object>("Projection", projection),
				new Tuple<string, object>("ModelViewMatrix", view),
				new Tuple<string, object>("ViewMatrix", view),
			};
			foreach (IRenderObject renderObject in objects.Where(o => !o.Hidden).OrderBy(o => o.RenderLast))
				renderObject.Render(shaderParams);
		}

		/// <summary>
		/// Takes the scale and the map detail from the frame drawn last and the tile level from the
		/// camera. A new tile level updates the shape's factors and the visible tiles.
		/// </summary>
		void UpdateResolution()
		{
			UpdateScale();
			RebuildMapDetail();
			if (!GetNoLevelChange(GetTestDebug(GetMapSettings(GetAppSettings()))))
				_tileLevel = (int)GetWorldShapeProjection(WorldShape, CameraProperty.TileLevel, CurrentCameraPosition) + GetLevelOffset(GetMapSettings(GetAppSettings()));
			if (_level != _tileLevel)
			{
				_level = _tileLevel;
				ApplyCameraDelta(CameraProperty.UpdateFactors);
				UpdateVisibleTiles();
			}
			Render(eRenderLoopFlags.Render);
		}

		/// <summary>
		/// Hands the tiles of the main layer that lie in the view, split down to the tile level, to
		/// the globe and to the tile jobs of every layer, and wakes the tile loader.
		/// </summary>
		void UpdateVisibleTiles()
		{
			if (_globe == null || _mainLayer == null)
				return;
			var tiles = new Dictionary<string, LocationArea>();
			var areas = new Stack<LocationArea>(_mainLayer.GetAreas());
			while (areas.Count > 0)
			{
				LocationArea area = areas.Pop();
				if (!area.IsIntersecting(CurrentMapDetail))
					continue;
				if (GetAreaLevel(area) < _tileLevel)
					foreach (LocationArea quad in _mainLayer.GetTileAreasFor(area))
						areas.Push(quad);
				else
					tiles[(string)GetAreaLevelKey(area)] = area;
			}
			_globe.SyncTiles(tiles, out _countTiles);
			foreach (IMapLayer layer in Layer)
				((IJobQueue)GetTilePreparer(layer))?.LoadAreas(tiles);
			TilePreparerLoop.Wake();
		}

		/// <summary>
		/// Copies the frame into the export buffer and wakes the export that waits for it.
		/// </summary>
		void CaptureExportBuffer()
		{
			_exportBuffer = PixelImage.Capture(_vpRect.Width, _vpRect.Height());
			_exportWaiter.Set();
		}

		/// <summary>
		/// With the mouse off the globe, the dashboard shows no mouse position.
		/// </summary>
		void OnMouseOffGlobe()
		{
			_geoMouse = new Coordinate();
			_mapDashboard.SendElementParameters(DashElement.Mouse, new object[] { _geoCursor, _geoMouse });
		}

		public void ZoomToArea(LocationArea area)
		{
			CurrentMapDetail = area;
		}

		/// <summary>
		/// Prepares (computes the pages) or exports the map section of the parameter.
		/// </summary>
		public Task ExportMap(MapExportParameter parameter, bool prepare)
		{
			var machine = new ExportWorldStateMachine
			{
				Globe = this,
				parameter = parameter,
				prepare = prepare,
				builder = AsyncTaskMethodBuilder.Create(),
				State = -1,
			};
			machine.builder.Start(ref machine);
			return machine.builder.Task;
		}

		private partial struct ExportWorldStateMachine
		{
			internal int State;
			internal WorldGlobeOGL Globe;
			internal MapExportParameter parameter;
			internal bool prepare;
			internal AsyncTaskMethodBuilder builder;
			internal TaskAwaiter awaiter;
		}
	}
}
