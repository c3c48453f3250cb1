using LanraVia.DragDrop;
using LanraVia.Maps;
using LanraVia.Primitives;
using BelviVo;
using BelviVo.UI.DragDrop;
using SylaNor.Maps;
using SylaNor.Maps.World;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace mp
{
	/// <summary>
	/// GLControl required as parent for gl context, UserControl allow embedding in winform and provides events
	/// INativeMapControl is our interface, through IMapControlQvx1 we can set focus and trigger render and more
	/// </summary>
	public class GLMapControl : OpenTK.GLControl, INativeMapControl
	{
		#region build-in winform events handler
		private void OnLoad(object a, EventArgs b)
		{
			this.MakeCurrent();
			this.VSync = false;
			this.Resize += OnResize;
			this.Paint += OnPaint;
			this.PreviewKeyDown += OnPreviewKeyDown;
			this.KeyUp += OnKeyUp;
			this.MouseMove += OnMouseMove;
			this.MouseDown += OnMouseDown;
			this.MouseUp += OnMouseUp;
			this.MouseWheel += OnMouseWheel;
			// Drops are accepted only when a drag-drop context exists.
			this.AllowDrop = (dragDropContext != null);
			this.DragDrop += OnDragDrop;
			this.DragOver += OnDragOver;
			// release the context so the render thread can take it
			this.Context.MakeCurrent(null);
			initialized = true;
		}
		#endregion


		#region control basics/INativeMapControl implementation

		public void CleanUp()
		{
			try
			{
				// don't know how, but sometimes control is disposed without calling out cleanup, so before it double free exc was thrown
				if (this.IsDisposed)
					return;
				if (this.Context != null && !this.Context.IsDisposed)
				{
					this.Context.Dispose();
				}
			}
			catch (Exception)
			{
				// ignored
			}
		}
		public void SetFocus()
		{
			Focus();
		}

		/// <summary>
		/// PreviewKeyDown event, records the pressed key and the modifier keys
		/// </summary>
		private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs a)
		{
			try
			{
				// Indexes 0 to 2 hold the modifier flags, so a key whose value is 0, 1 or 2 is
				// overwritten by them; an index outside the array is swallowed by the catch.
				mouse.keys[a.KeyValue] = true;
				mouse.keys[0] = a.Alt;
				mouse.keys[1] = a.Control;
				mouse.keys[2] = a.Shift;
				mouse.keypressed = true;
				SendKey();
			}
			catch (Exception)
			{
				// ignored
			}
		}

		/// <summary>
		/// KeyUp event
		/// </summary>
		private void OnKeyUp(object sender, KeyEventArgs a)
		{
			try
			{
				mouse.keys[a.KeyValue] = false;
				mouse.keys[0] = a.Alt;
				mouse.keys[1] = a.Control;
				mouse.keys[2] = a.Shift;
			}
			catch (Exception)
			{
				// ignored
			}
			mouse.keypressed = false;
			a.Handled = true;
			SendKey();
		}

		/// <summary>
		/// MouseDown event
		/// </summary>
		private void OnMouseDown(object sender, MouseEventArgs a)
		{
			mouse.x = a.X;
			// Y is flipped to a bottom-left origin to match OpenGL; with Height 600, a click at Y
			// 100 is sent as 500.
			mouse.y = Height - a.Y;
			mouse.PutPrev();
			mouse.button1 = a.Button == MouseButtons.Left;
			mouse.button2 = a.Button == MouseButtons.Right;
			if (a.Button == MouseButtons.Left)
				mouse.state = eMouseStatus.LeftDown;
			else if (a.Button == MouseButtons.Right)
				mouse.state = eMouseStatus.RightDown;
			mouse.dragdirection = eMouseStatus.None;
			SendMouse();
		}

		/// <summary>
		/// MouseMove event, the first move after a button up is skipped
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs a)
		{
			if (skipNextMove)
			{
				skipNextMove = false;
				return;
			}
			mouse.x = a.X;
			mouse.y = Height - a.Y;
			if (mouse.button1 || mouse.button2)
				mouse.state = eMouseStatus.Drag;
			else
				mouse.state = eMouseStatus.None;
			SendMouse();
		}

		/// <summary>
		/// MouseUp event
		/// </summary>
		private void OnMouseUp(object sender, MouseEventArgs a)
		{
			// A release after a drag sends no click; only a press without movement reports LeftUp
			// or RightUp.
			if (mouse.state != eMouseStatus.Drag)
			{
				if (mouse.button1)
				{
					mouse.state = eMouseStatus.LeftUp;
					// The move that follows the release is dropped so it does not replace the Up
					// state before the renderer handles it.
					skipNextMove = true;
					SendMouse();
				}
				else if (mouse.button2)
				{
					mouse.state = eMouseStatus.RightUp;
					skipNextMove = true;
					SendMouse();
				}
			}
			// Replacing the status clears the buttons, drag state and pressed keys, so every
			// gesture starts from a fresh state.
			mouse = new CurrentMouseKeysStatus();
		}

		/// <summary>
		/// MouseWheel event
		/// </summary>
		private void OnMouseWheel(object sender, MouseEventArgs a)
		{
			float onehalf = 0.5f;
			if (QvxApp.Settings.Maps.ReverseMouseWheelZoom)
				onehalf = -0.5f;
			mouse.x = a.X;
			mouse.y = Height - a.Y;
			// Each notch is half a step; with a delta of 120 and a scroll delta of 120 this gives
			// 0.5 clicks, or -0.5 when reversed.
			mouse.wheelclicks = (float)a.Delta / SystemInformation.MouseWheelScrollDelta * onehalf;
			mouse.state = eMouseStatus.ScrollWheel;
			SendMouse();
		}

		/// <summary>
		/// Call render for mouse events
		/// </summary>
		private void SendMouse()
		{
			if (map == null)
				return;
			map.EcdX(eRenderLoopFlags.MouseEvent, mouse);
		}

		/// <summary>
		/// Call render for key events
		/// </summary>
		private void SendKey()
		{
			if (map == null)
				return;
			map.EcdX(eRenderLoopFlags.KeyEvent, mouse);
		}
		#endregion

		#region resize
		/// <summary>
		/// Resize event
		/// </summary>
		private void OnResize(object a, EventArgs b)
		{
			// A zero width or height happens when the control is minimized, and it would give an
			// empty viewport.
			if (this.Width == 0 || this.Height == 0)
				return;
			if (map == null)
				return;
			// Changes of one pixel or less are ignored, so small jitter in size does not start a
			// new resize.
			if (Math.Abs(this.Width - prevWidth) <= 1 && Math.Abs(this.Height - prevHeight) <= 1)
				return;

			prevWidth = this.Width;
			prevHeight = this.Height;
			// Delayed lets the render loop merge a burst of resize events into one resize.
			map.EcdX(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
		}

		public Size<int> ViewportSize => new Size<int>(prevWidth, prevHeight);
		private int prevWidth, prevHeight;
		#endregion



		#region render (after resize)
		/// <summary>
		/// Paint event to trigger Render on map control
		/// </summary>
		private void OnPaint(object sender, PaintEventArgs a)
		{
			if (map == null)
				return;
			map.EcdX(eRenderLoopFlags.Render);
		}

		/// <summary>
		/// Swaps the buffers after rendering
		/// </summary>
		public void DoneRender()
		{
			SwapBuffers();
		}
		#endregion

		#region drag drop

		private void OnDragEnter(object sender, DragEventArgs a)
		{
			OnDragOver(sender, a);
		}

		/// <summary>
		/// asks the DragDropManager which action applies to the dragged files and shows the matching drop effect
		/// </summary>
		private void OnDragOver(object sender, DragEventArgs a)
		{
			// key state 8 = ctrl key
			DropAction suggested = LanraVia.HelperX.IsFlagSet(a.KeyState, 8) ? DropAction.LoadMap : DropAction.AddMarkers;
			object data = a.Data.GetData(DataFormats.FileDrop, true);
			// The action is kept so that OnDragDrop carries out the same action whose effect was
			// shown last.
			dropAction = DragDropManager.ReportDragOver(dragDropContext, data as string[], suggested, null, out _);

			switch (dropAction)
			{
				case DropAction.LoadMap:
				case DropAction.AddConvertLines:
					a.Effect = DragDropEffects.Copy;
					break;
				case DropAction.AddLines:
					a.Effect = DragDropEffects.Move;
					break;
				case DropAction.AddMarkers:
				case DropAction.AddConvertMarkers:
					a.Effect = DragDropEffects.Link;
					break;
				default:
					a.Effect = DragDropEffects.None;
					break;
			}

			// DragEventArgs coordinates are in screen space, so they are converted to client space
			// before the Y flip.
			System.Drawing.Point drct = (sender as Control).PointToClient(new System.Drawing.Point(a.X, a.Y));
			mouse.x = drct.X;
			mouse.y = Height - drct.Y;
			mouse.state = eMouseStatus.None;
			SendMouse();
		}

		/// <summary>
		/// once a drop has been registred this handler passes it to the DragDropManager
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs a)
		{
			DragDropManager.ProcessDrop(dragDropContext, dropAction, -1);
		}

		#endregion

		#region mouse cursors

		private static readonly string CursorFilePath = StringTable.Lookup(18822);
		private const string ArrowCursorName = "";
		private const string FileCursorName = "FILE_CURSOR";

		[DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")]
		private static extern IntPtr LoadCursorFromFile(string str);

		/// <summary>
		/// Cursor loaded from file, created on first use
		/// </summary>
		private System.Windows.Forms.Cursor FileCursor
		{
			get
			{
				if (fileCursor == null)
					fileCursor = new System.Windows.Forms.Cursor(LoadCursorFromFile(CursorFilePath));
				return fileCursor;
			}
		}

		/// <summary>
		/// change to new mouse cursor, empty string = default arrow cursor
		/// </summary>
		/// <param name="name">cursor name, passed to the style factory for the cursor file</param>
		public void SetCursor(string name)
		{
			// SetCursor can be called from the render thread, and the Cursor property must be set
			// on the UI thread.
			Eto.Forms.Application.Instance.Invoke(() =>		// directly on ui thread...
			{
				if (name == ArrowCursorName)
				{
					Cursor = System.Windows.Forms.Cursors.Arrow;
				}
				else if (name == FileCursorName)
				{
					Cursor = FileCursor;
				}
				else
				{
					Stream cs = QvxApp.StyleFactory.GetCursorIconStream(name);
					try
					{
						// The cursor is built from the stream before the stream is disposed in the
						// finally block.
						Cursor = new System.Windows.Forms.Cursor(cs);
					}
					finally
					{
						cs?.Dispose();
					}
				}
				this.Refresh();
			});
		}
		#endregion




		#region render-thread
		private delegate bool FocusCallback();

		public void MakeCurrentInThread(IMapControlQvx1 a)
		{
			map = a;
			// Waits until OnLoad has released the context; without this the render thread could
			// take the context before the UI thread gives it up.
			while (!initialized)
				Thread.Sleep(5);
			this.MakeCurrent();
			FocusCallback tc1 = new FocusCallback(this.Focus);
			// Focus must run on the UI thread that owns the control, so it is marshalled with
			// Invoke from the render thread.
			this.Invoke(tc1);
		}
		#endregion




		#region overrides
		protected override bool ProcessCmdKey(ref Message a, Keys b)
		{
			// Returning true keeps the arrow keys from moving focus to other controls, so they
			// reach PreviewKeyDown and the map.
			if (b == Keys.Right || b == Keys.Left || b == Keys.Up || b == Keys.Down)
				return true;
			return base.ProcessCmdKey(ref a, b);
		}
		#endregion

		#region variables
		private IMapControlQvx1 map;
		private bool initialized;
		private object dragDropContext;
		private CurrentMouseKeysStatus mouse;
		private object state;
		private DropAction dropAction;
		private System.Windows.Forms.Cursor fileCursor;
		private bool skipNextMove;
		#endregion
	}
}
