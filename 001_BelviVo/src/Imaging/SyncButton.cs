/*
 * Eto button that reports each click as a usage event before raising the usual Click.
 */
using System;
using Eto.Forms;

namespace Imaging
{
    public class SyncButton : Eto.Forms.Button
    {
        protected override void OnClick(EventArgs e)
        {
            var caption = this.Text;
            if (string.IsNullOrEmpty(caption))
                caption = this.ToolTip;
            // Without text or tooltip, the label becomes a looked-up string plus the button's
            // width.
            if (string.IsNullOrEmpty(caption))
                caption = StringTable.Lookup(13704) + this.Width.ToString();
            UsageStatisticsReporter.SendUsageReport(UsageStatisticsReporter.UsageEventKind.ButtonClick, caption, 0, "");
            base.OnClick(e);
        }

    }
}
