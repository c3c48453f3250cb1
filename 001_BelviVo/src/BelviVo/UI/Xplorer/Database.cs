/*
 * Presents a database file as an expandable tree node whose child tables and grid rows come from
 * the categories of a view model that is opened on first use. AddChildren asks GetCursor for rows,
 * wraps each category as a Table child and sorts the children by InternalSortName. GetCursor fills
 * the cached _cursor once on a worker thread through LoadRows, which filters the categories by
 * licence feature, sort column and QueryFilter before wrapping them as CatListItem rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
namespace BelviVo.UI.Xplorer
{
	public class Database : ListPresenterTreeItem, ITreeItemsSort
	{
		public class CatListItem : ListPresenterGridItem
		{
			private CatEx _catex;

			private Categorie _cat => _catex.Mark as Categorie;

			public string NameStatus
			{
				get
				{
					// Active categories get a marker prefix, and inactive ones get a run of spaces
					// in its place.
					if (_cat.IsActive)
					{
						return "- ACTIVE - " + _cat.Name;
					}
					return "         " + _cat.Name;
				}
			}

			public CatListItem(IMark mark, ViewModel vm)
				: base(mark)
			{
				_catex = new CatEx(mark as Categorie, vm);
			}

			public string CountInTable
			{
				get
				{
					// Each read asks the view model for a fresh record count and stores it on the
					// category, so every display costs one query.
					_cat.CountRecords = _catex.Viewmodel.GetCategorieRecordsCount(_cat.Datatype, Mark.Id);
					return _cat.CountRecords.ToString();
				}
			}
		}

		private FileItem _fileItem;

		public Database(FileItem item) : base(new FileEx(item, null, QvxApp.DatabaseFactory))
		{
			_fileItem = item;
			Datatype = EnumsConsts.eDatatypes.Database;
			CanHaveTreeChildren = true;
			RebuildChildren();
		}

		protected override Image Icon
		{
			get
			{
				// An unusable view model shows the error image whatever the expansion state.
				// Standard databases add a marker glyph to every image.
				if (base.MarkEx.Viewmodel != null && MarkEx.Viewmodel.CantUse)
				{
					return GridImages.GetCachedItemImage(DbItemState.Error, _fileItem, _fileItem.IsStandardDb ? "\u25cf" : "");
				}
				if (base.Expanded)
				{
					return GridImages.GetCachedItemImage(DbItemState.Loaded, _fileItem, _fileItem.IsStandardDb ? "\u25cf" : "");
				}
				return GridImages.GetCachedItemImage(DbItemState.Initial, _fileItem, _fileItem.IsStandardDb ? "\u25cf" : "");
			}
		}

		private string InternalSortName
		{
			get
			{
				if (_fileItem.IsStandardDb)
				{
					// The leading space sorts a standard database ahead of names that begin with
					// letters or digits.
					return " " + _fileItem.Name;
				}
				return _fileItem.Name;
			}
		}
		string ITreeItemsSort.InternalSortName => InternalSortName;

		protected override async Task AddChildren()
		{
			try
			{
				// Clearing first makes repeated calls replace the children rather than append to
				// them. An exception part way through leaves a partial list and is swallowed.
				Children.Clear();
				IEnumerable<object> cursor = await GetCursor(null, CancellationToken.None);
				foreach (object item in cursor)
				{
					ListPresenterGridItem row = (ListPresenterGridItem)item;
					// Each row's mark is wrapped in a new CatEx bound to this node's view model.
					Children.Add(new Table(new CatEx(row.Mark as Categorie, Viewmodel)));
				}
				Children.Sort((ITreeGridItem x, ITreeGridItem y) => string.Compare((x as ITreeItemsSort).InternalSortName, (y as ITreeItemsSort).InternalSortName, StringComparison.CurrentCultureIgnoreCase));
			}
			catch (Exception)
			{
			}
		}

		public override ViewModel Viewmodel
		{
			get
			{
				// A missing or disposed view model is reopened from the file's source with its
				// read-only flag.
				if (base.MarkEx.Viewmodel == null || base.MarkEx.Viewmodel.IsDisposed)
				{
					base.MarkEx.Viewmodel = ((IDbOperations)QvxApp.DatabaseFactory).OpenDatabase(_fileItem.Source, _fileItem.Properties.ReadOnly, EnumsConsts.eDatatypes.Undefined, true);
				}
				return base.MarkEx.Viewmodel;
			}
		}

		public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate pd, CancellationToken ct)
		{
			// Later calls return the cached collection. The progress delegate and token are not
			// used.
			if (_cursor == null)
			{
				await Task.Run(new Action(LoadRows));
			}
			return _cursor;
		}

		public override List<GridColumn> GetColumns()
		{
			// Each call replaces _columns with a new list.
			_columns = new List<GridColumn>();
			_columns.Add(PresenterExtensions.ImageTextIconNameColumn);
			_columns.Add(PresenterExtensions.CreateSortableTextColumn(StringResources.GetString(37994), StringResources.GetString(38022), StringResources.GetString(38044)));
			return _columns;
		}

		private void LoadRows()
		{
			try
			{
				IEnumerable<Categorie> source = Viewmodel?.GetCategories(true);
				// Without the DatatypesEx feature, only Table, Sqfile and Database categories are
				// kept.
				if (!QvxApp.ActualVersion.HasFeature(LicenseFeature.DatatypesEx))
				{
					List<EnumsConsts.eDatatypes> alloweddatatypes = new List<EnumsConsts.eDatatypes> { EnumsConsts.eDatatypes.Table, EnumsConsts.eDatatypes.Sqfile, EnumsConsts.eDatatypes.Database };
					source = source.Where((Categorie m) => alloweddatatypes.Contains(m.Datatype));
				}
				if (_sortColumn != null)
				{
					source = _sortColumn.SortItems(source);
				}
				if (!string.IsNullOrEmpty(QueryFilter))
				{
					// The name filter runs after sorting, so the rows keep their sorted order.
					source = source.Where((Categorie m) => m.Name.ContainsCaseInvariant(QueryFilter));
				}
				// If any step throws, _cursor stays null and the next GetCursor call tries again.
				_cursor = new ObservableCollection<object>(source.Select((Categorie a) => new CatListItem(a, Viewmodel)));
			}
			catch (Exception)
			{
			}
		}
	}
}
