/*
 * Hosts an OpenTK OpenGL surface in a WinForms control and turns its mouse, keyboard, wheel and
 * file-drag input into Render calls on an IMapControlQvx1 map. On load the control wires its
 * handlers, makes the GL context current and then releases it. MakeCurrentInThread waits for that
 * load, stores the map and makes the context current on the calling thread; DoneRender then swaps
 * buffers after each frame. All input handlers write into one shared CurrentMouseKeysStatus, with
 * Y counted up from the bottom edge, and pass it on with a MouseEvent or KeyEvent flag. Cursor
 * changes are marshalled to the Eto application thread through a small CursorLoader object.
 */
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Platform;
using LanraVia.DragDrop;
using LanraVia.Maps;
using LanraVia.Primitives;
using SylaNor.Maps;
using SylaNor.Maps.World;
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using BelviVo;
using BelviVo.UI.DragDrop;
using LanraVia.Db.Style;
using System.IO;
using Point = System.Drawing.Point;
using System.Threading;
namespace Imaging
{
	/**
	 * A map control (.NET control supporting OpenGL) using OpenTK
	 */
	public class GLMapControl : GLControl, INativeMapControl
	{
		/// <summary>
		/// Set by MakeCurrentInThread. It stays null until then, so HandleResize skips its work and
		/// the mouse, key and paint handlers send nothing to the renderer.
		/// </summary>
		private IMapControlQvx1 map;
		/// <summary>
		/// Set as the last step of HandleLoad; MakeCurrentInThread polls it so the render thread
		/// cannot take the context before the UI thread has released it.
		/// </summary>
		private bool initialized;
		/// <summary>
		/// Passed to DragDropManager on every drag; when null, HandleLoad leaves AllowDrop off, so
		/// no drop reaches this control.
		/// </summary>
		private object dragDropContext;
		/// <summary>
		/// Single status object shared by every input handler. Each handler updates only its own
		/// fields and sends the whole object, so key flags and the last position travel with mouse
		/// events too.
		/// </summary>
		private CurrentMouseKeysStatus mouseStatus;
		/// <summary>
		/// Result of the latest DragOver; HandleDragDrop reuses it instead of resolving again at
		/// drop time.
		/// </summary>
		private DropAction dropAction;
		/// <summary>
		/// Cached by GetDragCursor so the cursor file is loaded only once per control.
		/// </summary>
		private Cursor dragCursor;
		/// <summary>
		/// Set after an LMUp or RMUp event so the move message that often follows a release is
		/// dropped instead of being sent as a hover.
		/// </summary>
		private bool ignoreNextMove;

		/// <summary>
		/// Last size passed on to the map as a resize; HandleResize compares the live size against
		/// these. Both stay 0 until the first accepted resize.
		/// </summary>
		private int viewportWidth;

		/**
		 * map control height
		 */
		private int viewportHeight;

		/// <summary>
		/// Asks for an RGBA context with a 24-bit depth buffer and the given MSAA sample count, at
		/// GL version 3.3; the handlers are wired when the control loads.
		/// </summary>
		public GLMapControl(string name, object dragDropContext, int msaaSamples)
			: base(new GraphicsMode(new ColorFormat(4), 24, 0, msaaSamples), 3, 3)
		{
			Name = name;
			this.dragDropContext = dragDropContext;
			// The handlers and context work wait for Load, when the window handle and its GL
			// context exist.
			Load += HandleLoad;
		}

		[DllImport("User32.dll", EntryPoint = "LoadCursorFromFile")]
		private static extern IntPtr LoadCursorFromFile(string fileName);

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleLoad(object sender, EventArgs e)
		{
			// The context must be current on the UI thread while setup runs; it is released again
			// at the end of this method.
			ActivateContext(this);
			SetVSync(this, false);
			Resize += HandleResize;
			AddPaintHandler(this, new PaintEventHandler(HandlePaint));
			AddPreviewKeyDownHandler(this, new PreviewKeyDownEventHandler(HandlePreviewKeyDown));
			AddKeyUpHandler(this, new KeyEventHandler(HandleKeyUp));
			MouseMove += HandleMouseMove;
			AddMouseDownHandler(this, new MouseEventHandler(HandleMouseDown));
			AddMouseUpHandler(this, new MouseEventHandler(HandleMouseUp));
			MouseWheel += HandleMouseWheel;
			// Drops are accepted only when a drag-drop context was given to the constructor.
			AllowDrop = dragDropContext != null;
			AddDragDropHandler(this, new DragEventHandler(HandleDragDrop));
			AddDragOverHandler(this, new DragEventHandler(HandleDragOver));
			// MakeCurrent with a null window releases the context from the UI thread, so another
			// thread can make it current.
			ActivateWindowContext(base.Context, null);
			initialized = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CleanUp()
		{
			try
			{
				// Each check guards the next: the context is read only from a live control, and
				// disposed only if it exists and is not already disposed. Any exception during
				// teardown is swallowed.
				if (!IsControlDisposed(this) && GetGraphicsContext(this) != null)
				{
					if (!IsContextDisposed(GetGraphicsContext(this)))
					{
						DisposeObject(base.Context);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFocus()
		{
			TryFocus(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDragEnter(object sender, DragEventArgs e)
		{
			HandleDragOver(sender, e);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDragOver(object sender, DragEventArgs e)
		{
			// Flag 8 in KeyState is set by WinForms while Ctrl is held, so Ctrl-drag asks for a
			// copy and a plain drag asks for a link.
			DropAction requested = HasKeyFlag(e.KeyState, 8) ? DropAction.Copy : DropAction.Link;
			// Asks for the file-drop list; when the data is not a string array, ResolveDropAction
			// receives null.
			object data = GetDragData(e.Data, DataFormats.FileDrop, true);
			int count;
			dropAction = DragDropManager.ResolveDropAction(dragDropContext, data as string[], requested, null, out count);
			// Folds the resolved action into the three effects WinForms shows: Copy and Import
			// both show a copy cursor, Link and Attach a link cursor, and any other action refuses
			// the drop.
			switch (dropAction)
			{
				case DropAction.Copy:
				case DropAction.Import:
					SetDragEffect(e, DragDropEffects.Copy);
					break;
				case DropAction.Move:
					SetDragEffect(e, DragDropEffects.Move);
					break;
				case DropAction.Link:
				case DropAction.Attach:
					e.Effect = DragDropEffects.Link;
					break;
				default:
					SetDragEffect(e, DragDropEffects.None);
					break;
			}
			// The drag position is in screen coordinates, so it is converted to client coordinates
			// first. It is then sent as a plain hover (state None) so the map can follow the
			// pointer during a drag.
			Point point = ToClientPoint(sender as Control, new Point(GetDragX(e), GetDragY(e)));
			mouseStatus.x = point.X;
			mouseStatus.y = GetControlHeight(this) - point.Y;
			mouseStatus.state = eMouseStatus.None;
			RaiseMouseEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleDragDrop(object sender, DragEventArgs e)
		{
			// Uses the action stored by the last DragOver.
			DragDropManager.PasteAsync(dragDropContext, dropAction, -1);
		}

		/// <summary>Returns the drag cursor, loading it on first use</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		private Cursor GetDragCursor()
		{
			// Win32 LoadCursorFromFile returns a handle that the Cursor wraps; the path comes from
			// the string table.
			if (AreCursorsEqual(dragCursor, null))
			{
				IntPtr handle = LoadCursorFromFile(StringTable.Lookup(18822));
				dragCursor = new Cursor(handle);
			}
			return dragCursor;
		}

		/// <summary>change cursor image</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetCursor(string name)
		{
			// The name and owner are captured in a CursorLoader so the change runs on the Eto
			// application thread, whichever thread calls this.
			CursorLoader loader = new CursorLoader();
			loader.cursorName = name;
			loader.owner = this;
			InvokeOnApplication(GetApplicationInstance(), new Action(loader.ApplyCursor));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MakeCurrentInThread(IMapControlQvx1 map)
		{
			// The map is stored before the wait, so input arriving from here on is already
			// forwarded.
			this.map = map;
			// Polls every 5 ms until HandleLoad has finished and released the context; if Load
			// never fires, this loop never ends.
			while (!initialized)
			{
				SleepThread(5);
			}
			// Takes the released context for the calling thread; Focus is then run through Invoke
			// because the control belongs to the UI thread.
			ActivateContext(this);
			FocusRequest focus = new FocusRequest(Focus);
			base.Invoke(focus);
		}

		/// <summary>
		/// Finished drawing: swaps the buffers
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DoneRender()
		{
			// Called by the renderer once a frame has been drawn with the context current on its
			// thread.
			base.SwapBuffers();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Returning true marks the arrow keys as handled, so the form does not use them to
			// move focus away from the map; the other keys keep the default handling.
			if (keyData == Keys.Right || keyData == Keys.Left || keyData == Keys.Up || keyData == Keys.Down)
			{
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			try
			{
				// The key's own slot is set first. Slots 0 to 2 are then overwritten with Alt,
				// Ctrl and Shift, so a key whose value falls in 0 to 2 is replaced by a modifier
				// flag.
				mouseStatus.keys[GetKeyValue(e)] = true;
				mouseStatus.keys[0] = IsAltDown(e);
				mouseStatus.keys[1] = IsControlDown(e);
				mouseStatus.keys[2] = IsShiftDown(e);
				mouseStatus.keypressed = true;
				// If the key value is out of range for the keys array, the exception skips this
				// call and the key-down is not sent.
				RaiseKeyEvent();
			}
			catch (Exception)
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleKeyUp(object sender, KeyEventArgs e)
		{
			try
			{
				// The same slot layout as key-down. An out-of-range key is swallowed here too, but
				// unlike key-down the release is still sent below.
				mouseStatus.keys[e.KeyValue] = false;
				mouseStatus.keys[0] = e.Alt;
				mouseStatus.keys[1] = e.Control;
				mouseStatus.keys[2] = e.Shift;
			}
			catch (Exception)
			{
			}
			mouseStatus.keypressed = false;
			e.Handled = true;
			RaiseKeyEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			// Y is flipped to count from the bottom edge; for a 400-pixel-high control, a click at
			// Y 100 is sent as y 300.
			mouseStatus.x = GetMouseX(e);
			mouseStatus.y = GetControlHeight(this) - GetMouseY(e);
			// The earlier status is saved before the button flags change, so the map can compare
			// the new press with the old one.
			PushPreviousStatus(mouseStatus);
			mouseStatus.button1 = GetMouseButton(e) == MouseButtons.Left;
			mouseStatus.button2 = GetMouseButton(e) == MouseButtons.Right;
			// A middle or other button leaves both flags false and keeps the previous state.
			if (e.Button == MouseButtons.Left)
			{
				mouseStatus.state = eMouseStatus.LMDown;
			}
			else if (GetMouseButton(e) == MouseButtons.Right)
			{
				mouseStatus.state = eMouseStatus.RMDown;
			}
			mouseStatus.dragdirection = eMouseStatus.None;
			RaiseMouseEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleMouseMove(object sender, MouseEventArgs e)
		{
			// Drops exactly one move after a non-drag release; the next move clears nothing and is
			// sent as usual.
			if (ignoreNextMove)
			{
				ignoreNextMove = false;
				return;
			}
			mouseStatus.x = e.X;
			mouseStatus.y = GetControlHeight(this) - GetMouseY(e);
			// Any move while a button flag is set counts as a drag, even a one-pixel move; the
			// release then sends no click.
			if (mouseStatus.button1 || mouseStatus.button2)
			{
				mouseStatus.state = eMouseStatus.Drag;
			}
			else
			{
				mouseStatus.state = eMouseStatus.None;
			}
			RaiseMouseEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleMouseUp(object sender, MouseEventArgs e)
		{
			// A click ends in LMUp or RMUp only if no move turned the press into a drag.
			if (mouseStatus.state != eMouseStatus.Drag)
			{
				if (mouseStatus.button1)
				{
					mouseStatus.state = eMouseStatus.LMUp;
					ignoreNextMove = true;
					RaiseMouseEvent();
				}
				else if (mouseStatus.button2)
				{
					mouseStatus.state = eMouseStatus.RMUp;
					ignoreNextMove = true;
					RaiseMouseEvent();
				}
			}
			// The status is replaced by a freshly constructed one, so the button flags and state
			// of this press do not carry into the next.
			mouseStatus = new CurrentMouseKeysStatus();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleMouseWheel(object sender, MouseEventArgs e)
		{
			// Settings are read on every wheel event, so changing the reverse-zoom option takes
			// effect without a restart.
			float factor = IsWheelZoomReversed(GetMapSettings(QvxApp.Settings)) ? -0.5f : 0.5f;
			mouseStatus.x = e.X;
			mouseStatus.y = base.Height - GetMouseY(e);
			// The delta is divided as a float, so partial notches count. For example, a delta of 240
			// with a scroll delta of 120 gives 2, and 2 × 0.5 = 1.0 click, or −1.0 when reversed.
			mouseStatus.wheelclicks = (float)e.Delta / SystemInformation.MouseWheelScrollDelta * factor;
			mouseStatus.state = eMouseStatus.ZoomWheel;
			RaiseMouseEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseMouseEvent()
		{
			// Until MakeCurrentInThread supplies the map, input updates mouseStatus but sends
			// nothing.
			if (map == null)
			{
				return;
			}
			RaiseRenderEvent(map, eRenderLoopFlags.MouseEvent, mouseStatus);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RaiseKeyEvent()
		{
			if (map == null)
			{
				return;
			}
			RaiseRenderEvent(map, eRenderLoopFlags.KeyEvent, mouseStatus);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandleResize(object sender, EventArgs e)
		{
			// A zero-sized control, such as one that is minimized, or one with no map yet, gives
			// no resize.
			if (GetControlWidth(this) == 0 || GetControlHeight(this) == 0 || map == null)
			{
				return;
			}
			// Changes of at most one pixel in both directions are ignored. With a stored 800×600
			// viewport, 801×600 is skipped, while 803×600 updates the stored size and asks for a
			// delayed resize render.
			if (Math.Abs(GetControlWidth(this) - viewportWidth) <= 1 && Math.Abs(base.Height - viewportHeight) <= 1)
			{
				return;
			}
			viewportWidth = GetControlWidth(this);
			viewportHeight = GetControlHeight(this);
			map.Render(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
		}

		/// <summary>
		/// The size last accepted by HandleResize, not the live control size; it reads 0×0 until
		/// the first accepted resize.
		/// </summary>
		public Size<int> ViewportSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new Size<int>(viewportWidth, viewportHeight);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void HandlePaint(object sender, PaintEventArgs e)
		{
			if (map == null)
			{
				return;
			}
			// Painting does no GL work on the UI thread; it only asks the map for a render.
			RaiseRender(map, eRenderLoopFlags.Render);
		}

		/// <summary>
		/// The helpers below take object arguments and cast them to the expected type; passing any
		/// other type throws InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ActivateContext(object control)
		{
			((GLControl)control).MakeCurrent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetVSync(object control, bool enabled)
		{
			((GLControl)control).VSync = enabled;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddPaintHandler(object control, object handler)
		{
			((Control)control).Paint += (PaintEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddPreviewKeyDownHandler(object control, object handler)
		{
			((Control)control).PreviewKeyDown += (PreviewKeyDownEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddKeyUpHandler(object control, object handler)
		{
			((Control)control).KeyUp += (KeyEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseDownHandler(object control, object handler)
		{
			((Control)control).MouseDown += (MouseEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMouseUpHandler(object control, object handler)
		{
			((Control)control).MouseUp += (MouseEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDragDropHandler(object control, object handler)
		{
			((Control)control).DragDrop += (DragEventHandler)handler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddDragOverHandler(object control, object handler)
		{
			((Control)control).DragOver += (DragEventHandler)handler;
		}

		/// <summary>
		/// A null window releases the context from the current thread instead of binding it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ActivateWindowContext(object context, object window)
		{
			((IGraphicsContext)context).MakeCurrent((IWindowInfo)window);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlDisposed(object control)
		{
			return ((Control)control).IsDisposed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetGraphicsContext(object control)
		{
			return ((GLControl)control).Context;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsContextDisposed(object context)
		{
			return ((IGraphicsContext)context).IsDisposed;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeObject(object value)
		{
			((IDisposable)value).Dispose();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool TryFocus(object control)
		{
			return ((Control)control).Focus();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool HasKeyFlag(int value, int flag)
		{
			return LanraVia.HelperX.IsFlagSet(value, flag);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetDragData(object data, object format, bool autoConvert)
		{
			return ((IDataObject)data).GetData((string)format, autoConvert);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetDragEffect(object args, DragDropEffects effect)
		{
			((DragEventArgs)args).Effect = effect;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDragX(object args)
		{
			return ((DragEventArgs)args).X;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetDragY(object args)
		{
			return ((DragEventArgs)args).Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Point ToClientPoint(object control, Point point)
		{
			return ((Control)control).PointToClient(point);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlHeight(object control)
		{
			return ((Control)control).Height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AreCursorsEqual(object first, object second)
		{
			// Compares Cursor references with the Cursor equality operator; comparing with null
			// tells whether the drag cursor has been loaded.
			return (Cursor)first == (Cursor)second;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetApplicationInstance()
		{
			return Eto.Forms.Application.Instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InvokeOnApplication(object application, object action)
		{
			((Eto.Forms.Application)application).Invoke((Action)action);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SleepThread(int milliseconds)
		{
			// Blocks the calling thread; MakeCurrentInThread uses it with 5 ms steps.
			Thread.Sleep(milliseconds);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetKeyValue(object args)
		{
			return ((PreviewKeyDownEventArgs)args).KeyValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsAltDown(object args)
		{
			return ((PreviewKeyDownEventArgs)args).Alt;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlDown(object args)
		{
			return ((PreviewKeyDownEventArgs)args).Control;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsShiftDown(object args)
		{
			return ((PreviewKeyDownEventArgs)args).Shift;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetMouseX(object args)
		{
			return ((MouseEventArgs)args).X;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetMouseY(object args)
		{
			return ((MouseEventArgs)args).Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void PushPreviousStatus(object status)
		{
			((CurrentMouseKeysStatus)status).PutPrev();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static MouseButtons GetMouseButton(object args)
		{
			return ((MouseEventArgs)args).Button;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMapSettings(object settings)
		{
			return ((BelviVo.Settings.Settings)settings).Maps;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsWheelZoomReversed(object mapSettings)
		{
			return ((BelviVo.Settings.MapSettings)mapSettings).ReverseMouseWheelZoom;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseRenderEvent(object map, eRenderLoopFlags flags, object status)
		{
			((IMapControlQvx1)map).Render(flags, (CurrentMouseKeysStatus)status);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlWidth(object control)
		{
			return ((Control)control).Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void RaiseRender(object map, eRenderLoopFlags flags)
		{
			((IMapControlQvx1)map).Render(flags);
		}

		/// <summary>
		/// Carries the cursor name and the control into the Eto Invoke call, where ApplyCursor runs
		/// on the application thread.
		/// </summary>
		private sealed class CursorLoader
		{
			public string cursorName;
			public GLMapControl owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal void ApplyCursor()
			{
				// One looked-up name selects the standard arrow and another the cached drag
				// cursor; any other name is read as an icon stream from the style factory.
				if (AreNamesEqual(cursorName, StringTable.Lookup(49168)))
				{
					owner.Cursor = (Cursor)GetArrowCursor();
				}
				else if (AreNamesEqual(cursorName, GetResourceString(49156)))
				{
					owner.Cursor = owner.GetDragCursor();
				}
				else
				{
					// The stream is disposed as soon as the Cursor has been built from it.
					using (Stream stream = (Stream)GetCursorStream(QvxApp.StyleFactory, cursorName))
					{
						owner.Cursor = new Cursor(stream);
					}
				}
				// Refreshes the control so the new cursor and the map surface are redrawn at once.
				RefreshControl(owner);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static bool AreNamesEqual(object first, object second)
			{
				return (string)first == (string)second;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetArrowCursor()
			{
				return Cursors.Arrow;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetResourceString(int id)
			{
				return StringTable.Lookup(id);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static object GetCursorStream(object factory, object name)
			{
				return ((MarkStyleFactory<Eto.Drawing.Bitmap>)factory).GetCursorIconStream((string)name);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal static void RefreshControl(object control)
			{
				((Control)control).Refresh();
			}
		}

		/// <summary>
		/// Matches Control.Focus, so MakeCurrentInThread can pass it to Invoke.
		/// </summary>
		private delegate bool FocusRequest();
	}
}
