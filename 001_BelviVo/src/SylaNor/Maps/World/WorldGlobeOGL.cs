/*
 * Builds and runs the map control that shows the globe. The constructor creates the layers, the
 * cursor and highlight marks, the screen overlays (map dashboard, GPS dashboard, crosshair), the
 * draw manager and the tile loader, and only then starts the render loop and the loop event timer.
 * Progress reports set a shared busy flag, and RefreshCursor combines that flag with the drawing
 * state to pick the cursor. SetCursorName caches the last cursor name so the native control is
 * only told about changes. Switching Worldmode reorders the layers and rebuilds the world shape
 * while keeping the visible area.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using OpenTK;
using SylaNor.Maps.Dashboard;
using SylaNor.Maps.OTK;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps.World.Shape;
using SylaNor.World;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Helper;
using LanraVia.Maps;
using BelviVo;
using SylaNor.Maps;
using Imaging;
using Timer = System.Threading.Timer;

namespace SylaNor.Maps.World {
	/// <summary>
	/// globe map logic
	/// </summary>
	public partial class WorldGlobeOGL : IMapControlQvx1 {
		/// <summary>
		/// World-space and screen-space render objects are kept apart; ReleaseRenderObjects
		/// disposes and empties both lists.
		/// </summary>
		List<IRenderObject> _renderObjectsWorld;
		List<IRenderObject> _renderObjectsScreen;

		MapWindowDashboard _mapDashboard = null;
		MapWindowDashboard _gpsDashboard = null;

		ObjectsUnderMouse _objectsUnderMouse = null;

		Crosshair _crossHair = null;
		WaypointsLayerWorld _wpsLayer;

		private XYZIndicator _xyz = null;

		SylaNor.Maps.World.Draw.DrawManager drawManager;
		SylaNor.Maps.World.Shape.IWorldShape activeWorldShape;
		bool isActive;
		int uniqueId;
		TileLoader tilePreparerLoop;
		MapControlContentChangedDelegate contentChangedHandler;

		public SylaNor.Maps.World.Shape.IWorldShape WorldShape {
			get { return activeWorldShape; }
			private set { activeWorldShape = value; }
		}

		/// <summary>
		/// true if this map control is active
		/// </summary>
		public bool Active {
			get { return isActive; }
			set { isActive = value; }
		}

		public int UniqueId {
			get { return uniqueId; }
			private set { uniqueId = value; }
		}


		private Globe _globe;

		/// <summary>
		/// level-based tile downloader and preparer that also takes cursor movement as an input
		/// </summary>
		public TileLoader TilePreparerLoop {
			get { return tilePreparerLoop; }
			private set { tilePreparerLoop = value; }
		}

		public SylaNor.Maps.World.Draw.DrawManager DrawInMap {
			get { return drawManager; }
			private set { drawManager = value; }
		}
		#region OpenTK.GlControl refresh hack
		private INativeMapControl _worldControl;
		int _mapIndex = -1;
		int _level = 0;
		int _tileLevel;
		#endregion

		#region map control required  properties 

		/// <summary>
		/// renderer requests content repaint when mapcontrol changed visually
		/// provides event handler
		/// </summary>
		public event MapControlContentChangedDelegate OnContentChanged {
			// Lock-free subscribe: the combined delegate is stored only if the field still holds
			// the value it was built from, otherwise the loop retries with the newer value, so
			// concurrent adds are not lost.
			add {
				MapControlContentChangedDelegate current = contentChangedHandler;
				MapControlContentChangedDelegate previous;
				do {
					previous = current;
					MapControlContentChangedDelegate combined = (MapControlContentChangedDelegate)Delegate.Combine (previous, value);
					current = Interlocked.CompareExchange (ref contentChangedHandler, combined, previous);
				} while (!ReferenceEquals (current, previous));
			}
			// Same retry loop for unsubscribing; if the handler is not in the list,
			// Delegate.Remove returns the list unchanged and the loop ends after one pass.
			remove {
				MapControlContentChangedDelegate current = contentChangedHandler;
				MapControlContentChangedDelegate previous;
				do {
					previous = current;
					MapControlContentChangedDelegate reduced = (MapControlContentChangedDelegate)Delegate.Remove (previous, value);
					current = Interlocked.CompareExchange (ref contentChangedHandler, reduced, previous);
				} while (!ReferenceEquals (current, previous));
			}
		}

		/// <summary>
		/// generic progress reporter
		/// </summary>
		public ReportProgressDelegate ReportProgress {
			// Each read returns a new delegate bound to ReportStatus.
			get {
				return new ReportProgressDelegate (ReportStatus);
			}
		}

		/// <summary>
		/// Only eRunning marks the control busy, and any other status clears the flag. The cursor
		/// is refreshed before the dashboard busy element is updated. The method always returns
		/// true.
		/// </summary>
		private bool ReportStatus(string text, eReportStatus status = default(eReportStatus), int progress = 0) {
			_isBusy = status == eReportStatus.eRunning;
			RefreshCursor (false);
			_mapDashboard.SendElementParameters (DashElement.Busy, new object[] { this, text, status });
			return true;
		}

		bool _isBusy = false;
		private string _currentCursorName;
		/// <summary>
		/// Priority order: the busy flag from progress reports wins, then an active drawing's own
		/// cursor, and only then the parameter, which OnObjectsUnderMouseFound sets when marks lie
		/// under the mouse.
		/// </summary>
		void RefreshCursor(bool isBusy) {
			if (_isBusy) {
				SetCursorName (StringResources.aJl2(49156));
				return;
			}
			if (DrawInMap.Active) {
				SetCursorName (DrawInMap.CursorName);
				return;
			}
			if (isBusy)
				SetCursorName ((string)GetLocalizedString (49168));
			else
				SetCursorName (StringResources.aJl2(49182));
		}
		/// <summary>
		/// Repeated calls with the same name return early, so the native control receives SetCursor
		/// only when the name changes.
		/// </summary>
		void SetCursorName(string name) {
			if (name == _currentCursorName)
				return;
			_currentCursorName = name;
			_worldControl.SetCursor (name);
		}
		#endregion

		#region OTK refresh loop code

		/// <summary>
		/// sets the input focus to the native map control
		/// </summary>
		public void SetFocus() {
			_worldControl.SetFocus();
		}
		PhotosLayer _photoslayer;
		/// <summary>
		/// Created on first access, initialised and added to Layer once; later reads return the
		/// same instance, so Layer must already exist.
		/// </summary>
		PhotosLayer _photosLayer {
			get {
				if (_photoslayer == null) {
					_photoslayer = new PhotosLayer (StringResources.aJl2(49246));
					_photoslayer.Init (null, this, null);
					Layer.Add (_photoslayer);
				}
				return _photoslayer;
			}
		}
		Timer _loopeventTimer;
		eRenderLoopFlags _loopeventTimerFlags;

		CancellationTokenSource _cancelTokenSource;// source to cancel the render loop
		/// <summary>
		/// The order of steps matters: _worldControl is assigned before the final SetCursorName,
		/// which calls it. _objectsUnderMouse and highlightMark exist before DrawManager, which
		/// receives them. The render loop starts only after every render object is in place.
		/// </summary>
		public WorldGlobeOGL(INativeMapControl canv, int id) {

			Bootstrap.HvQyAz(); // preload library
			UniqueId = id;
			_worldControl = canv;
			_signalLoop = new AutoResetEvent (false);

			// The starting world mode comes from the map settings in the application settings.
			_worldMode = GetOpenNewMapWorldmode (GetShowInMapSetting (GetMapSettings (BelviVo.QvxApp.Settings)));

			_renderObjectsWorld = new List<IRenderObject> ();

			_objectsUnderMouse = new ObjectsUnderMouse(this);
			_objectsUnderMouse.OnFoundObjects += OnObjectsUnderMouseFound;

			Layer = new Layers ();
			_wpsLayer = new WaypointsLayerWorld ((string)GetLocalizedString (49196));
			_wpsLayer.Init (null, this, null);
			AddLayer (Layer, _wpsLayer);

			// Both the cursor mark and the highlight mark go into the waypoints layer's mark
			// renderer; the highlight mark is also passed to the draw manager below.
			_cursorMark = (WaypointEx)GetCursorMarkInMap ();
			_wpsLayer.MapmarksRenderer.AddMark (_cursorMark, true, true);

			WaypointEx highlightMark = (WaypointEx)GetHighlightMarkInMap ();
			_wpsLayer.MapmarksRenderer.AddMark (highlightMark, true, true);

			_renderObjectsScreen = new List<IRenderObject> ();

			_mapDashboard = (MapWindowDashboard)GetDashboard (BelviVo.QvxApp.Settings.Maps);


			_mapDashboard.SendElementParameters (SylaNor.Maps.Dashboard.DashElement.Tooltip, new object[] { _objectsUnderMouse, this });
			_mapDashboard.SendElementParameters (SylaNor.Maps.Dashboard.DashElement.Cursor, new object[] { new DashPopupDelegate (this.ShowCursorContextMenu) });

			// The screen list holds the map dashboard, then the GPS dashboard, which starts as
			// MapWindowDashboard.Empty, and then the crosshair.
			_renderObjectsScreen.Add(_mapDashboard);
			_gpsDashboard = MapWindowDashboard.Empty;
			_renderObjectsScreen.Add(_gpsDashboard);

			_crossHair = new SylaNor.World.Crosshair (this, GetMouseCrosshair (GetMapSettings (GetAppSettings ())));
			_renderObjectsScreen.Add(_crossHair);

			DrawInMap = new SylaNor.Maps.World.Draw.DrawManager(_objectsUnderMouse, highlightMark, this);

			this.TilePreparerLoop = new TileLoader (this);
			SetCursorName (StringResources.aJl2(49182));

			StartRenderLoop ();
			CreateLoopEventTimer ();
		}

		/// <summary>
		/// True when at least one mark was found under the mouse, which selects the object-hover
		/// cursor in RefreshCursor.
		/// </summary>
		void OnObjectsUnderMouseFound(System.Collections.Generic.List<LanraVia.Db.IMarkEx>  a) {
			RefreshCursor(a.Count>0);
		}
		#endregion
		/// <summary>
		/// destroys world shape and open gl context
		/// </summary>
		public void Dispose() {
			// Null-conditional calls let Dispose run even when the tile loader or the animation
			// timer was never created.
			TilePreparerLoop?.Shutdown();
			if (_loopeventTimer != null)
				_loopeventTimer.Dispose ();
			if (_cancelTokenSource != null)
				_cancelTokenSource.Cancel ();
			_animateTimer?.Dispose();
			_signalLoop?.Dispose ();
		}
		/// <summary>
		/// Each world object, screen object and layer is disposed, and then its list is emptied, so
		/// a later call finds nothing to dispose again.
		/// </summary>
		void ReleaseRenderObjects() {
			foreach (var obj in _renderObjectsWorld) { 
				obj.Dispose ();
			}
			_renderObjectsWorld.Clear ();
			foreach (var obj in _renderObjectsScreen) {
				obj.Dispose ();
			}
			_renderObjectsScreen.Clear ();
			foreach (var layer in Layer) {
				layer.Dispose ();
			}
			ClearLayers (Layer);
		}

		LanraVia.Maps.Worldmodes _worldMode;
		private WaypointEx _cursorMark;
		private WaypointEx _myLocationMark;

		AutoResetEvent _signalLoop;
		CurrentMouseKeysStatus _keys;
		CurrentMouseKeysStatus _mouse;
		eRenderLoopFlags _renderLoopFlag;
		FpsCounter _fpsCounter = new FpsCounter ();
		bool _ignoreRenderEvents;
		bool _renderSuspendedTillNextResize;
		bool _rendered;
		int renderCounter;
		object _renderFlagsLock = new object ();
		int _tilesBusy;
		bool _needResolutionCalc;
		ConcurrentBag<IDisposable> _oglTrash;
		MeasureElapsedTime _tilesTimer = new MeasureElapsedTime ();
		PixelImage _exportBuffer;
		AutoResetEvent _exportWaiter;
		int itercount;
		int _countTiles;
		Vector3 cameraEye;
		Vector3 cameraTarget;
		Vector3 cameraOffset;
		Vector3 retFront;
		Vector3 upVector;
		Vector3 retRight;
		Coordinate cameraGeo;
		float _sichtweiteGrad;
		float _camAnglePitch;
		float _camViewDirection;
		float _altWorld;
		string _camDebugInfo = "";
		Vector3 _rotcenter;
		Matrix4 _frustrumMatrix;
		Matrix4 _frustrumMatrixInverse;
		Matrix4 _projWorld;
		Matrix4 _viewWorld;
		Matrix4 _projScreen;
		Matrix4 _viewScreen;
		IntRect _vpRect;
		bool Q_Settings_cam_mousewheelzoomreverse;
		int _camHash;
		float _prevAngle = float.MaxValue;
		double _resolutionMeterPerPixel;
		int _realScale;
		LocationArea _currentMapDetail = new LocationArea ();
		Timer _animateTimer;
		sAnimation _aniCurrent;
		Layers currentLayer;
		Coordinate _geoMouse = new Coordinate ();
		Vector3 _geoMouseWorld;
		Vector3 _geoCursorWorld;
		IMarkEx _firstMarkAtCursor;
		Coordinate _geoCursor = new Coordinate ();

		public LanraVia.Maps.Worldmodes Worldmode {
			get { return _worldMode; }
			// Assigning the current mode returns at once and leaves the layers untouched.
			set {
				if (value == _worldMode)
					return;
				// For the globe, a main layer without a valid map source gets draw order 1, and an
				// empty-world layer is prepended in front of it.
				if (value == LanraVia.Maps.Worldmodes.Globe) {
					if (!IsMapSourceValid (_mainLayer)) {
						SetDrawOrder (_mainLayer, 1);
						IMapLayer emptyWorld = MapSourceFactory.CreateMapLayer ((MapEx)GetEmptyWorld (), this);
						Layer.PrependLayer (emptyWorld);
					}
				} else {
					// For other modes, the change applies only if a layer passes the grid filter:
					// a valid main layer is removed, and the grid layer gets draw order 0 and is
					// added again.
					IMapLayer gridLayer = Layer.Find (DelegateCache.Instance.PassesGridFilter);
					if (gridLayer != null) {
						if (IsMapSourceValid (_mainLayer))
							Layer.TryRemoveLayer (_mainLayer);
						SetDrawOrder (gridLayer, 0);
						AddLayerItem (Layer, gridLayer);
					}
				}
				// Sorting runs after either branch so that the changed draw orders take effect.
				Layer.SortByDrawOrder ();
				_worldMode = value;
				// The visible area is captured before UpdateWorldShape and assigned back
				// afterwards, so the same area stays in view under the new shape; the camera is
				// then reset to north.
				LocationArea detail = CurrentMapDetail;
				UpdateWorldShape ();
				CurrentMapDetail = detail;
				ApplyCameraDelta (CameraProperty.ResetNorth, new object[0]);
			}
		}
	}
}
