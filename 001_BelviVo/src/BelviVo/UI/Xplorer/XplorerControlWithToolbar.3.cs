using Eto.Forms;
using Imaging;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout, IControl, ISelectionUpdater
    {
    }
}
