/*
 * A map tool that joins two editable routes, or two editable tracks, at their ends. While the
 * mouse moves with no button down, the nearest end of the first suitable object under the cursor
 * is found, highlighted and stored in mx. A left click pins that end as mx1, and the rubberband
 * then follows the cursor or snaps to an end of another object of the same kind. A second click
 * records undo steps, merges the second object into the first, redraws it and soft-deletes the
 * second. Turning the tool on or off drops any picked ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using OpenTK.Graphics;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer.Dialogs;
using SylaNor.Maps.OTK;

namespace SylaNor.Maps.World.Draw
{
    public class DrawJoin : IDrawInMap
    {
        StatusButton _button;
        DrawManager _manager;
        string _defaultCursor;

        public DrawJoin(StatusButton button, DrawManager manager)
        {
            _manager = manager;
            _button = button;
        }

        string cursor;
        public string CursorName { get => cursor; private set { cursor = value; _manager.UpdateCursorName(); } }
        public string UsePointCommandLabel => "Join";
        public bool CanUsePoint => false;
        public char KeyForActivation => 'J';
        bool _isActive;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                _isActive = value;
                // The button status is set through the application's Invoke, so the setter can be
                // called from any thread.
                Application.Instance.Invoke(() => 
                {
                    return _button.Status = _isActive ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal;
                });
                mx1 = null;
                mx2 = null;
            }
        }

        IMarkEx _parent;

        /// <summary>
        /// Picks whichever end of _parent is closer to coo. For example, ends 120 m and 40 m away
        /// give the last point and index int.MaxValue. A tie also picks the last point. This fails
        /// when no suitable object is found or _parent lacks an end.
        /// </summary>
        bool TryGetNearestEnd(List<IMarkEx> objects, Coordinate coo, out IMarkEx point, out int index)
        {
            point = null;
            index = 0;
            if (CanDrawWith(objects))
            {
                var first = _parent.FirstPoint();
                var last = _parent.LastPoint();
                if (first == null || last == null) return false;
                var dis1 = Calculations.CalcDistanceMeter(coo, first.Coordinate());
                var dis2 = Calculations.CalcDistanceMeter(coo, last.Coordinate());
                point = dis1 < dis2 ? first : last;
                index = dis1 < dis2 ? 0 : int.MaxValue;
                return true;
            }
            return false;
        }
        public bool CanDrawWith(List<IMarkEx> objects)
        {
            if (objects == null) return false;
            // As a side effect, this sets _parent to the first object that is editable, is a route
            // or track, and is shown in the project manager. TryGetNearestEnd and the colour in
            // ProcessPointAsync read _parent afterwards.
            _parent = objects.Find(o => o.IsEditable() && (o is RouteEx || o is TrackEx) ? ProjectManagerControl.IsMarkShownInManager(o, o.Parent()) : false);
            return _parent != null;
        }

        OpenTK.Graphics.Color4 _col4;
        /// <summary>
        /// mx is the end found by the last hover, mx1 is the pinned first end, and mx2 is the
        /// second end used for the join.
        /// </summary>
        IMarkEx mx;
        IMarkEx mx1;
        IMarkEx mx2;
        /// <summary>
        /// Joins at the given point at once, as a click there would.
        /// </summary>
        public async Task StartDrawing(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
        {
            // This click uses whatever mx the last hover stored, so with no earlier hover it does
            // nothing.
            await ProcessPointAsync(new CurrentMouseKeysStatus { state = eMouseStatus.LMDown }, coo, objects, rubberband, magnet);
        }

        public async Task<bool> ProcessPointAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            if (!IsActive) return false;
            if (mouse.state == eMouseStatus.None)
            {
                // Before any end is pinned, hovering only switches the cursor and highlights a
                // candidate end.
                if (mx1 == null && TryGetNearestEnd(objects, coo, out mx, out _)) // on the end of the track
                {
                    CursorName = "join.cur";
                    magnet.ShowHighlightAt((mx.Mark as IMarkPoint).Coordinate);
                    return false;
                }
                if (mx1 == null)
                {
                    CursorName = _defaultCursor;
                    return false;
                }
                // Key code 27 drops the pinned end and hides the rubberband.
                if (mouse.Key(27))
                {
                    mx1 = null;
                    if (rubberband != null) rubberband.Hide();
                    return true;
                }
                if (rubberband != null) rubberband.OnSourceChanged(coo, WhatsChanging.Geometry);
                // The end only snaps when it has the same marker type as mx1 and belongs to a
                // different object, so an object is never joined to itself.
                if (TryGetNearestEnd(objects, coo, out mx, out _)
                    && mx1.GetType() == mx.GetType()
                    && !mx1.Parent().IsSame(mx.Parent()))
                {
                    magnet.ShowHighlightAt((mx.Mark as IMarkPoint).Coordinate);
                    if (rubberband != null)
                    {
                        rubberband.OnSourceChanged((mx.Mark as IMarkPoint).Coordinate, WhatsChanging.Geometry);
                    }
                }
                return true;
            }
            if (mouse.state != eMouseStatus.LMDown)
            {
                CursorName = _defaultCursor;
                return false;
            }
            if (mx1 == null) // try to pin on the first trackpoint
            {
                if (mx == null) return false;
                mx1 = mx;
                // The rubberband takes its colour from the hovered object's first style colour.
                _col4 = HelperOGL.ColorFromArgb((_parent.Mark as IMarkStyle).Color1);
                var coord = mx1.Coordinate();
                if (rubberband != null)
                {
                    rubberband.Configure(_col4, coord, coord, DrawingEntityType.Point);
                }
                return true;
            }
            if (mx == null) return false;
            // These checks repeat the snap rules for the click, so a click on an invalid end keeps
            // mx1 pinned.
            if (mx1.GetType() != mx.GetType() || mx1.Parent().IsSame(mx.Parent())) return false;

            // second marker is selected, we have to do a join
            CursorName = "joinroute.cur";
            mx2 = mx;
            var newTrack = mx1.Parent();
            var deadTrack = mx2.Parent();
            // The geometry of the surviving object is recorded before the join changes it, so undo
            // can restore it.
            QvxApp.UndoManager.RecordChange(newTrack, WhatsChanging.Geometry, null);
            if (newTrack is TrackEx)
            {
                TrackProzessor.JoinTracks(newTrack as TrackEx, mx1.Mark as Trackpoint, deadTrack as TrackEx, mx2.Mark as Trackpoint);
                // Track redraw is started without awaiting. Route redraw is awaited and reports
                // progress through the manager.
                QvxApp.CommandManager.ShowRouteAsync(newTrack, false, true);
            }
            else if (newTrack is RouteEx)
            {
                TrackProzessor.JoinRoutes(newTrack as RouteEx, mx1.Mark as RouteWaypoint, deadTrack as RouteEx, mx2.Mark as RouteWaypoint);
                await QvxApp.CommandManager.showRoute(newTrack, _manager.ReportProgress, true);
            }
            // The absorbed object is recorded for undo before its soft delete.
            QvxApp.UndoManager.RecordChange(deadTrack, WhatsChanging.Delete, null);
            await Delete.DeleteObjectAsync(deadTrack, DeleteMode.Soft);
            CursorName = _defaultCursor;
            // All picks are cleared so the next hover starts a new join, and the rubberband
            // collapses to a point at the click.
            mx = null;
            mx1 = null;
            mx2 = null;
            if (rubberband != null)
            {
                rubberband.Configure(_col4, coo, coo, DrawingEntityType.Point);
            }
            return true;
        }
    }
}
