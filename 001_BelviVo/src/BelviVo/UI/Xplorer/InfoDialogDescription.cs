using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The description page of the details dialog: the page the navigation opens on a route it
    /// asks the user to check before it starts.
    /// </summary>
    public class InfoDialogDescription : Panel
    {
    }
}
