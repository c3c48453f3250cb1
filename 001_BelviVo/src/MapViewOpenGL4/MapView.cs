/*
 * Turns an OpenTK GL surface into an input and render front end for a map receiver. Mouse, wheel,
 * keyboard and drag-over events are written into one shared `_status` object, with Y flipped so 0
 * is the bottom edge. That object is then passed to `_receiver.paoo` with a `MouseEvent` or
 * `KeyEvent` flag, while resize and paint send `Resize|Delayed` and `Render` flags. `MapView_Load`
 * binds the GL context, wires the handlers, releases the context and then sets `_initialized`.
 * `MakeCurrentInThread` waits for that flag, stores the receiver and binds the context to its
 * calling thread, where `DoneRender` swaps buffers.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK.Graphics.OpenGL;
using BelviVo;
using cq;

namespace MapViewOpenGL4
{
    public class MapView : OpenTK.GLControl , SylaNor.Maps.World.INativeMapControl
    {
        /// <summary>
        /// Assigned only by `MakeCurrentInThread`; resize and paint return early while it is null,
        /// but the mouse and key paths expect it to be set already.
        /// </summary>
        private SylaNor.Maps.IMapControlQvx1 _receiver;
        /// <summary>
        /// Set as the last step of `MapView_Load`, after the context is released;
        /// `MakeCurrentInThread` polls it.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Decides `AllowDrop` once at load time and is handed to both `qZP` and `BZA`.
        /// </summary>
        private object _dropTarget;
        /// <summary>
        /// Shared status filled in by every input handler; each mouse up replaces it with a fresh
        /// instance, clearing the buttons, the keys and the state.
        /// </summary>
        private LanraVia.Maps.CurrentMouseKeysStatus _status;
        private object _owner;
        /// <summary>
        /// Action returned by `qZP` on the latest drag-over, reused when the drop happens.
        /// </summary>
        private LanraVia.DragDrop.DropAction _dropAction;
        private Cursor _mycursor;
        /// <summary>
        /// Set after a click or right-click is reported, so the next `MouseMove` is swallowed and
        /// only clears it.
        /// </summary>
        private bool _isMouseDown;
        /// <summary>
        /// Last size accepted by `MapView_Resize`, used for its one-pixel tolerance and returned by
        /// `ViewportSize`.
        /// </summary>
        private int _viewport_width;
        private int _viewport_height;

        [DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")]
        private static extern IntPtr LoadCursorFromFile(string APath);

        /// <summary>
        /// Matches the `bool` return of `Control.Focus`, so `Focus` can be passed to `Invoke`.
        /// </summary>
        private delegate bool FocusCallback();

        private void MapView_Load(object sender, EventArgs e)
        {
            base.MakeCurrent();
            this.VSync = false;
            this.Resize += new EventHandler(MapView_Resize);
            this.Paint += new PaintEventHandler(MapView_Paint);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(MapView_PreviewKeyDown);
            this.KeyUp += new KeyEventHandler(MapView_KeyUp);
            this.MouseMove += new MouseEventHandler(MapView_MouseMove);
            this.MouseDown += new MouseEventHandler(MapView_MouseDown);
            this.MouseUp += new MouseEventHandler(MapView_MouseUp);
            this.MouseWheel += new MouseEventHandler(MapView_MouseWheel);
            // Fixed here from `_dropTarget`; later changes to that field do not toggle dropping.
            this.AllowDrop = _dropTarget != null;
            this.DragDrop += new DragEventHandler(MapView_DragDrop);
            this.DragOver += new DragEventHandler(MapView_DragOver);
            // Releases the context from the loading thread so `MakeCurrentInThread` can bind it on
            // its own thread.
            this.Context.MakeCurrent(null);
            _initialized = true;
        }

        /// <summary>
        /// Disposes the GL context only while the control and the context are both undisposed; any
        /// exception is ignored.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                if (!this.IsDisposed)
                {
                    if ((this.Context != null) && (!this.Context.IsDisposed))
                    {
                        this.Context.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetFocus()
        {
            this.Focus();
        }

        private void MapView_DragEnter(object sender, DragEventArgs e)
        {
            MapView_DragOver(sender, e);
        }

        /// <summary>
        /// Asks `qZP` which drop action applies to the dragged file list, turns that action into
        /// the drag cursor effect and also reports the pointer as a plain mouse event.
        /// </summary>
        private void MapView_DragOver(object sender, DragEventArgs e)
        {
            LanraVia.DragDrop.DropAction action;
            // key state 8: Ctrl is held
            if (LanraVia.HelperX.IsFlagSet(e.KeyState, 8))
            {
                action = LanraVia.DragDrop.DropAction.Copy;
            }
            else
            {
                action = LanraVia.DragDrop.DropAction.Link;
            }
            // `as string[]` yields null when the data is not a file list, and that null is passed
            // on to `qZP`.
            object files = e.Data.GetData(DataFormats.FileDrop, true);
            int result;
            _dropAction = BelviVo.UI.DragDrop.DragDropManager.qZP(_dropTarget, files as string[], action, null, out result);

            // `Import` shows the copy effect and `Open` the link effect; any other action refuses
            // the drop.
            switch (_dropAction)
            {
                case LanraVia.DragDrop.DropAction.Copy:
                case LanraVia.DragDrop.DropAction.Import:
                    e.Effect = DragDropEffects.Copy;
                    break;
                case LanraVia.DragDrop.DropAction.Move:
                    e.Effect = DragDropEffects.Move;
                    break;
                case LanraVia.DragDrop.DropAction.Link:
                case LanraVia.DragDrop.DropAction.Open:
                    e.Effect = DragDropEffects.Link;
                    break;
                default:
                    e.Effect = DragDropEffects.None;
                    break;
            }

            // Converts screen to client coordinates and flips Y: with a height of 400, client y
            // 100 becomes 300.
            Point p = (sender as Control).PointToClient(new Point(e.X, e.Y));
            _status.x = p.X;
            _status.y = this.Height - p.Y;
            _status.state = LanraVia.Maps.eMouseStatus.normal;

            DoMouseEvent();
        }

        private void MapView_DragDrop(object sender, DragEventArgs e)
        {
            // Carries out the action chosen by the last drag-over rather than recomputing it.
            BelviVo.UI.DragDrop.DragDropManager.BZA(_dropTarget, _dropAction, -1);
        }

        /// <summary>
        /// Compares `APath` with two fixed strings that select the arrow cursor or the cached file
        /// cursor; any other value is loaded as a cursor from `StyleFactory`. Each branch runs
        /// through Eto's `Invoke` and repaints.
        /// </summary>
        public void SetCursor(string APath)
        {
            if (APath == QCu.rDrO(48092))
            {
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    this.Cursor = Cursors.Arrow;
                    this.Refresh();
                });
            }
            else if (APath == QCu.rDrO(48080))
            {
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    this.Cursor = bY0();
                    this.Refresh();
                });
            }
            else
            {
                Eto.Forms.Application.Instance.Invoke(() =>
                {
                    // The `finally` disposes the stream even if building the `Cursor` throws.
                    System.IO.Stream stream = null;
                    try
                    {
                        stream = BelviVo.QvxApp.StyleFactory.GetCursorIconStream(APath);
                        {
                            this.Cursor = new Cursor(stream);
                        }
                    }
                    finally
                    {
                        if (stream != null)
                            stream.Dispose();
                    }
                    this.Refresh();
                });
            }
        }

        /// <summary>
        /// Spins in 5 ms sleeps until `MapView_Load` has run, then makes the context current on the
        /// calling thread and focuses the control through `Invoke`.
        /// </summary>
        public void MakeCurrentInThread(SylaNor.Maps.IMapControlQvx1 AReceiver)
        {
            _receiver = AReceiver;
            while (!_initialized)
            {
                System.Threading.Thread.Sleep(5);
            }
            this.MakeCurrent();
            FocusCallback focus = new FocusCallback(this.Focus);
            this.Invoke(focus);
        }



        public void DoneRender()
        {
            this.SwapBuffers();
        }


        /// <summary>
        /// Reports the arrow keys as handled by returning true, so base processing never sees them;
        /// all other keys go to the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message AMessage, Keys ACmdKey)
        {
            if ((ACmdKey != Keys.Left) &&
                (ACmdKey != Keys.Up) &&
                (ACmdKey != Keys.Right) &&
                (ACmdKey != Keys.Down))
            {
                return base.ProcessCmdKey(ref AMessage, ACmdKey);
            }
            return (true);
        }


        /// <summary>
        /// Marks the key in `keys` by its key value, then overwrites slots 0 to 2 with Alt, Control
        /// and Shift. Any exception is swallowed and no key event is sent.
        /// </summary>
        private void MapView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                _status.keys[e.KeyValue] = true;
                _status.keys[0] = e.Alt;
                _status.keys[1] = e.Control;
                _status.keys[2] = e.Shift;
                _status.keypressed = true;

                DoKeyEvent();
            }
            catch (Exception)
            {
            }
        }

        private void MapView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // A failure here is swallowed, but `keypressed` is still cleared and the key event
                // is still sent.
                _status.keys[e.KeyValue] = false;
                _status.keys[0] = e.Alt;
                _status.keys[1] = e.Control;
                _status.keys[2] = e.Shift;
            }
            catch (Exception)
            {
            }
            _status.keypressed = false;
            e.Handled = true;

            DoKeyEvent();
        }

        /// <summary>
        /// Records the press position before `PutPrev`. Left sets `like_push` and right sets
        /// `move_with`; other buttons keep the previous state.
        /// </summary>
        private void MapView_MouseDown(object sender, MouseEventArgs e)
        {
            _status.x = e.X;
            _status.y = this.Height - e.Y;
            _status.PutPrev();
            _status.button1 = e.Button == System.Windows.Forms.MouseButtons.Left;
            _status.button2 = e.Button == System.Windows.Forms.MouseButtons.Right;

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                _status.state = LanraVia.Maps.eMouseStatus.like_push;
            }
            else
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                _status.state = LanraVia.Maps.eMouseStatus.move_with;
            }
            _status.dragdirection = LanraVia.Maps.eMouseStatus.normal;

            DoMouseEvent();
        }

        private void MapView_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                _isMouseDown = false;
                return;
            }
            _status.x = e.X;
            _status.y = this.Height - e.Y;

            // Any held button gives `moving`, which later stops `MapView_MouseUp` from reporting a
            // click.
            if (_status.button1)
            {
                _status.state = LanraVia.Maps.eMouseStatus.moving;
            }
            else
            if (_status.button2)
            {
                _status.state = LanraVia.Maps.eMouseStatus.moving;
            }
            else
            {
                _status.state = LanraVia.Maps.eMouseStatus.normal;
            }
            DoMouseEvent();
        }

        private void MapView_MouseUp(object sender, MouseEventArgs e)
        {
            // Press and release without moving: left gives `like_push` then `click`, right gives
            // `move_with` then `rightclick`. A press, a move and a release gives no click event.
            if (_status.state != LanraVia.Maps.eMouseStatus.moving)
            {
                if (_status.button1)
                {
                    _status.state = LanraVia.Maps.eMouseStatus.click;
                    _isMouseDown = true;
                    DoMouseEvent();
                }
                else
                if (_status.button2)
                {
                    _status.state = LanraVia.Maps.eMouseStatus.rightclick;
                    _isMouseDown = true;
                    DoMouseEvent();
                }
            }
            _status = new LanraVia.Maps.CurrentMouseKeysStatus();
        }

        private void MapView_MouseWheel(object sender, MouseEventArgs e)
        {
            float tDir;
            if(QvxApp.Settings.Maps.ReverseMouseWheelZoom)
            {
                tDir = -0.5f;
            }else{
                tDir= 0.5f;
            }
            // One notch of 120 with a scroll delta of 120 gives 0.5 wheel clicks, or -0.5 when the
            // reverse-zoom setting is on.
            _status.wheelclicks = ((float)e.Delta) / ((float)System.Windows.Forms.SystemInformation.MouseWheelScrollDelta) * tDir;

            _status.x = e.X;
            _status.y = this.Height - e.Y;

            _status.state = LanraVia.Maps.eMouseStatus.wheel;

            DoMouseEvent();
        }


        /// <summary>
        /// Mouse and key events share the same `_status` instance; only the flag tells them apart.
        /// </summary>
        private void DoMouseEvent()
        {
            _receiver.paoo(SylaNor.Maps.World.eRenderLoopFlags.MouseEvent, _status);
        }

        private void DoKeyEvent()
        {
            _receiver.paoo(SylaNor.Maps.World.eRenderLoopFlags.KeyEvent, _status);
        }


        /// <summary>
        /// Ignores resizes before a receiver exists and zero sizes. With 800x600 stored, 801x601 is
        /// ignored, while 803x600 is stored and sends `Resize|Delayed`.
        /// </summary>
        private void MapView_Resize(object sender, EventArgs e)
        {
            if (_receiver == null) return;
            if (this.Width == 0) return;
            if (this.Height == 0) return;
            if ((Math.Abs(this.Width - _viewport_width) <= 1) &&
                (Math.Abs(this.Height - _viewport_height) <= 1)) return;
            _viewport_width = this.Width;
            _viewport_height = this.Height;

            _receiver.paoo(SylaNor.Maps.World.eRenderLoopFlags.Resize | SylaNor.Maps.World.eRenderLoopFlags.Delayed);
        }

        /// <summary>
        /// Returns 0x0 until a resize has been accepted.
        /// </summary>
        public LanraVia.Primitives.Size<int> ViewportSize
        {
            get
            {
                return new LanraVia.Primitives.Size<int>(_viewport_width, _viewport_height);
            }
        }

        private void MapView_Paint(object sender, PaintEventArgs e)
        {
            if (_receiver == null) return;
            _receiver.paoo(SylaNor.Maps.World.eRenderLoopFlags.Render);
        }

        /// <summary>
        /// Loads the cursor file through `LoadCursorFromFile` on the first call and returns the
        /// cached `Cursor` after that.
        /// </summary>
        private Cursor bY0()
        {
            if (_mycursor == null)
            {
                IntPtr cursor = LoadCursorFromFile(QCu.rDrO(19910));
                _mycursor = new Cursor(cursor);
            }
            return _mycursor;
        }

    }
}
