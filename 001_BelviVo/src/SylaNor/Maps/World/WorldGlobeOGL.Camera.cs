/*
 * Keeps the globe view's camera and its matrices in step and turns the map's zoom, centre,
 * altitude, drag and rotate requests into camera moves. Every move goes through ApplyCameraDelta:
 * WorldShape.MoveCamera takes a snapshot from CurrentCameraPosition and returns a new pose, which
 * is stored before a CamChanged render is requested. UpdateScreenMatrices builds the projections
 * and UpdateViewMatrices builds the view, frustum and inverse frustum from that pose.
 * WorldToScreen and ScreenToWorld use those matrices, so they are only valid once both have run.
 * The layer helpers push the globe and viewport to each layer's render objects.
 */
using Imaging;
using OpenTK;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Primitives;
using System;
using System.Collections.Concurrent;
using System.Linq;
using static LanraVia.Db.EnumsConsts;

namespace SylaNor.Maps.World
{
	public partial class WorldGlobeOGL : IMapControlQvx1
	{
		#region Overwrites for Display
		/// <summary>
		/// Rebuilds the viewport and projections from the control size. A zero width or height
		/// returns early and keeps the previous matrices.
		/// </summary>
		private void UpdateScreenMatrices()
		{
			LanraVia.Primitives.Size<int> size = _worldControl.ViewportSize;
			int width = size.Width;
			int height = size.Height;
			if (width == 0 || height == 0)
				return;

			OpenTK.Graphics.OpenGL.GL.Viewport(0, 0, width, height);
			_vpRect = new IntRect(0, 0, width, height);
			foreach (IRenderObject renderObject in _renderObjectsScreen)
				renderObject.Size = new Vector3(width, height, 0);

			// The screen overlay gets an orthographic projection with depth 0 to 4. Its view looks
			// down the Z axis at the viewport centre, so an 800x600 view puts the eye at
			// (400,300,0.5). Integer halving truncates, so a width of 801 also centres at 400.
			_projWorld = WorldShape.GetProjectionMatrix(_vpRect);
			_projScreen = Matrix4.CreateOrthographic(width, height, 0, 4);
			_viewScreen = Matrix4.LookAt(width / 2, height / 2, 0.5f, width / 2, height / 2, 0, 0, 1, 0);
		}

		/// <summary>
		/// Uses _frustrumMatrix from UpdateViewMatrices, so the result follows the last view that
		/// was built.
		/// </summary>
		public OpenTK.Vector2 WorldToScreen(OpenTK.Vector3 worldPoint) => SylaNor.Maps.OTK.HelperOGL.ProjectToWindow(worldPoint, _vpRect.Left(), _vpRect.Top(), _vpRect.Width, _vpRect.GetHeight(), _frustrumMatrix);

		public OpenTK.Vector3 ScreenToWorld(int x, int y)
		{
			// Vector3.Zero means "no point" here, both before the first render and when the depth
			// read hits the cleared far value of 1. Callers cannot tell this apart from a real hit
			// at the origin.
			if (!_rendered)
				return Vector3.Zero;

			float depth = SylaNor.Maps.OTK.HelperOGL.ReadDepthValue(x, y);
			if (depth == 1f)
				return Vector3.Zero;

			return UnprojectScreenPoint(x, y, depth);
		}

		/// <summary>
		/// Maps window x, y and the depth buffer value back through the inverse frustum, using a
		/// depth range of 0 to 1.
		/// </summary>
		private Vector3 UnprojectScreenPoint(int x, int y, float depth) => SylaNor.Maps.OTK.HelperOGL.UnprojectFromWindow(new OpenTK.Vector3(x, y, depth), _vpRect.Left(), _vpRect.Top(), _vpRect.Width, _vpRect.GetHeight(), 0, 1, _frustrumMatrixInverse);

		/// <summary>Where the camera is, in world coordinates.</summary>
		private OpenTK.Vector3 CamPosition
		{
			get { return cameraEye; }
			set { cameraEye = value; }
		}

		/// <summary>The world point the camera looks at.</summary>
		private OpenTK.Vector3 CamLookat
		{
			get { return cameraTarget; }
			set { cameraTarget = value; }
		}

		/// <summary>The camera's up direction.</summary>
		private OpenTK.Vector3 CamUp
		{
			get { return upVector; }
			set { upVector = value; }
		}

		/// <summary>
		/// Builds a fresh snapshot on each read. MoveCamera, the Zoom getter and the change hash in
		/// RefreshChangedLayerObjects all depend on it.
		/// </summary>
		private Shape.CameraPosition CurrentCameraPosition
		{
			get
			{
				var position = default(Shape.CameraPosition);
				position.Position = CamPosition;
				position.Lookat = CamLookat;
				position.Up = CamUp;
				position.ViewportSize = _vpRect;
				position.Level = Level;
				position.GeoPosition = cameraGeo;
				position.AltWorld = _altWorld;
				position.ResolutionMeterPerPixel = _resolutionMeterPerPixel;
				position.Worldmode = Worldmode;
				return position;
			}
		}

		public Coordinate Center
		{
			get { return cameraGeo; }

			set
			{
				// A coordinate that fails the check is ignored without notice.
				if (Coordinate.IsCoordinateOk(value))
					ApplyCameraDelta(Shape.CameraProperty.Center, value);
			}
		}

		/// <summary>
		/// If the setting is on and location tracking is inactive, this first recentres on
		/// GeoCursor. CamLookat is read afterwards, so it returns the new target.
		/// </summary>
		private OpenTK.Vector3 CenterCursorLookat()
		{
			if (BelviVo.QvxApp.Settings.Maps.ZoomCentersCursor)
			{
				if (!BelviVo.QvxApp.MyLocationManager.IsActive)
					Center = GeoCursor;
			}
			return CamLookat;
		}

		public float Zoom
		{
			get { return (float)GetWorldShapeProjection(WorldShape, Shape.CameraProperty.Zoom, CurrentCameraPosition); }

			set
			{
				try
				{
					// The setter works as a command switch. 1001 and 1003 call MoveCloser with 1
					// and 3 steps, 999 and 997 with -1 and -3, and 995 opens an area picker. Any
					// other value not handled below does nothing, and exceptions from any branch
					// are discarded.
					if (value == 1001)
						MoveCloser(1, CenterCursorLookat());
					else if (value == 1003)
						MoveCloser(3, CenterCursorLookat());
					else if (value == 999)
						MoveCloser(-1, CenterCursorLookat());
					else if (value == 997)
						MoveCloser(-3, CenterCursorLookat());
					else if (value == 995)
					{
						Action<LocationArea> onAreaSelected = new Action<LocationArea>(area => CurrentMapDetail = area);
						DrawInMap.SelectLocationArea(onAreaSelected);
					}
					else if (value == 0)
						CurrentMapDetail = (_mainLayer.MarkEx.Mark as MapItem).Area(0);
					else if (value == 1)
					{
						CenterCursorLookat();
						ApplyCameraDelta(Shape.CameraProperty.Zoom, value);
					}
					else if (value == -1)
					{
						// Fits the view to the bounding box of all loaded marks that are not
						// hidden.
						LocationArea area = new Selection(GetLoadedMarks(EnumsConsts.eDatatypes.AllForLayer).Where(m => !m.Hidden)).BoundingBox;
						CurrentMapDetail = area;
					}
				}
				catch (System.Exception)
				{
				}
			}
		}

		public float AltWorld
		{
			get { return _altWorld; }

			set { ApplyCameraDelta(Shape.CameraProperty.AltWorld, value); }
		}

		private void ApplyCameraDelta(Shape.CameraProperty property, params object[] deltas)
		{
			// If MoveCamera reports the pose as not Ok, the camera stays exactly as it was.
			Shape.CameraPosition newPosition = WorldShape.MoveCamera(property, CurrentCameraPosition, deltas);
			if (!newPosition.Ok)
				return;

			_altWorld = newPosition.AltWorld;
			// The geographic centre comes from the new eye position, not from the look-at point.
			cameraGeo = WorldShape.ToGeoCoordinate(newPosition.Position);
			CamPosition = newPosition.Position;
			CamLookat = newPosition.Lookat;
			CamUp = newPosition.Up;
			Render(eRenderLoopFlags.CamChanged);
		}

		private void DragMoveCamera(OpenTK.Vector3 from, OpenTK.Vector3 to)
		{
			// retRight comes from the last UpdateViewMatrices run, so the drag follows the
			// screen's right axis as it was last drawn.
			ApplyCameraDelta(Shape.CameraProperty.DragMove, from, to, retRight);
			BelviVo.QvxApp.MyLocationManager.MarkManualDrag();
		}

		private void ApplyMouseRotation(LanraVia.Maps.CurrentMouseKeysStatus mouse, OpenTK.Vector3 rotationCenter)
		{
			// The angle is swept between the previous and current mouse positions around the
			// viewport centre. A NaN or zero angle means there is nothing to rotate.
			float angle = SylaNor.Maps.OTK.HelperOGL.ComputeSignedAngle(_vpRect.Width / 2, _vpRect.GetHeight() / 2, mouse.x_prev, mouse.y_prev, mouse.x, mouse.y);
			if (float.IsNaN(angle) || angle == 0)
				return;

			ApplyCameraDelta(Shape.CameraProperty.DragRotate, angle, rotationCenter, retRight, mouse);
			BelviVo.QvxApp.MyLocationManager.MarkManualDrag();
		}

		private void MoveCloser(float steps, OpenTK.Vector3 target)
		{
			ApplyCameraDelta(Shape.CameraProperty.Closer, steps, target);
		}

		private void UpdateViewMatrices()
		{
			// A camera at the origin or an empty viewport has no valid view, so the old matrices
			// are kept.
			if (AreVectorsEqual(CamPosition, OpenTK.Vector3.Zero))
				return;
			if (_vpRect.Equals(IntRect.Empty))
				return;

			try
			{
				_viewWorld = OpenTK.Matrix4.LookAt(CamPosition, CamLookat, CamUp);
				_frustrumMatrix = _viewWorld * _projWorld;
				// If the inversion throws, the method returns and every derived axis and angle
				// below keeps its old value.
				_frustrumMatrixInverse = Matrix4.Invert(_frustrumMatrix);
			}
			catch (Exception)
			{
				return;
			}

			Matrix4 viewInverse = Matrix4.Invert(_viewWorld);
			retRight = viewInverse.Row0.Xyz;
			// The inverse view rows give the camera's right, up and front axes. Writing upVector
			// here also replaces CamUp with the recomputed axis.
			upVector = viewInverse.Row1.Xyz;
			retFront = viewInverse.Row2.Xyz;

			// Pitch is measured against the local vertical. On the globe that is the direction
			// from the centre to the eye, and in flat mode it is +Z.
			if (Worldmode == LanraVia.Maps.Worldmodes.Globe)
				_camAnglePitch = SylaNor.Maps.OTK.HelperOGL.AngleBetweenVectors(OpenTK.Vector3.Zero, CamPosition, retFront);
			else
				_camAnglePitch = SylaNor.Maps.OTK.HelperOGL.AngleBetweenVectors(OpenTK.Vector3.Zero, new OpenTK.Vector3(0, 0, 1), retFront);

			if (float.IsNaN(_camAnglePitch))
				_camAnglePitch = 0;

			// At a pitch of 20 or more the front axis is used for the heading, otherwise the up
			// axis. The course runs from the camera's geo position to that offset point.
			OpenTK.Vector3 viewTarget = CamPosition + (_camAnglePitch >= 20 ? retFront : upVector);
			Coordinate viewTargetGeo = WorldShape.ToGeoCoordinate(viewTarget);
			_camViewDirection = (float)LanraVia.Geo.Calculations.CalcCourse(cameraGeo, viewTargetGeo);
			_sichtweiteGrad = (float)WorldShape.GetCameraValue(Shape.CameraProperty.Sichtweite, CurrentCameraPosition);
		}

		private void RedrawLayerObjects()
		{
			foreach (IMapLayer layer in Layer)
			{
				object screenObject = GetRenderObjectScreen(layer);
				if (screenObject != null)
					((IRenderObject)screenObject).AddChild(_globe, _vpRect, true);
				RenderObjectTools.NotifyAll(layer.RenderObjectsWorld, layer.MarkEx, LanraVia.Db.WhatsChanging.RemoveRenderObject);
			}
		}

		/// <summary>
		/// Compares the snapshot's hash with the stored one, so bindings are only refreshed after
		/// the camera or viewport has changed.
		/// </summary>
		private void RefreshChangedLayerObjects()
		{
			Shape.CameraPosition position = CurrentCameraPosition;
			int hash = position.GetHashCode();
			if (hash == _camHash)
				return;
			_camHash = hash;

			foreach (IMapLayer layer in Layer)
			{
				object screenObject = GetRenderObjectScreen(layer);
				if (screenObject != null)
					((IRenderObject)screenObject).AddChild(_globe, _vpRect, false);
				RenderObjectTools.ApplyBinding(layer.RenderObjectsWorld, _globe, _vpRect, true);
			}
		}

		private void ClearLayerRenderObjects()
		{
			foreach (IMapLayer layer in Layer)
				RenderObjectTools.RefreshMarkers(layer.RenderObjectsWorld);
		}

		private void StartCameraAnimation(OpenTK.Vector3 axis, OpenTK.Vector3 rot_center, float angle)
		{
			_aniCurrent.RotationAxis = axis;
			_aniCurrent.RotationCenter = rot_center;
			_aniCurrent.RotationAngle = angle;
			_aniCurrent.Mode = 1;
			// Eye, look-at and up are each rotated about the axis through rot_center by the same
			// angle, and the step is recorded in _aniCurrent with Mode 1.
			CamPosition = SylaNor.Maps.OTK.HelperOGL.RotateAroundAxis(CamPosition, rot_center, axis, angle);
			CamLookat = SylaNor.Maps.OTK.HelperOGL.RotateAroundAxis(CamLookat, rot_center, axis, angle);
			CamUp = SylaNor.Maps.OTK.HelperOGL.RotateAroundAxis(CamUp, rot_center, axis, angle);
			Render(eRenderLoopFlags.CamChanged);
		}
		#endregion
	}
}
