using System.Threading.Tasks;
using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The search over the databases, in a window of its own beside the main window.
    /// </summary>
    public class StorageSearchDialog : Form
    {
        public StorageSearchDialog()
        {
            Content = BelviVo.Search.MultiSearchControl.InstanceCreate;
        }

        public Task ShowModelessAsync(Control owner)
        {
            Owner = owner as Window;
            Show();
            return Task.CompletedTask;
        }
    }
}
