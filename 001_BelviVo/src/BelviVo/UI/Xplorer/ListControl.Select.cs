/*
 * Fills a grid-based list from a Selection and handles selection, the context menu and
 * drag-and-drop for it. SelectAsync and SelectByNameAsync wrap each mark of a selection in a row
 * item, set the rows as the grid's data store, and select the first row while
 * _reportSelectionChange is cleared. TrySelectMark finds a mark's row by id and selects and
 * scrolls to it. BuildContextMenu picks a short or a full command list depending on
 * _emptySpaceClicked. The drop checks compare against _treeSelection. The internal static helpers
 * cast plain object arguments to Eto widgets, selections and app managers, so callers can pass
 * untyped values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using LanraVia.Files;
using BelviVo;
using BelviVo.Gps;
using BelviVo.UI.DragDrop;
using BelviVo.UI.Maps;
using LanraVia.Db;
using LanraVia.DragDrop;
using LanraVia.Localization;
using BelviVo.UI.Xplorer;
using SylaNor.Maps.World.Draw;
using SylaNor.Maps;

namespace BelviVo.UI.Xplorer
{
	public partial class ListControl:Panel, IDragDrop
	{
		/// <summary>
		/// Thin wrapper over _defaultSelection; SelectByNameAsync rebuilds the rows from it.
		/// </summary>
		Selection _selection {
			set { _defaultSelection = value; }
			get { return _defaultSelection; }
		}

		/// <summary>
		/// Has no await, so it finishes before returning; control is not used and the result is
		/// always true.
		/// </summary>
		public async Task<bool> SelectAsync(Selection selection, Control control=null)
		{
			_list.DataStore = new ListPresenterGridController(selection);
			SelectFirstRow();

			return true;
		}

		/// <summary>
		/// Clears _reportSelectionChange so that selection events raised by this call are not
		/// forwarded, then sets it again. On a null or empty store the RaiseSelectionChanged call
		/// still runs with the flag cleared, so it forwards nothing.
		/// </summary>
		void SelectFirstRow()
		{
			_reportSelectionChange = false;
			if ((_list.DataStore == null) || (_list.DataStore.Count() == 0))
			{
				RaiseSelectionChanged(null, null);
			}
			else
				_list.SelectRow(0);
			_reportSelectionChange = true;
		}

		/// <summary>
		/// Forwards to SelectionChanged only while _reportSelectionChange is true, which lets
		/// SelectFirstRow silence programmatic selection.
		/// </summary>
		async void RaiseSelectionChanged(object sender, EventArgs e)
		{
			if (_reportSelectionChange)
			{
				SelectionChanged(sender, e);
			}
		}

        /// <summary>
        /// Returns false for a null mark or one whose id has no row; otherwise the found row
        /// becomes the only selected row.
        /// </summary>
        public bool TrySelectMark(IMarkEx m)
        {
			if (m == null)
				return false;
			var index=FindRowIndex(m.Mark);
			if (index < 0)
				return false;
			SelectSingleRow(index);
			return true;
		}

		/// <summary>
		/// Assigning a one-element list drops any earlier multi-selection before scrolling to the
		/// row.
		/// </summary>
		public void SelectSingleRow(int index)
		{
			_list.SelectedRows = new List<int>() { index };
			ScrollGridToRow(_list, index);
		}
		
		/// <summary>
		/// Returns the zero-based row of the mark with the same id, or -1. A QueryCursor store
		/// looks the id up itself; any other store is scanned from the start. Exceptions are
		/// caught, and index is returned as it stands.
		/// </summary>
		int FindRowIndex(IMark item)
		{
			if (item == null)
				return -1;
			var index = -1;

			try
			{
				if (_list.DataStore is QueryCursor)
				{
					index = (_list.DataStore as QueryCursor).IndexOfMarkId(GetMarkId(item));
				}
                else if (_list.DataStore != null)
                {
					var found = false;
					using (var ie = _list.DataStore.GetEnumerator())
					{
						while (ie.MoveNext())
						{
							// Rows are matched only by Mark.Id, not by reference.
							var listitem = ie.Current as ListPresenterGridItem;
							// index starts at -1 and is raised before each comparison, so a match
							// in the third row leaves it at 2.
							index++;
							if (listitem.Mark.Id == item.Id)
							{
								found = true;
								break;
							}
						}
					}
					// Without a match the loop leaves index at the last row, so it is reset to -1.
					if (!found)
						index = -1;
				}
				else
					index = -1;
			}
			catch (Exception) { }
			return index;
		}
		

		#region Presenter items from _treeSelection


		/// <summary>
		/// searchtext is not used; the rows come from _selection, and the first one is selected.
		/// </summary>
		public async Task<bool> SelectByNameAsync(string searchtext)
		{
			_list.DataStore = new ListPresenterGridController(_selection);
			SelectFirstRow();
			return true;
		}
		#endregion


		#region ClickEvents

		void OnGridCellClick(object sender, GridViewCellEventArgs ev)
		{
		}

		void OnCellFormatting(object sender, GridCellFormatEventArgs ev)
		{
		}

		/// <summary>
		/// Rebuilds the grid's context menu from scratch each time this runs.
		/// </summary>
		void BuildContextMenu(object sender, EventArgs ev)
		{
			var menu = _list.ContextMenu.Items;
			ClearMenuItems(menu);

			// A click on empty space offers only the active explorer's add and import commands. It
			// first points the toolbar at _treeSelection, then returns before any mark commands
			// are added.
			if (_emptySpaceClicked)
			{
				SetToolbarSelection(_xplorer, _treeSelection);
				menu.AddRange(new List<MenuItem>()
						   {
							((AllControls<XplorerControlWithToolbar>)GetXplorerManager()).Active.AddCommand.CreateMenuItem(),
							((AllControls<XplorerControlWithToolbar>)GetXplorerManager()).Active.ImportCommand.CreateMenuItem(),
						   });
				_list.ContextMenu.Closed += OnContextMenuClosed;
				return;
			}

			// With an active map, its draw manager adds entries for the first mark of the command
			// manager's selection before the fixed commands.
			var map = ((MapsManager)GetMapsManager()).GetActiveMapControl();
			if (map != null)
				(GetDrawInMap(map) as DrawManager)?.BuildContextMenu(menu, (IMark)GetSelectionFirstMark(GetManagerSelection(QvxApp.CommandManager)), true, true);

			menu.AddRange(new List<MenuItem>(){
								   (QvxApp.CommandManager.InfoCommand.CreateMenuItem()) ,
								   new SeparatorMenuItem() ,
								   (QvxApp.CommandManager.ShowInMapCommand.CreateMenuItem()) ,
								   (QvxApp.CommandManager.RemoveFromMapCommand.CreateMenuItem()) ,
									new SeparatorMenuItem() ,
								   (((MyLocationManager)GetMyLocationManager()).GotoSelectionCommand.CreateMenuItem()) ,
								   new SeparatorMenuItem() ,
								   (QvxApp.CommandManager.CutCommand.CreateMenuItem()) ,
				(QvxApp.CommandManager.CopyCommand.CreateMenuItem()) ,
				(QvxApp.CommandManager.PasteCommand.CreateMenuItem()) ,
				(QvxApp.CommandManager.DuplicateCommand.CreateMenuItem()) ,
								   new SeparatorMenuItem() ,
				(QvxApp.CommandManager.DeleteCommand.CreateMenuItem()) ,
				(QvxApp.CommandManager.RenameCommand.CreateMenuItem()) ,
								   new SeparatorMenuItem() ,
				(QvxApp.XplorerManager.Active.AddCommand.CreateMenuItem()) ,
				(((AllControls<XplorerControlWithToolbar>)GetXplorerManager()).Active.ActiveTableCommand.CreateMenuItem()) ,
				(((AllControls<XplorerControlWithToolbar>)GetXplorerManager()).Active.ImportCommand.CreateMenuItem()) ,
								   new SeparatorMenuItem() ,
				(QvxApp.CommandManager.PrintListCommand.CreateMenuItem()) ,
				(QvxApp.CommandManager.ExportCommand.CreateMenuItem()) ,
				(QvxApp.CommandManager.SendCommand.CreateMenuItem())
			});

			// The show-on-disk and backup group, with its separator, is appended only when at
			// least one of the two is enabled.
			if (IsStatusButtonEnabled(QvxApp.CommandManager.ShowOnDiskCommand) || IsStatusButtonEnabled(QvxApp.CommandManager.BackupDbCommand))
			{
				menu.AddRange(new List<MenuItem>(){
							new SeparatorMenuItem(),
							QvxApp.CommandManager.ShowOnDiskCommand.CreateMenuItem(),
							QvxApp.CommandManager.BackupDbCommand.CreateMenuItem()
				});
			}
		}
		#endregion

		#region DragDrop
		/// <summary>
		/// Always false, so drops on this list never insert at a position.
		/// </summary>
		bool IDragDrop.AllowInsert
		{
			get{return false;}
		}

		/// <summary>
		/// Whether a dragged selection may be pasted is decided against _treeSelection; the target
		/// item is ignored.
		/// </summary>
		DropAction IDragDrop.DropAllowSelection(Selection selection, IMarkEx item, DropAction idesiredaction)
		{
			return CheckCanPaste(selection, _treeSelection, idesiredaction);
		}

		/// <summary>
		/// Files are accepted as a move only when their content matches the datatype of
		/// _treeSelection's category.
		/// </summary>
		DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx item)
		{
			if(Filetypes.MatchContent(files, new List<EnumsConsts.eDatatypes>() { GetSelectionDatatype(_treeSelection) }))
				return DropAction.eMove;
			return DropAction.eNotAllowed;
		}

		async Task IDragDrop.DropSelection(Selection sourceselection, IMarkEx item, DropAction pasteaction, int insertindex)
		{
		}

		/// <summary>
		/// Dropped files are added through AddMarkList regardless of the target item.
		/// </summary>
		async Task IDragDrop.DropFiles(string[] files, IMarkEx item)
		{
			await AddMarkList(files);
		}

		void AutoSizeColumns(object sender, EventArgs ev)
		{
			AutoSizeGridColumns(_list);
		}
		#endregion

		async void OnShown(object sender, EventArgs ev)
		{
		}

		async void RefreshList()
		{
		}

		/// <summary>
		/// The helpers below cast their object arguments directly, so an argument of the wrong type
		/// throws InvalidCastException.
		/// </summary>
		internal static object EmptySelection()
		{
			return Selection.Empty;
		}

		internal static object AsTableCell(object control)
		{
			return (TableCell)(Control)control;
		}

		internal static void SetScaleHeight(object row, bool scaleHeight)
		{
			((TableRow)row).ScaleHeight = scaleHeight;
		}

		internal static object GetPlatform(object widget)
		{
			return ((Eto.Widget)widget).Platform;
		}

		internal static bool IsMacPlatform(object platform)
		{
			return ((Eto.Platform)platform).IsMac;
		}

		internal static void MapCommand(object control, object systemCommand, object command)
		{
			((Control)control).MapPlatformCommand((string)systemCommand, (Command)command);
		}

		internal static object GetCommandManager()
		{
			return QvxApp.CommandManager;
		}

		internal static void SetToolTip(object control, object toolTip)
		{
			((Control)control).ToolTip = (string)toolTip;
		}

		internal static object GetItems(object listControl)
		{
			return ((Eto.Forms.ListControl)listControl).Items;
		}

		internal static object GetShowAllListText()
		{
			return AppResources.ShowAllList;
		}

		internal static void AddItem(object items, object text)
		{
			((ListItemCollection)items).Add((string)text);
		}

		internal static void SetText(object control, object text)
		{
			((TextControl)control).Text = (string)text;
		}

		internal static void SetVerticalAlignment(object label, VerticalAlignment alignment)
		{
			((Label)label).VerticalAlignment = alignment;
		}

		internal static void SetContentControl(object panel, object content)
		{
			((Panel)panel).Content = (Control)content;
		}

		internal static void SetAllowMultipleSelection(object grid, bool allow)
		{
			((Grid)grid).AllowMultipleSelection = allow;
		}

		internal static void InitializeDragDrop(object control, object target, SelectionCreator creator, bool allowDrag, bool allowDrop)
		{
			DragDropManager.AttachDragDrop(control, target, creator, allowDrag, allowDrop);
		}

		internal static void SetPanelContent(object panel, object content)
		{
			((Panel)panel).Content = (Control)content;
		}

		internal static void DisposeWidget(object widget)
		{
			((Eto.Widget)widget).Dispose();
		}

		internal static object GetContextMenu(object gridView)
		{
			return ((GridView)gridView).ContextMenu;
		}

		internal static object GetContextMenuItems(object contextMenu)
		{
			return ((ContextMenu)contextMenu).Items;
		}

		internal static void SetMenuText(object menuItem, object text)
		{
			((MenuItem)menuItem).Text = (string)text;
		}

		internal static MouseButtons GetMouseButtons(object args)
		{
			return ((MouseEventArgs)args).Buttons;
		}

		internal static void ClearMenuItems(object items)
		{
			((MenuItemCollection)items).Clear();
		}

		internal static void SetToolbarSelection(object xplorer, object selection)
		{
			((XplorerControlWithToolbar)xplorer).Selection = (Selection)selection;
		}

		internal static object GetXplorerManager()
		{
			return QvxApp.XplorerManager;
		}

		internal static object GetMapsManager()
		{
			return QvxApp.MapsManager;
		}

		internal static object GetMyLocationManager()
		{
			return QvxApp.MyLocationManager;
		}

		internal static object GetDrawInMap(object map)
		{
			return ((IMapControlQvx1)map).DrawInMap;
		}

		internal static object GetManagerSelection(object commandmanager)
		{
			return ((CommandManager)commandmanager).Selection;
		}

		internal static object GetSelectionFirstMark(object selection)
		{
			return ((Selection)selection).MarkFirstItem;
		}

		internal static bool IsStatusButtonEnabled(object button)
		{
			return ((StatusButtonEx)button).Enabled;
		}

		/// <summary>
		/// Returns the requested action unchanged when pasting source into destination is allowed,
		/// otherwise DropAction.None.
		/// </summary>
		internal static DropAction CheckCanPaste(Selection source, Selection destination, DropAction pasteaction)
		{
			return CopyPasteSelections.CanPaste(source, destination, pasteaction) ? pasteaction : DropAction.None;
		}

		internal static EnumsConsts.eDatatypes GetSelectionDatatype(object selection)
		{
			return ((Selection)selection).CategorieDatatype;
		}

		/// <summary>
		/// Turns on auto-sizing for every column of the grid.
		/// </summary>
		internal static void AutoSizeGridColumns(object gridview)
		{
			foreach (var column in ((GridView)gridview).Columns)
				column.AutoSize = true;
		}

		internal static void ScrollGridToRow(object gridview, int index)
		{
			((GridView)gridview).ScrollToRow(index);
		}

		/// <summary>
		/// Used by FindRowIndex to get the id that a QueryCursor looks up.
		/// </summary>
		internal static int GetMarkId(object mark)
		{
			return ((IMark)mark).Id;
		}

		/// <summary>
		/// A list of the selection's marks as rows, for a list that shows a selection instead of
		/// a table.
		/// </summary>
		private sealed class ListPresenterGridController : List<object>
		{
			/// <summary>
			/// A null selection gives an empty list. Otherwise every mark is wrapped in a
			/// ListPresenterGridItem, in the selection's order, so row indexes follow that order.
			/// </summary>
			public ListPresenterGridController(Selection selection)
			{
				if (selection != null)
					foreach (var markex in selection)
						Add(new ListPresenterGridItem(markex.Mark));
			}
		}

		internal static PointF GetMouseLocation(object args)
		{
			return ((MouseEventArgs)args).Location;
		}

		/// <summary>
		/// Returns the grid's cell information at a point in grid coordinates, such as the location
		/// from GetMouseLocation.
		/// </summary>
		internal static object GetCellAtPoint(object gridView, PointF location)
		{
			return ((GridView)gridView).GetCellAt(location);
		}
	}
}
