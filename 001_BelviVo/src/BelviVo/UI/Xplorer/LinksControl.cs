/*
 * Lazily built tab page that lists the links of the first selected mark and lets the user add,
 * open, show on disk, delete and drop links. MakeControl builds the three-column list the first
 * time the page is needed. LazyLoad then calls Refresh, which fills the list from the selection's
 * Mark.Links. Edits change only the list's DataStore and ask the details control to refresh.
 * SaveChanges later turns the rows back into a Links value and writes it to the first marked item
 * only when it differs.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.DragDrop;
using BelviVo.UI.Icons;
using LanraVia.Localization;
using Imaging;

namespace BelviVo.UI.Xplorer
{
	public class LinksControl : LazyTabPage, IDetails, IPresenterExtra, IDragDrop
	{
		ListPresenter _list;
		DetailsControl _details;
		Links _links;

		public LinksControl(DetailsControl details)
		{
			_details = details;
			Text = AppResources.Links;
			CreateContentFunc = MakeControl;
		}

		/// <summary>
		/// Only the Delete key is handled here: it removes the selected row and marks the event
		/// handled.
		/// </summary>
		void OnEnterKeyDown(object? sender, KeyEventArgs e)
		{
			if (e.Key == Keys.Delete)
			{
				DeleteCommand(_list.SelectedItem as ListPresenterItem);
				e.Handled = true;
				return;
			}
		}

		List<Command> IDetails.ToolbarCommands => new List<Command>();

		/// <summary>
		/// This overload ignores its argument and only asks the details control to refresh from the
		/// selection.
		/// </summary>
		void OnListSortCallback(TextControl? text)
		{
			_details.UpdateFromSelection(true, true);
		}

		internal override void LazyLoad()
		{
			base.LazyLoad();
			Refresh();
		}

		public void Refresh()
		{
			// While lazy loading is still pending the list has not been built, so nothing is
			// loaded.
			if (NeedLazyLoad) return;
			// In the order MakeControl adds columns, index 1 is the Name column, so a refresh
			// shows links sorted by name.
			OnListSortCallback(_list.Columns[1] as PresenterExtensions.PresenterGridColumn);
		}

		void OnListSortCallback(PresenterExtensions.PresenterGridColumn? column = null)
		{
			// Only the first selected item's links are shown; with no selection or no links the
			// list is reloaded without new data.
			_links = _details._selection.FirstOrDefault()?.Mark.Links;
			if (_links == null)
			{
				_list.ReloadAll();
				return;
			}
			IEnumerable<Link>? items;
			if (column == null)
			{
				items = _links;
			}
			else
			{
				items = column.SortItems(_links);
			}
			IEnumerable<Link> links4 = items;
			IEnumerable<LinkTreeGridItem> data = from m in links4 select new LinkTreeGridItem(m);
			_list.DataStore = new TreeGridItemCollection(data);
		}

		public void SaveChanges(ref WhatsChanging whatsChanging)
		{
			// A page that was never built has no edits to save.
			if (_list == null) return;
			Links? links = null;
			var items = _list.DataStore as TreeGridItemCollection;
			// An empty list becomes null rather than an empty Links, so deleting every row removes
			// the mark's links.
			if (items != null && items.Count > 0)
			{
				links = Links.Create(items.Select(l => (l as LinkTreeGridItem).Link));
			}
			// Comparing first avoids writing the mark and switching pages when nothing changed.
			if (Links.IsSame(links, _details._selection.MarkExFirstItem.Mark.Links)) return;
			_details._selection.MarkExFirstItem.Mark.Links = links;
			_details._lazyTabControl.SelectPageOfType(typeof(LinksControl));
		}

		async Task<bool> IPresenterExtra.ProcessSelectionChanged(Selection sel)
		{
			return false;
		}

		void IPresenterExtra.GotFocus()
		{
		}


		bool IPresenterExtra.ProcessDoubleClick()
		{
			// A double click opens the link's address; rows of any other type are left for the
			// caller.
			if (_list.SelectedItem is not LinkTreeGridItem item) return false;
			Helper.OpenUrl(item.Link.Address);
			return true;
		}

		void DeleteCommand(ListPresenterItem? listItem)
		{
			if (listItem == null) return;
			// The selection change is recorded with the undo manager before the row is removed.
			QvxApp.UndoManager.RecordSelectionChange(_details._selection, WhatsChanging.SomethingDel, null);
			((_list.DataStore as TreeGridItemCollection)).Remove(listItem);
			_list.ReloadData();
			_details.UpdateFromSelection(true, true);
		}

		void IPresenterExtra.ContextmenuOpening(MenuItemCollection items, ListPresenterItem currentlistitem)
		{
			// Captured so each menu action works on the row that was under the pointer when the
			// menu opened.
			var currentlistitemA = currentlistitem;
			var add = new PopupMenuCommandEx(async (s, e) => {
				// An empty or cancelled prompt adds nothing; otherwise the text becomes the
				// address and the name is left empty.
				var url = await Dialogs.Ask.PromptNameAsync(AppResources.LinkEnterAsk, "");
				if (string.IsNullOrEmpty(url)) return;
				Link link = Link.Create("", url);
				(_list.DataStore as TreeGridItemCollection).Add(new LinkTreeGridItem(link));
				_list.ReloadData();
				_details.UpdateFromSelection(true, true);
			})
			{
				MenuText = AppResources.LinkEnter
			};

			var open = new PopupMenuCommandEx((s, e) =>
			{
				var link = currentlistitemA as LinkTreeGridItem;
				if (link == null) return;
				Helper.OpenUrl(link.Link.Address);
			})
			{
				MenuText = AppResources.TextOpen,
				Enabled = (currentlistitemA != null)
			};

			var show = new PopupMenuCommandEx((s, e) =>
			{
				var link = currentlistitemA as LinkTreeGridItem;
				if (link?.Link == null) return;
				CommandManager.ProcessFileSystemItem(link.Link.Address);
			})
			{
				// Show on disk is enabled only for rows whose link is local.
				MenuText = AppResources.TextShowOnDisc,
				Enabled = ((currentlistitemA is LinkTreeGridItem && (currentlistitemA as LinkTreeGridItem).Link.IsLocal))
			};

			var delete = new PopupMenuCommandEx((s, e) =>
			{
				DeleteCommand(currentlistitemA);
			})
			{
				MenuText = AppResources.TextDelete,
				Shortcut = Keys.Delete,
				Image = IconFactory.GetToolbarBitmap(GetResourceString(36552), 0, 2),
				Enabled = (currentlistitemA != null),
				AllowedInitially = LicenseFeature.WriteableDbs
			};

			var deleteAll = new PopupMenuCommandEx((s, e) =>
			{
				(_list.DataStore as TreeGridItemCollection).Clear();
				_list.ReloadData();
				_details.UpdateFromSelection(true, true);
			})
			{
				MenuText = AppResources.TextDeleteAll,
				Image = IconFactory.GetToolbarBitmap(GetResourceString(36552), 0, 2),
				Enabled = ((_list.DataStore as TreeGridItemCollection).Count > 0),
				AllowedInitially = LicenseFeature.WriteableDbs
			};

			// The menu is rebuilt from scratch on every opening.
			items.Clear();
			items.Add(add.CreateMenuItem());
			items.Add(new SeparatorMenuItem());
			items.Add(open.CreateMenuItem());
			items.Add(show.CreateMenuItem());
			items.Add(new SeparatorMenuItem());
			items.Add(delete.CreateMenuItem());
			items.Add(deleteAll.CreateMenuItem());
		}

		bool IDragDrop.AllowInsert => false;

		LanraVia.DragDrop.DropAction IDragDrop.DropAllowSelection(Selection sel, IMarkEx markEx, LanraVia.DragDrop.DropAction action)
		{
			return DropAction.None;
		}

		DropAction IDragDrop.DropAllowFiles(string[] files, IMarkEx markEx)
		{
			// Any non-empty set of dropped files is accepted as copy-load.
			if (files == null) return DropAction.None;
			if (files.Length == 0) return DropAction.None;
			return DropAction.CopyLoad;
		}

		async Task IDragDrop.DropSelection(Selection sel, IMarkEx markExX, LanraVia.DragDrop.DropAction action, int index)
		{
			Helper.Todo(GetResourceString(223052));
		}

		async Task IDragDrop.DropFiles(string[] files, IMarkEx markEx)
		{
			foreach (var file in files)
			{
				Link link;
				// A dropped entry with a line break is read as address then name. For example,
				// "a\nb" gives address "a" and name "b". Any further lines are ignored.
				if (file.Contains('\n'))
				{
					var bb = file.Split('\n');
					link = Link.Create(bb[1], bb[0]);
				}
				else link = Link.Create("", file);
				(_list.DataStore as TreeGridItemCollection).Add(new LinkTreeGridItem(link));
			}
			_list.ReloadData();
			_details.UpdateFromSelection(true, true);
		}

		Control MakeControl()
		{
			// The sort callback lets the presenter hand column sorting back to this control.
			_list = new ListPresenter(0, this, this, false, false, true, OnListSortCallback);
			(_list.Columns).Add(PresenterExtensions.ImageColumn);
			(_list.Columns).Add(PresenterExtensions.CreateTextColumn(GetResourceString(36568), AppResources.Name, "Name", TextAlignment.Left, false, 0, false));
			(_list.Columns).Add(PresenterExtensions.CreateTextColumn(GetResourceString(36590), AppResources.Address, "Address", TextAlignment.Left, false, 0, false));
			_list.KeyDown += OnEnterKeyDown;

			// The list is the only row, with 6 pixels of padding around it.
			var root = new TableLayout
			{
				Padding = 6,
				Spacing = new Size(3, 3),
				Rows = { _list }
			};
			return root;
		}

		static string GetResourceString(int id)
		{
			return StringResources.Get(id);
		}
	}
}
