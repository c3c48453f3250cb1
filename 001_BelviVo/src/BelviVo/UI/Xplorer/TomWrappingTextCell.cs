/*
 * A custom cell whose control is a label with fixed instruction text, set to wrap by word.
 */
using Eto.Forms;
using Eto.Drawing;
using System.Runtime.InteropServices;
using QvWpd.Resources;

namespace BelviVo.UI.Xplorer
{
    internal class TomWrappingTextCell : CustomCell
    {
        protected override Control OnCreateCell(CellEventArgs args)
        {
			var label = new Label { Text = T._("Enter the password above, then type @!restart to apply and restart") };
			// Word wrapping lets the long instruction break across lines at word boundaries.
			label.Wrap = WrapMode.Word;
            return label;
        }
    }
}
