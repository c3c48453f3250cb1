using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// What a control that owns a ListPresenter adds to it: its handling of a new selection, of a
    /// double click, of the focus and of the context menu.
    /// </summary>
    public interface IPresenterExtra
    {
        Task<bool> ProcessSelectionChanged(Selection selection);

        /// <summary>True when the double click was handled.</summary>
        bool ProcessDoubleClick();

        void GotFocus();

        void ContextmenuOpening(MenuItemCollection items, ListPresenterItem item);
    }
}
