/*
 * Shows text read-only in a FormEx window; text is cast, not converted, so a non-string argument
 * throws InvalidCastException.
 */
using Eto.Forms;
using BelviVo.UI.Controls;

namespace BelviVo.UI
{
    public class MessageInfoDialog
    {
        public static void ShowMessageInfo(object text, string title = "Info")
        {
            var infotext = new TextArea
            {
                ReadOnly = true,
                Text = (string)text
            };


            var layout = StandardLayouts.CreateTableFromRows(new object[] { infotext });
            var formEx = new FormEx(title, layout, true, true);

            formEx.Show();
        }
    }
}
