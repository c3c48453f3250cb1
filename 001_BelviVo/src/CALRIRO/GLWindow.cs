/*
 * Hosts an OpenGL surface for a map view and turns WinForms input into render-loop requests. Every
 * mouse, key and drag event writes into one shared CurrentMouseKeysStatus object and queues a
 * render loop on the map control, passing that object along. Resize and paint events queue render
 * loops the same way. The UI thread creates the GL context in Load and then releases it. The
 * render thread calls MakeCurrentInThread, which waits for Load and then takes the context, and
 * calls DoneRender after each frame to swap buffers. The mouse, key and paint handlers use
 * mMapControl, so MakeCurrentInThread must set it before those events arrive.
 */
using System;
using System.Windows.Forms;
using SylaNor.Maps;
using OpenTK;
using OpenTK.Graphics;
using CALRIRO;
using LanraVia.Maps;
using LanraVia.Db.Style;
using System.Drawing;
using System.Runtime.InteropServices;
using OpenTK.Platform;
using SylaNor.Maps.World;
using LanraVia;
using LanraVia.DragDrop;
using BelviVo;
using BelviVo.UI.DragDrop;


namespace CALRIRO
{
	public class GLWindow : GLControl, INativeMapControl
	{
		/// <summary>
		/// Set by MakeCurrentInThread and cast to IMapControlQvx1 every time a render loop is
		/// queued.
		/// </summary>
		object mMapControl;
		bool mLoaded;
		object mSettings;
		/// <summary>
		/// Shared input snapshot that every mouse, key and drag handler updates before queueing a
		/// render loop.
		/// </summary>
		object mMouseKeyDirect;
		object mCursor;
		object myStyleFactory;
		/// <summary>
		/// Result of the last DragOver negotiation, which OnDragDrop reuses as the action to
		/// perform.
		/// </summary>
		DropAction _DropAction;
		/// <summary>
		/// Set after a mouse-up is reported so that the next MouseMove is swallowed once.
		/// </summary>
		bool mMouseMoved;
		[DllImport("User32.dll")]
		static extern IntPtr LoadCursorFromFile(string lpFileName);

		public GLWindow()
		{
			Load += GLWindow_Load;
		}

		private void GLWindow_Load(object sender, EventArgs e)
		{
			MakeCurrent();

			//we dont want blocking 
			VSync = false;

			Resize += Program_Resize;
			Paint += Program_Paint;
			PreviewKeyDown += GLWindow_KeyDown;
			KeyUp += GLWindow_KeyUp;
			MouseMove += GLWindow_MouseMove;
			MouseDown += GLWindow_MouseDown;
			MouseUp += GLWindow_MouseUp;
			MouseWheel += GLWindow_MouseWheel;

			// Dropping is enabled only when mSettings has a value.
			AllowDrop = mSettings != null;

			DragDrop += OnDragDrop;
			DragOver += OnDragOver;

			// Releases the context on the UI thread so that MakeCurrentInThread can bind it on
			// another thread; mLoaded is set only afterwards.
			Context.MakeCurrent(null);
			mLoaded = true;
		}

		public void CleanUp()
		{
			try
			{
				if (!IsDisposed)
				{
					if (Context != null)
					{
						if (Context.IsDisposed)
						{
						}
						else
						{
							Context.Dispose();
						}
					}
				}
			}
			catch (Exception ex)
			{
			}
		}

		public void SetFocus()
		{
			Focus();
		}

		private void OnDragEnter(object sender, DragEventArgs e)
		{
			OnDragOver(sender, e);
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			DropAction requested;
			// In WinForms drag events, bit 8 of KeyState is the Ctrl key, so holding Ctrl asks for
			// Copy and anything else asks for Link.
			if ((e.KeyState & 8) == 8)
				requested = DropAction.Copy;
			else
				requested = DropAction.Link;

			object o = e.Data.GetData(DataFormats.FileDrop, true);

			int iData = 0;
			// DragDropManager picks the action actually allowed, which can differ from the
			// requested one; the switch maps it to the cursor effect shown.
			_DropAction = DragDropManager.DragOver(mSettings, o as string[], requested, null, out iData);

			//could be type Move or Copy or Link
			switch (_DropAction)
			{
				case DropAction.Copy:
				case DropAction.Text:
					e.Effect = DragDropEffects.Copy;
					break;
				case DropAction.Link:
				case DropAction.Secondary:
					e.Effect = DragDropEffects.Link;
					break;
				case DropAction.Move:
					e.Effect = DragDropEffects.Move;
					break;
				default:
					e.Effect = DragDropEffects.None;
					break;
			}

			// Drag coordinates arrive in screen space and are converted to client space before the
			// y-axis flip.
			var pp = (sender as System.Windows.Forms.Control).PointToClient(new System.Drawing.Point(e.X, e.Y));
			((CurrentMouseKeysStatus)mMouseKeyDirect).x = (int)pp.X;
			// height - y cause of whacky coordinate system in opengl, top left = 0,0
			((CurrentMouseKeysStatus)mMouseKeyDirect).y = (int)(Height - pp.Y);
			((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.Mouse;
			// While dragging over the map, the drop point is reported as a plain mouse move.
			GotMouse();
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			DragDropManager.DoDragDrop(mSettings, _DropAction, -1);
		}



		private Cursor OCursor
		{
			get
			{
				if (mCursor == null)
				{
					// Loaded once and cached in mCursor; the relative path resolves against the
					// process working directory.
					IntPtr c2 = LoadCursorFromFile(@"cursors\add.cur");
					mCursor = new Cursor(c2);
				}
				return (Cursor)mCursor;
			}
		}

		public void SetCursor(string name)
		{
			// Runs on the UI thread through Eto, because cursor changes may be requested from the
			// render thread.
			Eto.Forms.Application.Instance.Invoke(() =>
			{
				if (name == "default")
				{
					this.Cursor = System.Windows.Forms.Cursors.Arrow;
				}
				else if (name == "edit.edit.generaledit.add")
				{ //add
					this.Cursor = OCursor;
				}
				else
				{
					System.IO.Stream b = QvxApp.StyleFactory.GetCursorIconStream(name);
					// The stream is disposed once the Cursor has been built from it.
					using (var s = b)
					{
						System.Windows.Forms.Cursor cursor = new System.Windows.Forms.Cursor(b);
						this.Cursor = cursor;
					}
				}
				Refresh();
			});
		}

		public void MakeCurrentInThread(SylaNor.Maps.IMapControlQvx1 mp)
		{
			mMapControl = mp;

			// Polls every 5 ms until GLWindow_Load has created and released the context.
			while (!mLoaded)
			{
				System.Threading.Thread.Sleep(5);
			}

			MakeCurrent();
			// Focus must run on the UI thread, so it is invoked from the render thread.
			Invoke(new SetFocusCallback(Focus));
		}

		public void DoneRender()
		{
			SwapBuffers();
		}

		delegate bool SetFocusCallback();

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
			// Returning true keeps arrow keys from moving focus to other controls;
			// GLWindow_KeyDown hooks PreviewKeyDown, which is raised before this method runs.
			if (keyData == System.Windows.Forms.Keys.Up || keyData == System.Windows.Forms.Keys.Down
				 || keyData == System.Windows.Forms.Keys.Left || keyData == System.Windows.Forms.Keys.Right)
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		#region mouse

		/// <summary>
		/// The keys array is indexed by KeyValue, and slots 0 to 2 also hold Alt, Control and
		/// Shift. An index out of range throws, and the exception is swallowed.
		/// </summary>
		void GLWindow_KeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			try
			{
				((CurrentMouseKeysStatus)mMouseKeyDirect).keys[e.KeyValue] = true;
				((CurrentMouseKeysStatus)mMouseKeyDirect).keys[0] = e.Alt;
				((CurrentMouseKeysStatus)mMouseKeyDirect).keys[1] = e.Control;
				((CurrentMouseKeysStatus)mMouseKeyDirect).keys[2] = e.Shift;
				((CurrentMouseKeysStatus)mMouseKeyDirect).keypressed = true;

				GotKey();
			}
			catch (Exception)
			{/*shit happens*/}
		}

		private void GLWindow_KeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				((CurrentMouseKeysStatus)mMouseKeyDirect).keys[e.KeyValue] = false;
			}
			catch (Exception)
			{ }
			((CurrentMouseKeysStatus)mMouseKeyDirect).keypressed = false;
			// keypressed is cleared and the event is queued even when clearing the key slot threw.
			e.Handled = true;
			GotKey();
		}

		void GLWindow_MouseMove(object sender, MouseEventArgs e)
		{
			if (mMouseMoved)
			{ // again the workaround for mouse down
				mMouseMoved = false;
				return;
			}

			((CurrentMouseKeysStatus)mMouseKeyDirect).x = e.X;
			((CurrentMouseKeysStatus)mMouseKeyDirect).y = Height - e.Y;
			// Moving with a button held counts as a drag and is reported as Down.
			if (((CurrentMouseKeysStatus)mMouseKeyDirect).button1 || ((CurrentMouseKeysStatus)mMouseKeyDirect).button2)
			{
				((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.Down; //drag over - means down
			}
			else
			{
				((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.Mouse; //simple move
			}
			GotMouse();
		}
		void GLWindow_MouseDown(object sender, MouseEventArgs e)
		{
			((CurrentMouseKeysStatus)mMouseKeyDirect).x = e.X;
			((CurrentMouseKeysStatus)mMouseKeyDirect).y = Height - e.Y;
			((CurrentMouseKeysStatus)mMouseKeyDirect).PutPrev();
			((CurrentMouseKeysStatus)mMouseKeyDirect).button1 = e.Button == MouseButtons.Left;
			((CurrentMouseKeysStatus)mMouseKeyDirect).button2 = e.Button == MouseButtons.Right;
			if (e.Button == MouseButtons.Left)
				((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.LMDown;
			else if (e.Button == MouseButtons.Right)
				((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.RMDown;
			((CurrentMouseKeysStatus)mMouseKeyDirect).dragdirection = eMouseStatus.Mouse;

			GotMouse();
		}

		private void GLWindow_MouseUp(object sender, MouseEventArgs e)
		{
			// A release after a drag (state Down) sends no up event; only a click without movement
			// reports LMUp or RMUp.
			if (((CurrentMouseKeysStatus)mMouseKeyDirect).state != eMouseStatus.Down)
			{
				if (((CurrentMouseKeysStatus)mMouseKeyDirect).button1)
				{
					((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.LMUp;
					mMouseMoved = true;
					GotMouse();
				}
				else if (((CurrentMouseKeysStatus)mMouseKeyDirect).button2)
				{
					((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.RMUp;
					mMouseMoved = true;
					GotMouse();
				}
			}

			// The fresh instance clears the button flags, keys and state before the next gesture.
			mMouseKeyDirect = new CurrentMouseKeysStatus();
		}

		private void GLWindow_MouseWheel(object sender, MouseEventArgs e)
		{
			((CurrentMouseKeysStatus)mMouseKeyDirect).x = e.X;
			((CurrentMouseKeysStatus)mMouseKeyDirect).y = Height - e.Y;
			((CurrentMouseKeysStatus)mMouseKeyDirect).state = eMouseStatus.ZoomWheel;
			// Example: Delta 120 with a scroll delta of 120 gives 1 × 0.5 = 0.5 clicks, or −0.5
			// when reversed; a Delta of −240 gives −1.0.
			float flip = 0.5f;

			if (QvxApp.Settings.Maps.ReverseMouseWheelZoom)
				flip *= -1f;

			((CurrentMouseKeysStatus)mMouseKeyDirect).wheelclicks = ((float)e.Delta / SystemInformation.MouseWheelScrollDelta) * flip;

			GotMouse();
		}

		#endregion



		//************************MOUSE********************************
		void GotMouse()
		{
			((IMapControlQvx1)mMapControl).QueueRenderLoop(eRenderLoopFlags.MouseEvent, (CurrentMouseKeysStatus)mMouseKeyDirect);
		}

		void GotKey()
		{
			((IMapControlQvx1)mMapControl).QueueRenderLoop(eRenderLoopFlags.KeyEvent, (CurrentMouseKeysStatus)mMouseKeyDirect);
		}

		/// <summary>
		/// Returns the last size accepted by Program_Resize, not the current Width and Height.
		/// </summary>
		public LanraVia.Primitives.Size<int> ViewportSize
		{
			get
			{
				return new LanraVia.Primitives.Size<int>(_w, _h);
			}
		}

		int _w, _h;

		void Program_Resize(object sender, EventArgs e)
		{
			// A zero-sized window, or one with no map control attached yet, queues nothing.
			if (Width == 0 || Height == 0 || mMapControl == null)
			{
				return;
			}

			//Make sure width and height are diff
			if (Math.Abs((int)Width - _w) <= 1 && Math.Abs(Height - _h) <= 1)
			{
				return;
			}

			_w = Width;
			_h = Height;
			((IMapControlQvx1)mMapControl).QueueRenderLoop(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
		}

		/// <summary>
		/// Paint only queues a render; drawing happens in the render loop, which ends with
		/// DoneRender.
		/// </summary>
		void Program_Paint(object sender, PaintEventArgs e)
		{
			if (mMapControl == null)
			{
				return;
			}
			((IMapControlQvx1)mMapControl).QueueRenderLoop(eRenderLoopFlags.Render);
		}
	}
}
