/*
 * A read-only multi-line Eto text area painted with the system control background, plus a helper
 * that places it in a table row.
 */
using Eto.Drawing;
using Eto.Forms;

using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI
{
	public class TextBoxReadonly : TextArea
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TextBoxReadonly()
		{
			ReadOnly = true;
			BackgroundColor = SystemColors.Control;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableRow CreateRow()
		{
			var r = new TableRow(this);
			// The row stretches to fill spare vertical space in its table layout.
			r.ScaleHeight = true;
			return r;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
		}
	}
}
