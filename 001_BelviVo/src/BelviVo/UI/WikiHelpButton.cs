/*
 * A "?" link button that opens the help page for its link on click, with a tooltip built from a
 * fixed prefix and localized title.
 */
using Eto.Drawing;
using Eto.Forms;

using LanraVia.Localization;

namespace BelviVo.UI
{
    public class WikiHelpButton : LinkButton
    {
        public WikiHelpButton(string wikilink)
        {
            Text = "?";
            base.Click += (s, e) =>
            {
                Helper.OpenHelpPage(wikilink);
            };
            var helppage = "ovhelppage";
            ToolTip = helppage + AppResources.HelpPageTitle;
        }
    }
}
