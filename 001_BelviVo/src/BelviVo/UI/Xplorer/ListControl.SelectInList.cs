/*
 * Lets the list panel switch to another tree item, import files and paste selections, and keep its
 * rows in step with an outside selection. SelectInList stores its arguments in a SelectionContext
 * and binds the list table on the UI thread. It then closes the current item's cursor and gives
 * LoadData a callback that fills the grid and picks a row. SyncSelection reloads a row only when
 * the selection belongs to the shown item or its children.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using QvLoc;
using BelviVo.Import;
using System;
using System.Linq;
using System.Threading.Tasks;


namespace BelviVo.UI.Xplorer
{
    public partial class ListControl : Panel, IDragDrop
    {
        internal async Task SelectInList(ListPresenterTreeItem treeitem, IMarkEx selectinlist)
        {
            var context = new SelectionContext();
            context.Owner = this;
            context.treeitem = treeitem;
            context.selectinlist = selectinlist;

            // Does nothing when no item is given or the same instance is already shown; the casts
            // to object force a reference comparison instead of any overloaded operator.
            if (context.treeitem != null && (object)context.treeitem != (object)_treeItem)
            {
                Application.Instance.Invoke(context.BindTreeFilter);

                Action selectaction = null;

                // With a mark, the callback selects that mark after loading; without one, it
                // selects the first row.
                if (context.selectinlist != null)
                    selectaction = context.ApplySelectedMark;
                else
                    selectaction = context.RunTreeReload;

                _treeItem.CloseCursor();

                LoadData(selectaction);
            }
        }

        public async Task AddMarkList(string[] files)
        {
            await ImportDialogs.SetFilesAndDestinationAsync(files, _treeSelection);
        }

        async Task InsertSelection(Selection sourceselection, DropAction pasteaction, int insertindex = -1)
        {
            try
            {
                await CopyPasteSelections.Paste(sourceselection, _treeSelection, pasteaction, insertindex,
                                    QvxApp.MainWindow.ShowStatus);

                await QvxApp.CommandManager.UpdateAfterPaste(_treeSelection, pasteaction, sourceselection);
            }
            catch (Exception ex)
            {
                // A failure from either the paste or the command update lands here and is shown
                // rather than thrown to the awaiting caller.
                Helper.ShowException(ex, false, null);
            }
        }

        /// <summary>
        /// A tree item that is to be shown in the list, and the mark to select in it.
        /// </summary>
        private sealed class SelectionContext
        {
            public ListControl Owner;
            public ListPresenterTreeItem treeitem;
            public IMarkEx selectinlist;

            public void BindTreeFilter()
            {
                Owner.BindListtable(treeitem);
            }

            public void ApplySelectedMark()
            {
                Owner._list.DataStore = treeitem.ChildList;
                Owner.TrySelectMark(selectinlist);
            }

            public void RunTreeReload()
            {
                Owner._list.DataStore = treeitem.ChildList;
                Owner.SelectFirstRow();
            }
        }

        async Task<bool> SyncSelection(Selection selection)
        {
            var list = _list != null ? _list.DataStore : null;

            if (list == null || list.Count() == 0)
                return false;

            // The first item must be the shown item itself or have it as parent; otherwise the
            // selection concerns another list.
            if (!DbExtensions.IsSame(selection.MarkExFirstItem, _treeItem.MarkEx)
                && !UID.Create(selection.MarkExFirstItem).Parent.Equals(_treeItem.Uid))
                return false;

            foreach (IMarkEx item in selection)
            {
                // Only items whose view model equals the shown item's are looked up; FindRowIndex
                // returning -1 means the row is absent.
                if (_treeItem.MarkEx.Viewmodel.Equals(item.Viewmodel))
                {
                    int index = FindRowIndex(item.Mark);

                    if (index > -1)
                    {
                        // The flag is set only for the reload; the first matching row ends the
                        // loop with true.
                        _noEvents = true;
                        _list.ReloadData(index);
                        _noEvents = false;

                        return true;
                    }
                }
            }

            return false;
        }
    }
}
