/*
 * Upgrades a SQLite-backed Qmv file to a requested version and copies a QvFiles entry's Info text
 * into its model table. Upgrade closes the caller's connection, reopens the file by path, runs
 * To10003 only when 10003 is requested, and writes user_version only if that step reports success.
 * To10003 runs CreateBackup and SetPageSize on a background task while a modal progress notice is
 * shown. PatchInfo opens and disposes its own connection.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using static LanraVia.Packages.QvFiles;
using SQLite;

namespace LanraVia.Qmv
{
    public class UpgradeQmv
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PatchInfo(string qmvfile, File qvfile)
        {
            // A null qvfile or empty Info returns before the database is opened.
            if (string.IsNullOrEmpty(qvfile?.Info))
            {
                return;
            }

            var conn = new SQLiteConnectionEx(qmvfile, false, false);
            var sql = "SELECT file_key as Id FROM qvdtags where path like '%$symbol.qvd'";
            // Only the first matching tag row is used; with no match nothing is updated.
            var upgrade = conn.QueryVec<Db.MapItem>(sql).FirstOrDefault();
            if (upgrade != null)
            {
                var info = qvfile.Info;
                var sql2 = "UPDATE DATA_models SET extra_data=? WHERE parent_model_key=?";
                conn.ExecuteNoInject(sql2, info, upgrade.Id);
            }
            conn.Dispose();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SQLiteConnectionEx Upgrade(SQLiteConnectionEx conn, int toversion, ReportProgressDelegate reportprogress)
        {
            // With no progress callback, no upgrade runs and the caller's connection comes back as
            // is.
            if (reportprogress == null) return conn;
            var filename = conn.DatabasePath;

            try
            {
                // The passed connection is disposed here, so callers must switch to the returned
                // one.
                conn.Dispose();
                var c = new SQLiteConnectionEx(filename, false, false);

                bool upgrade = false;
                if (toversion == 10003)
                {
                    upgrade = To10003(c, reportprogress);
                }

                // A file whose version is not 65536 makes To10003 return false, so user_version
                // stays unchanged.
                if (upgrade)
                {
                    c.Execute("PRAGMA user_version=" + toversion);
                }
                c.Dispose();
                return new SQLiteConnectionEx(filename, true, false);
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped, and the message names 65536 as the source whatever
                // the file's real version.
                throw new Exception(string.Format(@"Unable to upgrade '{0}' from version 65536 to '{1}' because {2}", filename, toversion, ex.Message));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool To10003(SQLiteConnectionEx conn, ReportProgressDelegate reportprogress)
        {
            // Only a file at 65536 is upgraded; any other version is left alone and reported as not upgraded.
            int ver = conn.ExecuteScalar<int>("PRAGMA user_version");
            if (ver == 65536)
            {
                reportprogress(@"Upgrading 'Qmv' to supported version." + Environment.NewLine + @"Upgraded file will be moved to a backup file with '.61010' extension." + Environment.NewLine + Environment.NewLine + conn.Name, eReportStatus.ModalWait, 0);
                try
                {
                    // Wait blocks until both steps finish and rethrows a task failure as an
                    // AggregateException.
                    Task.Run(() => {
                        conn.CreateBackup();
                        conn.SetPageSize(65536);
                    }).Wait();
                    return true;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // ModalDone closes the ModalWait notice whether the steps succeed or throw.
                    reportprogress("", eReportStatus.ModalDone, 0);
                }
            }
            return false;
        }


    }
}
