/*
 * Decides whether an opened SQLite database can be used and brings older schemas up to date.
 * CheckVersion reads the integer kept in SQLite's user_version header field and compares it with
 * the expected file version. Files that already match, and logs or backup copies, are accepted as
 * they are. Read-only files and files written by a newer version are refused with a reason string.
 * Older writable files have their existing known tables passed through CreateTable and are then
 * stamped with WriteVersion.
 */
using SQLite;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LanraVia.Db
{
    class QvmdbVersion
    {
        /// <summary>
        /// Stored in the user_version header. Equal means no upgrade is needed, and a larger value
        /// means the file was written by a newer schema, which is refused.
        /// </summary>
        const int DbFileVersion = 20012;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void WriteVersion(SQLiteConnectionEx conn)
        {
            conn.Execute("PRAGMA user_version = " + DbFileVersion.ToString()); //fast version counter
        }

        /// <summary>
        /// check version of .qvm file, maybe there were database changes, create or rename tables
        /// true false : can use this database
        /// </summary>
        /// <param name="conn"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool CheckVersion(SQLiteConnectionEx conn, out bool isnewdb, out string cantusereason)
        {
            isnewdb = false;
            cantusereason = "";
            try
            {
                // A file without tables counts as new: the caller learns this through isnewdb, and
                // no version check or upgrade runs.
                if (conn.GetTableCounts() == 0) //empty or not existing db
                {
                    isnewdb = true;
                    return true;
                }
                int v = conn.ExecuteScalar<int>("PRAGMA user_version"); //fast version counter
                if (v == DbFileVersion)
                    return true;
                // Logs, backup and original copies are accepted at any version and are never
                // upgraded or restamped.
                if (conn.DatabasePath.ContainsCaseInvariant(@"\_logs.mdb"))//logs database
                    return true;
                if (conn.DatabasePath.EndsWithCaseInvariant(@".qvm-backup"))//backup database
                    return true;
                if (conn.DatabasePath.EndsWithCaseInvariant(@".qvm-original"))//backup database
                    return true;
                // Read-only files can't be upgraded, so any mismatch that reaches here ends in
                // refusal.
                if (conn.IsReadOnly)
                {
                    cantusereason = string.Format("Strings.ReadOnlyIncompatible", System.IO.Path.GetFileName(conn.DatabasePath), v);
                    return false;
                }
                if (v > DbFileVersion)
                {
                    cantusereason = string.Format("Strings.Incompatibleversion", System.IO.Path.GetFileName(conn.DatabasePath), v);
                    return false;
                }
                // ToList takes a snapshot of the table list before CreateTable changes the schema.
                // Only tables that already exist and whose names match a mapped type are touched.
                // Unknown tables stay as they are, and missing tables are not created here.
                foreach (var t in conn.GetTables().ToList())
                {
                    switch (t.name)
                    {
                        case "Waypoint":
                            // In sqlite-net, CreateTable on an existing table adds the columns
                            // that the mapped type has and the table lacks. Each case therefore
                            // acts as a column migration for that table.
                            conn.CreateTable<Waypoint>();
                            break;
                        case "Track":
                            conn.CreateTable<Track>();
                            break;
                        case "Trackpoint":
                            conn.CreateTable<Trackpoint>();
                            break;
                        case "Route":
                            conn.CreateTable<Route>();
                            break;
                        case "RouteWaypoint":
                            conn.CreateTable<RouteWaypoint>();
                            break;
                        case "MapItem":
                            conn.CreateTable<MapItem>();
                            break;
                        case "Project":
                            conn.CreateTable<Project>();
                            break;
                        case "ProjectItem":
                            conn.CreateTable<ProjectItem>();
                            break;
                        case "Categorie":
                            conn.CreateTable<Categorie>();
                            break;
                        case "Photo":
                            conn.CreateTable<Photo>();
                            break;
                        default:
                            break;
                    }
                }
                // The version is stamped only after every upgrade step has succeeded. If one
                // throws, the exception propagates, the old number stays in the file, and the
                // upgrade runs again on the next open.
                WriteVersion(conn);
                return true;
            }
            catch (Exception) { throw; }
        }
    }
}
