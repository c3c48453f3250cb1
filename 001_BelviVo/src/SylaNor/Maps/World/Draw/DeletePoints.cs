/*
 * A map drawing tool that deletes single editable points under the mouse. While the mouse only
 * moves, it picks a target from the objects passed in, switches the cursor and highlights the
 * target through the magnet. On a left-button press it deletes that remembered target, taking a
 * different deletion path for each concrete point type. StartDrawing runs one simulated press in
 * one-shot mode, so the tool turns itself off after that deletion.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;
using BelviVo.UI.Xplorer.Dialogs;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SylaNor.Maps.World.Draw
{
    public class DeletePoints : IDrawInMap
    {
        StatusButton _button;

        DrawManager _manager;

        readonly string _defaultCursor = "normal.cur";
        string cursor;

        /// <summary>
        /// Each assignment also notifies the manager, so _manager must be set before the first
        /// cursor change.
        /// </summary>
        public string CursorName { get => cursor; private set { cursor = value; _manager.UpdateCursorName(); } }



        public string UsePointCommandLabel => AppResources.DrawDeletePoints;
        public bool CanUsePoint => false;
        public char KeyForActivation => 'D';

        bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                // Every toggle clears the remembered target and the one-shot flag, so a point
                // picked before a toggle is never deleted after it.
                _isActive = value;
                _deletableObject = null;
                _drawOnce = false;
                // The button status is set through Application.Invoke so that it runs on the UI
                // thread.
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    _button.Status = _isActive ? StatusButton.eStatus.Checked
                                               : StatusButton.eStatus.Normal;
                });
            }
        }

        IMarkEx _deletableObject;

        public DeletePoints(StatusButton button, DrawManager manager)
        {
            _button = button;
            _manager = manager;
        }

        public bool CanDrawWith(List<LanraVia.Db.IMarkEx> objects)
        {
            if (objects == null) return false;
            // Find returns the first match in list order, so when several points qualify the
            // earliest in objects wins; with no match the target becomes null.
            _deletableObject = objects.Find(o => o.IsEditable() && o.Mark is IMarkPoint && BelviVo.UI.Maps.ProjectManagerControl.IsMarkShownInManager(o, o.Parent()));
            return _deletableObject != null;
        }


        bool _drawOnce;
        public async Task StartDrawing(List<LanraVia.Db.IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
        {
            _drawOnce = true;
            // Only a press is simulated here, so deletion depends on a target already stored by an
            // earlier hover or CanDrawWith call; with none stored, nothing is deleted.
            await ProcessPointAsync(new LanraVia.Maps.CurrentMouseKeysStatus()
            {
                state = LanraVia.Maps.eMouseStatus.LMDown
            }, coo, objects, rubberband, magnet);
        }


        public async Task<bool> ProcessPointAsync(LanraVia.Maps.CurrentMouseKeysStatus mouse, LanraVia.Geo.Coordinate mapCoo, List<IMarkEx> objects, Rubberband ignore, Magnet magnet)
        {
            if (!IsActive)
                return false;

            // On hover the target is recomputed on every move, and false leaves the event
            // unconsumed.
            if (mouse.state == LanraVia.Maps.eMouseStatus.None)
            {
                if (CanDrawWith(objects))
                {
                    CursorName = "delete.cur"; // mark as delete 
                    magnet.ShowHighlightAt(_deletableObject.Coordinate());
                }
                else
                {
                    CursorName = _defaultCursor;
                }
                return false;
            }

            // Any state other than a left press resets the cursor but keeps the current target.
            if (mouse.state != LanraVia.Maps.eMouseStatus.LMDown)
            {
                CursorName = _defaultCursor;
                return false;
            }

            if (_deletableObject == null)
                return false; //  early exit, nothing to delete

            CursorName = "cell.cur";

            // Route waypoints, trackpoints and drawing entities all go through the command
            // manager's point deletion.
            if (_deletableObject is LanraVia.Db.RouteWaypointEx)
            {
                await QvxApp.CommandManager.DeletePointAsync(new LanraVia.Db.Selection(_deletableObject));
            }
            else if (_deletableObject is LanraVia.Db.TrackpointEx)
            {
                await QvxApp.CommandManager.DeletePointAsync(new LanraVia.Db.Selection(_deletableObject));
            }
            else if (_deletableObject is LanraVia.Db.DrawingEntityEx)
            {
                await QvxApp.CommandManager.DeletePointAsync(new LanraVia.Db.Selection(_deletableObject));
            }
            else if (_deletableObject is LanraVia.Db.WaypointEx)
            {
                var waypoint = _deletableObject;
                // The undo entry is recorded before the waypoint is deleted.
                BelviVo.QvxApp.UndoManager.RecordChange(waypoint, LanraVia.Db.WhatsChanging.Deletion, null);
                await Delete.DeleteObjectAsync(waypoint, LanraVia.Db.DeleteMode.Default);
            }
            else if (_deletableObject is LanraVia.Db.CalpointEx)
            {
                var cp = _deletableObject as LanraVia.Db.CalpointEx;

                // The point is removed from the object itself, and then the parent map is
                // refreshed on the UI thread.
                cp.DeletePoint();
                await Eto.Forms.Application.Instance.Invoke(async () =>
                        await QvxApp.CommandManager.UpdateAfterChange(new LanraVia.Db.Selection(cp.ParentMap)));
            }
            else
            {
                // Other types are not deleted; the target is still cleared and the click is
                // reported as handled.
                Helper.Todo(AppResources.DrawedPointDeleted + _deletableObject.ToString());
            }

            // Clearing the target means a second press without a new hover deletes nothing;
            // one-shot mode then turns the tool off through the IsActive setter.
            _deletableObject = null;
            if (_drawOnce) IsActive = false;
            CursorName = _defaultCursor;

            return true; // object is deletable, should take this mouse click
        }


    }
}
