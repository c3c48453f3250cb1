using Eto.Forms;

namespace BelviVo.UI.Xplorer
{
    public partial class XplorerControlWithToolbar : TableLayout, IControl, ISelectionUpdater
    {
    }
}
