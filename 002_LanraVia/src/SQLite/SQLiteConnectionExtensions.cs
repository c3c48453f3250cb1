using System.Collections.Generic;
using System.Linq;

namespace SQLite
{
    /// <summary>
    /// The calls SQLiteConnectionEx makes on its native connection beyond those sqlite-net has.
    /// </summary>
    public static class SQLiteConnectionExtensions
    {
        public static IEnumerable<TableItem> GetTables(this SQLiteConnection conn)
        {
            return conn.Query<TableItem>("SELECT name, type FROM sqlite_master WHERE type = 'table'");
        }

        /// <summary>How many tables the database has; 0 for an empty or new file.</summary>
        public static int GetTableCounts(this SQLiteConnection conn)
        {
            return conn.ExecuteScalar<int>("SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'");
        }

        /// <summary>A query with its column list written out (see Waypoint.SqlSelectAll); rows are read by column name.</summary>
        /// <summary>The lines of a vector map that the query selects, read one by one.</summary>
        public static IEnumerable<LanraVia.Qmv.Line> DeferredQueryLines(this SQLiteConnection conn, string query, params object[] args) => conn.DeferredQuery<LanraVia.Qmv.Line>(query, args);

        /// <summary>The POIs of a vector map that the query selects, read one by one.</summary>
        public static IEnumerable<LanraVia.Qmv.Poi> DeferredQueryPois(this SQLiteConnection conn, string query, params object[] args) => conn.DeferredQuery<LanraVia.Qmv.Poi>(query, args);

        public static IEnumerable<T> DeferredQueryFAST<T>(this SQLiteConnection conn, string query) where T : new()
        {
            return conn.DeferredQuery<T>(query);
        }

        /// <summary>Stops a running query of another thread.</summary>
        public static void CancelAllOperations(this SQLiteConnection conn)
        {
            SQLitePCL.raw.sqlite3_interrupt(conn.Handle);
        }

        /// <summary>Frees the memory SQLite holds for this connection's caches.</summary>
        public static void ReleaseMemory(this SQLiteConnection conn)
        {
            conn.Execute("PRAGMA shrink_memory");
        }
    }
}
