using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The navigation page of the details dialog: the page that shows the route being navigated.
    /// </summary>
    public class InfoDialogNavigation : Panel
    {
    }
}
