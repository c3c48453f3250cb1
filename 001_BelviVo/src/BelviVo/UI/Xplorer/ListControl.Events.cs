/*
 * Event handlers for the list panel. Double-clicking a row shows point, map and project marks in
 * the map and selects any other mark in the tree. Clicking a column header opens the context menu
 * or re-sorts the list. A selection change rebuilds the current selection and sends it to the
 * details panel, and a filter text change stores a new query filter. Sorting and filtering are
 * stored on _treeItem and take effect through LoadData(null).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using Eto.Forms;
using Eto.Drawing;
using DataObject = Eto.Forms.DataObject;
using LanraVia.DragDrop;

namespace BelviVo.UI.Xplorer
{
	public partial class ListControl : Panel, IDragDrop
    {
        async void OnMouseDoubleClick(object sender, GridCellMouseEventArgs e)
        {
            var item = e.Item as ListPresenterGridItem;
            if (item == null)
                return;

            if (item.Mark is IMarkPoint)
                (QvxApp.CommandManager).ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);
            else if (item.Mark is MapItem)
            {
                (QvxApp.CommandManager).ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);
            }
            else if (item.Mark is ProjectItem)
            {
                (QvxApp.CommandManager).ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);
            }
            else
            {
                // Any other mark is wrapped by DbHelper.NewMarkEx in the current tree item's view
                // model and mark context, then selected in the tree by its UID.
                await _xplorer.TreeControl.SelectItemAsync(UID.Create(DbHelper.NewMarkEx(item.Mark, _treeItem.Viewmodel, QvxApp.DatabaseFactory, _treeItem.MarkEx)), null, false);
            }
        }
        async void OnColumnHeaderClick(object sender, GridColumnEventArgs e)
        {
            // The header titled menucolumnheader acts as a menu button rather than a sort key.
            if (e.Column.HeaderText == menucolumnheader)
                ShowContextMenu();
            else
            {
                _treeItem.SetSortColumn(e.Column as PresenterExtensions.PresenterGridColumn);
                LoadData(null);
            }
        }
        async void SelectionChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // While _noEvents is set, the handler returns before replacing _selection, so the
                // previous selection is kept.
                if (_noEvents)
                    return;

                _selection = new Selection();

                // The selected items are copied with ToList before iterating, and null entries are
                // skipped.
                foreach (ListPresenterGridItem item in _list.SelectedItems.ToList())
                    if (item != null)
                        _selection.Add(_treeItem.GetSelectedAsMarkex(item.Mark));

                await _xplorer.DetailsControl.ShowDetails(_selection, null);

                if (_reportSelectionChange)
                    QvxApp.CommandManager.ApplySelectionState(_selection, _list, SelectionCreator.List);
            }
            catch (Exception)
            {

            }
        }
        async void OnFilterTextChanged(object sender, EventArgs e)
        {
            // Picking the first dropdown entry clears the filter to an empty string. Every other
            // branch stores the typed text itself as the filter.
            if (_textFilter.Text == _textFilter.Items[0].Text)
            {
                _treeItem.QueryFilter = "";
                LoadData(null);
            }
            else if (LanraVia.Db.Ratings.IsRatingFilter(_textFilter.Text, out int rating, out string ratingfilter))
            {
                _treeItem.QueryFilter = _textFilter.Text;
                LoadData(null);
            }
            else if (string.IsNullOrEmpty(_textFilter.Text))
            {
                _treeItem.QueryFilter = _textFilter.Text;
                LoadData(null);
            }
            else
            {
                _treeItem.QueryFilter = _textFilter.Text;
                LoadData(null);
            }
        }
    }
}
