using System;
using System.Collections.Generic;
using System.IO;
using LanraVia;
using LanraVia.Files;
using LanraVia.Localization;
using SQLite;

namespace BelviVo.Import
{
    /// <summary>
    /// The SpatiaLite databases of the program's older version: they are read only where the
    /// SpatiaLite extension of SQLite can be loaded, and are copied in as databases of this
    /// program.
    /// </summary>
    static class HelperQv7
    {
        /// <summary>True when SQLite can load the SpatiaLite extension; otherwise false with the reason.</summary>
        public static bool TestSpatialLite(out string error)
        {
            try
            {
                using (var db = new SQLiteConnection(":memory:"))
                {
                    SQLitePCL.raw.sqlite3_enable_load_extension(db.Handle, 1);
                    db.ExecuteScalar<string>("SELECT load_extension('mod_spatialite')");
                }
                error = null;
                return true;
            }
            catch (Exception ex)
            {
                error = "SpatiaLite: " + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Copies each SpatiaLite database into destpath as a database of this program (a file of
        /// that name is not overwritten: the copy is renumbered); gives the count copied.
        /// </summary>
        public static int ImportMultipleDatabasesSpatialite(List<string> dbs, string destpath, ReportProgressDelegate progress)
        {
            int count = 0;
            foreach (var db in dbs)
            {
                try
                {
                    var target = HelperFiles.RenumberFileIfExist(Path.Combine(destpath, Path.GetFileNameWithoutExtension(db) + Db.CSqLiteDbExtension), out string msg);
                    if (!string.IsNullOrEmpty(msg))
                        progress(msg, eReportStatus.Information, 0);
                    QvxApp.DatabaseFactory.CopyDb(db, target, false);
                    progress(string.Format(AppResources.ImportSuccessful, Path.GetFileNameWithoutExtension(target)), eReportStatus.Information, 0);
                    count++;
                }
                catch (Exception ex)
                {
                    progress(HelperX.CreateExeptionMessage(ex, false, null), eReportStatus.Error, 0);
                }
            }
            return count;
        }
    }
}
