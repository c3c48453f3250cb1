using BelviVo.Settings;
using BelviVo.UI.Controls;
using Eto.Forms;

namespace BelviVo.UI
{
    public class ExpanderEx: Expander
    {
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
