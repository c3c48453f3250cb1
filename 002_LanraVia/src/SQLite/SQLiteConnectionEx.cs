/*
 * Wraps a SQLiteConnection and serializes access to it with one shared lock object. The open flags
 * follow the read-only choice, and an optional idle timer can close the native connection. Most
 * public calls first run AutoCloseReset, which records the time and reopens a closed connection,
 * so the wrapper stays usable after an automatic close. GetCounts and Query rewrite SQL through
 * HelperSql, adding a deleted-condition when the database path ends with the deleted extension,
 * unless injection has been switched off. For the mark types, argument-free "select *" queries
 * swap in a per-type column list and run through the FAST deferred query; inserts stamp Created
 * and Guid on marks before writing.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections;
using LanraVia.Qmv;
using LanraVia.Db;
using System.Threading;

using LanraVia;

namespace SQLite
{
    public class SQLiteConnectionEx : IDisposable
    {
        /// <summary>
        /// Null means closed: IsOpen and IsNotOpen test only this field, ReOpen fills it and
        /// Dispose clears it.
        /// </summary>
        private SQLiteConnection _nativeConnection;
        /// <summary>
        /// Chosen once in the constructor and reused by every ReOpen; IsReadOnly reads the ReadOnly
        /// bit from here.
        /// </summary>
        private SQLiteOpenFlags _flags;
        private bool _readonly;
        /// <summary>
        /// Only when true do GetCounts and Query add the deleted-condition to their SQL.
        /// </summary>
        private bool _hasDeleted;
        /// <summary>
        /// Turns off the SQL rewriting in Execute, GetCounts and Query; DontDoInjections sets it
        /// and no method here clears it again.
        /// </summary>
        private bool _dontInjectQueries;
        /// <summary>
        /// Guards the native connection. Monitor locks are re-entrant, so nested paths such as
        /// InsertAll calling RunInTransaction, or VacuumDb calling Execute, take it again on the
        /// same thread without blocking.
        /// </summary>
        private object _lock;
        /// <summary>
        /// Both the timer period and the idle limit checked in TimerProcAutoClose; set only by
        /// AutoCloseInit.
        /// </summary>
        private int _intervallMilliseconds;
        /// <summary>
        /// Time of the last AutoCloseReset; the timer compares the current time against it.
        /// </summary>
        private System.DateTime _lastUpdate;
        private System.Threading.Timer _autocloseTimer;

        #region database opening

        /// <summary>
        /// DatabasePath must be assigned before ReOpen, which reads it. Read-only gives
        /// ReadOnly|FullMutex; otherwise the flags are ReadWrite|Create|FullMutex, so a missing
        /// file is created empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLiteConnectionEx(string databasePath, bool open_readonly, bool dont_do_query_injections = false)  // this one also for opening EMPTY databases
        {
            _lock = new object();
            _readonly = open_readonly;
            _dontInjectQueries = dont_do_query_injections;

            if (open_readonly == true)
            {
                _flags = SQLiteOpenFlags.ReadOnly;
            }
            else
            {
                _flags =
                    SQLiteOpenFlags.ReadWrite |
                    SQLiteOpenFlags.Create;
            }

            // FullMutex is added in both cases, asking SQLite for serialized access on top of the
            // wrapper's own lock.
            _flags |= SQLiteOpenFlags.FullMutex;
            DatabasePath = databasePath;

            ReOpen();       // opens the connection

            // Compares the path suffix regardless of case; the result is fixed for the life of
            // this object.
            _hasDeleted = DatabasePath.EndsWithCaseInvariant(LanraVia.Db.Constants.FileExtensionDeleted);
        }

        #endregion

        #region misc

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CreateBackup()
        {
            return "";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DontDoInjections() { _dontInjectQueries = true; }

        /// <summary>
        /// Creates a native connection only when none exists, so calling it on an open connection
        /// changes nothing; the result reports whether a connection is present afterwards.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool ReOpen()
        {
            if (IsNotOpen)
            {
                lock (_lock)
                {
                    _nativeConnection = new SQLiteConnection(DatabasePath, _flags, true);
                }
            }
            return IsOpen;
        }

        /// <summary>
        /// For example, a path ending in "trip.db3" gives "trip".
        /// </summary>
        public string Name => Path.GetFileNameWithoutExtension(this.DatabasePath);

        public string DatabasePath { get; private set; }

        public bool IsReadOnly => LanraVia.HelperX.IsFlagSet((int)_flags, (int)SQLiteOpenFlags.ReadOnly);

        public bool IsOpen => _nativeConnection != null;

        public bool IsNotOpen => _nativeConnection == null;

        /// <summary>
        /// Counts all rows, passing an empty where clause.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetCounts(string from_table)
        {
            return GetCounts(from_table, "");
        }
        /// <summary>
        /// The where text goes straight after the table name, so a non-empty value must include the
        /// "where" keyword. For example, ("Trackpoint", "where TrackId = ?", 5) gives "select
        /// count(*) from Trackpoint where TrackId = ?". Any failure returns 0, so callers cannot
        /// tell an empty table from an error.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetCounts(string from_table, string where, params object[] args)
        {
            try
            {
                where = HelperSql.PrepareLike(where, ref args);

                var sql_query = string.Format("select count(*) from {0} {1}", from_table, where);           // the isempty just throws exception, we dont need it here
                var adjusted_sql_query = _hasDeleted && !_dontInjectQueries ? HelperSql.InjectDeletedCondition(sql_query, false /*don't show deleted*/, from_table) : sql_query;
                // count(*) comes back as a 64-bit value and is narrowed to int.
                return (int)ExecuteScalar<Int64>(adjusted_sql_query, args);
            }
            catch (Exception)  // if db is locked or otherwise blocked, then -1 or 0 or ... whatever ;-)
            {
                return 0;
            }
        }

        /// <summary>
        /// set SQLite engine number of pages for cache
        /// </summary>
        /// <param name="pages"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetCacheSize(int pages)
        {
            if (ExecuteScalar<int>(@"PRAGMA cache_size;") != pages)
            {
                Execute(@"PRAGMA cache_size = " + pages.ToString());
                ExecuteScalar<int>(@"PRAGMA cache_size;");           // check it
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void VacuumDb()
        {
            // Errors from VACUUM are swallowed here, unlike in SetPageSize, where they reach the
            // caller.
            lock (_lock)
            {
                try
                {
                    Execute("VACUUM;");
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// sets SQLite engine page size, but also call vacuumDB afterwards to make settings written to engine
        /// </summary>
        /// <param name="sizebytes"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPageSize(int sizebytes)
        {
            if (ExecuteScalar<int>(@"PRAGMA page_size;") != sizebytes)
            {
                Execute(@"PRAGMA page_size = " + sizebytes.ToString());
                Execute("VACUUM;");
                ExecuteScalar<int>(@"PRAGMA page_size;");          // for checking the new values after vacuum
            }
        }

        /// <summary>
        /// "only" Commit or Rollback, it does not alter Databae it self
        /// </summary>
        /// <param name="action"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RunInTransaction(Action action)
        {
            AutoCloseReset();
            lock (_lock)
            {
                try
                {
                    if (_nativeConnection.IsInTransaction)
                    {
                        action();
                    }
                    else
                    {
                        _nativeConnection.BeginTransaction();

                        action();

                        _nativeConnection.Commit();
                    }
                }
                catch (Exception)
                {
                    _nativeConnection?.Rollback();
                    throw;      // throw up!
                }
            }
        }

        /// <summary>
        /// Returns at once when closed; errors from cancelling are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CancelAllOperations()
        {
            if (IsNotOpen) { return; }

            try
            {
                _nativeConnection.CancelAllOperations();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region path

        /// <summary>
        /// Closing nulls the field, so the next call that goes through AutoCloseReset opens a fresh
        /// connection. The timer also calls this method to auto-close.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (IsNotOpen) { return; }

            try
            {
                lock (_lock)
                {
                    _nativeConnection.Close();
                    _nativeConnection = null;
                }
            }
            catch (Exception)
            {
                // whatever
            }
        }

        #endregion

        #region Querying and Executing

        /// <summary>
        /// Null args become an empty array because the rewrite and the native call take the array.
        /// A command containing "deleted," (in any case) may have both command and args changed by
        /// InjectModified before it runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Execute(string command, params object[] args)
        {
            if (args == null) args = new object[] { };

            if (!_dontInjectQueries &&
                command.ContainsCaseInvariant("deleted,"))
            {
                command = HelperSql.InjectModified(command, ref args);
            }

            AutoCloseReset();

            lock (_lock)
            {
                // A PRAGMA that answers with a row (mmap_size, journal_mode) is run as a query,
                // since the package's Execute accepts no rows.
                if (command.TrimStart().StartsWith("PRAGMA", StringComparison.OrdinalIgnoreCase))
                {
                    _nativeConnection.ExecuteScalar<string>(command, args);
                    return 0;
                }
                return _nativeConnection.Execute(command, args);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int ExecuteNoInject(string command, params object[] args)
        {
            if (args == null) args = new object[] { };

            AutoCloseReset();

            lock (_lock)
            {
                return _nativeConnection.Execute(command, args);
            }
        }

        /// <summary>
        /// Runs the query unchanged, with no deleted-condition or LIKE preparation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T ExecuteScalar<T>(string query, params object[] args)
        {
            if (args == null) args = new object[] { };

            AutoCloseReset();

            lock (_lock)
            {
                return _nativeConnection.ExecuteScalar<T>(query, args);
            }
        }

        /// <summary>
        /// Runs the query without deleted-condition injection or PrepareLike. The fast path needs
        /// no arguments and "select *" in the text. PoiMark has no fast path here, unlike Query.
        /// Rows are produced as the caller enumerates, after this method has returned and the lock
        /// is released.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> QuerySimple<T>(string query, params object[] args) where T : new()
        {
            AutoCloseReset();
            lock (_lock)
            {
                // fast blindly derived line/poi:
                if (typeof(T) == typeof(Trackpoint) && !(args?.Length > 0) && query.ContainsCaseInvariant("select *"))
                {
                    var fastQuery = query.Replace("select *", Trackpoint.SqlSelectAll);
                    return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                }
                else if (typeof(T) == typeof(Waypoint) && !(args?.Length > 0) && query.ContainsCaseInvariant("select *"))
                {
                    var fastQuery = query.Replace("select *", Waypoint.SqlSelectAll);
                    return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                }
                else if (typeof(T) == typeof(Photo) && !(args?.Length > 0) && query.ContainsCaseInvariant("select *"))
                {
                    var fastQuery = query.Replace("select *", Photo.SqlSelectAll);
                    return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                }
                return _nativeConnection.DeferredQuery<T>(query, args);
            }
        }

        /// <summary>
        /// Injection comes first, using typeof(T).Name as the table name, so the table must be
        /// named after the class. PrepareLike then works on the injected text and may change args.
        /// Only errors raised while building the query are caught and turned into an empty list;
        /// errors raised later during enumeration are not caught here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> Query<T>(string query0, bool deleted, params object[] args) where T : new()
        {
            AutoCloseReset();
            try
            {
                lock (_lock)
                {
                    var query1 = !_dontInjectQueries && _hasDeleted ? HelperSql.InjectDeletedCondition(query0, deleted, typeof(T).Name) : query0;
                    var query = HelperSql.PrepareLike(query1, ref args);

                    if (!(args?.Length > 0))
                    {
                        // fast blindly derived line/poi:
                        if (typeof(T) == typeof(Trackpoint) && query.ContainsCaseInvariant("select *"))
                        {
                            var fastQuery = query.Replace("select *", Trackpoint.SqlSelectAll);
                            return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                        }
                        else if (typeof(T) == typeof(PoiMark) && query.ContainsCaseInvariant("select *"))
                        {
                            var fastQuery = query.Replace("select *", PoiMark.SqlSelectAllPoi);
                            return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                        }
                        else if (typeof(T) == typeof(Waypoint) && query.ContainsCaseInvariant("select *"))
                        {
                            var fastQuery = query.Replace("select *", Waypoint.SqlSelectAll);
                            return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                        }
                        else if (typeof(T) == typeof(Photo) && query.ContainsCaseInvariant("select *"))
                        {
                            var fastQuery = query.Replace("select *", Photo.SqlSelectAll);
                            return _nativeConnection.DeferredQueryFAST<T>(fastQuery);
                        }
                    }
                    return _nativeConnection.DeferredQuery<T>(query, args);
                }
            }
            catch (Exception)          //  don't know how to handle it here, so, for time being, it will result in empty enumerable (don't want to trouble up the caller here)
            {
                return new List<T>();
            }
        }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CheckColumnExists(string name)
        {
        }

        /// <summary>
        /// Goes straight to the native connection without reopening or locking, so it needs an open
        /// connection.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReleaseMemory()
        {
            _nativeConnection.ReleaseMemory();
        }

        /// <summary>
        /// Unlike Query, takes no lock and does no SQL rewriting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<T> QueryVec<T>(string query, params object[] args) where T : new()
        {
            AutoCloseReset();
            return _nativeConnection.DeferredQuery<T>(query, args);
        }

        /// <summary>
        /// Lines are built by the native DeferredQueryLines; no lock is taken and the SQL is not
        /// rewritten.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<LanraVia.Qmv.Line> QueryVecLines(string query, params object[] args)
        {
            AutoCloseReset();
            return _nativeConnection.DeferredQueryLines(query, args);
        }
        /// <summary>
        /// Same pattern as QueryVecLines, returning Poi objects.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<LanraVia.Qmv.Poi> QueryVecPois(string query, params object[] args)
        {
            AutoCloseReset();
            return _nativeConnection.DeferredQueryPois(query, args);
        }

        /// <summary>
        /// Reopens if needed, then asks the native connection for its table list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<TableItem> GetTables()
        {
            AutoCloseReset();
            return _nativeConnection.GetTables();
        }

        /// <summary>
        /// Reopens if needed and returns the native count; no lock is taken.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetTableCounts()
        {
            AutoCloseReset();
            return _nativeConnection.GetTableCounts();
        }

        /// <summary>
        /// The returned query object is built from the native connection open at this moment.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableQuery<T> Table<T>() where T : new()
        {
            AutoCloseReset();
            return _nativeConnection.Table<T>();
        }

        #region innards

        /// <summary>
        /// Callers must already hold _lock. Before writing, Created is set to the current UTC time
        /// unless SyncKeepCreatedDate asks to keep it, and an empty Guid gets a new one. The type
        /// checks run in the order shown, so an object matching several types takes the first
        /// matching branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int DoInsert(object item)
        {
            int c = 0;

            // setup modified timestamps

            if (item is LanraVia.Db.IMark)
            {
                if (item is IMark && !(item as IMark).SyncKeepCreatedDate())
                    (item as LanraVia.Db.IMark).Created = DateTime.UtcNow;
            }

            if (item is LanraVia.Db.IMarkSync)
            {
                if (string.IsNullOrEmpty((item as IMarkSync).Guid))
                    (item as LanraVia.Db.IMarkSync).Guid = Guid.NewGuid().ToString();
            }

            if (item is LanraVia.Db.Trackpoint)
            {
                var trackpoint = item as LanraVia.Db.Trackpoint;
                c = _nativeConnection.Execute(
                    LanraVia.Db.Trackpoint.SqlInsertInto,
                    trackpoint.SqlInsertIntoArgs);

                // The new row id is read right after the insert on the same handle and copied back
                // into the object.
                trackpoint.Id = (int)SQLite3.LastInsertRowid(_nativeConnection.Handle);
            }
            else if (item is LanraVia.Db.PoiMark)
            {
                var poimark = item as LanraVia.Db.PoiMark;
                c = _nativeConnection.Execute(
                    LanraVia.Db.PoiMark.SqlInsertIntoPoi,
                    poimark.SqlInsertIntoArgsPoi);

                // The id is copied back only when exactly one row was written.
                if (c == 1)
                {
                    poimark.Id = (int)SQLite3.LastInsertRowid(_nativeConnection.Handle);
                }
            }
            else if (item is LanraVia.Db.Waypoint)
            {
                var waypoint = item as LanraVia.Db.Waypoint;
                c = _nativeConnection.Execute(
                LanraVia.Db.Waypoint.SqlInsertInto,
                waypoint.SqlInsertIntoArgs);

                waypoint.Id = (int)SQLite3.LastInsertRowid(_nativeConnection.Handle);
            }
            else
            {
                // Any other type goes through the library's generic Insert.
                c = _nativeConnection.Insert(item);
            }

            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Insert(Object obj)     // fast
        {
            AutoCloseReset();
            lock (_lock)
            {
                return DoInsert(obj);
            }
        }

        /// <summary>
        /// All inserts share one transaction. If any insert throws, RunInTransaction rolls back and
        /// rethrows, so no count is returned. Otherwise the result is the sum of rows written.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int InsertAll(IEnumerable objects)  // fast 
        {
            int c = 0;
            AutoCloseReset();

            lock (_lock)
            {
                RunInTransaction(() =>
                {
                    foreach (var r in objects)
                    {
                        c += DoInsert(r);
                    }
                });
            }
            return c;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Update(object obj)      // fast
        {
            AutoCloseReset();
            lock (_lock)
            {
                // Passes the update to the native connection while holding the lock; returns its
                // row count.
                return _nativeConnection.Update(obj);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Delete<T>(T obj)
        {
            AutoCloseReset();
            lock (_lock)
            {
                // Passes the delete to the native connection while holding the lock; returns its
                // row count.
                return _nativeConnection.Delete(obj);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CreateTable<T>()
        {
            AutoCloseReset();
            lock (_lock)
            {
                // The library's CreateTable result is cast to int.
                return (int)_nativeConnection.CreateTable<T>(CreateFlags.None);
            }
        }

        #endregion

        #region Automatic DB closing after some time
        /// <summary>
        /// Must be set true before AutoCloseInit, which otherwise starts no timer.
        /// </summary>
        public bool AutoClose { get; set; } = false;

        /// <summary>
        /// The timer first fires after 60000 ms and then every 60000 ms. A connection idle a little
        /// over 60 s is closed at the next tick, so closing happens between about 60 and 120 s
        /// after the last call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AutoCloseInit()
        {
            if (AutoClose == false) return;

            _lastUpdate = System.DateTime.Now;
            _intervallMilliseconds = 60000;
            _autocloseTimer = new System.Threading.Timer(TimerProcAutoClose, null, _intervallMilliseconds, _intervallMilliseconds);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TimerProcAutoClose(object status)
        {
            // Runs on a timer thread. Dispose takes the lock, so an operation already in progress
            // finishes first.
            if ((System.DateTime.Now - _lastUpdate).TotalMilliseconds > _intervallMilliseconds)
            {
                if (IsOpen)
                    Dispose();
            }
        }

        /// <summary>
        /// Called at the start of most operations: it marks activity for the idle check and reopens
        /// a connection the timer has closed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AutoCloseReset()
        {
            _lastUpdate = System.DateTime.Now;
            ReOpen();
        }

        #endregion
    }
}
