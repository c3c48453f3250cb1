/*
 * Builds the explorer's navigation tree and ties it to the list beside it. The tree holds the root
 * connection's nodes plus a GPS device list node, and it loads a node's children only when that
 * node is first expanded. When the tree selection changes, the presenter calls back through
 * IPresenterExtra, and the selected node goes to the explorer's list control, together with a mark
 * to select there that is used only once. The same callbacks build the context menu according to
 * the kind of mark clicked. Refresh methods reload nodes and keep a nearby selection, and
 * IDragDrop sends drops to paste or import.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using System.Collections.Generic;
using LanraVia.Db;
using Eto.Forms;
using BelviVo.Database;
using LanraVia.DragDrop;
using BelviVo.Settings;
using static BelviVo.UI.Xplorer.PresenterExtensions;
using Imaging;


namespace BelviVo.UI.Xplorer
{
	public class TreeControl : Panel, IPresenterExtra, IDragDrop
	{
		internal ListPresenter _tree;
		XplorerControlWithToolbar _xplorer;

		public TreeControl(XplorerControlWithToolbar xplorer)
		{
			// Starts as an empty selection so that _selection, which ContextmenuOpening queries,
			// has a value before the tree first reports a selection.
			_selectionValue = Selection.Empty;
			_xplorer = xplorer;
			// initTree must run first, because fillTree passes the _tree it creates to
			// PopulateTree.
			initTree();
			fillTree();
		}

		public override void Focus()
        {
			_tree.Focus();
		}

		private void initTree()
        {
			// This control is handed to the presenter as both callback arguments, matching the two
			// interfaces it implements.
			_tree = new ListPresenter(SelectionCreator.Tree, this, this, false, true, true, null, null);
			_tree.ShowHeader = false;

			var columns = _tree.Columns;
			var nameColumn = new PresenterGridColumn() { DataCell = new CheckboxActivityImageTextCell(), HeaderText = StringResources.GetString(16426) };
			columns.Add(nameColumn);

			_tree.Expanding += TreeExpanding;
			_tree.Collapsing += TreeCollapsing;

			// With text wrapping enabled, the single column is made the fill column.
			if (((XPlorerSettings)QvxApp.Settings.XPlorer).ListTreeTextWrap)
				_tree.FillColumn = 0;

			Content = _tree;
		}

		private void fillTree()
		{
			var items = new TreeGridItemCollection();
			// The root connection node is populated first, and the device list node is appended
			// after it, so it sits below the connection tree.
			var root = (ListPresenterTreeItem)QvxApp.ConnectionManager.CreateTreeItem(ConnectionManager.RootConnection);
			items.Add(root);
			QvxApp.ConnectionManager.PopulateTree(_tree, items);
			var deviceList = new GpsDeviceList(new GpsDeviceListItem() { Name = ConnectionManager.DeviceListConnection.Name, Source = ConnectionManager.DeviceListConnection.Source }, _tree);
			items.Add(deviceList);
			// DataStore is set only after both top-level nodes are in the collection.
			_tree.DataStore = items;
		}

		private Selection _selectionValue;

		/// <summary>
		/// Returns false when no node matches the uid. If the node is not already selected, or the
		/// list control has no list, the mark is stored and the selection change passes it on.
		/// Otherwise no selection event would fire, so the mark is selected in the list directly.
		/// </summary>
		public async Task<bool> SelectItemAsync(UID uid, IMarkEx selectinlist = null, bool expand = false)
        {
			var item = await _tree.FindNode(uid, false, false);
			if (item == null)
				return false;
			if ((_tree.SelectedItem != item) || (_xplorer.ListControl._list == null))
			{
				_onceoffSelectInList = selectinlist;
				_tree.SelectedItem = item;
			}
			else
				_xplorer.ListControl.TrySelectMark(selectinlist);
			if (expand)
				_tree.ExpandCollapseItem(item, expand);
			return true;
        }

		/// <summary>
		/// As an async void handler, this returns to the caller at the first await, so the
		/// expansion is not held up while children load.
		/// </summary>
		async void TreeExpanding(object sender, TreeGridViewItemCancelEventArgs e)
		{
			var item = e.Item as ListPresenterTreeItem;
			// Children load only for a node whose content is still unknown, and the node is
			// refreshed afterwards so the loaded children appear.
			if (item.ContentUnknown)
			{
				await item.EnsureChildrenAsync();
				EtoHelper.RefreshItem(_tree, e.Item, true);
			}
		}

		void TreeCollapsing(object sender, TreeGridViewItemCancelEventArgs e)
        {
        }

		private IMarkEx _onceoffSelectInList;
		internal Selection _selection
        {
            get { return _selectionValue; }
            set { _selectionValue = value; }
        }

		async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection selection)
		{
			// The stored mark is passed with the new tree node and then cleared, so later
			// selection changes do not reuse it.
			_selection = _tree.Selection;
			await _xplorer.ListControl.SelectInList(_tree.SelectedItem as ListPresenterTreeItem, _onceoffSelectInList);
			_onceoffSelectInList = null;
			return false;
		}

		bool IPresenterExtra.ProcessDoubleClick()
		{
			return false;
		}

		void IPresenterExtra.GotFocus()
		{
		}

		void IPresenterExtra.ContextmenuOpening(MenuItemCollection items, ListPresenterItem item)
		{
			// The Info command is added before the item check, so an empty click still gets a
			// menu.
			items.Add(QvxApp.CommandManager.InfoCommand, 0);
			if (item == null)
				return;
            // A right-clicked item that is part of the current selection gives a menu for the
            // whole selection; otherwise the menu covers only that item.
            var MarkEx = _selection.Contains(item.MarkEx) ? _selection : new Selection(item.MarkEx);
			var active = QvxApp.XplorerManager.Active;
			if ((MarkEx.IsCloudOrFtp) || (MarkEx.IsQVMA))
            {
				var connected = (item as ListPresenterTreeItem).Connected;
				active.ConnectedCheckCommand.Checked = connected;
				var paste = QvxApp.CommandManager.PasteCommand.Enabled;
				// Paste stays enabled only if it was already enabled and the node is connected.
				QvxApp.CommandManager.PasteCommand.Enabled = paste & connected;
				items.AddRange(new List<MenuItem>
	            {
					active.ConnectedCheckCommand,
					new SeparatorMenuItem(),
					QvxApp.CommandManager.PasteCommand,
					new SeparatorMenuItem(),
					active.ImportCommand
				});
			}
			else
			if ((MarkEx.IsConnection) || (MarkEx.IsSingleFolder))
			{
				items.AddRange(new List<MenuItem>
				{
					active.RefreshCommand,
					new SeparatorMenuItem(),
					QvxApp.CommandManager.PasteCommand,
					new SeparatorMenuItem(),
					active.AddCommand,
					active.ImportCommand
				});
			}
			else
			if ((MarkEx.IsGpsDeviceList) || (MarkEx.IsGpsDevice))
			{
				items.Add(active.RefreshCommand, 0);
				if (MarkEx.IsGpsDevice)
				{
					items.Add(QvxApp.CommandManager.CopyCommand, 0);
					items.Add(new SeparatorMenuItem());
					items.Add(QvxApp.CommandManager.BackupGpsCommand, 0);
				}
			}
			else
			{
				items.AddRange(new List<MenuItem>
				{
					new SeparatorMenuItem(),
					QvxApp.CommandManager.ShowInMapCommand,
					QvxApp.CommandManager.RemoveFromMapCommand,
					new SeparatorMenuItem(),
					QvxApp.MyLocationManager.GotoSelectionCommand,
					new SeparatorMenuItem(),
					QvxApp.CommandManager.CutCommand,
					QvxApp.CommandManager.CopyCommand,
					QvxApp.CommandManager.PasteCommand,
					QvxApp.CommandManager.DuplicateCommand,
					new SeparatorMenuItem(),
					QvxApp.CommandManager.DeleteCommand,
					QvxApp.CommandManager.RenameCommand,
					new SeparatorMenuItem(),
					active.AddCommand,
					active.ActiveTableCommand,
					active.ImportCommand,
					new SeparatorMenuItem(),
					QvxApp.CommandManager.PrintListCommand,
					QvxApp.CommandManager.ExportCommand,
					QvxApp.CommandManager.SendCommand,
				});
			}

			// Both branches add the same group, so ShowOnDisk and BackupDb are shown together
			// whenever either one is enabled.
			if (QvxApp.CommandManager.ShowOnDiskCommand.Enabled)
			{
				items.AddRange(new List<MenuItem>
				{
					new SeparatorMenuItem(),
					QvxApp.CommandManager.ShowOnDiskCommand,
					QvxApp.CommandManager.BackupDbCommand
				});
			}
			else
			 if (QvxApp.CommandManager.BackupDbCommand.Enabled)
			{
				items.AddRange(new List<MenuItem>
				{
					new SeparatorMenuItem(),
					QvxApp.CommandManager.ShowOnDiskCommand,
					QvxApp.CommandManager.BackupDbCommand
				});
			}
		}

		public async Task LoadSelectionAsync(Selection selection)
        {
			await _tree.SelectSingle(selection);
		}

        public async Task RefreshSelectionAsync(Selection selection, bool selectionisparentofnewdata)
        {
			foreach (var mark in selection)
			{
				// Each mark that has a node is reloaded through Application.Instance.Invoke, which
				// runs ExpandAsync on the UI thread; its task is awaited before the next mark is
				// handled.
				var item = await _tree.FindNode(mark, true);
				if (item != null)
					await Application.Instance.Invoke<Task>(() => ExpandAsync(item, selectionisparentofnewdata));
			}
        }

		public async Task UmAfterDelete(Selection selection)
		{
			// The deleted marks' parents are reloaded.
			await RefreshSelectionAsync(selection, false);
		}

		public async Task UmAfterChange(Selection selection, Control control, WhatsChanging whatchanging)
		{
			await _tree.RefreshAllNodes(selection);
		}

		public async Task UpdateMarkExAlternate(IMarkEx markex)
		{
			await _tree.RefreshAllNodes(new Selection(markex));
		}

		private async Task ExpandAsync(ListPresenterItem item, bool selectionisparentofnewdata)
		{
			// True reloads the node itself; false reloads its parent, for example after the node
			// was deleted.
			var parent = selectionisparentofnewdata ? item as ListPresenterTreeItem : item.Parent as ListPresenterTreeItem;
			if (parent == null)
				return;
			// The selected child's position is saved before the reload. If index 3 was selected
			// and two children remain, children[1] is selected. If none remain, the parent is
			// selected.
			var index = _tree.SelectedItem != null ? parent.Children.IndexOf(_tree.SelectedItem) : -1;
			await parent.LoadTreeAsync(_tree);
			if (index > -1)
			{
				var count = parent.Children.Count;
				if (index < count)
					_tree.SelectedItem = parent.Children[index];
				else if (count > 0)
					_tree.SelectedItem = parent.Children[count - 1];
				else
					_tree.SelectedItem = parent;
			}
			// A node that ends up with no children is collapsed, its children are rebuilt and it
			// is refreshed.
			if (parent.Children.Count == 0)
			{
				parent.Expanded = false;
				parent.RebuildChildren();
				EtoHelper.RefreshItem(_tree, parent, true);
			}
		}

        bool IDragDrop.AllowInsert { get { return false; } }

		DropAction IDragDrop.DropAllowSelection(Selection sourceselection, IMarkEx destination, DropAction pasteaction)
		{
			var Destination = new Selection(destination);
			// The requested action is returned only when CanPaste accepts the source for this
			// destination; otherwise None is returned.
			return CopyPasteSelections.CanPaste(sourceselection, Destination, pasteaction) ? pasteaction : DropAction.None;
		}


		async Task IDragDrop.DropSelection(Selection sourceselection, IMarkEx destination, DropAction pasteaction, int index)
		{
			var Destination = new Selection(destination);
			await QvxApp.CommandManager.PasteSelectionAsync(sourceselection, Destination, pasteaction);
		}

		DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx destination)
		{
			var sel = new Selection(destination);
			// Files are accepted as a copy only when their content matches the destination's
			// category datatype; otherwise the drop is ignored.
			if (!LanraVia.Files.Filetypes.MatchContent(files, new List<LanraVia.Db.EnumsConsts.eDatatypes>() { sel.CategorieDatatype }))
				return DropAction.Ignore;
			return DropAction.Copy;
		}

		async Task IDragDrop.DropFiles(string[] files, IMarkEx destination)
		{
			var selection = new Selection(destination);
			// Dropped files are not imported here; they are handed to the import dialogs with the
			// destination preset.
			await BelviVo.Import.ImportDialogs.SetFilesAndDestinationAsync(files, selection);
		}
    }
}
