using System;
using Eto.Forms;

namespace BelviVo.UI.Controls
{
	public class FormEx : Form
	{
		bool _restorePosition;

		protected override void OnPreLoad(EventArgs e)
		{
			base.OnPreLoad(e);
			if (_restorePosition)
				this.ReStorePos();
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
				this.StorePos();
		}
	}
}
