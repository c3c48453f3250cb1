using System;
using System.Collections.Generic;
using System.IO;
using LanraVia;
using System.Threading.Tasks;

namespace Imaging
{
    public class ModuleSyncService
    {
        private static ModuleCatalog2 status;
        private static string statusFileName;
        private static string statusFilePath;

        /// <summary>
        /// Returns null while no catalogue is held.
        /// </summary>
        public static List<ModuleLicense> AllModules { get => status?.AllModules; }

        /// <summary>
        /// Reads the catalogue kept in the given folder under the name of its download; without
        /// that file (or with one that does not read) the catalogue is empty.
        /// </summary>
        internal static void Load(string folder)
        {
            statusFileName = Path.GetFileName(StringTable.Lookup(214374));
            statusFilePath = Path.Combine(folder, statusFileName);
            status = (File.Exists(statusFilePath) ? HelperX.DeserialiseJsonString<ModuleCatalog2>(File.ReadAllText(statusFilePath), true) : null)
                ?? new ModuleCatalog2 { AllModules = new List<ModuleLicense>() };
        }

        public static async Task RefreshDataAsync()
        {
            try
            {
                HelperWeb.DownloadResult downloadResult = await HelperWeb.DownloadAsyncResult(StringTable.Lookup(214374), default(HelperWeb.eWhat));
                if (!downloadResult.IsOk)
                    return;

                // save the status to a hard disk file to be used later or by another version of the app (if downloaded jason is newer than the current file)
                ModuleCatalog2 downloaded = HelperX.DeserialiseJsonString<ModuleCatalog2>(downloadResult.ResultAsString, false);
                // A download that parses to an older or equal catalogue is ignored and the file on
                // disk is left untouched.
                if (status == null || downloaded.Datetime > status.Datetime)
                {
                    status = downloaded;
                    // The raw downloaded text is written, not a re-serialisation, so the file
                    // holds exactly what the server sent.
                    File.WriteAllText(statusFilePath, downloadResult.ResultAsString); // overwirte the current file by a newer one
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
