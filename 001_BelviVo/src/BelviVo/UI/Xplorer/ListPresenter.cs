/*
 * Shows map marks as a tree grid and keeps the application's shared selection in step with the
 * rows the user picks. The constructor wires mouse, keyboard, size and selection events, an
 * optional header-click sorting hook and drag and drop. Selection changes are gathered into a
 * Selection and passed to QvxApp.CommandManager, and the optional extra gets a chance to react.
 * The FindNode and FindAllNodes lookups walk the top-level rows through
 * PresenterExtensions.FindItemAsync, and the Refresh methods use them to put fresh marks into rows
 * already shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Maps;
using BelviVo.UI.DragDrop;

namespace BelviVo.UI.Xplorer
{
    public class ListPresenter : TreeGridView
    {
        /// <summary>
        /// Passed to the command manager and to drag and drop as the owner of the selections this
        /// grid produces.
        /// </summary>
        public SelectionCreator _control;
        public Selection Selection { get; private set; }

        /// <summary>
        /// Optional hook; it may be null, so every use is guarded.
        /// </summary>
        private IPresenterExtra _extra;

        public ListPresenter(SelectionCreator control) : this(control, null, null, false, false, false, null, null)
        {
        }

        /// <summary>
        /// Set only when a refill action is given. Header clicks are subscribed only in that case,
        /// so the handler can call it without a null check.
        /// </summary>
        private Action<PresenterExtensions.PresenterGridColumn> _refillGridAction;

        public ListPresenter(SelectionCreator control, IPresenterExtra extra, IDragDrop dropcontrol, bool multiselect, bool canmovestuff, bool acceptdrop,
            Action<PresenterExtensions.PresenterGridColumn> refillgridaction = null, EventHandler<GridCellFormatEventArgs> formatcell = null)
        {
            _control = control;
            _extra = extra;


            if (Platform.IsMac)
            {
                // On macOS the platform cut, copy and paste commands are routed to the
                // application's shared commands.
                this.MapPlatformCommand("cut", QvxApp.CommandManager.CutCommand);
                this.MapPlatformCommand("copy", QvxApp.CommandManager.CopyCommand);
                this.MapPlatformCommand("paste", QvxApp.CommandManager.PasteCommand);
            }


            this.MouseDown += HandleMouseDown;
            this.MouseMove += HandleMouseMove;
            this.CellClick += HandleCellClick;
            this.CellDoubleClick += HandleCellDoubleClick;
            this.KeyDown += HandleKeyDown;
            this.SizeChanged += HandleSizeChanged;



            if (refillgridaction != null)
            {
                _refillGridAction = refillgridaction;
                // Sorting by header click is enabled only together with a refill action, and
                // headers are shown only then.
                this.ColumnHeaderClick += HandleColumnHeaderClick;
                this.ShowHeader = true;
            }

            if (formatcell != null)
                this.CellFormatting += formatcell;

            ContextMenu = new ContextMenuEx();
            // Placeholder entry; HandleContextMenuOpening clears and rebuilds the items each time
            // the menu opens.
            ContextMenu.Items.Add(new ButtonMenuItem() {Text = "Loading..."});
            ContextMenu.Opening += HandleContextMenuOpening;

            // Drag and drop is attached only if the grid can either move items or accept drops.
            if (canmovestuff || acceptdrop)
                DragDropManager.AttachDragDrop(dropcontrol, this, control, canmovestuff, acceptdrop);
            AllowMultipleSelection = multiselect;

            // A multi-select grid listens to SelectionChanged and a single-select grid to
            // SelectedItemChanged. Both end in the same handler.
            if (multiselect)
                SelectionChanged += HandleSelectionChanged;
            else
                SelectedItemChanged += HandleSelectionChanged;
        }

        public void SetColumnVisibility(string columnheadertext, bool visibility)
        {
            var col = Columns.FirstOrDefault(c => c.HeaderText == columnheadertext);
            if (col != null)
                col.Visible = visibility;
        }


        public void CollapseChildren()
        {
            // Only children of the top-level rows are visited. ExpandItem toggles, so calling it
            // on an expanded child collapses that child.
            foreach (ListPresenterItem item in (DataStore as TreeGridItemCollection))
            {
                foreach (var child in item.Children)
                {
                    if (child.Expanded)
                        ExpandItem(child as TreeGridItem);
                }
            }
        }

        /// <summary>
        /// Selects the node of the selection's first mark, when the tree holds it.
        /// </summary>
        public async Task SelectSingle(Selection selection)
        {
            // Passing false searches collapsed branches too. A null selection gives a null mark,
            // and FindNode returns null for that.
            var node = await FindNode(selection?.MarkExFirstItem, false);
            if (node != null)
                SelectedItem = node;
        }

        public void ReloadAll()
        {
            // The old rows are dropped before ReloadData, so the tree is filled from an empty
            // collection.
            DataStore = new TreeGridItemCollection();
            ReloadData();
        }


        public async Task RefreshNodes(Selection selection)
        {
            // Runs on the UI thread. The selected row is saved first and restored after the
            // refreshes, so the user's selection stays the same.
            await Application.Instance.Invoke<Task>(async () =>
            {
                var selected = SelectedItem;
                foreach (var item in selection)
                {
                    // Only expanded branches are searched, and only the first matching row gets
                    // the new mark.
                    var n = await FindNode(item, true);
                    if (n != null)
                    {
                        n.MarkEx = item;
                        EtoHelper.RefreshItem(this, n, false);
                    }
                }

                SelectedItem = selected;
            });
        }


        /// <summary>
        /// only nodes in the tree are affectet, items elsewhere (on the map) are unchanegd
        /// </summary>
        /// <param name="selection"></param>
        /// <returns></returns>
        public async Task RefreshAllNodes(Selection selection)
        {
            await Application.Instance.Invoke<Task>(async () =>
            {
                var selected = SelectedItem;
                foreach (var item in selection)
                {
                    if (item == null)
                        continue;
                    var markinlist = UID.Create(item);
                    // Unlike RefreshNodes, this collects one match per top-level tree, so a mark
                    // shown under several roots is updated in each of them.
                    var nodes = await FindAllNodes(markinlist, true, false);
                    foreach (var n in nodes)
                    {
                        n.MarkEx = item;
                        EtoHelper.RefreshItem(this, n, false);
                    }
                }

                SelectedItem = selected;
            });
        }



        ////////////////////////////////////////////
        public int FillColumn { get; set; } = -1;
        public bool SetCursorOnDoubleClick
        {
            get => _SetCursorOnDoubleClick;
            set => _SetCursorOnDoubleClick = value;
        }

        private void HandleSizeChanged(object sender, EventArgs e)
        {
            // -1 means no column is stretched to fill the grid.
            if (FillColumn == -1) return;


            int sum = 0; // sum of all columns not filling
            for (int i = 0; i < Columns.Count; i++)
                if (i != FillColumn)
                {
                    if (Columns[i].AutoSize == true)
                        sum += 50; // hopefully autosize creates a column of width 50 at minimum
                    else
                        sum += Columns[i].Width;
                }
                else
                    Columns[i].AutoSize = false;

            // Extra margin on top of the other columns. Example: a 500-wide grid whose columns are
            // one auto-size column, one column of width 100 and the fill column gives sum = 50 +
            // 100 + 20 = 170, so the fill column becomes 330 wide.
            sum += 20;

            Columns[FillColumn].Width = this.Width - sum;

        }




        private void HandleMouseMove(object sender, MouseEventArgs e)
        {

        }


        private void HandleColumnHeaderClick(object sender, GridColumnEventArgs e)
        {
            foreach (var col in this.Columns)
            {
                // Every column must be a PresenterGridColumn, or this cast throws.
                var presenterColumn = (PresenterExtensions.PresenterGridColumn) col;
                if (presenterColumn.Equals(e.Column))
                {
                    // The clicked column moves on to its next sort order and the grid is refilled
                    // by it. All other columns lose their sort order, so only one column sorts at
                    // a time.
                    presenterColumn.CycleSortOrder();
                    _refillGridAction(presenterColumn);
                }
                else
                    presenterColumn.ResetSortOrder();
            }
        }



        public Eto.Forms.GridColumn SetSortColumn(int columnadress)
        {
            try
            {
                for (int i = 0; i < Columns.Count; i++)
                {
                    // A column that is not a PresenterGridColumn becomes null here. Using it
                    // throws, and the exception is caught below.
                    var column = Columns[i] as PresenterExtensions.PresenterGridColumn;
                    if (i == columnadress)
                        column.SetAscendingOrder();
                    else
                        column.ResetSortOrder();
                }

                // An index outside the columns throws here after every column has already been
                // reset. The catch then returns null.
                return Columns[columnadress];
            }
            catch (Exception)
            {
            }

            return null;
        }



        private void HandleKeyDown(object sender, KeyEventArgs e)
        {
            // Only the key value made by casting the character 'B' is handled. Every other key
            // passes through untouched.
            if (e.KeyData != (Keys) 'B')
                return;

            if (this.IsEditing) return;

            // Toggles the selected row's expansion and marks the key as handled.
            ExpandItem(SelectedItem as TreeGridItem);
            e.Handled = true;
        }

        private void HandleCellClick(object sender, GridCellMouseEventArgs e)
        {
        }

        private void HandleMouseDown(object sender, MouseEventArgs e)
        {
            // mark node with rightclick
            if (e.Buttons == MouseButtons.Alternate) //right mouse button
            {
                // A right click on empty space finds no node and returns without changing
                // anything.
                var cell = GetCellAt(e.Location);
                var node = (cell == null ? null : cell.Item) as ListPresenterItem;
                if (node == null)
                    return;

                // A right click on a row outside the current selection only selects that row. The
                // selection handler then publishes it, so ApplySelection is skipped.
                if (Selection == null || !Selection.Contains(node.MarkEx))
                {
                    SelectedItem = node;
                    return;
                }
            }


            // Reached by any other button, or by a right click inside the current selection. It
            // re-publishes this grid's selection so the context menu acts on it.
            ApplySelection();
        }



        private void HandleCellDoubleClick(object sender, GridCellMouseEventArgs e)
        {
            var _item = e.Item as ListPresenterTreeItem;
            // Rows that can have tree children only toggle their expansion on double click.
            if (_item != null && _item.CanHaveTreeChildren)
            {
                ExpandItem(_item);
                return;
            }

            // The extra may consume the double click. If it does, the map is not shown.
            if (_extra != null && _extra.ProcessDoubleClick())
                return;

            QvxApp.CommandManager.ExecuteCommand(QvxApp.CommandManager.ShowInMapCommand);

            // set the map cursor to the mark
            if (SetCursorOnDoubleClick)
            {
                // Only marks that are points have a coordinate to move the map cursor to.
                var point = (e.Item as ListPresenterItem)?.Mark as IMarkPoint;
                if (point != null)
                    QvxApp.MapsManager.Active._mapControlQvm3.CursorLocation = point.Coordinate;
            }
        }



        void HandleSelectionChanged(object sender, EventArgs e)
        {
            // A fresh selection is built on every change instead of editing the old one.
            var s2 = Selection.Empty;
            if (!AllowMultipleSelection)
                PickItem(SelectedItem as ListPresenterItem, ref s2);
            else
            {
                foreach (var o in SelectedItems)
                {
                    var item = (ListPresenterItem) o;
                    // In multi-select mode a leaf adds its own mark, and a parent adds its direct
                    // children through PickChildren.
                    if (item.Children.Count == 0)
                        PickItem(item, ref s2);
                    else
                        PickChildren(item, ref s2);
                }
            }

            Selection = s2;
            // The new selection is published to the command manager before the extra is told about
            // it.
            QvxApp.CommandManager.ApplySelectionState(Selection, this, _control);

            _extra?.ProcessSelectionChanged(Selection);
        }

        void ApplySelection()
        {
            // Nothing is republished if the shared selection already is this grid's selection
            // object, or if this grid has none yet.
            if (Selection == QvxApp.CommandManager.Selection)
                return;
            if (Selection == null)
                return;
            QvxApp.CommandManager.ApplySelectionState(Selection, this, _control);
        }

        private void PickItem(ListPresenterItem item, ref Selection s)
        {
            // A null item, or an item with no mark, adds nothing.
            var markex = item?.MarkEx;
            if (markex != null)
                s.Add(markex);
        }



        void PickChildren(ListPresenterItem item, ref Selection s)
        {
            // A map item that is a POI layer is selected as itself rather than by its children.
            if (item.MarkEx is MapEx && (item.MarkEx.Mark as MapItem).IsPoiLayer)
            {
                PickItem(item, ref s);
                return;
            }

            if (item.Children is null)
                return;

            // Only one level down: grandchildren are not added.
            if (item.Children.Count > 0)
                foreach (var node in item.Children)
                {
                    PickItem((ListPresenterItem) node, ref s);
                }
        }


        void HandleContextMenuOpening(object sender, EventArgs eventargs)
        {
            var _content = (ContextMenu) ContextMenu;
            try
            {

            // The menu is rebuilt from scratch on every opening. An exception during the rebuild
            // is swallowed, and the items added so far stay.
            _content.Items.Clear();

            var somenode = SelectedItem as ListPresenterItem;
            if (_extra != null)
                _extra.ProcessSelectionChanged(Selection);
            if (_extra != null)
                _extra.ContextmenuOpening(_content.Items, somenode);

            var mp = QvxApp.MapsManager.ActiveInstance?._mapControlQvm3.PerformCommand(MapHelpers.Commands.GetIMapControlLanravia1) as SylaNor.Maps.IMapControlQvx1;
            // The active map control adds map items for the first mark of the shared selection,
            // not just this grid's selection.
            mp?.DrawInMap.BuildContextMenu(_content.Items, QvxApp.CommandManager.Selection.MarkFirstItem, true, true);

            }
            catch (Exception)
            {
            }
        }



        void ExpandItem(TreeGridItem item)
        {
            if (item == null)
                return;
            // Toggles the row: an expanded row is collapsed and a collapsed row is expanded.
            ExpandCollapseItem(item, !item.Expanded);
        }



        /// <summary>
        /// Backing field for SetCursorOnDoubleClick.
        /// </summary>
        bool _SetCursorOnDoubleClick;

        public void ExpandCollapseItem(TreeGridItem item, bool expand)
        {
            if (item.Expanded != expand)
            {
                // The state changes before OnExpanding or OnCollapsing runs, so handlers see the
                // new state. The event arguments are built but never checked for a cancel.
                item.Expanded = expand;
                var e = new TreeGridViewItemCancelEventArgs(item);
                if (item.Expanded)
                    OnExpanding(e);
                else
                    OnCollapsing(e);
                EtoHelper.RefreshItem(this, item, true);
            }
            else
            {
                // The state already matches, so the row is only redrawn, with the requested flag.
                EtoHelper.RefreshItem(this, item, expand);
            }
        }



        /// <summary>
        /// will only return top level trees
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public async Task<System.Collections.Generic.List<ListPresenterItem>> FindAllNodes(UID item, bool only_expanded_nodes = true, bool selected_node_first = false)
        {
            // An invalid id gives an empty list.
            var result = new System.Collections.Generic.List<ListPresenterItem>();

            if (item.IsValid == false)
                return result;

            var nodes = new System.Collections.Generic.List<ListPresenterItem>();

            int i = 0;
            if (selected_node_first)
            {
                // With selected_node_first the selected row is searched first. It may also be a
                // top-level row, and then it is searched twice.
                if (SelectedItem != null)
                    nodes.Add(SelectedItem as ListPresenterItem);
            }

            if (DataStore != null)
            {
                while (i < DataStore.Count)
                {
                    nodes.Add(DataStore[i] as ListPresenterItem);
                    i++;
                }
            }

            foreach (var n in nodes)
            {
                // FindItemAsync gives at most one match per starting row, so the list holds at
                // most one entry per root searched.
                var x = await PresenterExtensions.FindItemAsync(n, item, only_expanded_nodes, this);
                if (x != null)
                    result.Add(x);
            }

            return result;
         }


        /// <summary>
        /// will only return most specific node match
        /// </summary>
        /// <param name="markex"></param>
        /// <param name="only_expanded_nodes"></param>
        /// <returns></returns>
        public async Task<ListPresenterItem> FindNode(IMarkEx markex, bool only_expanded_nodes = true)
        {
            if (markex == null)
                return null;
            // Converts the mark to an id and searches without putting the selected row first.
            return await FindNode(UID.Create(markex), only_expanded_nodes, false);
        }


        public async Task<ListPresenterItem> FindNode(UID item, bool only_expanded_nodes, bool selected_node_first = false)
        {
            if (item.IsValid == false)
                return null;

            var nodes = new System.Collections.Generic.List<ListPresenterItem>();

            int i = 0;
            // Searching from the selected row first lets a match inside it win over matches under
            // earlier top-level rows.
            if (selected_node_first)
            {
                if (SelectedItem != null)
                    nodes.Add(SelectedItem as ListPresenterItem);
            }

            if (DataStore != null)
            {
                while (i < DataStore.Count)
                {
                    nodes.Add(DataStore[i] as ListPresenterItem);
                    i++;
                }
            }

            foreach (var n in nodes)
            {
                // Returns the first hit in search order, so later top-level rows are not searched
                // once a match is found.
                var result = await PresenterExtensions.FindItemAsync(n, item, only_expanded_nodes, this);
                if (result != null)
                    return result;
            }

            return null;
        }
    }
}
