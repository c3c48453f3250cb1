/*
 * Keeps the set of data connections (local folders, cloud and FTP sources) behind the explorer
 * tree, turns them into tree items, and gathers geodatabase files from them for search. The
 * constructor seeds two built-in connections and builds toolbar commands whose handlers show
 * dialogs and then call AddNewConnection. That method stores the connection in user settings, lets
 * CreateTreeItem register it in _allConnections, and inserts the item sorted into the active tree.
 * _allConnections is the shared state read by the search methods and GetUploadProviders.
 * _rootFolder is set only when CreateTreeItem meets the bookmarks folder, so RootAsSelection and
 * CreateRootAsync depend on PopulateTree having run first.
 */
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Search;
using BelviVo.UI;
using BelviVo.UI.Icons;
using BelviVo.UI.Xplorer;
using BelviVo.UI.Xplorer.Dialogs;
using ZensaLix.Cloud;
using Eto.Drawing;
using Eto.Forms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace BelviVo.Database
{
	public class ConnectionManager
	{
		/// <summary>
		/// Connections used for search and upload lookup; CreateTreeItem adds to it and
		/// RemoveConnectionHandler removes entries matching by Source.
		/// </summary>
		private List<ConnectionEx> _allConnections;
		/// <summary>
		/// Stays null until CreateTreeItem builds the local folder whose name equals the bookmarks
		/// resource text.
		/// </summary>
		private IMarkEx _rootFolder = null;

		/// <summary>
		/// Static, so both built-in connections are shared by every ConnectionManager instance.
		/// </summary>
		public static Connection RootConnection = new Connection();
		public static Connection DeviceListConnection = new Connection(asRoot: true, datatype: EnumsConsts.eDatatypes.deviceList);

		public StatusButtonEx AddFolderConnectionCommand;
		public StatusButtonEx AddCloudConnectionCommand;
		public StatusButtonEx AddFtpConnectionCommand;
		public StatusButtonEx RemoveConnectionCommand;
		public StatusButtonEx FtpServerCommand;

		public ConnectionManager()
		{
			AddFolderConnectionCommand = new StatusButtonEx(NewFolderConnectionHandler)
					{
						Text = AppResources.ConnNewFolder + " ...",
						Image = IconFactory.GetToolbarBitmap("connection_new_dialog.png", 0, 2),
						Allowed = LicenseFeature.Connections
					};

			AddCloudConnectionCommand = new StatusButtonEx(NewCloudConnectionHandler)
					{
						Text = AppResources.ConnNewCloud + " ...",
						Image = IconFactory.GetToolbarBitmap("addCloudFolder.png", 0, 2),
						Allowed = LicenseFeature.Connections
					};

			AddFtpConnectionCommand = new StatusButtonEx(NewFtpConnectionHandler)
					{
						Text = AppResources.ConnNewQvmFtp + " ...",
						Image = IconFactory.GetToolbarBitmap("upload_wifi.png", 0, 2),
						Allowed = LicenseFeature.Connections
					};

			RemoveConnectionCommand = new StatusButtonEx(RemoveConnectionHandler)
					{
						Text = AppResources.ConnRemove,
						Allowed = LicenseFeature.Connections
					};
			FtpServerCommand = new StatusButtonEx(FtpServerHandler)
					{
						Text = AppResources.ConnRemove,
						Image = IconFactory.GetToolbarBitmap("server_new.png", 0, 2),
						Allowed = LicenseFeature.Connections
					};

			// The two built-in connections are present before any user connection is added.
			_allConnections = new List<ConnectionEx>
			{
				new ConnectionEx(RootConnection),
				new ConnectionEx(DeviceListConnection)
			};
		}

		/// <summary>
		/// Wraps the bookmarks folder in a selection and lets the command manager refresh as it
		/// does after a new item.
		/// </summary>
		public async Task CreateRootAsync()
		{
			var selection = new Selection(_rootFolder);
			await QvxApp.CommandManager.UpdateAfterNew(selection, true);
		}

		public Selection RootAsSelection
		{
			get
			{
				return new Selection(_rootFolder);
			}
		}

		/// <summary>
		/// Builds a new UID on each read, pointing at the database root as a folder node.
		/// </summary>
		public UID RootNodeUid => new UID
		{
			Path = QvxApp.DbRoot,
			Datatype = EnumsConsts.eDatatypes.folderNode
		};

		#region Connection functions

		/// <summary>
		/// Adds one item per connection saved in user settings, then orders the whole list by
		/// SortKey.
		/// </summary>
		public void PopulateTree(ListPresenter tree, TreeGridItemCollection list)
		{
			foreach (var connection in QvxApp.SettingsUser.Connections)
			{
				list.Add(CreateTreeItem(connection));
			}
			SortConnections(list);
		}

		public ListPresenterTreeItem CreateTreeItem(Connection connection)
		{
			switch (connection.Connectiontype)
			{
				case ConnectionType.Local:
					// Local connections are registered only once per Source, so repeated tree
					// builds do not add duplicate search entries.
					if (_allConnections.FirstOrDefault(c => c.Mark.Source == connection.Source) == null)
					{
						_allConnections.Add(new ConnectionEx(connection));
					}

					var folderItem = new FolderItem()
					{
						Name = connection.Name,
						Source = connection.Source,
						Connection = connection
					};
					var folder = new Folder(folderItem);

					// The match is against localized resource text, so the bookmarks folder is
					// found by its display name.
					if (folderItem.Name == AppResources.FolderBookmarks)
					{
						_rootFolder = folder.MarkEx;
					}
					return folder;
			}

			// Creates the external provider from the stored cloud provider and Source, then gives
			// it the connection's name.
			if (connection.IsCloudOrFtp)
			{
				var newConnection = new ConnectionEx(connection)
				{
					ExternalDataProvider = (IExternalDataProvider)CloudTools.CreateCloudServices((LanraVia.Live.Cloud.Providers)connection.Cloudprovider, connection.Source)
				};
				((LanraVia.Live.Cloud.ICloudServices)newConnection.ExternalDataProvider).Name = connection.Name;
				_allConnections.Add(newConnection);
				return new ConnectionTreeitem(newConnection);
			}

			// Connection types that are neither local nor cloud/FTP produce no tree item.
			return null;
		}

		public List<IExternalDataProvider> GetUploadProviders(Selection selection)
		{
			// Keeps only the connections whose provider DataProviderHelper accepts for uploading
			// this selection.
			return _allConnections
				.Where(c => DataProviderHelper.CanUpload(c.ExternalDataProvider, selection))
				.Select(c => c.ExternalDataProvider).ToList();
		}

		public void UpdateRemoveButton(IMarkEx mark)
		{
			// Reset first, so a stale node from an earlier selection never stays armed when this
			// mark has no removable connection.
			RemoveConnectionCommand.Enabled = false;
			RemoveConnectionCommand.CommandParameter = null;

			var connection = mark.Connection();

			// Missing and internal connections leave the button disabled.
			if (connection == null || connection.Internal)
			{
				return;
			}

			// Looks only in the active explorer's tree for the item whose mark belongs to the same
			// connection.
			var node = (QvxApp.XplorerManager.Active.TreeControl._tree.DataStore as TreeGridItemCollection).FirstOrDefault(n => (n as ListPresenterTreeItem).MarkEx.Connection() == connection);
			if (node != null)
			{
				RemoveConnectionCommand.CommandParameter = node;
				RemoveConnectionCommand.Enabled = true;
			}
		}

		private void SortConnections(TreeGridItemCollection list)
		{
			// Culture-aware string comparison of SortKey values.
			list.Sort((x, y) => string.Compare((x as ListPresenterTreeItem).SortKey, (y as ListPresenterTreeItem).SortKey));
		}

		public void RemoveGpsItems()
		{
			var tree = QvxApp.XplorerManager.ActiveInstance?.TreeControl._tree;

			if (tree == null)
			{
				return;
			}

			var list = tree.DataStore as TreeGridItemCollection;

			// The index only advances when nothing was removed, because Remove shifts later items
			// down; for [Gps, Gps, Folder] i stays 0 for two removals, then moves past Folder.
			for (int i = 0; i < list.Count; )
			{
				if (list[i] is GpsDbsGridItem)
				{
					list.Remove(list[i]);
				}
				else
				{
					i++;
				}
			}
		}

		public void AddTreeItem(ListPresenterTreeItem item)
		{
			var tree = QvxApp.XplorerManager.Active.TreeControl._tree;
			var list = tree.DataStore as TreeGridItemCollection;

			// The Contains check keeps a second call with the same item from adding it twice.
			if (!list.Contains(item))
			{
				list.Add(item);

				SortConnections(list);

				// Refresh complete treeview
				tree.ReloadData();
			}
		}

		/// <summary>
		/// Order matters: settings first, then CreateTreeItem, which also registers the connection
		/// for search, then insertion into the tree.
		/// </summary>
		private void AddNewConnection(Connection connection)
		{
			QvxApp.SettingsUser.Connections.Add(connection);
			var item = CreateTreeItem(connection);
			AddTreeItem(item);
		}

		/// <summary>
		/// currdb null searches everything; otherwise flags are tested in this order and the first
		/// set one wins. A null result is returned when no flag matches, while an empty one falls
		/// back to all databases; an active folder with no geodatabases therefore searches all
		/// connections.
		/// </summary>
		public async Task<List<ViewModel>> SearchAsync(SearchParameter.eWhere where, ViewModel currdb)
		{
			List<ViewModel> alldbs;

			if (currdb == null)
			{
				alldbs = await QvxApp.ConnectionManager.GetAllDatabasesAsync();
			}
			else if (where.HasFlag(SearchParameter.eWhere.OpenedFile))
			{
				alldbs = new List<ViewModel> { currdb };
			}
			else if (where.HasFlag(SearchParameter.eWhere.ActiveFile))
			{
				alldbs = new List<ViewModel> { currdb };
			}
			else if (where.HasFlag(SearchParameter.eWhere.ActiveFolder))
			{
				alldbs = await ScanDirectoryAsync(currdb);
			}
			else if (where.HasFlag(SearchParameter.eWhere.ActiveConnection))
			{
				alldbs = await FindConnectionsAsync(currdb);
			}
			else if (where.HasFlag(SearchParameter.eWhere.AllFolders))
			{
				alldbs = await GetAllDatabasesAsync();
			}
			else
			{
				alldbs = null;
			}

			if (alldbs != null && alldbs.Count == 0)
			{
				alldbs = await GetAllDatabasesAsync();
			}
			return alldbs;
		}

		public async Task<List<ViewModel>> GetAllDatabasesAsync()
		{
			List<ViewModel> alldbs = new List<ViewModel>();

			// Opening every database runs on a worker thread so the caller is not blocked.
			await Task.Run(() =>
			{
				foreach (var c in _allConnections)
				{
					alldbs.AddRange(GetViewModels(c));
				}
			});
			return alldbs;
		}

		public List<ViewModel> GetViewModels(ConnectionEx connex)
		{
			// Only local connections yield databases; cloud and FTP connections give an empty
			// list.
			if (connex.Connection().Connectiontype == ConnectionType.Local)
			{
				return ListDatabasesInFolder(connex.Mark.Source);
			}
			return new List<ViewModel>();
		}

		public List<ViewModel> ListDatabasesInFolder(string path)
		{
			var alldbs = new List<ViewModel>();

			// A missing folder gives an empty list; otherwise every file with the geodatabase
			// extension is opened through the database factory.
			if (Directory.Exists(path))
			{
				var files = QvxApp.FileOperations.GetFiles(path, GdefQv.ExtGeoDB, false, true);

				foreach (var file in files)
				{
					var handle = QvxApp.DatabaseFactory.OpenDatabase(file.LocalPathFile, false, default, true);
					alldbs.Add(handle);
				}
			}
			return alldbs;
		}

		public async Task<List<ViewModel>> FindConnectionsAsync(ViewModel db)
		{
			List<ViewModel> alldbs = new List<ViewModel>();

			if (db != null)
			{
				await Task.Run(() =>
				{
					// Takes the first connection whose Source appears in the database path,
					// ignoring case, and lists that connection's folder.
					var connex = _allConnections.Find(c =>
									db.Path.ContainsCaseInvariant(c.Mark.Source)
								);

					if (connex != null)
					{
						alldbs.AddRange(GetViewModels(connex));
					}
				});
			}
			return alldbs;
		}

		public async Task<List<ViewModel>> ScanDirectoryAsync(ViewModel db)
		{
			List<ViewModel> alldbs = new List<ViewModel>();

			if (db != null)
			{
				// Scans the folder containing the database file, not the whole connection.
				var dir = Path.GetDirectoryName(db.Path);

				alldbs.AddRange(ListDatabasesInFolder(dir));
			}
			return alldbs;
		}

		#endregion
		#region eventhandlers

		private void HandleNewCloudConnection(Connection item)
		{
			AddNewConnection(item);
		}
		private void HandleNewFtpConnection(Connection item)
		{
			AddNewConnection(item);
		}

		private void NewFolderConnectionHandler(object sender, EventArgs e)
		{
			var dlg = new SelectFolderDialog { Title = AppResources.ConnSelectFolder };

			if (dlg.ShowDialog(sender as Control) == DialogResult.Ok)
			{
				var item = new Connection
				{
					Connectiontype = ConnectionType.Local,
					Source = dlg.Directory,
					Name = Path.GetFileName(dlg.Directory)
				};

				AddNewConnection(item);
			}
		}

		private async void NewCloudConnectionHandler(object sender, EventArgs e)
		{
			await NewConnection.ConnectAsync(ConnectionType.Cloud, HandleNewCloudConnection);
		}

		private async void NewFtpConnectionHandler(object sender, EventArgs e)
		{
			await NewConnection.ConnectAsync(ConnectionType.FTP, HandleNewFtpConnection);
		}

		private async void FtpServerHandler(object sender, EventArgs e)
		{
			// Imports into the database root; the two local functions refresh the explorer after
			// items are added or deleted during the import.
			Selection destselection = FolderEx.Create(QvxApp.DbRoot, QvxApp.DatabaseFactory);

			async void action() => await QvxApp.CommandManager.UpdateAfterNew(destselection, true);

			async void InnerCall(Selection selections) => await QvxApp.CommandManager.UpdateAfterDelete(selections);

			await FtpImport.ImportAsync(destselection, action, InnerCall);
		}

		private void RemoveConnectionHandler(object o, EventArgs e)
		{
			// The node was stored by UpdateRemoveButton when the current mark had a removable
			// connection.
			var node = RemoveConnectionCommand.CommandParameter as ListPresenterTreeItem;

			if (Helper.AskYesNo(string.Format(AppResources.ConnRemove, node.Mark.Name), null, MessageBoxDefaultButton.OK))
			{
				// Each explorer window has its own tree, so the node is removed from each one and
				// the first remaining item is selected.
				foreach (var control in QvxApp.XplorerManager)
				{
					var root = control.TreeControl._tree;
					var datastore = root.DataStore as TreeGridItemCollection;

					datastore.Remove(node);
					root.ReloadData();

					QvxApp.SettingsUser.Connections.Remove(QvxApp.SettingsUser.Connections.FirstOrDefault(c =>
									c.Source == node.Mark.Source));
					root.SelectedItem = datastore[0];
				}

				// Drops the connection from the search list by Source once all trees are updated.
				_allConnections.RemoveAll(c => c.Mark.Source == node.Mark.Source);
			}
		}

		#endregion

	}
}
