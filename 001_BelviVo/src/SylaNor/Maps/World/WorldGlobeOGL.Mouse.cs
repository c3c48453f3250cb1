/*
 * Handles mouse input for the globe view. The handler takes the current mouse state, maps the
 * screen point onto the globe and converts it to a geographic coordinate, then acts on the mouse
 * state. Hovering updates the tooltip, GeoMouse and the objects under the cursor. A left release
 * sets the cursor or runs a panel action, a double-click refreshes, drags pan or rotate the
 * camera, and the wheel zooms toward the pointed spot. While not busy, the drawing logic sees the
 * event first, and if it handles it the rest is skipped.
 */
using LanraVia.Db;
using LanraVia.Maps;
using OpenTK;
using QvWpd;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps.Dashboard;
using System;
using System.Collections.Generic;

namespace SylaNor.Maps.World
{
    public partial class WorldGlobeOGL : IMapControlQvx1
    {
        async void LeftMouse_MouseDown()
        {
            MouseCoordinateCapture capture = new MouseCoordinateCapture();
            capture.Globe = this;
            // Works from a Clone of _mouse taken at entry; state that must last between events is
            // written back to _mouse itself through PutPrev and dragdirection.
            CurrentMouseKeysStatus mymc = (CurrentMouseKeysStatus)_mouse.Clone();

            // A zero camera position means the camera is not set up yet, so the event is ignored.
            if (CamPosition == Vector3.Zero)
                return;

            if (!_vpRect.Contains(mymc.x, mymc.y))
                return;

            if (QvxApp.Settings.Maps.MouseCrosshair)
            {
                _crossHair.OnSourceChanged(new List<int> { mymc.x, mymc.y, _vpRect.Width, _vpRect.GetHeight() }, WhatsChanging.Position);
            }

            // The tooltip is cleared first and is sent again below only while the mouse state is
            // None.
            _mapDashboard.SendElementParameters(DashElement.Tooltip, null);

            // Vector3.Zero from ScreenToWorld marks a miss of the globe, which is why the drag
            // cases check for it too.
            Vector3 mouseWorld = ScreenToWorld(mymc.x, mymc.y);
            if (mouseWorld == Vector3.Zero)
            {
                // the mouse is outside of the globe
                OnMouseOffGlobe();
                return;
            }

            capture.Coordinate = WorldShape.ToGeoCoordinate(mouseWorld);
            if (capture.Coordinate is null)
                return;

            if (mymc.state == eMouseStatus.None)
            {
                _mapDashboard.SendElementParameters(DashElement.Tooltip, new object[] { mymc, _firstMarkAtCursor });
                GeoMouse = capture.Coordinate;
                _geoMouseWorld = mouseWorld;

                // Objects are hit-tested only once Delta exceeds 1, and PutPrev then stores the
                // position that later deltas are measured from.
                if (mymc.Delta > 1)
                {
                    _objectsUnderMouse.Check(capture.Coordinate, 20, _renderObjectsScreen, mymc.x, mymc.y);
                    _mouse.PutPrev();
                }
            }

            if (!_isBusy)
            {
                // A true result means the drawing logic used the event, so camera handling and the
                // final render are skipped.
                if (await DrawInMap.ProcessMouseAsync(_mouse, capture.Coordinate))
                    return;
            }

            switch (mymc.state)
            {
                case eMouseStatus.LMUp:
                    if (_objectsUnderMouse.IsPanel)
                    {
                        Eto.Forms.Application.Instance.Invoke(new Action(capture.InvokePanelAction));
                    }
                    else
                    {
                        GeoCursor = capture.Coordinate;
                        _geoCursor.More.Pixel = WorldShape.ToLatLon(mouseWorld);
                        _geoCursorWorld = mouseWorld;
                    }
                    break;

                case eMouseStatus.LMDoubleClick:
                    Eto.Forms.Application.Instance.Invoke(new Action(capture.InvokeRefresh));
                    break;

                case eMouseStatus.Drag:
                    if (mymc.button1)
                    {
                        if (mymc.Delta > 0)
                        {
                            // Panning needs both the current and the previous point on the globe
                            // and needs them to differ; PutPrev runs only after a move, so small
                            // steps add up.
                            Vector3 pxy2 = ScreenToWorld(mymc.x_prev, mymc.y_prev);
                            if (mouseWorld != Vector3.Zero && pxy2 != Vector3.Zero && mouseWorld != pxy2)
                            {
                                DragMoveCamera(mouseWorld, pxy2);
                                SetAnimationTimer(mymc.Key('A'));
                                _mouse.PutPrev();
                            }
                        }
                    }
                    else if (mymc.button2 && mymc.Delta > 0)
                    {
                        // The first right-drag step fixes the axis, for example AbsDx 8 against
                        // AbsDy 3 gives DragHorizontal. It is stored on _mouse so later events
                        // keep it, and it is set only when the globe centre maps to a screen
                        // point.
                        if (mymc.dragdirection == eMouseStatus.None)
                        {
                            _rotcenter = WorldCenterScreen;
                            if (_rotcenter != Vector3.Zero)
                                _mouse.dragdirection = mymc.dragdirection = mymc.AbsDx > mymc.AbsDy
                                    ? eMouseStatus.DragHorizontal
                                    : eMouseStatus.DragVertical;
                        }

                        if (mymc.dragdirection != eMouseStatus.None)
                        {
                            ApplyMouseRotation(mymc, _rotcenter);
                            _mouse.PutPrev();
                        }
                    }
                    break;

                case eMouseStatus.CtrlDrag:
                    {
                        // The previous point is rebuilt from the deltas, with deltax subtracted
                        // and deltay added, and nothing is stored with PutPrev.
                        Vector3 p2 = ScreenToWorld(mymc.x - mymc.deltax, mymc.y + mymc.deltay);
                        if (mouseWorld != Vector3.Zero && p2 != Vector3.Zero && mouseWorld != p2)
                        {
                            DragMoveCamera(mouseWorld, p2);
                            SetAnimationTimer(mymc.Key('A'));
                        }
                    }
                    break;

                //Mouse wheel turned
                case eMouseStatus.ZoomWheel:
                    // With the reverse setting on, 3 clicks become -3 and the zoom runs the other
                    // way.
                    MoveCloser((float)(Q_Settings_cam_mousewheelzoomreverse ? -mymc.wheelclicks : mymc.wheelclicks), mouseWorld);
                    mymc.state = eMouseStatus.None;
                    break;

                case eMouseStatus.CtrlWheel:
                    // Unlike the plain wheel, this case ignores the reverse setting.
                    MoveCloser((float)mymc.wheelclicks, mouseWorld);
                    break;
            }

            Render(eRenderLoopFlags.Render);
        }
    }
}
