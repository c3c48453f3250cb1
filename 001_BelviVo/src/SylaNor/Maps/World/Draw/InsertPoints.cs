/*
 * A map drawing tool that inserts a new point into an editable route or track between two existing
 * points. An idle mouse move checks the objects under the cursor through CanDrawWith, which caches
 * the hit object. A left press on one of its segments creates an unattached waypoint or trackpoint
 * and hands it to the rubberband. Later moves drag that point with magnet snapping, and the next
 * left press adds it to the parent with an undo record and a redraw. Setting IsActive clears all
 * pending state, and a session begun by StartDrawing switches the tool off after one insertion or
 * Escape.
 */
using LanraVia.Db;
using LanraVia.Geo;
using BelviVo.UI.Maps;
using LanraVia.Localization;
using System.Threading.Tasks;
using LanraVia.Maps;
using LanraVia.Dems;
using System.Collections.Generic;
using System;
using Eto.Forms;
using System.Runtime.Versioning;
using BelviVo;
using BelviVo.UI;
using System.Runtime.CompilerServices;

namespace SylaNor.Maps.World.Draw
{

	public class InsertPoints : IDrawInMap
	{
		private BelviVo.UI.StatusButton _button;
		private DrawManager _manager;
		private string cursor;
		private string _defaultCursor = "InsertPoints_128.png";
		private readonly char _activationKey = 'I';

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InsertPoints(BelviVo.UI.StatusButton button, DrawManager manager)
		{
			_manager = manager;
			_button = button;
		}

		public string CursorName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return cursor;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				cursor = value;
				// The manager is told on every assignment so it can read the new CursorName.
				_manager.UpdateCursorName();
			}
		}

		private bool _isActive;
		public string UsePointCommandLabel => AppResources.DrawInsert;
		/// <summary>
		/// True only while a new point is being dragged and has not yet been added.
		/// </summary>
		public bool CanUsePoint => _movingObject != null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanDrawWith(List<IMarkEx> objects)
		{
			if (objects == null)
			{
				return false;
			}
			if (_movingObject != null)
			{
				return false;
			}
			// Besides answering, this stores the first editable, shown object whose hit lies on a
			// segment, and ProcessPointAsync later uses it as the parent and index source.
			_insertableObject = objects.Find(o => o.IsEditable() && MouseHit.HasLineIdx(o.MouseHit) && ProjectManagerControl.IsMarkShownInManager(o, o.Parent()));
			return _insertableObject != null;
		}

		public char KeyForActivation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _activationKey;
			}
		}

		public bool IsActive
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _isActive;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Any change of state drops a pending point; it was never added to its parent, so
				// nothing needs undoing.
				_movingObject = null;
				_insertableObject = null;
				_drawOnce = false;
				_isActive = value;
				// The button is updated through Application.Invoke so the change runs on the UI
				// thread.
				Eto.Forms.Application.Instance.Invoke<BelviVo.UI.StatusButton.eStatus>(UpdateButtonStatus);
			}
		}

		private IMarkEx _insertableObject;
		private IMarkEx _movingObject;
		/// <summary>
		/// Position in the parent's point list where the new point goes, one past the hit segment's
		/// index.
		/// </summary>
		private int _insertIdx;
		private bool _drawOnce = false;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task StartDrawing(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
		{
			_drawOnce = true;
			// The passed coordinate is replaced by the first object's coordinate, so objects must
			// not be empty.
			coo = objects[0].Coordinate();
			// A simulated left press starts the insertion at once, without waiting for a real
			// click.
			await ProcessPointAsync(new CurrentMouseKeysStatus
			{
				state = eMouseStatus.LMDown
			}, coo, objects, rubberband, magnet);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public async Task<bool> ProcessPointAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
		{
			if (IsActive == false)
			{
				return false;
			}
			// A move with no button either shows the hover hint, resets the cursor, cancels on
			// Escape, or drags the pending point.
			if (mouse.state == eMouseStatus.None)
			{
				if (CanDrawWith(objects))
				{
					magnet.ShowHighlightAt(coo);
					CursorName = LookupResource(49168);
					return false;
				}
				if (_movingObject == null)
				{
					CursorName = _defaultCursor;
					return false;
				}
				// Escape
				if (mouse.Key(27))
				{
					_movingObject = null;
					rubberband?.Hide();
					if (_drawOnce)
					{
						IsActive = false;
					}
					return true;
				}
				// The snapped position goes both to the rubberband and to the pending point, so
				// the preview and the point stay together.
				var coordinate = magnet.SnapToNearest(coo, objects);
				rubberband?.OnSourceChanged(coordinate, WhatsChanging.points);
				(_movingObject.Mark as IMarkPoint).Coordinate = coordinate;
				return true;
			}
			if (mouse.state != eMouseStatus.LMDown)
			{
				CursorName = _defaultCursor;
				return false;
			}
			if (CanDrawWith(objects))
			{
				// Example: a hit on segment 3, between points 3 and 4, gives _insertIdx 4 and a
				// new point with Pos 5.
				_insertIdx = _insertableObject.MouseHit.LineIdx.Value + 1;
				if (_insertableObject is RouteEx)
				{
					var wp = new RouteWaypoint
					{
						Pos = _insertIdx + 1
					};
					_movingObject = new RouteWaypointEx(wp, _insertableObject as RouteEx);
				}
				else if (_insertableObject is TrackEx)
				{
					var tp = new Trackpoint();
					tp.Pos = _insertIdx + 1;
					_movingObject = new TrackpointEx(tp, _insertableObject as TrackEx);
				}
				rubberband.StartMove(_movingObject, true, null);
				CursorName = _defaultCursor;
				return true;
			}
			if (_movingObject == null)
			{
				return false;
			}
			CursorName = LookupResource(49156);
			// The snapped position is copied and a zero elevation is filled from the elevation
			// data before the point is added.
			magnet.CopySnappedPointTo(_movingObject.Mark);
			await DemTools.GetElevationIfZero(_movingObject.Mark);
			if (_insertableObject is RouteEx)
			{
				var route = _insertableObject as RouteEx;
				// The change is recorded before AddPoint so that undo restores the point list as
				// it was before the insertion.
				QvxApp.UndoManager.RecordChange(route, WhatsChanging.points, null);
				route.AddPoint(_movingObject.Mark as RouteWaypoint, _insertIdx);
				await QvxApp.CommandManager.showRoute(route, _manager.ReportProgress, true);
			}
			else if (_insertableObject is TrackEx)
			{
				var track = _insertableObject as TrackEx;
				QvxApp.UndoManager.RecordChange(track, WhatsChanging.points, null);
				track.AddPoint(_movingObject.Mark as Trackpoint, _insertIdx);
				QvxApp.CommandManager.ShowRouteAsync(track, false, false);
			}
			CursorName = _defaultCursor;
			_movingObject = null;
			rubberband?.Hide();
			if (_drawOnce)
			{
				IsActive = false;
			}
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private BelviVo.UI.StatusButton.eStatus UpdateButtonStatus()
		{
			// Checked while active, Normal otherwise; the value is also returned to satisfy
			// Invoke's generic signature.
			BelviVo.UI.StatusButton.eStatus myStatus = BelviVo.UI.StatusButton.eStatus.Normal;
			if (_isActive)
			{
				myStatus = BelviVo.UI.StatusButton.eStatus.Checked;
			}
			_button.Status = myStatus;
			return myStatus;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string LookupResource(int id)
		{
			return (string)Imaging.StringResources.aJl2(id);
		}
	}
}
