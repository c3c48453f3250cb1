/*
 * Registers elevation model files with DemTools. ReadMapItem opens one file and returns the map
 * info read from it. InitializeAsync scans the app data map folder on a worker thread and appends
 * each .gmg file not yet in DemTools.LocalDems. Both methods report through the caller's progress
 * delegate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Dems;
using Imaging;

namespace SylaNor.Maps.Dems
{
    public class DemManager
    {
        /// <summary>
        /// Reads head of file and creates map
        /// </summary>
        public static LanraVia.Db.MapItem ReadMapItem(object filename, object reportprogress)
        {
            // Both parameters are typed object, so callers must pass a string path and a
            // ReportProgressDelegate or the casts throw.
            var path = (string)filename;
            var progress = (ReportProgressDelegate)reportprogress;

            // The using block disposes the reader after MapInfo is read, including when the return
            // exits the block.
            using (var reader = DemTools.CreateDemReader(path))
            {
                progress(StringResources.aJl2(148908) + Path.GetFileName(path), eReportStatus.Start, 0);
                var info = reader.MapInfo;
                progress("", eReportStatus.Succeeded, 0);
                return info;
            }
        }

        /// <summary>
        /// Scans the map folder for elevation models and adds the ones not known yet to the local
        /// models (inactive).
        /// </summary>
        public static async Task InitializeAsync(ReportProgressDelegate progress)
        {
            await Task.Run(() =>
            {
                var dems = DemTools.LocalDems ?? new List<LocalDem>();
                var root = Path.Combine(PlatformDependant.AppDataRootFolder, "map");
                if (Directory.Exists(root))
                {
                    foreach (var file in Directory.EnumerateFiles(root, "*.gmg", SearchOption.AllDirectories))
                    {
                        // Paths are compared case-insensitively, so a file already listed with
                        // different casing is not added twice.
                        if (dems.Any(d => string.Equals(d.LocalPath, file, StringComparison.OrdinalIgnoreCase))) continue;
                        progress(StringResources.aJl2(148908) + Path.GetFileName(file), eReportStatus.Progress, 0);
                        dems.Add(new LocalDem { LocalPath = file, Name = Path.GetFileNameWithoutExtension(file) });
                    }
                }
                // The list is written back even when the folder does not exist, so a null
                // LocalDems becomes an empty list. Done is reported from the worker thread.
                DemTools.LocalDems = dems;
                progress("", eReportStatus.Done, 0);
            });
        }
    }
}
