using System;
using Eto.Forms;

namespace BelviVo.UI.Controls
{
	public class FormEx : Form
	{
		bool _restorePosition;

		/// <summary>
		/// A window with the given content; with restoreposition it opens where a window of its
		/// type was last closed.
		/// </summary>
		public FormEx(string title, Control content, bool restoreposition, bool resizable)
		{
			Title = title;
			Content = content;
			_restorePosition = restoreposition;
			Resizable = resizable;
		}

		protected override void OnPreLoad(EventArgs e)
		{
			base.OnPreLoad(e);
			if (_restorePosition)
				EtoHelper.LoadWindowPosition(this);
		}
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			// Saving on close lets the next OnPreLoad reopen the form where it was.
			if (_restorePosition)
				EtoHelper.SaveWindowPosition(this);
		}
	}
}
