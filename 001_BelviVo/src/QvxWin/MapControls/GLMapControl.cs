/*
 * Turns the WinForms events of an OpenGL map surface into requests for a render loop held in TmK,
 * with mouse and key state collected in the shared FmG object. Load wires the handlers and then
 * releases the GL context. Setting bmL lets MakeCurrentInThread, which runs on another thread,
 * take the context once load is done. Every mouse, key, resize and paint event is sent to the loop
 * through VPTE, and is dropped while TmK is null. Drag-and-drop asks DragDropManager for an action
 * while hovering and applies that same action on drop.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using OpenTK;
using LanraVia;
using LanraVia.DragDrop;
using LanraVia.Maps;
using LanraVia.Primitives;
using BelviVo;
using BelviVo.UI.DragDrop;
using SylaNor.Maps;
using SylaNor.Maps.World;

namespace QvxWin.MapControls;

public partial class GLMapControl : GLControl, INativeMapControl
{
	private void OnControlLoad(object sender, EventArgs e)
	{
		// The context is held only long enough to set VSync and is released at the end, so the
		// render thread can claim it.
		MakeCurrent();
		VSync = false;
		this.MouseWheel += HandleMouseWheel;
		this.MouseMove += HandleMouseMove;
		this.MouseDown += HandleMouseDown;
		this.MouseUp += HandleMouseUp;
		this.KeyUp += HandleKeyUp;
		this.PreviewKeyDown += HandlePreviewKeyDown;
		// Dropping is only allowed when Hm6 is already set at load time.
		base.AllowDrop = Hm6 != null;
		this.DragOver += HandleDragOver;
		this.DragDrop += HandleDragDrop;
		this.Resize += HandleResize;
		this.Paint += HandlePaint;
		base.Context.MakeCurrent(null);
		// Set last, because MakeCurrentInThread waits for this flag before calling MakeCurrent.
		bmL = true;
	}

	public void CleanUp()
	{
		try
		{
			if (base.IsDisposed)
			{
				return;
			}
			// The context is disposed only while the control and context are still live, and any
			// exception is swallowed.
			if (base.Context != null && !base.Context.IsDisposed)
			{
				base.Context.Dispose();
			}
		}
		catch (Exception)
		{
		}
	}

	public void SetFocus()
	{
		Focus();
	}

	private void HandleDragEnter(object sender, DragEventArgs e)
	{
		HandleDragOver(sender, e);
	}

	private void HandleDragOver(object sender, DragEventArgs e)
	{
		// KeyState bit 8 is the Ctrl key, so holding Ctrl picks action 1 and otherwise action 3 is
		// used.
		DropAction action = HelperX.IsFlagSet(e.KeyState, 8) ? (DropAction)1 : (DropAction)3;
		object fileNames = e.Data.GetData(DataFormats.FileDrop, autoConvert: true);
		int fileCount;
		// The result is kept in nmo so HandleDragDrop applies the action that was last shown
		// during hover.
		nmo = DragDropManager.Xlr(Hm6, fileNames as string[], action, null, out fileCount);
		switch (nmo)
		{
		case (DropAction)1:
		case (DropAction)4:
			e.Effect = DragDropEffects.Copy;
			break;
		case (DropAction)2:
			e.Effect = DragDropEffects.Move;
			break;
		case (DropAction)3:
		case (DropAction)5:
			e.Effect = DragDropEffects.Link;
			break;
		default:
			e.Effect = DragDropEffects.None;
			break;
		}
	}

	private void HandleDragDrop(object sender, DragEventArgs e)
	{
		DragDropManager.JlP(Hm6, nmo, -1);
	}

	private Cursor DefaultCursor
	{
		get
		{
			// Created on first use and cached in mm4.
			if (mm4 == null)
			{
				IntPtr handle = yml(GetProtectedString(35734));
				mm4 = new Cursor(handle);
			}
			return mm4;
		}
	}

	public void SetCursor(string cursor)
	{
		// The body runs through the Eto application's Invoke.
		Eto.Forms.Application.Instance.Invoke(new Action(() =>
		{
			if (cursor == GetProtectedString(68762))
			{
				base.Cursor = Cursors.Arrow;
			}
			else if (cursor == GetProtectedString(68750))
			{
				base.Cursor = DefaultCursor;
			}
			else
			{
				// Any other name is loaded from the style factory's stream, which is disposed once
				// the Cursor is built.
				using (Stream stream = QvxApp.StyleFactory.GetCursorIconStream(cursor))
				{
					base.Cursor = new Cursor(stream);
				}
			}
			Refresh();
		}));
	}

	public void MakeCurrentInThread(IMapControlQvx1 mapcontrol)
	{
		TmK = mapcontrol;
		// Polls every 5 ms until OnControlLoad has finished and released the context.
		while (!bmL)
		{
			Thread.Sleep(5);
		}
		MakeCurrent();
		Invoke(new Func<bool>(base.Focus));
	}

	public void DoneRender()
	{
		SwapBuffers();
	}

	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		// Arrow keys are claimed here so WinForms does not use them to move focus;
		// HandlePreviewKeyDown still sees them first.
		if (keyData == Keys.Left || keyData == Keys.Down || keyData == Keys.Up || keyData == Keys.Right)
		{
			return true;
		}
		return base.ProcessCmdKey(ref msg, keyData);
	}

	private void HandlePreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
	{
		try
		{
			// The array is indexed by key code, with slots 0–2 holding Alt, Ctrl and Shift. An
			// out-of-range code throws, and the event is then dropped.
			FmG.keys[e.KeyValue] = true;
			FmG.keys[0] = e.Alt;
			FmG.keys[1] = e.Control;
			FmG.keys[2] = e.Shift;
			FmG.keypressed = true;
			SendKeyEvent();
		}
		catch (Exception)
		{
		}
	}

	private void HandleKeyUp(object sender, KeyEventArgs e)
	{
		e.Handled = true;
		try
		{
			FmG.keys[e.KeyValue] = false;
			FmG.keys[0] = e.Alt;
			FmG.keys[1] = e.Control;
			FmG.keys[2] = e.Shift;
		}
		catch (Exception)
		{
		}
		// These lines sit outside the try, so the release is still sent if the array update
		// throws.
		FmG.keypressed = false;
		SendKeyEvent();
	}

	private void HandleMouseDown(object sender, MouseEventArgs e)
	{
		FmG.x = e.X;
		// Y is flipped to count from the bottom: with Height 400, a click at Y=100 gives y=300.
		FmG.y = base.Height - e.Y;
		FmG.PutPrev();
		FmG.button1 = e.Button == MouseButtons.Left;
		FmG.button2 = e.Button == MouseButtons.Right;
		if (e.Button == MouseButtons.Left)
		{
			FmG.state = (eMouseStatus)2;
		}
		else if (e.Button == MouseButtons.Right)
		{
			FmG.state = (eMouseStatus)3;
		}
		FmG.dragdirection = (eMouseStatus)0;
		SendMouseEvent();
	}

	private void HandleMouseMove(object sender, MouseEventArgs e)
	{
		// HandleMouseUp sets gmB after a click, so the first move after that click is skipped.
		if (gmB)
		{
			gmB = false;
			return;
		}
		FmG.x = e.X;
		FmG.y = base.Height - e.Y;
		if (FmG.button1)
		{
			FmG.state = (eMouseStatus)6;
		}
		else if (FmG.button2)
		{
			FmG.state = (eMouseStatus)6;
		}
		else
		{
			FmG.state = (eMouseStatus)0;
		}
		SendMouseEvent();
	}

	private void HandleMouseUp(object sender, MouseEventArgs e)
	{
		// State 6 means the pointer moved while pressed, so a drag ends without sending a click
		// state.
		if (FmG.state != (eMouseStatus)6)
		{
			if (FmG.button1)
			{
				FmG.state = (eMouseStatus)4;
				gmB = true;
				SendMouseEvent();
			}
			else if (FmG.button2)
			{
				FmG.state = (eMouseStatus)5;
				gmB = true;
				SendMouseEvent();
			}
		}
		// A fresh status object after each release keeps button flags from carrying into later
		// moves.
		FmG = new CurrentMouseKeysStatus();
	}

	private void HandleMouseWheel(object sender, MouseEventArgs e)
	{
		float factor = QvxApp.Settings.Maps.ReverseMouseWheelZoom ? -0.5f : 0.5f;
		FmG.x = e.X;
		FmG.y = base.Height - e.Y;
		// Converts the delta to notches, then scales by half. One notch of 120 gives 0.5, or -0.5
		// when reversed; a delta of 60 gives 0.25.
		FmG.wheelclicks = (float)e.Delta / SystemInformation.MouseWheelScrollDelta * factor;
		FmG.state = (eMouseStatus)11;
		SendMouseEvent();
	}

	private void SendMouseEvent()
	{
		if (TmK == null)
		{
			return;
		}
		TmK.VPTE(eRenderLoopFlags.MouseEvent, FmG);
	}

	private void SendKeyEvent()
	{
		if (TmK == null)
		{
			return;
		}
		TmK.VPTE(eRenderLoopFlags.KeyEvent, FmG);
	}

	private void HandleResize(object sender, EventArgs e)
	{
		if (base.Width == 0 || base.Height == 0)
		{
			return;
		}
		if (TmK == null)
		{
			return;
		}
		// Only size changes larger than one pixel are sent, for example 800→802 but not 800→801.
		// Smaller changes leave Emg and rm0 unchanged.
		if (Math.Abs(base.Width - Emg) > 1 || Math.Abs(base.Height - rm0) > 1)
		{
			Emg = base.Width;
			rm0 = base.Height;
			TmK.VPTE(eRenderLoopFlags.Resize | eRenderLoopFlags.Delayed);
		}
	}

	/// <summary>
	/// Gives the last size sent to the render loop, not the live client size.
	/// </summary>
	public Size<int> ViewportSize => new Size<int>(Emg, rm0);

	private void HandlePaint(object sender, PaintEventArgs e)
	{
		if (TmK == null)
		{
			return;
		}
		TmK.VPTE(eRenderLoopFlags.Render);
	}

	private static string GetProtectedString(int id)
	{
		return (string)hHR.fIHj(id);
	}
}
