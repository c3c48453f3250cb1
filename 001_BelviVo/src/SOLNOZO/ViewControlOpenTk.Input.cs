/*
 * Turns WinForms mouse, key, drag and resize events into the shared _controllInputStatus record
 * and passes each one to the map through DoRenderCycle. Nothing is passed on while no map is
 * attached. Mouse coordinates are flipped so that y counts up from the bottom edge. Mouse down
 * records the button and state, moves update the position, and mouse up sends a final event and
 * then replaces the whole record. Drag-over asks DragDropManager for an action and stores it in
 * _dropStatus, and the drop handler completes with that stored action.
 */
#region

using System;
using System.Windows.Forms;
using LanraVia;
using LanraVia.DragDrop;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI.DragDrop;
using SylaNor.Maps.World;

#endregion

namespace SOLNOZO
{
    public partial class ViewControlOpenTk
    {
        #region input

        private void fileDragEnterHandler(object sender, DragEventArgs e)
        {
            fileDragOverHandler(sender, e);
        }

        /// <summary>
        /// Runs on every drag-over. The chosen action is kept in _dropStatus because the drop
        /// handler reuses it rather than asking again.
        /// </summary>
        private void fileDragOverHandler(object sender, DragEventArgs e)
        {
            DropAction actionState = DropAction.Nothing;

            //ctrl
            if (HelperX.IsFlagSet(e.KeyState, 8))
            {
                actionState = DropAction.Copy;
            }

            // If the dragged data is not a file list, the as-cast below yields null, and that null
            // is passed to DragDropManager unchanged.
            object data = e.Data.GetData(DataFormats.FileDrop, true);

            _dropStatus = DragDropManager.Drop(_dragDropHandler, data as string[], actionState, null, out _);

            switch (_dropStatus)
            {
                case DropAction.Copy:
                case DropAction.Add:
                    e.Effect = DragDropEffects.Copy;
                    break;

                case DropAction.Set:
                    e.Effect = DragDropEffects.Move;
                    break;

                // Nothing and Remove show the Link effect rather than None. The drop is still
                // allowed, so the DragDrop event fires and Complete receives that status.
                case DropAction.Nothing:
                case DropAction.Remove:
                    e.Effect = DragDropEffects.Link;
                    break;

                default:
                    e.Effect = DragDropEffects.None;
                    break;
            }
        }

        private void fileDragDropHandler(object sender, DragEventArgs e)
        {
            DragDropManager.Complete(_dragDropHandler, _dropStatus, -1);
        }

        private void primViewMouseMoveHandler(object sender, MouseEventArgs e)
        {
            // Swallows exactly one move event. The flag starts true, so the first move after
            // creation is ignored, and mouse up sets it again so the move right after a release is
            // dropped.
            if (_dontStupidMove)
            {
                _dontStupidMove = false;
                return;
            }

            _controllInputStatus.x = e.X;
            // Height - e.Y flips the origin to the bottom. For example, with Height 600, a pointer
            // at Y 100 becomes y 500.
            _controllInputStatus.y = Height - e.Y;

            // Moving with either button held is reported as MouseOutWithButton1Clicked. Mouse up
            // treats that state as a finished drag and sends no extra event.
            if (_controllInputStatus.button1 || _controllInputStatus.button2)
            {
                _controllInputStatus.state = eMouseStatus.MouseOutWithButton1Clicked;
            }
            else
            {
                _controllInputStatus.state = eMouseStatus.Nothing;
            }

            _MouseEventsHandleViewer();
        }

        private void primViewMouseUpHandler(object sender, MouseEventArgs e)
        {
            // A release without movement since the press sends one more event: DownOut for the
            // left button or MouseOutWithButton2Clicked for the right.
            if (_controllInputStatus.state != eMouseStatus.MouseOutWithButton1Clicked)
            {
                if (_controllInputStatus.button1)
                {
                    _controllInputStatus.state = eMouseStatus.DownOut;
                    _dontStupidMove = true;
                    _MouseEventsHandleViewer();
                }
                else if (_controllInputStatus.button2)
                {
                    _controllInputStatus.state = eMouseStatus.MouseOutWithButton2Clicked;
                    _dontStupidMove = true;
                    _MouseEventsHandleViewer();
                }
            }

            // A fresh record replaces the old one, so every tracked mouse and key value is
            // discarded, not just the button flags.
            _controllInputStatus = new CurrentMouseKeysStatus();
        }

        private void primViewMouseDownHandler(object sender, MouseEventArgs e)
        {
            _controllInputStatus.x = e.X;
            _controllInputStatus.y = Height - e.Y;

            // PutPrev is called after x and y take the new position and before the button flags
            // change.
            _controllInputStatus.PutPrev();

            _controllInputStatus.button1 = e.Button == MouseButtons.Left;
            _controllInputStatus.button2 = e.Button == MouseButtons.Right;

            // Middle and other buttons set neither flag and leave state as it was, yet an event is
            // still sent.
            if (e.Button == MouseButtons.Left)
            {
                _controllInputStatus.state = eMouseStatus.Down;
            }
            else if (e.Button == MouseButtons.Right)
            {
                _controllInputStatus.state = eMouseStatus.RightClick;
            }

            _controllInputStatus.dragdirection = eMouseStatus.Nothing;

            _MouseEventsHandleViewer();
        }

        private void primViewMouseWheel(object sender, MouseEventArgs e)
        {
            float factor = QvxApp.Settings.Maps.ReverseMouseWheelZoom ? -0.5f : 0.5f;

            _controllInputStatus.x = e.X;
            _controllInputStatus.y = Height - e.Y;

            // One wheel notch (Delta 120) gives 0.5 clicks, or -0.5 when reversed. Partial
            // notches from smooth-scroll devices give a share of that.
            _controllInputStatus.wheelclicks = (float)e.Delta / SystemInformation.MouseWheelScrollDelta * factor;

            // Every wheel event overwrites state, so the map sees Wheel until the next mouse event
            // changes it.
            _controllInputStatus.state = eMouseStatus.Wheel;

            _MouseEventsHandleViewer();
        }

        private void _MouseEventsHandleViewer()
        {
            if (_map == null)
                return;
            _map.DoRenderCycle(eRenderLoopFlags.MouseEvent, _controllInputStatus);
        }

        private void _KeyEventsHandleViewer()
        {
            if (_map == null)
                return;
            _map.DoRenderCycle(eRenderLoopFlags.KeyEvent, _controllInputStatus);
        }

        private void PreviewKeyDownHandle(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                // KeyValue indexes keys directly, and slots 0 to 2 are then overwritten with Alt,
                // Control and Shift. A key code outside the array throws, and the empty catch
                // drops the whole event, including the forward to the map.
                _controllInputStatus.keys[e.KeyValue] = true;
                _controllInputStatus.keys[0] = e.Alt;
                _controllInputStatus.keys[1] = e.Control;
                _controllInputStatus.keys[2] = e.Shift;
                _controllInputStatus.keypressed = true;

                _KeyEventsHandleViewer();
            }
            catch (Exception)
            {
            }
        }

        private void PrimViewKeyUpHandler(object sender, KeyEventArgs e)
        {
            // Cleared outside the try, so a release always resets it. Unlike key down, the forward
            // below happens even when indexing fails.
            _controllInputStatus.keypressed = false;

            try
            {
                _controllInputStatus.keys[e.KeyValue] = false;
                _controllInputStatus.keys[0] = e.Alt;
                _controllInputStatus.keys[1] = e.Control;
                _controllInputStatus.keys[2] = e.Shift;
            }
            catch (Exception)
            {
            }

            // Marks the key-up as handled so it is not processed further.
            e.Handled = true;

            _KeyEventsHandleViewer();
        }

        #endregion

        #region rendering

        private void PrimView_Paint(object sender, PaintEventArgs e)
        {
            if (_map == null)
                return;
            _map.DoRenderCycle(eRenderLoopFlags.Render);
        }

        private void Resize_CallRenderEvent(object sender, EventArgs e)
        {
            // A minimised or collapsed control reports a zero size. It is skipped so the stored
            // size stays non-zero.
            if (Width == 0 || Height == 0)
                return;

            if (_map == null)
                return;

            // Changes of one pixel or less are ignored. For example, 800 to 801 keeps the old
            // size, while 800 to 802 stores the new one and requests a delayed resize render.
            // ViewportSize reports these stored values.
            if (Math.Abs(Width - _currentWidth) > 1 || Math.Abs(Height - _currentHeight) > 1)
            {
                _currentWidth = Width;
                _currentHeight = Height;
                _map.DoRenderCycle(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
            }
        }

        #endregion
    }
}
