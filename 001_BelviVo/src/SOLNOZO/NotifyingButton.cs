/*
 * A button that sends a SHOW_HELP notification naming itself by its text, tooltip or width before
 * its normal click handling runs.
 */
using System;
using System.Runtime.CompilerServices;
using Eto.Forms;

namespace SOLNOZO
{
    public class NotifyingButton : Button
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Handles Eto.Forms.Button.OnClick events.
        /// Override this method to handle this event in derived classes. 
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            // Falls back from Text to ToolTip to a fixed prefix plus Width, so the notification
            // always carries a non-empty label.
            string text;
            text = this.Text;
            if (string.IsNullOrEmpty(text))
            {
                text = this.ToolTip;
            }

            if (string.IsNullOrEmpty(text))
            {
                text = p31.wPlS(32402) + this.Width.ToString();
            }
            BXR.sqC(BXR.Ox2.SHOW_HELP, text, 0, "");

            // Runs after the notification, so Click subscribers see the event only once it has
            // been sent.
            base.OnClick(e);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NotifyingButton() => g3U.X6TCvz();
    }
}
