/*
 * A button whose click first passes a label to e45.YxQ under UserAction, taking Text, then
 * ToolTip, then a B6X.rmQz string plus Width, before normal click handling.
 */
using Eto.Forms;
using System;

namespace mp
{
    public class SyncButton : Eto.Forms.Button
    {
        protected override void OnClick(EventArgs eventArgs)
        {
            string text = Text;
            if (string.IsNullOrEmpty(text))
            {
                text = ToolTip;
            }

            if (string.IsNullOrEmpty(text))
            {
                text = B6X.rmQz(37340) + Width.ToString();
            }

            e45.YxQ(e45.N8t.UserAction, text, 0, "");
            base.OnClick(eventArgs);
        }
    }
}
