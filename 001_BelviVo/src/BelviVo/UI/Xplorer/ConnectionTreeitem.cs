/*
 * Shows a cloud connection as a tree node whose database children and grid rows both come from the
 * connection's cloud file list. GetCursor fetches files once through GetMarks and keeps them in
 * _cloudFiles. It then copies, sorts and filters them into a cached _cursor of grid rows, and
 * AddChildren builds Database nodes from that cursor. CloseCursor drops both caches so the next
 * request refetches, while RequestSortingFiltering drops only _cursor so re-sorting reuses the
 * fetched list.
 */
using Eto.Drawing;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Live.Cloud;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static BelviVo.UI.Xplorer.ListPresenter;

namespace BelviVo.UI.Xplorer
{
	// special treeitem that sets up a connection tree with children for each database
	public class ConnectionTreeitem : ListPresenterTreeItem
	{
		private ICloudServices _cloudService;
		private Connection _conn;
		private List<IMark> _cloudFiles;

		// construct from a connection
		public ConnectionTreeitem(ConnectionEx c)
			: base(c)
		{
			_conn = c.Mark as Connection;
			_cloudService = (ICloudServices)c.ExternalDataProvider;

			CanHaveTreeChildren = false;
			RebuildChildren();
		}

		public override string SortKey => $"{Global.AsString(37946)}";

		protected override Image Icon => GridImages.GetConnectionImage(Connected ? DbItemState.Connected : DbItemState.DisConnected, Mark);

		// create all the tree node children (databases)
		protected async override Task AddChildren()
		{
			// A null result, such as after a failed load, returns early and leaves the existing
			// children in place, because Children is cleared only once a cursor exists.
			var children = await GetCursor(null, CancellationToken.None);
			if (children == null)
				return;

			Children.Clear();
			foreach (ListPresenterGridItem item in children)
				{
					// Only FileItem marks become Database nodes; any other mark in the cursor is
					// skipped.
					if (item.Mark is FileItem)
					{
						Children.Add(new Database(item.Mark as FileItem));
					}
				}
		}

		//nulls the cursor, to force a reload of the db filelist the next time its selected in the app
		public override void CloseCursor()
		{
			_cursor = null;
			_cloudFiles = null;
		}

		public override void RequestSortingFiltering()
		{
			_cursor = null;
		}

		// get all the children mark (databases) of this connection
		public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate progress, CancellationToken cancellationToken)
		{
			if (_cursor != null)
				return _cursor;

			// The empty list is not stored in _cursor, so a call made after the connection comes
			// up still loads the files.
			if (!Connected)
				return new List<object>();

			var ret = new List<IMark>();

			try
			{
				Busy = true;

				if (_cloudFiles == null)
					_cloudFiles = await GetMarks();

				// The copy lets sorting and filtering build new lists without reordering or
				// shrinking the cached _cloudFiles.
				ret = new List<IMark>(_cloudFiles);

				// sort
				if (_sortColumn != null)
					ret = _sortColumn.SortItems(ret).ToList();

				// filter
				if (!string.IsNullOrEmpty(QueryFilter))
					ret = ret.Where(MatchesFilter).ToList();

				_cursor = new ObservableCollection<object>(ret.Select(m => new ConnectionTreeGridItem(m)));
			}
			catch (Exception ex)
			{
				// On an exception _cursor stays null, so the method returns null to its caller.
				Helper.ShowException(ex, false, null);
			}
			finally
			{
				Busy = false;
			}

			return _cursor;
		}

		private async Task<List<IMark>> GetMarks()
		{
			var res = new List<IMark>();

			// Connect is attempted only when the service is not already connected.
			var connected = _cloudService.Status == ConnectionStatus.Connected;
			if (!connected)
				connected = await _cloudService.Connect();

			if (connected)
			{
				var rows = await _cloudService.GetFiles(Subtype.File);
				foreach (var row in rows)
				{
					var fi = new FileItem(row, (IExternalDataProvider)_cloudService);
					fi.Source = Mark.Name;
					res.Add(fi);
				}
			}
			else
				Helper.ShowMessage(((IExternalDataProvider)_cloudService).StatusText, MessageBoxType.Information);

			// Connected is cleared whenever the service is still down, and the empty list returned
			// here is cached in _cloudFiles until CloseCursor runs.
			if (_cloudService.Status != ConnectionStatus.Connected)
				Connected = false;

			return res;
		}

		public override List<GridColumn> GetColumns()
		{
			_columns = new List<GridColumn>();

			_columns.Add(PresenterExtensions.ImageTextIconNameColumn);
			_columns.Add(PresenterExtensions.FilePropertiesSizeBytesColumn);
			_columns.Add(PresenterExtensions.ModifiedColumn);

			return _columns;
		}

		private bool MatchesFilter(IMark mark)
		{
			return mark.Name.ContainsCaseInvariant(QueryFilter);
		}

		// a row in the qv datagrid
		public class ConnectionTreeGridItem : ListPresenterGridItem
		{
			public ConnectionTreeGridItem(IMark m) : base(m)
			{

			}

			/// <summary>
			/// The row icon comes from the file-type properties of the row's FileItem mark.
			/// </summary>
			protected override Image Icon => GridImages.GetFileTypeImage((Mark as FileItem).Properties);
		}
	}
}
