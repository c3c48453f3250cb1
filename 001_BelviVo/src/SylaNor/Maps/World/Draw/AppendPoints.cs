/*
 * Runs a map drawing mode that adds points to an editable track, route, drawing or waypoint set
 * under the mouse, using mouse events passed in by the draw manager. CanDrawWith picks the parent
 * mark. FindAppendableEnd then picks the parent's nearer end and the insert index.
 * ProcessPointAsync handles hovering (cursor, end highlight, rubberband preview, Esc) and left
 * clicks (adding the point with an undo record). The fields _parent, _appendingObject, _insertIdx
 * and _col4 carry this state between events and are cleared whenever IsActive is assigned.
 * SetTourPlanner pre-selects a parent so the first click appends at once, and StartDrawing sends
 * one synthetic click and makes the session one-shot.
 */
using OpenTK.Graphics;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Geo;

using LanraVia.Db;
using BelviVo;
using BelviVo.Planning;
using BelviVo.UI;
using BelviVo.UI.Maps;
using LanraVia.Localization;
using SylaNor.Maps.OTK;

namespace SylaNor.Maps.World.Draw
{
    public class AppendPoints : IDrawInMap
    {
        StatusButton _button;
        DrawManager _manager;

        private static int wpcounter;


        public AppendPoints(StatusButton buttonappendpoints, DrawManager drawManager)
        {
            this._defaultCursor = Imaging.StringResources.aJl2(49858);

            _button = buttonappendpoints;
            _manager = drawManager;
        }

        string cursor;
        string _defaultCursor;
        /// <summary>
        /// The setter notifies the manager on every assignment, even when the name is unchanged, so
        /// cursor names are set only where they change.
        /// </summary>
        public string CursorName { get => cursor; private set { cursor = value; _manager.UpdateCursorName(); } }
        public string UsePointCommandLabel => LanraVia.Localization.AppResources.DrawAddPoints;

        /// <summary>
        /// Becomes true once an end has been chosen by a click or a tour planner has been attached.
        /// </summary>
        public bool CanUsePoint => _appendingObject != null;

        readonly char _activationKey = 'A';


        bool _isActive;
        public char KeyForActivation => _activationKey;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                // Eto's Invoke runs the button update on the UI thread; the selection state is
                // cleared after it regardless of the new value, so a deactivated mode holds no
                // parent.
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    _button.Status = (_isActive ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal);
                });
                _appendableObject = null;
                _appendingObject = null;
                _parent = null;
                _tourPlanner = null;
                // Clearing _drawOnce means only a session started through StartDrawing deactivates
                // itself on Esc.
                _drawOnce = false;
            }
        }


        ITourPlanner _tourPlanner;

        IMarkEx _appendableObject, _appendingObject, _parent;

        int _insertIdx;

        OpenTK.Graphics.Color4 _col4;

        /// <summary>
        /// Requires tourplanner.MarkEx to be non-null with a Mark that is an IMarkStyle. Setting
        /// _appendingObject makes CanDrawWith return false from then on, so hovers skip the end
        /// search and clicks append at int.MaxValue, the same index FindAppendableEnd uses for the
        /// last end.
        /// </summary>
        public void SetTourPlanner(ITourPlanner tourplanner)
        {
            _tourPlanner = tourplanner;
            _appendingObject = tourplanner.MarkEx;
            _parent = tourplanner.MarkEx;
            _insertIdx = int.MaxValue;
            _col4 = HelperOGL.ColorFromArgb((_parent.Mark as IMarkStyle).Color1);

        }

        /// <summary>
        /// Chooses between the parent's first and last point by distance to the mouse. Example: 40
        /// m to the first and 120 m to the last gives the first point and index 0; equal distances
        /// give the last point and int.MaxValue. Returns false if the parent has no points.
        /// </summary>
        bool FindAppendableEnd(List<IMarkEx> objects, Coordinate coo)
        {
            if (CanDrawWith(objects))
            {
                //find closest item
                var first = _parent.FirstPoint();
                var last = _parent.LastPoint();
                if (first == null || last == null)
                    return false;
                double d1 = Calculations.CalcDistanceMeter(coo, first.Coordinate());
                double d2 = Calculations.CalcDistanceMeter(coo, last.Coordinate());
                _appendableObject = (d1 < d2) ? first : last;
                _insertIdx = (d1 < d2) ? 0 : int.MaxValue;
                return true;
            }
            return false;
        }

        public bool CanDrawWith(List<IMarkEx> objects)
        {
            if (objects == null)
                return false;
            // Once an end is chosen, the search stops, so later hovers and clicks go to the
            // appending branches.
            if (_appendingObject != null) // we already have an item, wait for mouse click
                return false;
            // Side effect: _parent becomes the first editable track, route, waypoint or drawing
            // shown in the manager, or null if there is none.
            _parent = objects.Find(o =>
            {
                if (!o.IsEditable())
                    return false;

                if (o is TrackEx || o is RouteEx || o is WaypointEx || o is LanraVia.Db.DrawingEx)
                    return ProjectManagerControl.IsMarkShownInManager(o, o.Parent());

                return false;
            });
            return _parent != null;
        }

        public async Task StartDrawing(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, LanraVia.Geo.Coordinate coo)
        {
            _drawOnce = true;
            // The passed coordinate is replaced by the first object's, so objects must be
            // non-empty here.
            coo = objects[0].Coordinate();
            await ProcessPointAsync(new LanraVia.Maps.CurrentMouseKeysStatus()
            {
                state = LanraVia.Maps.eMouseStatus.LMDown
            }, coo, objects, rubberband, magnet);
        }

        public async Task<bool> ProcessPointAsync(LanraVia.Maps.CurrentMouseKeysStatus mouse, Coordinate coo, List<LanraVia.Db.IMarkEx> objects, Rubberband rubberband0, Magnet magnet)
        {
            bool isRoundtrip = _tourPlanner is RouteRoundtripControl;
            // Roundtrip planners get no rubberband, and every rubberband call below is
            // null-conditional.
            Rubberband rubberband = isRoundtrip ? null : rubberband0;
            bool needrubberinit = false;

            if (!IsActive)
                return false;

            switch (mouse.state)
            {
                // A plain mouse move with no button pressed.
                case LanraVia.Maps.eMouseStatus.None:
                    {
                        // While no end is chosen yet, hovering highlights the end a click would
                        // take.
                        if (FindAppendableEnd(objects, coo))
                        {
                            CursorName = Imaging.StringResources.aJl2(49168);
                            magnet.ShowHighlightAt((_appendableObject.Mark as IMarkPoint).Coordinate);
                            return false;
                        }
                        if (_appendingObject == null)
                        {
                            CursorName = _defaultCursor + Imaging.StringResources.aJl2(161330);
                            return false;
                        }
                        // Key 27 is Esc. A true result from AddPoint with a null point keeps the
                        // session going; otherwise appending stops, and a one-shot session turns
                        // itself off.
                        if (mouse.Key(27)) // Esc
                        {
                            rubberband?.Hide();
                            if ((_parent as IMarkWithPointsEx).AddPoint(null, int.MaxValue))
                                return true;
                            _appendingObject = null;
                            if (_drawOnce)
                                IsActive = false;
                            CursorName = _defaultCursor + Imaging.StringResources.aJl2(161330);
                            return true;
                        }
                        // The rubberband preview follows the snapped position, not the raw mouse
                        // coordinate.
                        var snapped = magnet.SnapToNearest(coo, objects);
                        rubberband?.OnSourceChanged(snapped, LanraVia.Db.WhatsChanging.Insert | LanraVia.Db.WhatsChanging.Restyled);
                        CursorName = _defaultCursor;
                        return false;
                    }
                case LanraVia.Maps.eMouseStatus.LMDown:
                    {
                        // The first click only chooses the end to extend; the rubberband starts
                        // and ends at that end until the next click.
                        if (FindAppendableEnd(objects, coo))
                        {
                            _appendingObject = _appendableObject;
                            _col4 = HelperOGL.ColorFromArgb((_parent.Mark as IMarkStyle).Color1);
                            var start = _appendableObject.Coordinate();
                            rubberband?.Configure(_col4, start, start, DrawingEntityType.Waypoint);
                            return true;
                        }
                        if (_parent == null)
                            return false;

                        // Set before the awaits so the undo callback below can clear it if the
                        // selection changes meanwhile.
                        needrubberinit = true;
                        bool closed = false;
                        var drawingtype = LanraVia.Db.DrawingEntityType.Waypoint;
                        CursorName = Imaging.StringResources.aJl2(49156);
                        // Fills in elevation from the elevation model when the coordinate has
                        // none.
                        await LanraVia.Dems.DemTools.GetElevationIfZero(coo);

                        // Passed to the undo manager; it re-targets _parent to the new selection's
                        // first item and stops the rubberband from being reconfigured at this
                        // click.
                        Action<Selection> onSelectionChanged = (selection) =>
                        {
                            _parent = selection.MarkExFirstItem;
                            rubberband?.RedrawUndo();
                            needrubberinit = false;
                        };

                        if (_parent is TrackEx)
                        {
                            Trackpoint tp = new LanraVia.Db.Trackpoint();
                            tp.Coordinate = coo;
                            magnet.CopySnappedPointTo(tp);

                            TrackEx te = _parent as TrackEx;
                            // The change is recorded with the undo manager before the point is
                            // inserted at _insertIdx.
                            BelviVo.QvxApp.UndoManager.RecordChange(te, LanraVia.Db.WhatsChanging.Insert | LanraVia.Db.WhatsChanging.Restyled, onSelectionChanged);
                            te.AddPoint(tp, _insertIdx);
                            QvxApp.CommandManager.ShowRouteAsync(te, false, false);
                        }
                        else if (_parent is LanraVia.Db.DrawingEx de)
                        {
                            Trackpoint tp = new LanraVia.Db.Trackpoint { Coordinate = coo };
                            magnet.CopySnappedPointTo(tp);

                            BelviVo.QvxApp.UndoManager.RecordChange(_parent, LanraVia.Db.WhatsChanging.Insert | LanraVia.Db.WhatsChanging.Restyled, onSelectionChanged);
                            // For drawings, AddPoint reports whether the shape is now closed,
                            // which hides the rubberband below.
                            closed = (_parent as IMarkWithPointsEx).AddPoint(tp, _insertIdx);
                            QvxApp.CommandManager.ShowRouteAsync(_parent);
                            // Later previews use the drawing's style and entity type for new
                            // entities instead of the parent's colour.
                            _col4 = HelperOGL.ColorFromArgb(de.NewEntityStyle.Color1);
                            drawingtype = de.NewEntityType;
                        }
                        else if (_parent is RouteEx)
                        {
                            RouteWaypoint rtp = new LanraVia.Db.RouteWaypoint();
                            rtp.Coordinate = coo;
                            magnet.CopySnappedPointTo(rtp);

                            RouteEx re = _parent as RouteEx;
                            BelviVo.QvxApp.UndoManager.RecordChange(re, LanraVia.Db.WhatsChanging.Insert | LanraVia.Db.WhatsChanging.Restyled, onSelectionChanged);
                            // In roundtrip mode the route's points are cleared before each insert,
                            // so the clicked point becomes its only point.
                            if (isRoundtrip)
                                re.ClearPoints();
                            re.AddPoint(rtp, _insertIdx);
                            await QvxApp.CommandManager.showRoute(re, _manager.ReportProgress, true);
                        }
                        else if (_parent is WaypointEx)
                        {
                            // Waypoints are not extended; each click saves a new waypoint in the
                            // parent's category, adds it to the map and, if present, passes it to
                            // the tour planner.
                            Waypoint newWaypoint = new LanraVia.Db.Waypoint();
                            newWaypoint.Coordinate = coo;
                            newWaypoint.IdCat = _parent.Mark.IdCat;
                            magnet.CopySnappedPointTo(newWaypoint);

                            await BelviVo.QvxApp.Settings.Gps.SetWaypointNameAsync(newWaypoint);
                            var wp = new WaypointEx(newWaypoint, _parent.Viewmodel);
                            await wp.Save(true);
                            BelviVo.QvxApp.UndoManager.RecordChange(wp, LanraVia.Db.WhatsChanging.Insert, null);
                            await QvxApp.CommandManager.UpdateAfterNew(new Selection(wp), false);
                            BelviVo.QvxApp.MapsManager.ActiveInstance?.ShowSelectionInMap(new Selection(wp), BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);
                            if (_tourPlanner != null)
                                await _tourPlanner.AddPoint(newWaypoint, null, null);
                        }

                        // A closed drawing ends the preview; otherwise the rubberband restarts at
                        // the point just added.
                        if (closed)
                            rubberband?.Hide();
                        else if (needrubberinit)
                            rubberband?.Configure(_col4, coo, coo, drawingtype);

                        CursorName = _defaultCursor;
                        return true;
                    }
                // Any other mouse state only resets the cursor and is not handled.
                default:
                    {
                        CursorName = _defaultCursor;
                        return false;
                    }
            }
        }

        /// <summary>
        /// Set only by StartDrawing and cleared when IsActive is assigned; when set, Esc also
        /// deactivates the mode.
        /// </summary>
        bool _drawOnce;
    }

}
