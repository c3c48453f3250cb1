/*
 * Lets the user mark an area on the map with two left clicks and then either hands that area to a
 * callback or selects points inside it. While the tool is active, each mouse event goes through
 * ProcessPointAsync. Moving the mouse updates the rubberband, the first click stores a coordinate,
 * and the second click builds a LocationArea from both coordinates. In callback mode the area, or
 * null on Escape, is passed on and the tool switches itself off. Otherwise it tries tracks, then
 * routes, then database marks, stops at the first kind that yields points, and applies that
 * selection on the UI thread.
 */
using OpenTK.Graphics;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Localization;
using BelviVo;
using BelviVo.UI;
using BelviVo.UI.Maps;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SylaNor.Maps.World.Draw
{
    public class SelectInMap : IDrawInMap
    {
        Selection _trackex;
        /// <summary>
        /// Colour given to the rubberband when the first click anchors it.
        /// </summary>
        OpenTK.Graphics.Color4 _color = Color4.Black;
        StatusButton _button;

        /// <summary>
        /// First clicked coordinate; null means the next left click starts a new selection rather
        /// than finishing one.
        /// </summary>
        Coordinate _c1;

        public string CursorName { get { return AppLocalization.By("Mapselecting|Crosshair", "Zielkreuz"); } }

        public string UsePointCommandLabel { get { return AppLocalization.By("Mapselecting|Select points", "Punkte auswählen"); } }

        /// <summary>
        /// The tool never accepts single points; it only works through two clicks.
        /// </summary>
        public bool CanUsePoint { get { return false; } }

        public char KeyForActivation { get { return 'S'; } }

        /// <summary>
        /// Button mode starts inactive and has no callback, so a second click always runs the
        /// built-in point search.
        /// </summary>
        public SelectInMap(StatusButton button) { _button = button; }

        Action<LocationArea> _afterselectAction = null;
        /// <summary>
        /// Callback mode activates at once; with no button, the status sync in the IsActive setter
        /// is skipped.
        /// </summary>
        public SelectInMap(Action<LocationArea> afterSelectAction) { _afterselectAction = afterSelectAction; IsActive = true; }

        bool _isActive;
        public bool IsActive
        {
            get
            {
                return _isActive;
            }

            set
            {
                if (value)
                {
                    _isActive = true;
                }
                else
                {
                    _isActive = false;
                }
                // Any change of state drops a half-finished selection, so a later first click is
                // never paired with a coordinate from an earlier session.
                _c1 = null;
                if (_button != null) _button.Status = _isActive ? StatusButton.eStatus.Checked : StatusButton.eStatus.Normal;
            }
        }

        public async Task<bool> ProcessPointAsync(CurrentMouseKeysStatus mouse, Coordinate coo, List<IMarkEx> marks, Rubberband rubberband, Magnet magnet)
        {
            bool retval = false;
            // An inactive tool leaves every event unhandled, so other tools can process it.
            if (!IsActive) return false;
            // Key code 27 is Escape; it only has an effect in callback mode, where null signals a
            // cancelled selection.
            if (mouse.Key(27))
            {
                if (_afterselectAction != null)
                {
                    _afterselectAction(null);
                    IsActive = false;
                    rubberband.Hidden = true;
                }
            }
            else if (mouse.state == eMouseStatus.None)
            {
                // With no button pressed the rubberband follows the cursor from the anchored first
                // point.
                rubberband.OnSourceChanged(coo, WhatsChanging.point);
            }
            else if (mouse.state == eMouseStatus.LMDown)
            {
                if (_c1 == null)
                {
                    _c1 = coo;
                    // Start and end are the same coordinate, so the band begins with zero size and
                    // grows as the mouse moves.
                    rubberband.Configure(_color, coo, coo, DrawingEntityType.pointer);
                }
                else
                {
                    LocationArea area = new LocationArea((new CoordinateList { _c1, coo }));

                    if (_afterselectAction != null)
                    {
                        _afterselectAction(area);

                        IsActive = false;
                    }
                    else
                    {
                        bool s = false;

                        // Only the first visible, manager-shown track whose bounding box meets the
                        // area is searched, even if several overlap it.
                        var track = BelviVo.QvxApp.MapsManager.Active._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.track)
                                            .Where(t => ProjectManagerControl.IsMarkShownInManager(t, null))
                                            .Where(t => t.BoundingBox.IsIntersecting(area))
                                            .Where(t => !t.Hidden)
                                            .FirstOrDefault();

                        if (track != null)
                        {
                            var points = track.Track.GetPointsInArea(area).Select(t => new TrackpointEx(t as Trackpoint, track as TrackEx));
                            // Count() runs the projection; the lazy query runs again when AddRange
                            // enumerates it.
                            s = points.Count() > 0;

                            if (s)
                            {
                                var sel = new Selection();
                                sel.AddRange(points);

                                // Showing the message and applying the selection are marshalled
                                // onto the UI thread, because this handler may run elsewhere.
                                Eto.Forms.Application.Instance.Invoke(() =>
                                {
                                    Helper.ShowMessage(string.Format(AppResources.SelectedPointsFrom, sel.ToString(), track.Mark.Name), Eto.Forms.MessageBoxType.Information);
                                    QvxApp.CommandManager.ApplySelectionState(sel, null, SelectionCreator.map);
                                });
                            }
                        }

                        // Routes are only tried when the track step selected nothing.
                        if (!s)
                        {
                            var wayps_near = BelviVo.QvxApp.MapsManager.Active._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.route)
                                                .Where(t => ProjectManagerControl.IsMarkShownInManager(t, null))
                                                .Where(r => r.BoundingBox.IsIntersecting(area))
                                                .Where(t => !t.Hidden)
                                                .FirstOrDefault();

                            if (wayps_near != null)
                            {
                                var w = (wayps_near as RouteEx).RWPs.Where(r => area.IsPointIn(r.Coordinate, 0.0)).Select(t => new RouteWaypointEx(t, wayps_near as RouteEx));
                                s = w.Count() > 0;

                                if (s)
                                {
                                    var sel = new Selection();
                                    sel.AddRange(w);

                                    Eto.Forms.Application.Instance.Invoke(() =>
                                    {
                                        Helper.ShowMessage(string.Format(AppResources.SelectedPointsFrom, sel.ToString(), wayps_near.Mark.Name), Eto.Forms.MessageBoxType.Information);
                                        QvxApp.CommandManager.ApplySelectionState(sel, null, SelectionCreator.map);
                                    });
                                }
                            }
                        }

                        if (!s)
                        {
                            // Unlike tracks and routes, all visible database marks inside the area
                            // are taken. There is no manager-shown filter.
                            var marks_near = QvxApp.MapsManager.Active._mapControlQvm3.GetLoadedMarks(EnumsConsts.eDatatypes.db)
                                                        .Where(w => !w.Hidden && area.IsPointIn(w.Mark.Coordinate(), 0.0));

                            if (marks_near.Count() > 0)
                            {
                                var sel = new Selection(marks_near);

                                Eto.Forms.Application.Instance.Invoke(() =>
                                {
                                    Helper.ShowMessage(string.Format(AppResources.SelectedPoints, sel.ToString()), Eto.Forms.MessageBoxType.Information);
                                    QvxApp.CommandManager.ApplySelectionState(sel, null, SelectionCreator.map);
                                });
                            }
                        }
                    }

                    // Reached after either mode, so the band disappears and the next click starts
                    // a fresh area.
                    rubberband.Hidden = true; _c1 = null;
                }
                // Every left click counts as handled, whether it set the first coordinate or
                // finished the area; Escape and movement return false.
                retval = true;
            }
            return retval;
        }

        /// <summary>
        /// The tool never draws, so StartDrawing only returns a completed task.
        /// </summary>
        public bool CanDrawWith(List<IMarkEx> marks)
        {
            return false;
        }

        public Task StartDrawing(List<IMarkEx> _selectedMarks, Rubberband rubberband, Magnet m, Coordinate coo)
        {
            return Task.FromResult(0);
        }

    }
}
