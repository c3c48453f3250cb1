/*
 * Logs a hint on every click, using the button text, else its tooltip, else a fixed label followed
 * by the width, and then runs the normal click handling.
 */
using System;
using Eto.Drawing;
using Eto.Forms;

namespace nP
{
	public class SyncButton : Button
	{
		protected override void OnClick(EventArgs a)
		{
			string message = Text;

			if (string.IsNullOrEmpty(message))
				message = ToolTip;

			if (string.IsNullOrEmpty(message))
			{
				string fullText = "QvTextResource.EnsureHyphenation:";
				int width = Width;
				message = $"{fullText}{width}";
			}

			Tool.Log(Tool.ToT.Hint, message, 0, "");

			base.OnClick(a);
		}
	}
}
