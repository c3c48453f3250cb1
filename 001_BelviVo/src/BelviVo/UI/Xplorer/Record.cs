/*
 * Presents one record in the explorer as a leaf tree item and lists its child rows in the grid.
 * The parent datatype captured at construction selects both the child columns in GetColumns and
 * the child row type queried in GetCursor. GetCursor builds a QueryCursor on a worker task and
 * keeps it in _cursor, which CloseCursor cancels before the base close runs.
 */
using System.Threading.Tasks;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading;
using Eto.Forms;
using Eto.Drawing;
using System.IO.Compression;
using LanraVia.Db;
using LanraVia;
using static LanraVia.Db.EnumsConsts;
using System.Runtime.CompilerServices;


namespace BelviVo.UI.Xplorer
{
    public class Record : ListPresenterTreeItem
    {
        /// <summary>
        /// The record whose Id keys the child query.
        /// </summary>
        IMark _record;
        /// <summary>
        /// Datatype of the record's parent, read once from the constructor argument.
        /// </summary>
        eDatatypes _parentDatatype;
		[MethodImpl (MethodImplOptions.NoInlining)]		public Record (LanraVia.Db.IMarkEx ml)
            : base (ml)
        {
            // A record never expands in the tree; its children appear only as grid rows.
            CanHaveTreeChildren = false;
            _record = (LanraVia.Db.IMark)ml.Mark;
            _parentDatatype = ml.Datatype;
        }
		protected override Eto.Drawing.Image Icon { [MethodImpl (MethodImplOptions.NoInlining)] get
            {
                return GridImages.GetMapItemImage (DbItemState.Normal, MarkEx.Mark);
            }
        }

        [MethodImpl (MethodImplOptions.NoInlining)]		public override List<GridColumn> GetColumns ()
        {
            // Rebuilt on every call, so the column list follows the current parent type.
            _columns = new List<GridColumn>();

            // Each known parent type maps to a child datatype, for example Route gives
            // RouteWaypoint columns, and the chosen type is stored in Datatype. Any other parent
            // gets a single Id text column.
            if (_parentDatatype == eDatatypes.Route)
            {
                Datatype = eDatatypes.RouteWaypoint;
                _columns.AddRange (ListColumns.GetGridColumns (Datatype));
            }
            else if (_parentDatatype == eDatatypes.Track)
            {
                Datatype = eDatatypes.Trackpoint;
                _columns.AddRange (ListColumns.GetGridColumns (Datatype));
            }
            else if (_parentDatatype == eDatatypes.Projects)
            {
                Datatype = eDatatypes.ProjectItems;
                _columns.AddRange (ListColumns.GetGridColumns (Datatype));
            }
            else if (_parentDatatype == eDatatypes.CanvasMaps)
            {
                Datatype = eDatatypes.DrawingEntities;
                _columns.AddRange (ListColumns.GetGridColumns (Datatype));
            }
            else
                _columns.Add (PresenterExtensions.CreateTextColumn ("Id"));

            return _columns;
        }
#pragma warning disable 1998
		[MethodImpl (MethodImplOptions.NoInlining)]		async public override Task<IEnumerable<object>> GetCursor (ReportProgressDelegate reportprogress, CancellationToken ct)
        {
            // The cursor is stored in _cursor inside the task, and the method returns it only
            // after the task completes.
            await Task.Run (() => {
                var cursor = new QueryCursor (reportprogress, CancellationToken.None);
                _cursor = cursor;

                var strWhere = "";
                int recordId = _record.Id;
                var strOrderBy = "";
                var strFilter = "";
                string strFrom = "";

                // A filter beginning with "Where " in any case becomes an extra AND clause: "Where
                // Name like 'A%'" turns into " and (Name like 'A%')". Only the Track branch
                // appends it.
                if (!string.IsNullOrEmpty (QueryFilter))
                    if (QueryFilter.StartsWithCaseInvariant ("Where "))
                        strFilter = " and (" + QueryFilter.Substring ("Where ".Length) + ")";

                // Uses the sort column's label when one is set, otherwise falls back to ordering
                // by Id.
                strOrderBy = _sortColumn?.BuildSortLabel ();
                if (string.IsNullOrEmpty (strOrderBy))
                    strOrderBy = "order by Id";

                if (_parentDatatype == eDatatypes.Route)
                {
                    strWhere = string.Format ("where {0} = {1}", 262144, recordId);
                    strFrom = "";
                    cursor.SetQuery<RouteWaypoint> (Viewmodel.GetConenction (), strFrom, recordId, strWhere, strOrderBy, null);

                }
                else if (_parentDatatype == eDatatypes.Track)
                {
                    strWhere = "where d.MapFile_Id = " + recordId.ToString () + strFilter;
                    strFrom = "";
                    cursor.SetQuery<Trackpoint> (Viewmodel.GetConenction (), strFrom, recordId, strWhere, strOrderBy, null);

                }
                else if (_parentDatatype == eDatatypes.Projects)
                {
                    // Projects use ProjectItem's own where template and fixed order, replacing the
                    // sort chosen above.
                    strWhere = string.Format (ProjectItem.CursorWhere, recordId);
                    strOrderBy =ProjectItem.CursorOrder;
                    strFrom = "";
                    cursor.SetQuery<ProjectItem> (Viewmodel.GetConenction (), strFrom, recordId, strWhere, strOrderBy, null);

                }
                else if (_parentDatatype == eDatatypes.CanvasMaps)
                {
                    strWhere = "where d.MapFile_Id = " + recordId;
                    strFrom = "";
                    cursor.SetQuery<DrawingEntity> (Viewmodel.GetConenction (), strFrom, recordId, strWhere, strOrderBy, null);
                }
                });
            return _cursor;
        }

        /// <summary>
        /// Cancels the query cursor, if one was created, before the base cleanup.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]        public override void CloseCursor()
        {
            (_cursor as QueryCursor)?.Cancel();
            base.CloseCursor();
        }
    }
}
