/*
 * Keeps the list's row selection in step with a selection of marks. SelectWithOptionsAsync checks
 * that the selection belongs to the current tree item or one of its direct children, then selects
 * the matching rows on the UI thread through a SelectionUpdater. ApplySelectionAsync refreshes the
 * marks in the cursor's rows when the cursor already holds any of them, and otherwise falls back
 * to SelectWithOptionsAsync. The Update methods and RefreshInfo route their changes through these
 * two paths.
 */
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
            var updater = new SelectionUpdater { Owner = this, selection = selection, keepselecteditems = keepselecteditems };

            // A request that comes from the list itself returns false and leaves the rows
            // unchanged.
            if (control == _list)
                return false;

            if (_treeItem == null)
                return false;

            if (selection == null || selection.Count == 0)
                return false;

            // The first mark must be the tree item itself or have a UID whose parent equals the
            // tree item's UID; anything else returns false.
            if (!selection.MarkExFirstItem.IsSame(_treeItem.MarkEx) &&
                !UID.Create(selection.MarkExFirstItem).Parent.IsEqual(_treeItem.Uid))
                return false;

            // Row changes are made through the application's Invoke, so they run on the UI thread.
            await Eto.Forms.Application.Instance.Invoke<Task>(updater.UpdateSelectionAsync);
            return true;
        }

        internal async Task ApplySelectionAsync(Selection selection)
        {
            var cursor = _list?.DataStore as QueryCursor;
            if (cursor == null)
            {
                await SelectWithOptionsAsync(selection, null, true);
                return;
            }

            if (!cursor.ContainsAnyMark(selection))
            {
                // When the cursor holds none of the marks, rows are selected only if the first
                // mark is the tree item itself.
                if (_treeItem.MarkEx.IsSame(selection.MarkExFirstItem))
                    await SelectWithOptionsAsync(selection, null, true);
                return;
            }

            // Events are muted during the reload, and the rows selected before it are put back
            // afterwards.
            _noEvents = true;

            var selrows = _list?.SelectedRows.ToList();

            var r = cursor.RefreshMarks(selection);
            _list.ReloadData(r);

            _list.SelectedRows = selrows;

            _noEvents = false;
        }

        /// <summary>
        /// Selects the rows of a selection's marks in the list.
        /// </summary>
        private sealed class SelectionUpdater
        {
            public ListControl Owner;
            public Selection selection;
            public bool keepselecteditems;

            public Task UpdateSelectionAsync()
            {
                // With keepselecteditems the rows selected before stay selected.
                var rows = selection.Select(m => Owner.FindRowIndex(m.Mark)).Where(i => i > -1).ToList();
                if (keepselecteditems)
                    rows.AddRange(Owner._list.SelectedRows);
                // Marks without a row (index -1) are already dropped, and Distinct removes rows
                // both found and kept.
                Owner._list.SelectedRows = rows.Distinct();
                return Task.CompletedTask;
            }
        }

        internal async Task UpdateAfterNew(Selection selection, bool selectionisparentofnewdata)
        {
            // When the selection is not in the list, its parent is selected instead.
            if (!await SelectWithOptionsAsync(selection, null, selectionisparentofnewdata))
                await SelectWithOptionsAsync(selection.Parent, null, true);
        }

        internal Task UpdateAfterUnitsChange()
        {
            // The rows are built again, so they show the new units.
            if (_treeItem != null)
                LoadData(null);
            return Task.CompletedTask;
        }

        internal async Task UpdateMarkEx(IMarkEx markex)
        {
            await ApplySelectionAsync(new Selection(markex));
        }

        internal async Task UpdateMarkExAlternate(IMarkEx markex)
        {
            await ApplySelectionAsync(new Selection(markex));
        }

        internal async Task<bool> RefreshInfo()
        {
            // The stored selection is applied again after the reset, keeping selected rows; the
            // result tells whether it was applied.
            ResetState();
            return await SelectWithOptionsAsync(_selection, null, true);
        }
    }
}
