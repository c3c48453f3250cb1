using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using BelviVo.UI;
using BelviVo.UI.Maps;

namespace SylaNor.Maps.World.Draw
{
    public partial class DrawCut : IDrawInMap
    {

        #region Fields


        private StatusButton _button;

        private readonly DrawManager _manager;

        private string _defaultCursor = "MapCursor.icon";

        string cursor;

        private readonly bool canUsePoint;
        private readonly char keyForActivation = 'T';

        private bool _isActive;
        private IMarkEx _cutObject;

        #endregion



        #region Construction


        public DrawCut(StatusButton button, DrawManager manager)
        {
            _manager = manager;
            _button = button;
        }


        #endregion



        #region Properties


        /// <summary>
        /// Wird dynamisch geändert, z.B. während geschnitten wird.
        /// </summary>
        public string CursorName 
        {     
            get => cursor;
            // Every assignment notifies the manager, even when the name is unchanged.
            private set
            {
                cursor = value;               
                _manager.UpdateCursorName();
            }    
        }


        /// <summary>
        /// Der Text des Menüeintrags, der als Entsprechung für das Ausführen dieses Zeichenprogramms mit einem 
        /// einzelnen (aktuellem) Punkt dient. 
        /// </summary>
        public string UsePointCommandLabel => "CutObjects";


        /// <summary>
        /// Ob dieses Zeichenprogramm mit einem einzelnen durch UsePointCommandLabel ausgelösten Punkt ausgeführt werden kann
        /// </summary>
        public bool CanUsePoint => canUsePoint;


        /// <summary>
        /// Taste zur Aktivierung dieses Zeichenprogramms.
        /// </summary>
        public char KeyForActivation => keyForActivation;


        /// <summary>
        /// Ob dieses Zeichenprogramm aktiv ist
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Clears the point found while hovering, so switching the tool on or off never
                // lets a later click cut at a point from an earlier session.
                _cutObject = null;

                _isActive = value;

                // Marshals the button status change to the UI thread, since this setter may be
                // called from a non-UI thread.
                Eto.Forms.Application.Instance.Invoke(() => _button.Status = (_isActive ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal));
            }
        } // IsActive


        #endregion



        #region Zeichenmethoden


        /// <summary>
        /// Sucht unter den selektierten Objekten einen editierbaren Track- oder Routenpunkt,
        /// an dem geschnitten werden kann.
        /// </summary>
        /// <param name="selectedObjects"></param>
        public bool CanDrawWith(List<IMarkEx> selectedObjects)
        {
            // A null selection counts as nothing to cut, and _cutObject is left as it was.
            if (selectedObjects == null) return false;

            // Find takes only the first matching point; later qualifying points in the selection
            // are ignored.
            _cutObject = selectedObjects.Find(o => o.IsEditable() && (o is TrackpointEx || o is RouteWaypointEx) && ProjectManagerControl.IsMarkShownInManager(o, o.Parent()));

            return _cutObject != null;
        } // CanDrawWith


        /// <summary>
        /// Cuts at the given point at once, as a click there would.
        /// </summary>
        public async Task StartDrawing(List<IMarkEx> objects, Rubberband rubberband, Magnet magnet, Coordinate coo)
        {
            await ProcessPointAsync(new CurrentMouseKeysStatus { state = eMouseStatus.LMDown }, coo, objects, rubberband, magnet);
        }

        /// <summary>
        /// Beim Überfahren wird der Punkt gesucht, an dem geschnitten werden kann.
        /// Beim Klick wird der zugehörige Track bzw. die Route dort geschnitten.
        /// </summary>
        /// <returns>true, wenn geschnitten wurde</returns>
        public async Task<bool> ProcessPointAsync(CurrentMouseKeysStatus mouse, Coordinate currentPos, List<IMarkEx> objects, Rubberband rubberband, Magnet magnet)
        {
            if (IsActive)
            {
                if (mouse.state == eMouseStatus.None)
                {
                    if (CanDrawWith(objects))
                    {
                        CursorName = "Cursor.placeholder";

                        magnet.ShowHighlightAt(_cutObject.Coordinate());
                    }
                    else
                    {
                        CursorName = _defaultCursor;
                    }
                }

                else if (mouse.state != eMouseStatus.LMDown)
                {
                    // Any mouse state other than Move or Down resets the cursor without cutting.
                    CursorName = _defaultCursor;
                }

                else if (_cutObject != null)
                {
                    // The click cuts at the point remembered from the last Move; a Down with no
                    // remembered point does nothing.
                    IMarkEx parent = _cutObject.Parent();
                    IMarkEx newPart;

                    if (_cutObject is RouteWaypointEx && parent is RouteEx route)
                    {
                        CursorName = "Cursor.redo.left.png";

                        // Recorded before Cut so the undo entry holds the parent as it was before
                        // the split.
                        BelviVo.QvxApp.UndoManager.RecordChange(parent, WhatsChanging.changed, null);

                        newPart = TrackProzessor.Cut(route, _cutObject.Mark as RouteWaypoint);

                        // Routes refresh both halves asynchronously, while tracks refresh only the
                        // parent, synchronously.
                        await BelviVo.QvxApp.CommandManager.showRoute(parent, _manager.ReportProgress, true);
                        await BelviVo.QvxApp.CommandManager.showRoute(newPart, _manager.ReportProgress, true);
                    }

                    else if (_cutObject is TrackpointEx && parent is TrackEx trk)
                    {
                        CursorName = "Cursor.redo.left.png";

                        BelviVo.QvxApp.UndoManager.RecordChange(parent, WhatsChanging.changed, null);

                        newPart = TrackProzessor.Cut(trk, _cutObject.Mark as Trackpoint);

                        BelviVo.QvxApp.CommandManager.ShowRouteAsync(parent, false, true);
                    }

                    else
                    {
                        // The point and its parent are not a matching route or track pair, so
                        // nothing is changed.
                        return false;
                    }

                    // Saved before it is shown and recorded as created, so those steps work on a
                    // stored object.
                    newPart.Save(true);

                    BelviVo.QvxApp.MapsManager.Active.ShowSelectionInMap(new Selection(newPart), BelviVo.Settings.MapSettings.ShowInMapParameters.JustAddToMapCurrent);

                    BelviVo.QvxApp.UndoManager.RecordChange(newPart, WhatsChanging.created, null);

                    await BelviVo.QvxApp.CommandManager.UpdateAfterNew(new Selection(newPart), false);

                    CursorName = _defaultCursor;

                    return true;
                }
            }

            return false;
        } // ProcessPointAsync


        #endregion

    } // DrawCut
}
