/*
 * Hosts a map renderer on an OpenGL WinForms control, turning keyboard, mouse, wheel,
 * drag-and-drop, resize and paint events into one shared CurrentMouseKeysStatus that is posted,
 * with render-loop flags, through mapControl.TqCC. On Load the control makes its GL context
 * current, attaches its handlers and then releases the context. MakeCurrentInThread waits for that
 * load to finish, stores the map control and takes the context on the calling thread. DoneRender
 * swaps buffers after each frame. Mouse y values are flipped so the origin is bottom-left.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK;
using LanraVia.Maps;
using LanraVia.Primitives;
using BelviVo.UI.DragDrop;
using SylaNor.Maps;
using SylaNor.Maps.World;
using System.Threading;
using LanraVia.DragDrop;
using Point = System.Drawing.Point;


namespace LanraVia.Map.WinFormsMapCtrl
{
    #region Zusammenfassung von MapControlWinForms

    public class MapControlWinForms : GLControl, INativeMapControl
    {
        /// <summary>
        /// Win32 import that loads a cursor file into a native handle, which CustomCursor wraps.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern IntPtr LoadCursorFromFile(string fileName);

        /// <summary>
        /// Has the bool() shape of Control.Focus so Focus can be passed to Invoke.
        /// </summary>
        private delegate bool FocusCallback();

        /// <summary>
        /// Set by MakeCurrentInThread; HandleResize and HandlePaint check it for null before use.
        /// </summary>
        private IMapControlQvx1 mapControl;
        /// <summary>
        /// Set last in HandleLoad, after the handlers are attached and the context is released;
        /// MakeCurrentInThread polls it.
        /// </summary>
        private bool isLoaded = false;
        private object dropTarget;
        /// <summary>
        /// The one mutable input snapshot, updated by every handler and replaced with a fresh
        /// instance on each mouse-up.
        /// </summary>
        private CurrentMouseKeysStatus mouseStatus = new CurrentMouseKeysStatus();
        private object userData;
        /// <summary>
        /// Result of the latest drag-over evaluation, reused when the drop happens.
        /// </summary>
        private DropAction lastDropAction;
        private Cursor customCursor;
        /// <summary>
        /// Set after a click's button-up event is sent, so the next move event is dropped.
        /// </summary>
        private bool skipNextMove = false;
        /// <summary>
        /// Size last accepted by HandleResize; ViewportSize reads these two fields.
        /// </summary>
        private int viewportWidth;
        private int viewportHeight;

        #region Konstruktion der Klasse

        public MapControlWinForms()
        {
            // GL setup waits for Load, when the control's handle and context exist.
            Load += HandleLoad;
        }

        private void HandleLoad(object sender, EventArgs e)
        {
            MakeCurrent();
            VSync = false;

            Resize += HandleResize;
            Paint += HandlePaint;
            PreviewKeyDown += HandlePreviewKeyDown;
            this.KeyUp += HandleKeyUp;
            MouseMove += HandleMouseMove;
            MouseDown += HandleMouseDown;
            MouseUp += HandleMouseUp;
            MouseWheel += HandleMouseWheel;

            // Dropping is enabled only if a drop target is present at load time.
            AllowDrop = dropTarget != null;
            DragDrop += HandleDragDrop;
            DragOver += HandleDragOver;

            // Releases the context from this thread so MakeCurrentInThread can make it current
            // elsewhere; a GL context can be current on only one thread at a time.
            Context.MakeCurrent(null);

            isLoaded = true;
        }
        #endregion

        #region ICleanUpQvx Members

        public void CleanUp()
        {
            try
            {
                // Guards against disposing twice; any exception is swallowed so cleanup never
                // throws.
                if (!IsDisposed && Context != null && !Context.IsDisposed)
                {
                    Context.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region ISetFocusQvx Members

        public void SetFocus()
        {
            Focus();
        }

        #endregion

        #region ISetCursorQvx Members

        private void ForwardDragEvent(object sender, DragEventArgs e)
        {
            HandleDragOver(sender, e);
        }

        private void HandleDragOver(object sender, DragEventArgs e)
        {
            DropAction da;

            // Bit 8 of KeyState is the Ctrl key, so Ctrl proposes Copy and a plain drag proposes
            // Link.
            if ((e.KeyState & 8) != 0)
            {
                da = DropAction.Copy;
            }
            else
            {
                da = DropAction.Link;
            }

            object dataStream = e.Data.GetData(DataFormats.FileDrop, true);
            int iDropped;
            // The action the manager returns, not the proposed one, sets e.Effect and is kept for
            // HandleDragDrop.
            lastDropAction = DragDropManager.QNf(dropTarget, dataStream as string[], da, null, out iDropped);

            // CopyLink shows as Copy and MoveLink as Link; any other result refuses the drop.
            switch (lastDropAction)
            {
                case DropAction.Copy:
                case DropAction.CopyLink:
                    e.Effect = DragDropEffects.Copy;
                    break;
                case DropAction.Move:
                    e.Effect = DragDropEffects.Move;
                    break;
                case DropAction.Link:
                case DropAction.MoveLink:
                    e.Effect = DragDropEffects.Link;
                    break;
                default:
                    e.Effect = DragDropEffects.None;
                    break;
            }

            // Drag coordinates are screen-based, so they are converted to client space and flipped
            // like the other mouse handlers, e.g. height 400 and client y 100 give y 300; state
            // None reports plain pointer movement.
            Point screenPoint = (sender as Control).PointToClient(new Point(e.X, e.Y));
            mouseStatus.x = screenPoint.X;
            mouseStatus.y = Height - screenPoint.Y;
            mouseStatus.state = eMouseStatus.None;
            SendMouseEvent();
        }

        private void HandleDragDrop(object sender, DragEventArgs e)
        {
            // Does not re-evaluate the data; it reuses the action from the last drag-over.
            DragDropManager.UN0(dropTarget, lastDropAction, -1);
        }

        private Cursor CustomCursor
        {
            get
            {
                // Loaded once on first use and cached.
                if (customCursor == null)
                {
                    IntPtr handle = LoadCursorFromFile("<custom-cursor-file>");
                    customCursor = new Cursor(handle);
                }
                return customCursor;
            }
        }

        public void SetCursor(string cursorName)
        {
            // Runs the cursor change through the Eto application's Invoke so the control is
            // touched on the UI thread.
            Eto.Forms.Application.Instance.Invoke(delegate
            {
                if (cursorName == "<arrow-cursor>")
                {
                    this.Cursor = Cursors.Arrow;
                }
                else if (cursorName == "<custom-cursor>")
                {
                    this.Cursor = CustomCursor;
                }
                else
                {
                    // Any other name is resolved by the style factory, and the stream is disposed
                    // once the cursor has been built from it.
                    var iconstream = BelviVo.QvxApp.StyleFactory.GetCursorIconStream(cursorName);

                    using (Stream stream = (iconstream as Stream))
                    {
                        this.Cursor = new Cursor(stream);
                    }
                }

                // Repainting raises Paint, which posts a Render request.
                Refresh();
            });
        }
        #endregion

        #region INativeMapControl Members

        public void MakeCurrentInThread(IMapControlQvx1 control)
        {
            mapControl = control;

            // Busy-waits in 5 ms steps until HandleLoad has finished, so the context is taken only
            // after the load handler has released it.
            while (!isLoaded)
            {
                Thread.Sleep(5);
            }

            MakeCurrent();

            // Focus runs on the control's thread through Invoke, which blocks until it returns.
            FocusCallback focusCallback = new FocusCallback(Focus);
            Invoke(focusCallback);
        }

        public void DoneRender()
        {
            // Presents the back buffer after a frame; with VSync off the swap does not wait for
            // the display.
            SwapBuffers();
        }

        #endregion

        #region Control Members

        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // Arrow keys return true, so they are kept from default focus navigation while other
            // keys get normal processing.
            if (keyData != Keys.Down && keyData != Keys.Up && keyData != Keys.Right && keyData != Keys.Left)
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }
            return true;
        }

        private void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            try
            {
                // The array is indexed by key code, while slots 0–2 hold the Alt, Control and
                // Shift flags; exceptions are swallowed so key handling cannot throw.
                mouseStatus.keys[e.KeyValue] = true;
                mouseStatus.keys[0] = e.Alt;
                mouseStatus.keys[1] = e.Control;
                mouseStatus.keys[2] = e.Shift;
                mouseStatus.keypressed = true;

                SendKeyEvent();
            }
            catch (Exception)
            {
            }
        }

        private void HandleKeyUp(object sender, KeyEventArgs e)
        {
            mouseStatus.keys[e.KeyValue] = false;
            mouseStatus.keys[0] = e.Alt;
            mouseStatus.keys[1] = e.Control;
            mouseStatus.keys[2] = e.Shift;
            mouseStatus.keypressed = false;
            // Marked handled so the key-up goes no further.
            e.Handled = true;

            SendKeyEvent();
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            mouseStatus.x = e.X;
            // Flips y to a bottom-left origin, e.g. height 600 and e.Y 10 give 590.
            mouseStatus.y = Height - e.Y;

            // Called after the new position is set and before the button state changes.
            mouseStatus.PutPrev();

            mouseStatus.button1 = e.Button == MouseButtons.Left;
            mouseStatus.button2 = e.Button == MouseButtons.Right;

            if (e.Button == MouseButtons.Left)
            {
                mouseStatus.state = eMouseStatus.Button1Down;
            }
            else if (e.Button == MouseButtons.Right)
            {
                mouseStatus.state = eMouseStatus.Button2Down;
            }
            // Drag direction is cleared on every press.
            mouseStatus.dragdirection = eMouseStatus.None;

            SendMouseEvent();
        }

        private void HandleMouseMove(object sender, MouseEventArgs e)
        {
            // Drops exactly one move after a click's button-up was sent.
            if (skipNextMove)
            {
                skipNextMove = false;
                return;
            }

            mouseStatus.x = e.X;
            mouseStatus.y = Height - e.Y;

            // Moving with either button held counts as a drag.
            if (mouseStatus.button1 || mouseStatus.button2)
            {
                mouseStatus.state = eMouseStatus.Drag;
            }
            else
            {
                mouseStatus.state = eMouseStatus.None;
            }

            SendMouseEvent();
        }

        private void HandleMouseUp(object sender, MouseEventArgs e)
        {
            // A release that ends a drag sends no up event; only a press with no move in between
            // yields Button1Up or Button2Up, with left checked first.
            if (mouseStatus.state != eMouseStatus.Drag)
            {
                if (mouseStatus.button1)
                {
                    mouseStatus.state = eMouseStatus.Button1Up;
                    skipNextMove = true;
                    SendMouseEvent();
                }
                else if (mouseStatus.button2)
                {
                    mouseStatus.state = eMouseStatus.Button2Up;
                    skipNextMove = true;
                    SendMouseEvent();
                }
            }

            // Always resets the snapshot, clearing buttons, held keys and drag state.
            mouseStatus = new CurrentMouseKeysStatus();
        }

        private void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            float factor;
            if (BelviVo.QvxApp.Settings.Maps.ReverseMouseWheelZoom)
            {
                factor = -0.5f;
            }
            else
            {
                factor = 0.5f;
            }

            mouseStatus.x = e.X;
            mouseStatus.y = Height - e.Y;
            // Wheel delta is scaled to notches and then by the factor, e.g. one notch of 120 gives
            // 120/120 × 0.5 = 0.5, or −0.5 when reversed.
            mouseStatus.wheelclicks = (float)e.Delta / SystemInformation.MouseWheelScrollDelta * factor;
            mouseStatus.state = eMouseStatus.Zoom;

            SendMouseEvent();
        }

        private void SendMouseEvent()
        {
            // The same snapshot instance is passed on every call and keeps being changed
            // afterwards.
            mapControl.TqCC(eRenderLoopFlags.MouseEvent, mouseStatus);
        }

        private void SendKeyEvent()
        {
            mapControl.TqCC(eRenderLoopFlags.KeyEvent, mouseStatus);
        }

        private void HandleResize(object sender, EventArgs e)
        {
            // Zero sizes and resizes before the map control is set are ignored.
            if (Width == 0 || Height == 0 || mapControl == null)
            {
                return;
            }

            // Changes of one pixel or less are ignored, e.g. 800→801 posts nothing but 800→802
            // posts a delayed resize.
            if (Math.Abs(Width - viewportWidth) > 1 || Math.Abs(Height - viewportHeight) > 1)
            {
                viewportWidth = Width;
                viewportHeight = Height;

                mapControl.TqCC(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
            }
        }

        private void HandlePaint(object sender, PaintEventArgs e)
        {
            // Paints that arrive before MakeCurrentInThread has run are ignored.
            mapControl?.TqCC(eRenderLoopFlags.Render);
        }

        #endregion

        #region INativeMapWindow Members

        /// <summary>
        /// Stays 0×0 until HandleResize first accepts a size.
        /// </summary>
        public Size<int> ViewportSize => new Size<int>(viewportWidth, viewportHeight);
        #endregion
    }
    #endregion
}
