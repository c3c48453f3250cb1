/*
 * Holds one node of a list presenter's tree, loads its children lazily and keeps the row data and
 * columns for its list. RebuildChildren puts a single placeholder child under a node that can have
 * children, and EnsureChildrenAsync later swaps that placeholder for real children through
 * AddChildren. The rows come from the _cursor field that GetCursor returns. Changing the sort
 * column or the filter calls RequestSortingFiltering, which in this class drops the cursor. Both
 * async loaders log any exception as a fatal event instead of rethrowing it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Eto.Forms;
using Eto.Drawing;
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;
using System.Threading;
using System.Runtime.CompilerServices;

namespace BelviVo.UI.Xplorer
{
	public class ListPresenterTreeItem : ListPresenterItem
	{

				
		public ListPresenterTreeItem(IMarkEx viewmodel) : base(viewmodel)
		{
			
		}



		bool _ContentUnknown = false;
		public bool ContentUnknown { get { return _ContentUnknown; } private set { _ContentUnknown = value; } }
		
		bool _CanHaveChildren = false;
		public virtual bool CanHaveTreeChildren { get { return _CanHaveChildren; } set { _CanHaveChildren = value; } }

		public void RebuildChildren()
		{
			// A node that cannot have children gets an empty list and no placeholder.
			ContentUnknown = CanHaveTreeChildren;
			Children.Clear();
			if (ContentUnknown)
			{
				Children.Add(PresenterExtensions.Unkown);
			}
		}
		public async Task EnsureChildrenAsync()
		{
			try
			{
				if (ContentUnknown)
				{
					// The flag is cleared before the await, so a second call made while
					// AddChildren is still running does not load the children twice.
					ContentUnknown = false;
					await AddChildren();
				}
			}
			catch (Exception qv)
			{
				// The exception is logged rather than rethrown, so a caller awaiting this method
				// does not see the failure.
				QvxApp.Diagnose.AddEvent("BRAVATIA.ListPresenterTreeItem", EventType.Fatal, qv.Message, false);
			}
		}

		public async Task LoadTreeAsync(ListPresenter tree)
		{
			Busy = true;
			try
			{
				CloseCursor();
				await RefreshThis();
				// Children load here only when no placeholder is pending; a node still marked
				// unknown waits for EnsureChildrenAsync.
				if (CanHaveTreeChildren && !ContentUnknown)
				{
					await AddChildren();
					EtoHelper.RefreshItem(tree, this, true);
				}
			}
			catch (Exception qv)
			{
				QvxApp.Diagnose.AddEvent("BRAVATIA.ListPresenterTreeItem", EventType.Fatal, qv.Message, false);
			}
			// Busy is reset after the catch, so it also returns to false when loading fails.
			Busy = false;
		}

		public EventHandler<GridCellFormatEventArgs> CellFormattingHandler { get; internal set; }

		/// <summary>The rows of the list of this item, as BuildChildList read them.</summary>
		public IEnumerable<object> ChildList { get; private set; }

		public async Task BuildChildList()
		{
			// No progress callback and no cancellation are passed. The base GetCursor returns
			// _cursor as it is, so this is null after CloseCursor.
			ChildList = await GetCursor(null, CancellationToken.None);
		}

		/// <summary>The cursor of the rows, when it pages through a table.</summary>
		public QueryCursor Postloader => _cursor as QueryCursor;

		protected virtual async Task RefreshThis()
		{
		}

		protected virtual async Task AddChildren()
		{
		}
		
		public virtual void CloseCursor()
		{
			_cursor = null;
		}
		
		public virtual bool CursorJobsBusy
		{
			get
			{
				return false;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void RequestSortingFiltering()
		{
			CloseCursor();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual IMarkEx GetSelectedAsMarkex(IMark mark)
		{
			return (IMarkEx)DbHelper.NewMarkEx(mark, Viewmodel, QvxApp.DatabaseFactory, MarkEx);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual async Task<IEnumerable<object>> GetCursor(ReportProgressDelegate Progress, CancellationToken ct)
		{
			return _cursor;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual List<GridColumn> GetColumns()
		{
			return _columns;
		}
		protected IEnumerable<object> _cursor = null;
		protected List<GridColumn> _columns = new List<GridColumn>();
		protected PresenterExtensions.PresenterGridColumn _sortColumn = null;
		public void SetSortColumn(PresenterExtensions.PresenterGridColumn column)
		{
			// Each entry is cast to PresenterGridColumn. The chosen column cycles its sort order
			// and every other column is reset.
			foreach (PresenterExtensions.PresenterGridColumn column2 in _columns)
			{
				if (column2.Equals(column))
				{
					column2.CycleSortOrder();
				}
				else
				{
					column2.ResetSortOrder();
				}
			}
			_sortColumn = column;
			RequestSortingFiltering();
		}

		string _filter = "";
		public string QueryFilter { get { return _filter; }
			set 
			{
				// Any assignment, even of the same value, calls RequestSortingFiltering.
				_filter = value;
				RequestSortingFiltering();
			}
		}
	}
}
