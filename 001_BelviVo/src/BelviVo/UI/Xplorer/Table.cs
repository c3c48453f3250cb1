/*
 * Shows one category as a tree item in the explorer: it lists that category's records as child
 * nodes and supplies the grid columns and the query that loads those records. The constructor
 * reads the datatype from the category and sets the license gate in `_allowed`. `GetCursor`,
 * `NameStatus` and the child rules all read that gate. `GetCursor` runs a `QueryCursor` filtered
 * by category, search text and sort column, and stores it in `_cursor`. `AddChildren` reuses that
 * cursor to build sorted child nodes. `GetColumns` picks the columns for each datatype, and for
 * maps and photos adds cell colouring.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using Imaging;
using LanraVia;
using LanraVia.Db;
using static LanraVia.Db.EnumsConsts;
using LanraVia.Localization;
using LanraVia.Pois;
using SylaNor.Maps.Source;

namespace BelviVo.UI.Xplorer
{

	public class Table : ListPresenterTreeItem, ITreeItemsSort, IFeatureAccess
	{
		/// <summary>
		/// Result of the last `SetAllowed` call; when false, `GetCursor` returns a message instead
		/// of records and `NameStatus` toggles a prefix on the name.
		/// </summary>
		private bool _allowed;

		private LicenseFeature _allowedFeature;

		private LicenseFeature _allowedInitially;

		/// <summary>
		/// Static, so shared by every `Table`: the first formatted cell's default colours, used to
		/// restore cells that an earlier rule had painted red, yellow or orange.
		/// </summary>
		private static Color _backColor;

		private static Color _foreColor;

		/// <summary>
		/// Null when the marked item is not a `Categorie`; the constructor reads its `Datatype` at
		/// once.
		/// </summary>
		private Categorie _cat
		{
			get { return (MarkEx.Mark as Categorie); }
		}

		public LicenseFeature Allowed
		{
			get { return _allowedFeature;}
			set { _allowedFeature = value; }
		}
		
		public LicenseFeature AllowedInitially
		{
			get { return _allowedInitially; }
			set { _allowedInitially = value; }
		}

		/// <summary>
		/// Only tracks, routes, project polygons, drawings and maps may have children. A feature of
		/// `LicenseFeature.None` means allowed in any edition. When the edition lacks the feature,
		/// children are switched off and rebuilt.
		/// </summary>
		public void SetAllowed(IProductEdition edition)
		{
			CanHaveTreeChildren = Datatype == eDatatypes.Track
				|| Datatype == eDatatypes.Route
				|| Datatype == eDatatypes.ProjPoly
				|| Datatype == eDatatypes.Drawing
				|| Datatype == eDatatypes.Qmap;
			_allowed = Allowed == LicenseFeature.None || edition.HasFeature(Allowed);
			if (_allowed) return;
			CanHaveTreeChildren = false;
			RebuildChildren();
		}

		/// <summary>
		/// `Datatype` must be set first, because `MenuGuard.ToFeature` and `SetAllowed` both read
		/// it.
		/// </summary>
		public Table(CatEx item)
			: base(item)
		{
			Datatype = _cat.Datatype;
			Allowed = MenuGuard.ToFeature(Datatype);
			SetAllowed(QvxApp.ActualVersion);
			MenuGuard.Register(this);
			RebuildChildren();
		}

		protected override Image Icon
		{
			get
			{
				return GridImages.GetDatatypeStateImage(DbItemState.Normal, Datatype);
			}
		}

		public override string NameStatus
		{
			get
			{
				// An active category shows the active mark and a space before its name, e.g. the
				// mark then "Trails".
				string activemark=_cat.IsActive ? AppResources.ActiveTableActiveMark + " " : "";
				
				return (activemark+_cat.Name)
					.TogglePrefix(StringResources.GetString(11416), !_allowed);
			}
		}


        string ITreeItemsSort.InternalSortName { get { return _cat.Name; } }

        /// <summary>
        /// Loads the cursor only if none is stored yet, then makes one child per grid item and
        /// sorts the children by name, ignoring case in the current culture. Any exception stops
        /// the fill with the children added so far.
        /// </summary>
        protected override async Task AddChildren()
		{
			try
			{
				Children.Clear();
				if (_cursor == null)
				{
					await GetCursor(null, CancellationToken.None);
				}

				IList items = _cursor as IList;
				// If the cursor is not an `IList`, `items?.Count` is null, so `i < null` is false
				// and no children are added.
				for (int i = 0; i < items?.Count; i++)
				{
					IMark mark = (items[i] as ListPresenterGridItem).Mark;
					if (mark == null) continue;

					// For maps, only POI map items that are not `IsQmv` become children; other map
					// items are skipped rather than added as plain records.
					if (Datatype == eDatatypes.Qmap)
					{
						if (PoiManager.IsPoi(mark) && !(mark as MapItem).IsQmv)
						{
							Children.Add(new PoiRecordTreeitem(new MapEx(mark as MapItem, MarkEx.Viewmodel)));
						}
						continue;
					}

					Children.Add(new Record(DbHelper.NewMarkEx(mark, MarkEx.Viewmodel, QvxApp.DatabaseFactory, null)));
				}

				Children.Sort((x, y) => string.Compare(
					((IMark)(x as ListPresenterTreeItem).Mark).Name,
					((IMark)(y as ListPresenterTreeItem).Mark).Name,
					StringComparison.CurrentCultureIgnoreCase));
			}
			catch
			{
			}
		}

		/// <summary>
		/// When not allowed, the result is a single message string naming the datatype and the
		/// first edition that has the feature. Otherwise the query is built on a worker thread.
		/// </summary>
		public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate reportprogress, CancellationToken canceltoken)
		{
			if (!_allowed)
			{
				var edition = ModuleCatalog.GetAllEditions().FirstOrDefault(v => v.HasFeature(Allowed));
				return new List<string> { string.Format(StringResources.GetString(224490), Datatype, edition.Name) };
			}

            await Task.Run(() =>
			{
                QueryCursor query = new QueryCursor(reportprogress, canceltoken);

                var select = "";
                var filter = "";
                var order = string.Empty;
                PresenterExtensions.PresenterGridColumn sortColumn = null;

                // A sort column whose label contains the resource text is passed as an object, and
                // only the track query uses it. Any other sort column becomes an order clause
                // through `BuildSortLabel`.
                if (_sortColumn?.SortColumn != null)
                {
                    if (_sortColumn.SortColumn.Contains(StringResources.GetString(120)))
                        sortColumn = _sortColumn;
                    else
                        order = _sortColumn.BuildSortLabel();
                }

                // Restricts rows to this category; for category id 7 this gives " WHERE IdCat =
                // 7", and any filter text is appended after it.
                var where = " WHERE IdCat = " + _cat.Id.ToString();

                // The branches are tried in order: rating filter, text containing a token, then
                // two prefix forms whose prefix is stripped, then a general search. Photos also
                // get extra search text that uses the same escaped input.
                if (!string.IsNullOrEmpty(QueryFilter))
                {
                    var extraSearch = Datatype == eDatatypes.Photo
                        ? StringResources.GetString(223976) + string.Format(Photo.SqlExtraSearch, EscapeSqlText(QueryFilter))
                        : "";

                    int rating;
                    string ratingOperator;
                    if (Ratings.IsRatingFilter(QueryFilter, out rating, out ratingOperator))
                        filter = string.Format(StringResources.GetString(223988), ratingOperator, rating);
                    else if (QueryFilter.Contains(StringResources.GetString(158860)))
                        filter = string.Format(StringResources.GetString(224034), EscapeSqlText(QueryFilter), extraSearch);
                    else if (QueryFilter.StartsWith(StringResources.GetString(224100)))
                        filter = string.Format(StringResources.GetString(224114), EscapeSqlText(QueryFilter.Replace(StringResources.GetString(224100), "")), extraSearch);
                    else if (QueryFilter.StartsWith(StringResources.GetString(224182)))
                        filter = string.Format(StringResources.GetString(224196), EscapeSqlText(QueryFilter.Replace(StringResources.GetString(224182), "")), extraSearch);
                    else
                        filter = string.Format(StringResources.GetString(224264), EscapeSqlText(QueryFilter), extraSearch);
                }

                // Each datatype has its own select text and record type. A datatype with no case
                // still ends with the empty query stored below.
                switch (Datatype)
                {
                    case eDatatypes.Waypoint:
                        select = StringResources.GetString(224392);
                        query.SetQuery<Waypoint>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    case eDatatypes.Route:
                        select = StringResources.GetString(224412);
                        query.SetQuery<Route>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    case eDatatypes.Track:
                        select = StringResources.GetString(224426);
                        query.SetQuery<Track>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, sortColumn);
                        break;
                    case eDatatypes.Qmap:
                        select = StringResources.GetString(224374);
                        query.SetQuery<MapItem>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    case eDatatypes.Drawing:
                        select = StringResources.GetString(224458);
                        query.SetQuery<LanraVia.Db.Drawing>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    case eDatatypes.ProjPoly:
                        select = StringResources.GetString(224440);
                        query.SetQuery<Project>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    case eDatatypes.ProjPrms:
                        select = StringResources.GetString(34216);
                        query.SetQuery<ProjParams>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    case eDatatypes.Photo:
                        select = StringResources.GetString(224476);
                        query.SetQuery<Photo>(Viewmodel.GetConenction(), select, _cat.Id, where + filter, order, null);
                        break;
                    default:
                        _cursor = null;
                        break;
                }
                // Stored in the field so `AddChildren` and later calls reuse this cursor instead
                // of querying again.
                _cursor = query;
            });
			return _cursor;
		}

        /// <summary>
        /// Doubles single quotes so user text stays inside SQL string literals, e.g. "O'Neil"
        /// becomes "O''Neil"; null stays null.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Rebuilds the column list and clears any earlier cell handler on each call, so a handler
        /// from another datatype does not stay attached.
        /// </summary>
        public override List<GridColumn> GetColumns()
        {
            _columns = new List<GridColumn>();
            CellFormattingHandler = null;
            switch (Datatype)
            {
                case eDatatypes.Qmap:
					_columns.AddRange(ListColumns.GetGridColumns(Datatype));
					CellFormattingHandler = (s, e) =>
					{
						// Caches the default colours from the first cell formatted, while
						// `_backColor` still has its default value.
						if (_backColor == default(Color))
						{
							_backColor = e.BackgroundColor;
							_foreColor = e.ForegroundColor;
						}
						try
						{
							if (e.Column.ID == StringResources.GetString(41754))
							{
								string mapSource;
								// The map-source cell turns red when no map source can be resolved
								// for the item.
								if (MapSourceExtensions.TryGetMapSource((e.Item as ListPresenterGridItem).Mark as MapItem, out mapSource))
								{
									e.BackgroundColor = _backColor;
									e.ForegroundColor = _foreColor;
								}
								else
								{
									e.BackgroundColor = Colors.Red;
								}
							}
							else if (e.Column.ID == StringResources.GetString(41678))
							{
								MapItem p = (e.Item as ListPresenterGridItem).Mark as MapItem;
								// Reimport is checked before calibration, so a calibrated map that
								// needs reimport still shows yellow; uncalibrated maps show
								// orange.
								if (p.Calibration.Qv7NeedReimport)
								{
									e.BackgroundColor = Colors.Yellow;
								}
								else if (p.Calibration.IsCalibrated)
								{
									e.BackgroundColor = _backColor;
									e.ForegroundColor = _foreColor;
								}
								else
								{
									e.BackgroundColor = Colors.Orange;
								}
							}
						}
						catch (Exception)
						{
						}
					};
					break;
                case eDatatypes.Waypoint:
                case eDatatypes.Route:
                case eDatatypes.Track:
                case eDatatypes.ProjPrms:                    
                    _columns.AddRange(ListColumns.GetGridColumns(Datatype));
                    break;
				case eDatatypes.Photo:
					_columns.AddRange(ListColumns.GetGridColumns(Datatype));
					CellFormattingHandler = (s, e) =>
					{
						try
						{
							if (_backColor == default(Color))
							{
								_backColor = e.BackgroundColor;
								_foreColor = e.ForegroundColor;
							}
							if (e.Column.ID == StringResources.GetString(36342))
							{
								Photo p = (e.Item as ListPresenterGridItem).Mark as Photo;
								// The folder cell turns red when the photo's directory is missing.
								// The file system is checked each time the cell is formatted.
								if (Directory.Exists(p.Path))
								{
									e.BackgroundColor = _backColor;
									e.ForegroundColor = _foreColor;
								}
								else
								{
									e.BackgroundColor = Colors.Red;
								}
							}
							else if (e.Column.ID == StringResources.GetString(36354))
							{
								Photo p = (e.Item as ListPresenterGridItem).Mark as Photo;
								// The file cell turns red when the photo file itself no longer
								// exists.
								if (File.Exists(p.PathFile))
								{
									e.BackgroundColor = _backColor;
									e.ForegroundColor = _foreColor;
								}
								else
								{
									e.BackgroundColor = Colors.Red;
								}
							}
						}
						catch (Exception)
						{
						}
					};
					break;
                // Datatypes without their own column set get only the image, text and name column.
                default:
                    _columns.Add(PresenterExtensions.ImageTextIconNameColumn);
                    break;
            }

            return _columns;
        }

    }
}
