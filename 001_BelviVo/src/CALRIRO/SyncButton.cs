/*
 * Button that writes a usage-log entry on every click, before its Click handlers run.
 */
using System;
using Eto.Forms;

namespace CALRIRO {
public class SyncButton : Button {
	protected override void OnClick(EventArgs a) {
		string s = Text;
		if (string.IsNullOrEmpty(s))
			s = ToolTip;
		// With no text or tooltip, the label becomes a dash and the width, e.g. "- 80".
		if (string.IsNullOrEmpty(s))
			s = "-" + s + " " + Width.ToString();
		UsageLog.Write(UsageLog.Kind.ButtonClick, s, 0, "");
		base.OnClick(a);
	}
}
}
