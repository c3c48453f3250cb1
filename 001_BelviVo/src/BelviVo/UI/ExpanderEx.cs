using BelviVo.Settings;
using BelviVo.UI.Controls;
using Eto.Forms;

namespace BelviVo.UI
{
    public class ExpanderEx: Expander
    {
        /// <summary>An expander named name, expanded or not at the start; open false keeps it from being opened.</summary>
        public ExpanderEx(string name, bool expanded, bool open)
        {
            ID = name;
            Expanded = expanded;
            Enabled = open;
        }

        /// <summary>
        /// Hides the base Content, so padding is cleared only when assigned through an ExpanderEx
        /// reference.
        /// </summary>
        public new Control Content
        {
            get {
                return base.Content;
            }
            set
            {
                if(value is  Panel)
                {
                    (value as Panel).Padding = 0;
                    base.Content = value;
                }
                else
                {
                    base.Content = value;
                }
            }
        }
    }
}
