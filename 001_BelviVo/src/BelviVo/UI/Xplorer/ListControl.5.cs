using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.DragDrop;

namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Panel, IDragDrop
    {
        internal async Task<bool> SelectWithOptionsAsync(Selection selection, Control control = null, bool keepselecteditems = false)
        {
            var updater = new SelectionUpdater { Owner = this, keepselecteditems = keepselecteditems };

            // A request raised by the list itself is ignored, so the list does not reselect in
            // response to its own selection.
            if (control == _list)
                return false;

            if (_treeItem == null)
                return false;

            if (selection == null || selection.Count == 0)
                return false;

            // Accept the selection only when its first item is the displayed folder itself or a
            // direct child of it; otherwise the list is left untouched.
            if (!selection.MarkExFirstItem.IsSame(_treeItem.MarkEx) &&
                !UID.Create(selection.MarkExFirstItem).Parent.IsEqual(_treeItem.Uid))
                return false;

            // The update runs on the UI thread, and the returned task is awaited.
            await Eto.Forms.Application.Instance.Invoke<Task>(updater.UpdateSelectionAsync);
            return true;
        }

        internal async Task ApplySelectionAsync(Selection selection)
        {
            var iets = _list?.DataStore as QueryCursor;
            if (iets == null)
            {
                await SelectWithOptionsAsync(selection, null, true);
                return;
            }

            if (!iets.hRh(selection))
            {
                if (_treeItem.MarkEx.IsSame(selection.MarkExFirstItem))
                    await SelectWithOptionsAsync(selection, null, true);
                return;
            }

            // Suppress event handlers while rows are reloaded and the old selection is restored.
            _noEvents = true;

            var selrows = _list?.SelectedRows.ToList();

            var r = iets.RefreshMarks(selection);
            _list.ReloadData(r);

            _list.SelectedRows = selrows;

            _noEvents = false;
        }

        internal async Task<bool> RefreshInfo()
        {
            ResetState();
            return await SelectWithOptionsAsync(_selection, null, true);
        }
    }
}
