/*
 * Connects an OpenTK GL surface to a map render loop held in an IMapControlQvx1: input, resize and
 * paint events are turned into eRenderLoopFlags requests through FY6K, and file drops go to
 * DragDropManager. Control_Load hooks the handlers and then releases the GL context, and
 * MakeCurrentInThread waits for that before taking the context on its own calling thread. Mouse
 * and key state live in one shared CurrentMouseKeysStatus that each event updates and passes on,
 * and mouse-up replaces it with a new one. Until MakeCurrentInThread stores the map control, the
 * forwarding handlers return without doing anything.
 */
using System;
using System.Windows.Forms;
using OpenTK;
using LanraVia.DragDrop;
using LanraVia.Maps;
using BelviVo;
using BelviVo.UI.DragDrop;
using SylaNor.Maps;
using SylaNor.Maps.World;

namespace id
{
	public class GLMapControl : GLControl, INativeMapControl
	{
		#region Fields

		/// <summary>
		/// Set only by MakeCurrentInThread; HandleMouse, HandleKey, Control_Resize and
		/// Control_Paint return early while it is null.
		/// </summary>
		private IMapControlQvx1 myMapControl;
		/// <summary>
		/// Set as the last step of Control_Load; MakeCurrentInThread polls it so it cannot take the
		/// context before the load handler has released it.
		/// </summary>
		private bool MyFormLoadDone;
		/// <summary>
		/// Dropping is enabled at load only when this is non-null, and it is passed to
		/// DragDropManager as the drop target.
		/// </summary>
		private object MyMap;
		private CurrentMouseKeysStatus MyMouseKeysStatus = new CurrentMouseKeysStatus();
		/// <summary>
		/// Result of the last DragOver check, reused by DragDrop so the drop runs the same action
		/// the cursor showed while hovering.
		/// </summary>
		private DropAction myDragDropAction;

		#endregion

		#region Constructor

		public GLMapControl()
		{
			Load += Control_Load;
		}

		private void Control_Load(object a, EventArgs b)
		{
			MakeCurrent();
			VSync = false;

			Resize += Control_Resize;
			Paint += Control_Paint;
			PreviewKeyDown += Control_PreviewKeyDown;
			KeyUp += Control_KeyUp;
			MouseMove += Control_MouseMove;
			MouseDown += Control_MouseDown;
			MouseUp += Control_MouseUp;
			MouseWheel += Control_MouseWheel;

			AllowDrop = MyMap != null;
			DragDrop += Control_DragDrop;
			DragOver += Control_DragOver;

			Context.MakeCurrent(null);

			// Set only after the handlers are hooked and the context is released, so a thread
			// waiting in MakeCurrentInThread sees a finished load.
			MyFormLoadDone = true;
		}

		#endregion

		#region Natives on Disposed

		public void CleanUp()
		{
			try
			{
				if (!IsDisposed)
				{
					if (Context != null)
					{
						if (!Context.IsDisposed)
						{
							Context.Dispose();
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Natives  on request

		public void SetFocus()
		{
			// an existing method of winforms UserControl
			// else no input will reach this control
			Focus();
		}

		#endregion

		#region Natives - Drag Drop

		private void Control_DragEnter(object a, DragEventArgs b)
		{
			Control_DragOver(a, b);
		}

		private void Control_DragDrop(object a, DragEventArgs b)
		{
			// now the real work
			DragDropManager.Ca5(MyMap, myDragDropAction, -1);
		}

		private void Control_DragOver(object a, DragEventArgs b)
		{
			int errors_count;
			DropAction requestedAction;
			// In WinForms drag events, KeyState bit 8 is the Ctrl key: holding Ctrl asks for Copy,
			// otherwise Link is asked for.
			if ((b.KeyState & 8) != 0)
			{
				requestedAction = DropAction.Copy;
			}
			else
			{
				requestedAction = DropAction.Link;
			}

			// When the dragged data is not a file list, the "as string[]" cast gives null.
			object dropTarget = b.Data.GetData(DataFormats.FileDrop, true);
			myDragDropAction = DragDropManager.paT(MyMap, dropTarget as string[], requestedAction, null, out errors_count);

			// AssignToQueryLayer shows the copy cursor and BackgroundMap the link cursor; any
			// other action shows no effect and refuses the drop.
			switch (myDragDropAction)
			{
			case DropAction.Copy:
			case DropAction.AssignToQueryLayer:
				b.Effect = DragDropEffects.Copy;
				break;
			case DropAction.Move:
				b.Effect = DragDropEffects.Move;
				break;
			case DropAction.Link:
			case DropAction.BackgroundMap:
				b.Effect = DragDropEffects.Link;
				break;
			default:
				b.Effect = DragDropEffects.None;
				break;
			}
		}

		#endregion

		#region Natives - Cursor

		private Cursor? myCursor;

		/// <summary>
		/// Loaded from file on first use and then reused for every later "MouseDrag" request.
		/// </summary>
		private Cursor MyCustomCursor
		{
			get
			{
				if (myCursor == null)
				{
					var hcursor = LoadCursorFromFile($@"c:\Windows\Cursors\vpok.cur");
					myCursor = new Cursor(hcursor);
				}

				return myCursor;
			}
		}

		[System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")]
		private static extern IntPtr LoadCursorFromFile(string fileName);

		/// <summary>
		/// The update runs through the Eto application Invoke; "WaitPointer" shows the arrow,
		/// "MouseDrag" the custom cursor, and any other name is loaded as a stream from the style
		/// factory, which is disposed once the Cursor is built.
		/// </summary>
		public void SetCursor(string cc)
		{
			Eto.Forms.Application.Instance.Invoke(UpdateCursor);

			void UpdateCursor()
			{
				string currentcursor = cc;
				if (currentcursor == @"WaitPointer")
				{
					Cursor = System.Windows.Forms.Cursors.Arrow;
				}
				else if (currentcursor == @"MouseDrag")
				{
					Cursor = MyCustomCursor;
				}
				else
				{
					using (System.IO.Stream filestream = QvxApp.StyleFactory.GetCursorIconStream(currentcursor))
					{
						Cursor = new Cursor(filestream);
					}
				}

				Refresh();
			}
		}

		#endregion

		#region Natives - Native callbacks

		/// <summary>
		/// Called from the rendering thread: it stores the map control, sleeps in 5 ms steps until
		/// Load has finished, makes the GL context current on the calling thread, then runs Focus
		/// on the UI thread through Invoke.
		/// </summary>
		public void MakeCurrentInThread(IMapControlQvx1 mcq)
		{
			myMapControl = mcq;

			while (!MyFormLoadDone)
			{
				// waits for Load event to be through
				System.Threading.Thread.Sleep(5);
			}

			MakeCurrent();
			var mi = new MakeCurrentDelegate(Focus);
			Invoke(mi);
		}

		/// <summary>
		/// Paint only asks for a render; the frame is shown when the render loop calls this to swap
		/// buffers.
		/// </summary>
		public void DoneRender()
		{
			SwapBuffers();
		}

		#endregion

		#region Handle keys

		/// <summary>
		/// Returning true stops arrow keys from moving focus away; PreviewKeyDown has already run
		/// before this, so the map still gets them.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Handle special keys, and return true if the key was handled
			if (keyData == Keys.Right || keyData == Keys.Up || keyData == Keys.Left || keyData == Keys.Down)
			{
				return true;
			}
			else
			{
				// Call the base class implementation
				return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		private void Control_PreviewKeyDown(object a, PreviewKeyDownEventArgs e)
		{
			try
			{
				// A KeyValue beyond the keys array throws here; the catch swallows it and
				// HandleKey is skipped for that press.
				MyMouseKeysStatus.keys[e.KeyValue] = true;
				MyMouseKeysStatus.keys[0] = e.Alt;
				MyMouseKeysStatus.keys[1] = e.Control;
				MyMouseKeysStatus.keys[2] = e.Shift;
				MyMouseKeysStatus.keypressed = true;
				HandleKey();
			}
			catch (Exception)
			{
				// just to catch bad key
			}
		}

		private void Control_KeyUp(object a, KeyEventArgs e)
		{
			try
			{
				MyMouseKeysStatus.keys[e.KeyValue] = false;
				MyMouseKeysStatus.keys[0] = e.Alt;
				MyMouseKeysStatus.keys[1] = e.Control;
				MyMouseKeysStatus.keys[2] = e.Shift;
			}
			catch (Exception)
			{
				// just to catch bad key
			}
			// Outside the try, so a release is always reported, even when the array update failed.
			MyMouseKeysStatus.keypressed = false;
			e.Handled = true;
			HandleKey();
		}

		#endregion

		#region Handle mouse long drag

		// after a click has been handled the next mouse move event is swallowed
		private bool myDragHasStarted = false;

		private void Control_MouseMove(object a, MouseEventArgs e)
		{
			if (myDragHasStarted)
			{
				myDragHasStarted = false;
				return;
			}

			MyMouseKeysStatus.x = e.X;
			// Y is flipped to a bottom-left origin: with Height 600, e.Y 100 gives y 500.
			MyMouseKeysStatus.y = Height - e.Y;

			// are we dragging - is any button pressed??
			if (MyMouseKeysStatus.button1)
			{
				MyMouseKeysStatus.state = eMouseStatus.Drag;
			}
			else if (MyMouseKeysStatus.button2)
			{
				MyMouseKeysStatus.state = eMouseStatus.Drag;
			}
			else
			{
				MyMouseKeysStatus.state = eMouseStatus._none;
			}

			HandleMouse();
		}

		private void Control_MouseUp(object a, MouseEventArgs e)
		{
			// When no move switched the state to Drag, the press was a click; the flag set next
			// swallows the following move event.
			if (MyMouseKeysStatus.state != eMouseStatus.Drag)
			{
				if (MyMouseKeysStatus.button1)
				{
					// single left button click - but without drag - we want this to select stuff
					MyMouseKeysStatus.state = eMouseStatus.LeftClickOnly;
					myDragHasStarted = true;
					HandleMouse();
				}
				else if (MyMouseKeysStatus.button2)
				{
					MyMouseKeysStatus.state = eMouseStatus.RightClickOnly;
					myDragHasStarted = true;
					HandleMouse();
				}
			}

			// A fresh object clears buttons, keys, state and position before the next gesture.
			MyMouseKeysStatus = new CurrentMouseKeysStatus();
		}

		private void Control_MouseWheel(object a, MouseEventArgs e)
		{
			float sc;
			if (QvxApp.Settings.Maps.ReverseMouseWheelZoom)
				sc = -.5f;
			else
				sc = .5f;

			// One standard notch (Delta 120, scroll delta 120) gives 0.5 clicks, or -0.5 with
			// reversed zoom.
			MyMouseKeysStatus.wheelclicks = (float)e.Delta / SystemInformation.MouseWheelScrollDelta * sc;
			MyMouseKeysStatus.x = e.X;
			MyMouseKeysStatus.y = Height - e.Y;
			MyMouseKeysStatus.state = eMouseStatus.MouseWheelEvent;
			HandleMouse();
		}

		#endregion

		#region Mouse HandleMouse and HandleKey

		private void HandleMouse()
		{
			if (myMapControl == null)
			{
				return;
			}
			myMapControl.FY6K(eRenderLoopFlags.MouseEvent, MyMouseKeysStatus);
		}

		private void HandleKey()
		{
			if (myMapControl == null)
			{
				return;
			}
			myMapControl.FY6K(eRenderLoopFlags.KeyEvent, MyMouseKeysStatus);
		}

		#endregion

		#region OnResize

		private void Control_Resize(object a, EventArgs e)
		{
			if (Width == 0 || Height == 0)
			{
				return;
			}

			if (myMapControl == null)
			{
				return;
			}

			// Changes of at most one pixel in both directions are ignored: 800x600 to 801x600
			// sends nothing and keeps 800x600 stored.
			if (Math.Abs(Width - myViewportWidth) <= 1 && Math.Abs(Height - myViewportHeight) <= 1)
			{
				return;
			}

			myViewportWidth = Width;
			myViewportHeight = Height;

			// Sizes are stored only once a map control is set, so the first resize after attaching
			// is always reported.
			myMapControl.FY6K(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
		}

		/// <summary>
		/// size of the control as of the last handled resize
		/// </summary>
		public LanraVia.Primitives.Size<int> ViewportSize => new LanraVia.Primitives.Size<int>(myViewportWidth, myViewportHeight);

		private int myViewportWidth;
		private int myViewportHeight;

		#endregion

		#region OnRender

		private void Control_Paint(object a, PaintEventArgs pe)
		{
			if (myMapControl == null)
			{
				return;
			}
			myMapControl.FY6K(eRenderLoopFlags.Render);
		}

		#endregion

		/// <summary>
		/// Matches Focus, which returns bool, so it can be passed to Invoke.
		/// </summary>
		private delegate bool MakeCurrentDelegate();

		#region Handle mouse button pressed

		private void Control_MouseDown(object a, MouseEventArgs e)
		{
			MyMouseKeysStatus.x = e.X;
			MyMouseKeysStatus.y = Height - e.Y;

			// The position is updated before PutPrev is called.
			MyMouseKeysStatus.PutPrev();

			MyMouseKeysStatus.button1 = e.Button == MouseButtons.Left;
			MyMouseKeysStatus.button2 = e.Button == MouseButtons.Right;

			// A middle or other button sets neither button flag and leaves the state as it was.
			if (e.Button == MouseButtons.Left)
			{
				MyMouseKeysStatus.state = eMouseStatus.DragStart;
			}
			else if (e.Button == MouseButtons.Right)
			{
				MyMouseKeysStatus.state = eMouseStatus.DragZoomStart;
			}

			MyMouseKeysStatus.dragdirection = eMouseStatus._none;
			HandleMouse();
		}

		#endregion
	}
}
