/*
 * Wraps a SQLite connection and turns typed requests into SQL whose table name is the C# name of
 * the generic type argument. Marks are grouped by the idcat column, and points belong to a parent
 * through idparent and are ordered by pos. Every method that writes, except the ExecuteSql
 * passthrough, checks IsReadOnly first and then returns 0 or does nothing. Deleting either removes
 * rows or only flags them as deleted and hidden, and RestoreItem clears that flag again. The
 * constructor prepares the connection before any query runs, and Close disposes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    class DataModel
    {
        internal SQLite.SQLiteConnectionEx _conn;

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal DataModel(SQLite.SQLiteConnectionEx conn)
        {
            _conn = conn;
            // Called once at construction, before any query or save goes through this connection.
            _conn.AutoCloseInit();
        }

        internal bool IsReadOnly
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _conn.IsReadOnly; }
        }

        internal bool AutoClose
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _conn.AutoClose; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void Close()
        {
            // Any exception raised by Dispose reaches the caller.
            try
            {
                _conn.Dispose();
            }
            catch (Exception exc1)
            {
                throw exc1;
            }
        }

        #region DEBUGSHIT
        [MethodImpl(MethodImplOptions.NoInlining)]

        internal void DebugFillSomeTestData(EnumsConsts.eDatatypes whichdata)
        {
        }
        #endregion

        /// <summary>
        /// On a read-only connection this returns 0 without touching the schema; otherwise it
        /// returns whatever the connection's CreateTable reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int CreateTable<T>()
        {
            var ret = 0;
            if (IsReadOnly) { return ret; }
            try
            {
                ret = _conn.CreateTable<T>();
            }
            catch (Exception e1) { var _ = e1; throw; }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SQLite.TableQuery<T> Table<T>() where T : new()
        {
            return _conn.Table<T>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<Categorie> GetCategories(EnumsConsts.eDatatypes datatype)
        {
            Type t = typeof(Categorie);
            // The enum is written as its integer value, and rows come back sorted by their stored
            // position.
            var sql = string.Format(@"SELECT * FROM {0} WHERE Datatype={1} ORDER BY position", t.Name, (int)datatype);
            return _conn.Query<Categorie>(sql, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal T GetPoint<T>(int id) where T : IMarkPoint, new()
        {
            if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }

            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0} WHERE id = {1}", t.Name, id);
            return _conn.Query<T>(sql, false).FirstOrDefault();
        }

        /// <summary>
        /// Selects points whose latitude lies between South and North and whose longitude lies
        /// between West and East, with both ends included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetPointsInArea<T>(Geo.LocationArea area)
            where T : IMarkPoint, new()
        {
            var wherepart = string.Format(
                @"lat BETWEEN {0} AND {1} AND lon BETWEEN {2} AND {3}",
                area.South, area.North, area.West, area.East
            ).Replace(",", ".");
            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0} WHERE ({1})", t.Name, wherepart);
            return _conn.Query<T>(sql, false);
        }

        /// <summary>
        /// The where text is joined with AND after the idparent filter. Without a sort, points come
        /// back ordered by pos, for example the points of parent 5 in pos order 1, 2, 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetPoints<T>(int parentid, string sort, string where) where T : IMarkPoint, new()
        {
            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0} WHERE idparent = {1}", t.Name, parentid);
            if (!string.IsNullOrWhiteSpace(where)) { sql = sql + @" AND " + where; }
            if (!string.IsNullOrWhiteSpace(sort))
            {
                sql = sql + @" ORDER BY " + sort;
            }
            else
            {
                sql += @" ORDER BY [pos]";
            }
            return _conn.Query<T>(sql, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int Vacuum()
        {
            if (IsReadOnly) { return 0; }
            var sql = "VACUUM";
            return _conn.Execute(sql);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Geo.LocationArea GetArea<T>(int parentid)
            where T : IMarkPoint, new()
        {
            // The {0} in this literal is deliberately left unformatted here, because only the
            // appended part is formatted. Each query below fills it, so for a type P and parentid
            // 5 the first query reads "SELECT MIN(lat) FROM P WHERE idparent = 5".
            var sql = "SELECT {0} FROM ";
            sql += string.Format(@"{0} WHERE idparent = {1}", typeof(T).Name, parentid);
            var south = _conn.ExecuteScalar<double>(string.Format(sql, "MIN(lat)"));
            var north = _conn.ExecuteScalar<double>(string.Format(sql, "MAX(lat)"));
            var west = _conn.ExecuteScalar<double>(string.Format(sql, "MIN(lon)"));
            var east = _conn.ExecuteScalar<double>(string.Format(sql, "MAX(lon)"));
            // The bounds come from four separate scalar queries, not from one pass over the
            // points.
            return new Geo.LocationArea(south, north, west, east);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public IMark FindByGuid(IMark mark)
        {
            // The table name comes from the mark's runtime type, and the Guid is bound as a
            // parameter through IMarkSync.
            var sql = string.Format(@"SELECT * FROM {0} WHERE guid = ?", mark.GetType().Name);
            var args = new object[] { (mark as IMarkSync).Guid };
            // Query needs a compile-time row type, so the known mark types are tested one by one;
            // any other type returns null.
            if (mark is Waypoint) { return _conn.Query<Waypoint>(sql, false, args).FirstOrDefault(); }
            if (mark is Route) { return _conn.Query<Route>(sql, false, args).FirstOrDefault(); }
            if (mark is Track) { return _conn.Query<Track>(sql, false, args).FirstOrDefault(); }
            if (mark is Categorie) { return _conn.Query<Categorie>(sql, false, args).FirstOrDefault(); }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetItems<T>(int catid, string sort, string where) where T : IMark, new()
        {
            var t = typeof(T);
            // A catid of 0 or below drops the idcat filter, so a non-empty where part then
            // opens the WHERE clause itself.
            var sql = catid > 0 ? string.Format(@"SELECT * FROM {0} WHERE idcat = {1}", t.Name, catid) : string.Format(@"SELECT * FROM {0}", t.Name);
            if (!string.IsNullOrWhiteSpace(where)) { sql = sql + (catid > 0 ? @" AND " : @" WHERE ") + where; }
            if (!string.IsNullOrWhiteSpace(sort)) { sql = sql + @" ORDER BY " + sort; }

            return _conn.Query<T>(sql, false);
        }

        /// <summary>
        /// Works like the overload above, but args are bound to the ? placeholders in the where
        /// text.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetItems<T>(int catid, string sort, string where, object[] args) where T : IMark, new()
        {
            var t = typeof(T);
            var sql = catid > 0 ? string.Format(@"SELECT * FROM {0} WHERE idcat = {1}", t.Name, catid) : string.Format(@"SELECT * FROM {0}", t.Name);
            if (!string.IsNullOrWhiteSpace(where)) { sql = sql + (catid > 0 ? @" AND " : @" WHERE ") + where; }
            if (!string.IsNullOrWhiteSpace(sort)) { sql = sql + @" ORDER BY " + sort; }

            return _conn.Query<T>(sql, false, args);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetItems<T>(string name) where T : IMark, new()
        {
            var t = typeof(T);
            // The name is bound as a parameter, and every row with that exact name is returned.
            var sql = string.Format(@"SELECT * FROM {0} WHERE name = ?", t.Name);
            return _conn.Query<T>(sql, false, new object[] { name });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetVisibleItems<T>() where T : IMark, new()
        {
            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0} WHERE visible = {1}", t.Name, 1);
            return _conn.Query<T>(sql, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal IEnumerable<T> GetItemsFlag<T>(int flag) where T : IMark, new()
        {
            var t = typeof(T);
            // The SQL keeps rows that have every bit of flag set, and the Where below applies the
            // same test to the loaded Flags. For flag 6, a row with flags 7 passes and one with
            // flags 2 does not; a flag of 0 matches every row.
            var sql = string.Format(@"SELECT * FROM {0} WHERE (flags & {1}) = {1}", t.Name, flag);
            return _conn.Query<T>(sql, false).Where(i => (i.Flags & flag) == flag);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetItemsOnLayer<T>(int layer) where T : IMark, new()
        {
            var t = typeof(T);
            // The layer number is matched against the category column idcat.
            var sql = string.Format(@"SELECT * FROM {0} WHERE idcat = {1}", t.Name, layer);
            return _conn.Query<T>(sql, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetItemsNotOnLayer<T>(int layer) where T : IMark, new()
        {
            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0} WHERE idcat <> {1}", t.Name, layer);
            return _conn.Query<T>(sql, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Categorie GetCategorie(string name, EnumsConsts.eDatatypes datatype)
        {
            var args = new object[] { name, datatype };
            var t = typeof(Categorie);
            // Name and datatype are bound as parameters; the result is the first match, or the
            // default value when none exists.
            var sql = string.Format(@"SELECT * FROM {0} WHERE name = ? AND datatype = ?", t.Name);
            return _conn.Query<Categorie>(sql, false, args).FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetPointsCount<T>(int parentid)
            where T : IMarkPoint, new()
        {
            // The condition is passed to GetCounts as ready-made WHERE text, so it counts only the
            // points of this parent.
            return _conn.GetCounts(typeof(T).Name, @"WHERE idparent = " + parentid.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int ItemCount<T>(int catid) where T : IMark, new()
        {
            return _conn.GetCounts(typeof(T).Name, @"WHERE idcat = " + catid.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int ItemCount<T>() where T : IMark, new()
        {
            return _conn.GetCounts(typeof(T).Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<T> GetItems<T>() where T : IMark, new()
        {
            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0}", t.Name);
            return _conn.Query<T>(sql, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal T GetItem<T>(int id) where T : IMark, new()
        {
            var t = typeof(T);
            var sql = string.Format(@"SELECT * FROM {0} WHERE id={1}", t.Name, id);
            return _conn.Query<T>(sql, false).FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int ExecuteSql(string sql, params object[] args)
        {
            // Runs caller-supplied SQL with bound args and does not consult IsReadOnly.
            return _conn.ExecuteNoInject(sql, args);
        }

        /// <summary>
        /// An Id of 0 marks a new row to insert, and any other Id updates that row. After an
        /// insert, the returned item.Id holds the new key only if Insert writes it back into the
        /// item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int SaveItem<T>(T item) where T : IMark
        {
            if (IsReadOnly) { return 0; }
            if ((!(item is Categorie)) && (!(item is PoiMark)) && item.IdCat == 0)
            {
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
            }
            if (item.Id != 0)
            {
                _conn.Update(item);
                return item.Id;
            }
            else
            {
                _conn.Insert(item);
                return item.Id;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int SavePointItem<T>(T item) where T : IMarkPoint
        {
            if (IsReadOnly) { return 0; }
            // A non-zero Id updates the row and returns that Id. A new row returns whatever Insert
            // itself returns.
            if (item.Id != 0)
            {
                _conn.Update(item);
                return item.Id;
            }
            else
            {
                return _conn.Insert(item);
            }
        }

        /// <summary>
        /// InsertAll always adds new rows, whatever Id each item holds, unlike SaveItem, which
        /// updates when the Id is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int SavePoints<T>(List<T> items)
        {
            if (IsReadOnly) { return 0; }
            return _conn.InsertAll(items);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int SaveItems<T>(List<T> items)
        {
            if (IsReadOnly) { return 0; }
            return _conn.InsertAll(items);
        }

        /// <summary>
        /// Returns the position after the highest pos used by this parent: with points at 1 to 4 it
        /// returns 5. A parentid of 0 returns 0 without a query, and a failing query counts as
        /// maximum 0, giving 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetNewPos<T>(int parentid) where T : IMarkPoint, new()
        {
            if (parentid == 0) { return 0; }
            var maxpos = 0;

            try
            {
                var t = typeof(T);

                var sql = string.Format(@"SELECT MAX(pos) FROM {0} WHERE idparent = {1}", t.Name, parentid);
                maxpos = _conn.ExecuteScalar<int>(sql);
            }
            catch (Exception e1)
            {
                var _ = e1;
                maxpos = 0;
            }

            maxpos += 1;
            return maxpos;
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int SetAllVisible<T>(bool visible) where T : IMark, new()
        {
            try
            {
                if (IsReadOnly) { return 0; }

                var t = typeof(T);
                // Only rows whose visible value differs from the target are touched, so the result
                // counts real changes. Setting true when 3 of 10 rows are hidden returns 3.
                var sql = string.Format(@"UPDATE {0} SET visible=? WHERE visible=?", t.Name);
                var args = new object[] { visible, !visible };
                return _conn.Execute(sql, args);
            }
            catch (Exception e1)
            {
                var _ = e1;
                return 0;
            }
        }

        /// <summary>
        /// Shifts the points of a parent to open a gap after pos. With pos 3 and count 2, points at
        /// 4 and 5 move to 6 and 7, so new points can take positions 4 and 5. Call it before saving
        /// the inserted points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InsertAtPos<T>(int parentid, int pos, int count) where T : IMarkPoint, new()
        {
            try
            {
                if (IsReadOnly) { return; }

                var t = typeof(T);
                var sql = string.Format(@"UPDATE {0} SET pos=pos+{1} WHERE idparent={2} AND pos>{3}", t.Name, count.ToString(), parentid.ToString(), pos.ToString());
                _conn.Execute(sql);
            }
            catch (Exception e1)
            {
                var _ = e1;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int TileCount()
        {
            // SQLITE_SEQUENCE holds the highest AUTOINCREMENT id ever issued for the table, not a
            // row count, so deleted tiles still count.
            var sql = string.Format(@"SELECT seq FROM SQLITE_SEQUENCE WHERE name='{0}'", typeof(MapTile).Name);
            return _conn.ExecuteScalar<int>(sql);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int SaveMapTile(MapTile item)
        {
            if (IsReadOnly) { return 0; }
            if (item.Id != 0)
            {
                _conn.Update(item);
                return item.Id;
            }
            else
            {
                _conn.Insert(item);
                return item.Id;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int DeleteAllTiles()
        {
            if (IsReadOnly) { return 0; }
            var sql = string.Format(@"DELETE FROM {0}", typeof(MapTile).Name);
            var ret = _conn.Execute(sql);
            // VACUUM runs only when rows were actually deleted, and in that case its own result is
            // returned instead of the number of deleted rows.
            if (ret > 0)
            {
                return _conn.Execute("VACUUM");
            }
            return ret;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal MapTile GetMapTile(int z, int x, int y)
        {
            // The z argument is matched against the zoom level column Z.
            var sql = string.Format(@"SELECT * FROM {0} WHERE z = {1} AND x = {2} AND y = {3}", typeof(MapTile).Name, z, x, y);
            return _conn.QueryVec<MapTile>(sql).FirstOrDefault();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int DeleteItem<T>(int id, DeleteMode deletemode) where T : IMark, new()
        {
            return DoDelete(id, typeof(T).Name, "id", deletemode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int DeleteAllFromTable<T>(int idcat, DeleteMode deletemode) where T : IMark, new()
        {
            return DoDelete(idcat, typeof(T).Name, "idcat", deletemode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int DeletePoint<T>(int id, DeleteMode deletemode) where T : IMarkPoint, new()
        {
            return DoDelete(id, typeof(T).Name, "id", deletemode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int DeletePoints<T>(int idparent, DeleteMode deletemode) where T : IMarkPoint, new()
        {
            return DoDelete(idparent, typeof(T).Name, "idparent", deletemode);
        }

        /// <summary>
        /// The idfield chooses the scope: "id" hits one row, "idcat" every mark of a category, and
        /// "idparent" every point of a parent. MarkAsDeleted keeps the rows but hides them and sets
        /// deleted to 1; any other mode removes them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int DoDelete(int id, string tablename, string idfield, DeleteMode deletemode)
        {
            if (IsReadOnly) { return 0; }
            var sql = deletemode == DeleteMode.MarkAsDeleted ?
                string.Format(@"UPDATE {0} SET visible=0, deleted=1 WHERE {1} = {2}", tablename, idfield, id)
                :
            string.Format(@"DELETE FROM {0} WHERE {1} = {2}", tablename, idfield, id);
            return _conn.Execute(sql);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int RestoreItem<T>(int id) where T : IMark, new()
        {
            return RestoreItem(id, typeof(T).Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]

        internal int RestoreItem(int id, string tablename)
        {
            if (IsReadOnly) { return 0; }
            // Only the deleted flag is cleared, so a row hidden by MarkAsDeleted keeps visible=0
            // until it is shown again separately.
            var sql = string.Format(@"UPDATE {0} SET deleted=0 WHERE id = {1}", tablename, id);
            return _conn.Execute(sql);

        }
    }
}
