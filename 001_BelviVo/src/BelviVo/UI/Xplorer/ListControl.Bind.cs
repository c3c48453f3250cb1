using Eto.Forms;
using LanraVia.DragDrop;
using System;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Db;

namespace BelviVo.UI.Xplorer
{
    //Convenience class to pass list and selection over.
    //Also binds these gui elements together and handles shared events.
    public partial class ListControl : Panel, IDragDrop
    {
        public void BindListtable(ListPresenterTreeItem treeitem, IMarkEx selectinlist = null)
        {
            Application.Instance.Invoke(() =>
            {
                _treeItem = treeitem;

                //update filter box with the query filter of the new list
                _textFilter.TextChanged -= OnFilterTextChanged;
                // The handler is detached while the text is set, so loading the new list's filter
                // does not fire a reload as if the user had typed it.
                _textFilter.Text = _treeItem?.QueryFilter;
                _textFilter.TextChanged += OnFilterTextChanged;
                BuildGrid();

                if (_treeItem == null)
                {
                    _treeSelection = null;
                    return;
                }

                _treeSelection = new Selection(_treeItem.MarkEx);
                BuildColumns();
                ResetState();

                //bind filterfunction, because called often
                if (_treeItem.CellFormattingHandler != null)
                    _list.CellFormatting += _treeItem.CellFormattingHandler;
            });

            //select, if we change the list
            if (selectinlist != null)
                Application.Instance.Invoke(() => TrySelectMark(selectinlist));
            else
                Application.Instance.Invoke(() => SelectFirstRow());
        }

        public Task Postloadwork(CancellationToken canceltoken, Action postloadaction)
        {
            var load = Task.Run(async () => await _treeItem.Postloader.PreloadAll());
            return load.ContinueWith(task =>
            {
                // Cancellation is checked only after the preload ends, and the preload itself
                // keeps running. A faulted or cancelled preload skips the action.
                if (canceltoken.IsCancellationRequested) return;
                if (task.Status == TaskStatus.RanToCompletion)
                    Application.Instance.Invoke(() => postloadaction());
            });
        }

    }
}
