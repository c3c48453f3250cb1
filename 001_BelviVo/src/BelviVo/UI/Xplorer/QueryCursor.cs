/*
 * Presents the rows of a SQLite query as a read-only list, building each row as a
 * ListPresenterGridItem and caching it by its absolute position. SetQuery picks one of two ways to
 * fill that cache. With no where and no order it pages: the indexer fetches rows in blocks of
 * _pageSize with LIMIT as they are asked for. Otherwise it reads and caches every row at once.
 * Cancellation, through Cancel or the token, stops the fetch loops and makes the indexer return a
 * blank placeholder row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Diagnose;
using SQLite;

namespace BelviVo.UI.Xplorer
{
    public class QueryCursor : IList, IEnumerable<object>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        static int _cursorId = 0;
        /// <summary>
        /// Rows per LIMIT fetch in paged mode; when SetQuery loads everything it becomes the total
        /// count, which also lets enumeration run over all rows.
        /// </summary>
        int _pageSize = 100;
        /// <summary>
        /// Keyed by absolute row position and null until SetQuery runs, so RefreshMarks,
        /// IndexOfMarkId, ContainsAnyMark and Contains need SetQuery first; each SetQuery replaces
        /// it, dropping the previous query's rows.
        /// </summary>
        Dictionary<int, ListPresenterGridItem> _cache = null;
        /// <summary>
        /// Row lookup chosen by SetQuery, paging or cache-only; the indexer delegates to it.
        /// </summary>
        Func<int, ListPresenterGridItem> GetListItemAt = null;
        SQLiteConnectionEx _conn = null;
        /// <summary>
        /// Placeholder row the indexer returns once the cursor is cancelled.
        /// </summary>
        ListPresenterGridItem _emptyRow = null;
        ReportProgressDelegate _reportProgress = null;
        string _tablename;
        CancellationToken _cancelToken;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public QueryCursor(ReportProgressDelegate progress, CancellationToken cancelToken)
        {
            _cursorId++;
            _reportProgress = progress;
            _cancelToken = cancelToken;
            _emptyRow = new ListPresenterGridItem(new FileItem());
        }


        private bool _cancelled = false;
        public bool Cancelled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (_cancelled == true) || (_cancelToken != null && _cancelToken.IsCancellationRequested); }
        }

        bool _stillBusy = false;

        public bool StillBusy
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _stillBusy; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _stillBusy = value;
            }
        }

        

        [Obsolete("use CancellationToken")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Cancel()
        {
            _cancelled = true;
        }




        int _count = 0;
        /// <summary>
        /// Set only by SetQuery from a count query, not from the rows actually read.
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _count; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                _count = value;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<int> RefreshMarks(Selection selection)
        {
            // Only already-cached rows are rebuilt: IndexOfMarkId gives -1 for a mark whose row
            // was never fetched, Remove(-1) then fails and the mark is skipped. The returned list
            // holds the positions that were rebuilt.
            List<int> overall_indexes = new List<int>();
            foreach (IMarkEx markex in selection)
            {
                int overall_index = IndexOfMarkId(markex.Mark.Id);
                // remove the item from cache (FMR!)
                if (_cache.Remove(overall_index))
                {
                    _cache.Add(overall_index, new ListPresenterGridItem(markex.Mark) { IndexOf=overall_index });
                    overall_indexes.Add(overall_index);
                }
            }


            return overall_indexes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetQuery<T>(SQLiteConnectionEx conn, string tablename, int catid, string where, string order, PresenterExtensions.PresenterGridColumn sortcolumn = null) where T : IMark, new()
        {
            // Base select aliases the table as a, so where and order text can refer to its columns
            // as a.
            string sql = "SELECT * FROM " + tablename + " AS a";
            SetQuery<T>(conn, tablename,catid, sql, where, order, sortcolumn);

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetQuery<T>(SQLiteConnectionEx conn, string tablename, int catid, string sql, string where, string order, PresenterExtensions.PresenterGridColumn sortcolumn = null) where T : IMark, new()
        {
            // A null connection leaves the cursor as it was.
            if (conn == null) return;

            try
            {
                _conn = conn;
                _tablename = tablename;
                _catId = catid;
                _cache = new Dictionary<int, ListPresenterGridItem>();
                // Paging is used only when both where and order are empty; either one switches to
                // loading every row.
                if (string.IsNullOrEmpty(where) && string.IsNullOrEmpty(order))
                {
                    #region set cursor with no condition
                    Count = _conn.GetCounts(tablename);
                    // The two placeholders take the page start offset and the page size.
                    sql += " LIMIT ?, ?";
                    GetListItemAt = new Func<int, ListPresenterGridItem>(overall_index =>
                    {
                        ListPresenterGridItem row;
                        if (_cache.TryGetValue(overall_index, out row))
                            return row;

                        #region build SQLite query

                        // Rounds down to the page start, e.g. position 234 with size 100 gives
                        // 200, so rows 200 to 299 are fetched and cached together.
                        int page_index = overall_index / _pageSize * _pageSize;
                        var result = conn.Query<T>(sql, false, page_index, _pageSize);
                        var enumerator = result.GetEnumerator();
                        try
                        {
                            while (enumerator.MoveNext())
                            {
                                T item = (T)enumerator.Current;
                                // Each fetched row is keyed by its absolute position, counting up
                                // from the page start, and knows that position.
                                _cache.Add(page_index, new ListPresenterGridItem(item) { IndexOf = page_index++ });
                                // Cancelling mid-page returns null and leaves the rows read so far
                                // in the cache.
                                if (Cancelled) return null;
                            }
                        }
                        finally
                        {
                            if (enumerator != null)
                                enumerator.Dispose();
                        }

                        #endregion
                        // Still null when the position lies past the end of the table.
                        if (_cache.TryGetValue(overall_index, out row))
                            return row;

                        return null;
                    });
                    #endregion
                }
                else
                {
                    // Every row is cached below, so lookup never queries; a position outside 0 to
                    // Count-1 gives null.
                    GetListItemAt = new Func<int, ListPresenterGridItem>(overall_index =>
                    {
                        ListPresenterGridItem row;
                        if (_cache.TryGetValue(overall_index, out row))
                            return row;

                        return null;
                    });
                    string tmpsql = sql;
                    // The where text is appended as given, so it must carry its own WHERE keyword;
                    // order gets ORDER BY added here.
                    if (!string.IsNullOrEmpty(where)) tmpsql += " " + where;
                    if (!string.IsNullOrEmpty(order)) tmpsql += " ORDER BY " + order;

                    // init progress rpt
                    _reportProgress?.Invoke("", eReportStatus.Config, 0);

                    Count = conn.GetCounts(tablename, where); // fast query, use as page size
                    // The page size becomes the total, so the enumerator's Math.Min(_pageSize,
                    // Count) covers every row.
                    _pageSize = Count;
                    IEnumerable<T> result = conn.Query<T>(tmpsql, false);
                    // The sort column is only applied in this branch; it reorders in memory before
                    // positions are assigned, so positions follow its order.
                    if (sortcolumn != null)
                        result = sortcolumn.SortItems<T>(result);

                    int index = 0;
                    foreach (T item in result)
                    {
                            _cache.Add(index, new ListPresenterGridItem(item) { IndexOf = index });
                        index++;
                        if (Cancelled) break;
                    }
                    // Done is reported only for a full read; a cancelled read leaves a partial
                    // cache and no Done.
                    if (!Cancelled)
                    {
                        _reportProgress?.Invoke("", eReportStatus.Done, 0);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged, not rethrown, and fields set before the failure keep their
                // new values.
                QvxApp.Diagnose.AddEvent("Query Cursor", EventType.Error, conn?.DatabasePath + ": invalid query: " + e.Message, true);
            }
        }

   
        private int _catId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOf(object item)
        {
            // A null item maps to position 0.
            if (item == null) return 0;

            return (item as ListPresenterGridItem).IndexOf;
        }

        /// <summary>True when a row of the cursor holds one of the selection's marks.</summary>
        public bool ContainsAnyMark(Selection selection)
        {
            // Only cached rows are searched, so in paged mode a mark on a page not yet read counts
            // as absent; null entries are skipped.
            return selection.Any(m => m?.Mark != null && IndexOfMarkId(m.Mark.Id) > -1);
        }

        /// <summary>Reads every row of the query, so later reads come from the cache.</summary>
        public Task PreloadAll()
        {
            return Task.Run(() =>
            {
                // Each read goes through the indexer; in paged mode only the first index of each
                // page misses the cache, e.g. Count 250 runs three queries, at 0, 100 and 200.
                for (int i = 0; i < Count && !Cancelled; i++)
                {
                    var row = this[i];
                }
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int IndexOfMarkId(int markId)
        {
            // Linear scan over cached rows; the first row with that mark id wins.
            ListPresenterGridItem item = _cache.Values.FirstOrDefault(x => x.Mark.Id == markId);
            if (item != null)
                return IndexOf(item); 

            return -1; // not found
        }

        public object this[int overall_index]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // An empty cursor, including one where SetQuery never ran, returns null without
                // calling the lookup.
                if (Count == 0) return null;
                if (Cancelled) return _emptyRow;
                try
                {
                    return GetListItemAt(overall_index);
                }
                catch (Exception x)
                {
                    throw x;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { throw new NotSupportedException(); }
        }

        #region implement IEnumerable<object>

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator<object> IEnumerable<object>.GetEnumerator()
        {
            // Yields at most _pageSize rows, e.g. Count 250 in paged mode gives the first 100,
            // while a full load gives all; it stops early at the first null row.
            int rows = Math.Min(_pageSize, this.Count);
            for (int i=0;i<rows;i++)
            {
                if (Cancelled) yield break;
                object row = this[i];
                if (row == null) yield break;
                yield return row;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<object>)this).GetEnumerator();
        }

        /// <summary>
        /// Handlers are dropped, so no collection or property change is ever raised.
        /// </summary>
        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { }
        }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IList.Contains(object obj)
        {
            ListPresenterGridItem row = obj as ListPresenterGridItem;
            if (row == null) return false;
            // Checks whether the row's stored position is cached, not whether this exact object is
            // stored.
            return _cache.ContainsKey(IndexOf(row));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        int IList.Add(object obj)
        {
            // Every mutating member throws, and so do IsReadOnly, IsFixedSize, SyncRoot and
            // IsSynchronized; only reads through the indexer, enumeration and Contains work.
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IList.Clear()
        {
            throw new NotSupportedException();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        void IList.Insert(int index, object obj)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IList.Remove(object value)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IList.RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICollection.CopyTo(Array array, int index)
        {
            throw new NotSupportedException();
        }

        bool IList.IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { throw new NotSupportedException(); }
        }

        bool IList.IsFixedSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { throw new NotSupportedException(); }
        }


        object ICollection.SyncRoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { throw new NotSupportedException(); }
        }

        bool ICollection.IsSynchronized
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { throw new NotSupportedException(); }
        }
        #endregion
    }
}
