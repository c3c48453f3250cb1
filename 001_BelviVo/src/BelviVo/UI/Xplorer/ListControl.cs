/*
 * A panel lists the children of one tree item in a multi-select grid, with a filter combo box and
 * a toolbar row below it. LoadData builds the child list on a background task, cancels any earlier
 * load still running, and hands the result to a callback on the UI thread. Mouse clicks on the
 * grid turn into selection changes that are sent to the command manager. Clicking a checkbox cell
 * flips its bound value, saves the change and notifies the command manager. BuildGrid has to run
 * before any method that touches _list, and _treeItem has to be set before LoadData or
 * BuildColumns.
 */
using Eto.Forms;
using LanraVia.Db;
using LanraVia.Localization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.DragDrop;
using BelviVo.UI.Controls;

namespace BelviVo.UI.Xplorer;

public partial class ListControl : Panel, IDragDrop
{
    /// <summary>
    /// Each BuildGrid call replaces this grid and it stays null until the first call, so
    /// MoveSelectedRow and the grid handlers assume BuildGrid has already run.
    /// </summary>
    internal GridView _list;
    XplorerControlWithToolbar _xplorer;
    ListPresenterTreeItem _treeItem;
    TableLayout _listControl;
    ReportProgressControl _status;
    Panel _listPanel;
    ComboBox _textFilter;
    /// <summary>
    /// Token source of the load in flight; LoadData cancels and disposes it before creating a new
    /// one, so only the newest load can run its post-load action.
    /// </summary>
    private CancellationTokenSource _loaddataCancelTokenSource;
    /// <summary>
    /// Header text of the first grid column, which BuildColumns adds before the tree item's own
    /// columns.
    /// </summary>
    string menucolumnheader = "󰈎";
    /// <summary>
    /// True only after an alternate-button cell click that hit no grid row; any other cell click
    /// resets it.
    /// </summary>
    bool _emptySpaceClicked;
    /// <summary>
    /// Set only around the UnselectRow call in MoveSelectedRow, so that deselecting the old row can
    /// be told apart from selecting the new one.
    /// </summary>
    bool _noEvents;
    private bool _reportSelectionChange = true;
    private LanraVia.Db.Selection _defaultSelection = [];
    private LanraVia.Db.Selection _treeSelection;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ListControl(XplorerControlWithToolbar xplorer)
    {
        _xplorer = xplorer;

        _status = new ReportProgressControl(false, false, false);
        _listPanel = new Panel();

        _listControl = new TableLayout();

        _status = new ReportProgressControl(false, false, false);

        // The grid panel's row has ScaleHeight set, so it takes the spare height and the toolbar
        // row added later sits beneath it at its natural size.
        _listControl.Rows.Add(new TableRow(_listPanel) { ScaleHeight = true });

        if (Platform.IsMac)
        {
            MapCommand(this, "󰆏", QvxApp.CommandManager.CutCommand);
            MapCommand(this, LookupValue(30954), QvxApp.CommandManager.CopyCommand);
            MapCommand(this, "󰆐", QvxApp.CommandManager.PasteCommand);
            MapCommand(this, LookupValue(42166), new Command(AutoSizeColumns));
        }

        var up = ToolbarExExtensions.CreateToolbarButton("", AppResources.TextUpOneLevel, "󰁭", null);
        // The up-one-level button is wired to OnShown.
        up.Click += OnShown;

        _textFilter = new ComboBox() { ToolTip = "filter" };
        // The show-all entry comes first at index 0, then each rating filter in order, then one
        // more localized entry last.
        _textFilter.Items.Add((string)GetShowAllListText());

        foreach (var filter in Ratings.FilterRatings)
        {
            _textFilter.Items.Add(filter);
        }

        _textFilter.Items.Add(LookupValue(42238));

        var toolbar = new GroupedButtonToolbar(
            0,
            new Label() { Text = "Filters:", VerticalAlignment = VerticalAlignment.Top },
            _textFilter,
            up,
            null,
            _status
        );

        _listControl.Rows.Add(toolbar);

        Content = _listControl;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void BuildGrid()
    {
        _list = new GridView() { AllowMultipleSelection = true };
        InitializeDragDrop(this, _list, SelectionCreator.AreaLeftItems, true, true);

        // The old content is disposed only after the new grid has replaced it, so the panel never
        // holds a disposed control.
        var oldcontent = _listPanel.Content;
        _listPanel.Content = _list;
        if (oldcontent != null)
            oldcontent.Dispose();

        _list.MouseDown += OnGridMouseDown;
        _list.ColumnHeaderClick += OnColumnHeaderClick;
        _list.CellDoubleClick += OnCellDoubleClick;
        _list.CellClick += OnCellClick;
        _list.SelectionChanged += RaiseSelectionChanged;
        _list.CellEdited += OnCellEdited;

        _list.ContextMenu = new ContextMenuEx();
        var menu = _list.ContextMenu.Items;
        var b = new ButtonMenuItem { Text = "test" };
        menu.Add(b);
        // The menu's Opening event runs BuildContextMenu, so the placeholder item is only there
        // until the menu is first opened.
        _list.ContextMenu.Opening += BuildContextMenu;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCellEdited(object sender, GridViewCellEventArgs e)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnGridMouseDown(object sender, MouseEventArgs e)
    {
        // On a right-click over a row that belongs to the current selection, the multi-selection
        // is kept and published; otherwise the grid selects only that row. With rows 2, 3 and 5
        // selected, right-clicking row 3 publishes all three, while right-clicking row 7 leaves
        // only row 7 selected.
        if (e.Buttons == MouseButtons.Alternate)
        {
            var itemundermouse = _list.GetCellAt(e.Location);
            var itemselection = itemundermouse?.Item as ListPresenterGridItem;
            if (itemselection == null)
            {
                return;
            }
            if (_selection is null)
            {
                _list.SelectedRows = new[] { itemundermouse.RowIndex };
                return;
            }
            if (_selection.FirstOrDefault(o => o.Mark.Id == itemselection.Mark.Id) != null)
            {
                PublishSelection();
                return;
            }

            _list.SelectedRows = new[] { itemundermouse.RowIndex };
            return;
        }

        // Any other mouse button publishes the current selection unchanged.
        PublishSelection();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MoveSelectedRow(int direction)
    {
        int previous = _list.SelectedRow;
        // The target index is clamped to the data range. With 10 rows, row 9 selected and
        // direction +1, the index 10 becomes 9; with row 0 selected and direction -1, the index -1
        // becomes 0.
        int index = previous + direction;

        if (index < 0)
            index = 0;
        else if (index >= _list.DataStore.Count())
            index = _list.DataStore.Count() - 1;

        _noEvents = true;
        _list.UnselectRow(previous);
        _noEvents = false;
        _list.SelectRow(index);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PublishSelection()
    {
        // This is a reference comparison, so the command manager is skipped only when it already
        // holds this very selection object; a null selection is never sent.
        if (_selection == GetManagerSelection(QvxApp.CommandManager))
            return;

        if (_selection != null)
            ExecuteSelectionChange(QvxApp.CommandManager, _selection, this, SelectionCreator.AreaLeftItems);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnCellClick(object sender, GridCellMouseEventArgs e)
    {
        try
        {
            _emptySpaceClicked = false;
            var gridrow = e.Item as ListPresenterGridItem;

            if (e.Buttons == MouseButtons.Alternate)
            {
                // An alternate-button click only records whether it landed outside any row and
                // stops there.
                _emptySpaceClicked = gridrow is null;
                return;
            }

            if (gridrow is null)
                return;

            // Only checkbox columns toggle, and the cell that is passed on is taken from the grid
            // column at the clicked index.
            if (e.GridColumn.DataCell is CheckBoxCell)
                await ToggleCheckBox(gridrow, _list.Columns[e.Column].DataCell as CheckBoxCell);
        }
        catch (Exception ex)
        {
            Helper.ShowException(ex, false, null);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async Task ToggleCheckBox(ListPresenterGridItem row, CheckBoxCell cell)
    {
        if (row == null || cell == null)
            return;

        // The row's mark is resolved through the tree item into a selection; if that selection is
        // not writable, nothing changes.
        var selection = new LanraVia.Db.Selection(GetTreeItemSelectedMark(_treeItem, GetGridItemMark(row)));
        if (!IsSelectionWritable(selection))
            return;

        // The bound value is inverted and saved, and the command manager is notified only after
        // the save finishes, with the grid as the source.
        var value = cell.Binding.GetValue(row);
        cell.Binding.SetValue(row, !value);
        await selection.Save(true);
        await QvxApp.CommandManager.UpdateAfterChange(selection, _list, WhatsChanging.ItemsInstances);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void OnCellDoubleClick(object sender, GridCellMouseEventArgs e)
    {
        // A double click opens the row: in the map, or in the tree.
        OnMouseDoubleClick(sender, e);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public async Task SelectInListAsync(ListPresenterTreeItem treeitem, IMarkEx? selectinlist)
    {
        // A load happens only when a different tree item instance is requested; asking again for
        // the same instance does nothing, even with a different selectinlist.
        if (!TreeItemMatchesCurrentShown(treeitem))
        {
            await SelectInList(treeitem, selectinlist);
        }
    }

    static string LookupValue(int id)
    {
        return Imaging.StringResources.aJl2(id);
    }

    /// <summary>
    /// Like the other static helpers here, this takes object and casts it, so an argument of the
    /// wrong type throws InvalidCastException.
    /// </summary>
    static IMarkEx GetTreeItemSelectedMark(object treeitem, object mark)
    {
        return ((ListPresenterTreeItem)treeitem).GetSelectedAsMarkex((IMark)mark);
    }

    static object GetGridItemMark(object row)
    {
        return ((ListPresenterGridItem)row).Mark;
    }

    static bool IsSelectionWritable(object selection)
    {
        return ((LanraVia.Db.Selection)selection).IsWritable;
    }

    static void ExecuteSelectionChange(object commandmanager, object selection, object control, SelectionCreator creator)
    {
        ((CommandManager)commandmanager).ApplySelectionState((LanraVia.Db.Selection)selection, (Control)control, creator);
    }

    bool TreeItemMatchesCurrentShown(ListPresenterTreeItem treeitem)
    {
        // Both sides are cast to object, so this compares reference identity and ignores any
        // overloaded equality operator.
        return (object)treeitem == (object)_treeItem;
    }

    static EnumsConsts.eDatatypes GetItemDatatype(object treeitem)
    {
        return ((ListPresenterTreeItem)treeitem).MarkEx.Datatype;
    }

    void ResetContextMenu(ContextMenu menu)
    {
        _list.ContextMenu = menu;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ResetState()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void LoadData(Action postloadaction)
    {
        // While the tree item is busy the request is dropped, and any earlier load is left running
        // rather than cancelled.
        if (_treeItem.Busy)
        {
            return;
        }

        if (_loaddataCancelTokenSource != null)
        {
            _loaddataCancelTokenSource.Cancel(); // interrupt current load that's no longer needed
            _loaddataCancelTokenSource.Dispose();
        }

        _loaddataCancelTokenSource = new CancellationTokenSource();
        var token = _loaddataCancelTokenSource.Token;

        // The token only stops the task if it is cancelled before it starts, because
        // BuildChildList does not receive it; a superseded load still runs to completion, and its
        // post-load action is skipped.
        Task.Run<IEnumerable<object>>(async () =>
        {
            await _treeItem.BuildChildList();
            return _treeItem.ChildList;
        }, token).ContinueWith(delegate
        {
            // The continuation runs whether the task succeeded or faulted, checks only for
            // cancellation, and uses AsyncInvoke to put postloadaction on the UI thread.
            if (!token.IsCancellationRequested)
                Application.Instance.AsyncInvoke(postloadaction);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void BuildColumns()
    {
        // Columns are rebuilt from scratch: the fixed, non-resizable header column first, then the
        // tree item's columns in the order they are returned.
        _list.Columns.Clear();

        _list.Columns.Add(new GridColumn
        {
            HeaderText = menucolumnheader,
            Sortable = true,
            Editable = false,
            Resizable = false
        });

        var columnscheckboxes = _treeItem.GetColumns();
        foreach (var column in columnscheckboxes)
        {
            _list.Columns.Add(column);
        }
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowContextMenu()
    {
        var menu = new ContextMenuEx();
        Action refresh = RefreshList;
        // Column menu items depend on the tree item's datatype and get RefreshList as their
        // refresh callback; the grid's menu is replaced only if at least one item was added.
        ListColumns.AddColumnMenuItems(menu.Items, GetItemDatatype(_treeItem), refresh);

        if (menu.Items.Count > 0)
            ResetContextMenu(menu);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnContextMenuClosed(object sender, EventArgs e)
    {
        // When the menu closes, the explorer gets this control's selection back, and the handler
        // unhooks itself so it runs once for each subscription.
        _xplorer.Selection = _selection;
        _list.ContextMenu.Closed -= OnContextMenuClosed;
    }
}
