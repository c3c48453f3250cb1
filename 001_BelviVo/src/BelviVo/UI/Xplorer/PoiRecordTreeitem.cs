/*
 * Lists the points of interest for a map as a tree item, building their query cursor on a
 * background task from a source created for the map's mark. Each new cursor request cancels the
 * queries still tracked before starting another, and the busy flag reports whether any query is
 * still tracked.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Eto.Forms;
using MetadataExtractor;
using LanraVia;
using LanraVia.Db;
using LanraVia.Pois;

namespace BelviVo.UI.Xplorer
{
	public class PoiRecordTreeitem : ListPresenterTreeItem
	{
		override public ViewModel Viewmodel { get { return _poiSource?.Viewmodel; } }
		IPoiSource _poiSource;
		ConcurrentList<QueryCursor> _jobs;

		public PoiRecordTreeitem(MapEx map) : base(map)
		{
			_poiSource = PoiManager.Create(map.Mark as MapItem);
			_jobs = new ConcurrentList<QueryCursor>();
		}

		public override IMarkEx GetSelectedAsMarkex(IMark mark)
		{
			mark = _poiSource.ToWp(mark);
			return base.GetSelectedAsMarkex(mark);
		}

		protected override Image Icon { get { return (Image)GridImages.GetMapItemImage(DbItemState.Normal, MarkEx.Mark); } }

		public override List<GridColumn> GetColumns()
		{
			_columns = new List<GridColumn>();
			Datatype = EnumsConsts.eDatatypes.alPois;
			_columns.AddRange(ListColumns.GetGridColumns(Datatype));
			return _columns;
		}

		public override async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate reportprogress, CancellationToken cancel)
		{
			if (_poiSource == null)
				return null;
			QueryCursor running;
			// Cancelling every earlier query still tracked lets only the latest request set the
			// cursor.
			while (_jobs.TryTake(out running))
				running.Cancel();
			await Task.Run(() =>
				{
					// No token is passed, so cancellation comes only from Cancel on the tracked
					// job.
					var q = new QueryCursor(reportprogress, CancellationToken.None);
					try
					{
						string sql, orderBy, query;
						_jobs.Add(q);
						_poiSource.GetQueryParams(QueryFilter, out sql, out orderBy, out query);
						q.SetQuery<PoiMark>(_poiSource.Viewmodel.GetConenction(), sql, 0, query, orderBy, _sortColumn?.BuildSortLabel(), null);   // Filter is applied in PoiManager
						// A cancelled query leaves the previous cursor in place.
						if (!q.Cancelled)
							_cursor = q;
					}
					catch (Exception)
					{
						// Failures of cancelled queries are swallowed, while others reach the
						// awaiting caller.
						if (!q.Cancelled)
							throw;
					}
					finally
					{
						// Removing the job lets CursorJobsBusy become false once no query remains.
						_jobs.Remove(q);
					}
				});
			return _cursor;
		}

		public override bool CursorJobsBusy { get { return _jobs == null ? false : _jobs.Count > 0; } }

		public override void CloseCursor()
		{
		}
	}
}
