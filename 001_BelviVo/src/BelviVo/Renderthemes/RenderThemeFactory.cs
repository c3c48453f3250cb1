/*
 * Finds, loads, caches and imports the rendertheme and tagmapping files used to draw vector maps.
 * Configure sets the root folder and the default theme name, then scans the root, filling the
 * shared static lists of files and display names. GetRenderTheme and ResolveThemeName read those
 * lists, and the file-based themes it builds are kept in a static cache. Zip import extracts into
 * a subfolder of the root and then rescans. CheckThemeInstallAsync and LoadThemeNamesAsync can
 * fetch a missing package. Every path here depends on the root, so Configure must run first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using LanraVia.Packages;
using LanraVia.Qmv;
using BelviVo.Skia;

namespace BelviVo.Renderthemes
{
    /// <summary>
    /// Manages the rendertheme and tagmapping files that are used to render vector maps.
    /// </summary>
    public class RenderThemeFactory
    {
        /// <summary>
        /// Starts as a resource string and is replaced by Configure. It is stored unresolved;
        /// DefaultRenderThemeName resolves it against the scanned files on every read.
        /// </summary>
        private static string _defaultRenderThemeName = GetResourceString(24990);
        /// <summary>
        /// FilesRt and NamesRt are filled in the same order by the scan, so entry i of one matches
        /// entry i of the other; FilesTm and NamesTm pair the same way.
        /// </summary>
        public static List<string> FilesRt { get; private set; }
        public static List<string> NamesRt { get; private set; }

        public static List<string> FilesTm { get; private set; }
        public static List<string> NamesTm { get; private set; }

        /// <summary>
        /// Created lazily by GetRenderTheme and keyed with the default case-sensitive string
        /// comparison. File-based themes are stored under the name with the suffix appended.
        /// </summary>
        private static Dictionary<string, RenderThemeEx> _cache;

        /// <summary>
        /// True only when both resource-named entries are present, one in the rendertheme names and
        /// one in the tagmapping names, compared case-insensitively. It reads the lists at call
        /// time, so it reflects the latest scan.
        /// </summary>
        private static bool IsQmvRtTmInstalled => !string.IsNullOrEmpty(NamesRt.Find(n => n.EqualCaseInvariant(GetResourceString(217808)))) && !string.IsNullOrEmpty(NamesTm.Find(n => n.EqualCaseInvariant(GetResourceString(217824))));

        /// <summary>
        /// The name of the default renderthme.
        /// </summary>
        public static string DefaultRenderThemeName => ResolveThemeName(_defaultRenderThemeName);

        /// <summary>
        /// Used by the scan, by zip import as the extraction parent, and by the download paths in
        /// LoadThemeNamesAsync.
        /// </summary>
        private static string _renderThemeRoot;

        public RenderThemeFactory()
        {
        }

        /// <summary>
        /// Initializes the RenderthemeFactory.
        /// </summary>
        /// <param name="defaultrendertheme"></param>
        /// <param name="dir"></param>
        public static void Configure(string defaultrendertheme, string dir)
        {
            _defaultRenderThemeName = defaultrendertheme;
            _renderThemeRoot = dir;
            // ScanThemesAsync contains no await, so it runs to completion synchronously here, and
            // the lists are filled before Configure returns.
            ScanThemesAsync(true);
        }

        /// <summary>
        /// Walks every file under the root that matches the resource search pattern, including
        /// subfolders. Each file is read as text and tested as a rendertheme first; it is tested as
        /// a tagmapping only if that test fails. Display names are the file name without extension,
        /// in proper case.
        /// </summary>
        private static async Task ScanThemesAsync(bool updatemissing)
        {
            // New lists replace the old ones, so themes removed from disk disappear after a
            // rescan.
            FilesRt = new List<string>();
            NamesRt = new List<string>();
            FilesTm = new List<string>();
            NamesTm = new List<string>();
            foreach (var file in Directory.GetFiles(_renderThemeRoot, GetResourceString(156412), SearchOption.AllDirectories).ToList())
            {
                // A file that cannot be read or checked is skipped, and the scan goes on.
                try
                {
                    var text = File.ReadAllText(file);
                    if (RenderThemeEx.IsValidRendertheme(text))
                    {
                        FilesRt.Add(file);
                        NamesRt.Add(Path.GetFileNameWithoutExtension(file).ToProperCase(true));
                    }
                    else if (RenderThemeEx.IsValidTagmapping(text))
                    {
                        FilesTm.Add(file);
                        NamesTm.Add(Path.GetFileNameWithoutExtension(file).ToProperCase(true));
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Check that the default RenderTheme and tagmapping are installed and import them if missing.
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static async Task<bool> CheckThemeInstallAsync(ReportProgressDelegate progress)
        {
            // Rescans first, so themes copied in since the last scan count before any import is
            // attempted.
            await ScanThemesAsync(false);
            if (IsQmvRtTmInstalled)
                return true;

            // Imports the resource-named package on a worker thread. The result is the check run
            // again after the import, which itself rescans, so a failed import returns false.
            await Task.Run(async () =>
            {
                if (!IsQmvRtTmInstalled)
                    await ImportZipPackageAsync(GetResourceString(231692), progress);
            });
            return IsQmvRtTmInstalled;
        }

        /// <summary>
        /// Check the RenderTheme files and download and unpack the package when they are missing.
        /// </summary>
        /// <param name="simpleonly"></param>
        /// <param name="progress"></param>
        /// <returns></returns>
        public static async Task<List<string>> LoadThemeNamesAsync(bool simpleonly, ReportProgressDelegate progress)
        {
            // Both paths sit in the same subfolder of the root. The rendertheme path is always
            // required; the tagmapping path is added only when simpleonly is false. Full paths are
            // returned, not display names.
            var rtpath = Path.Combine(_renderThemeRoot, GetResourceString(217854), GetResourceString(217888), GetResourceString(217918));
            var tmpath = Path.Combine(_renderThemeRoot, GetResourceString(217854), GetResourceString(217888), GetResourceString(217978));
            var l = new List<string> { rtpath };
            if (!simpleonly)
                l.Add(tmpath);

            // When every required file exists, the list is returned without prompting or
            // downloading.
            if (l.TrueForAll(f => File.Exists(f)))
                return l;

            string url = GetResourceString(218016);
            // If the user declines, null is returned and nothing is written.
            if (!Helper.ConfirmAction(AppResources.QmvShpnotfoundDownload, null, MessageBoxDefaultButton.OK))
                return null;

            //Download and unpack rendertheme package file
            var fn = Path.Combine(_renderThemeRoot, Path.Combine(GetResourceString(217854), GetResourceString(217888), GetResourceString(218122)));
            // File.Create truncates any existing package file before the download writes into it.
            using (var fileStream = File.Create(fn))
            {
                await HelperWeb.DownloadFile(url, fileStream, progress, true);
            }
            if (!File.Exists(fn))
                return null;

            // Unpacks into the folder that holds the package. On success the same path list is
            // returned without checking the files again.
            if (await PackageManager.UnpackAll(fn, Path.GetDirectoryName(fn), progress))
                return l;
            return null;
        }

        /// <summary>
        /// Opens the default RenderTheme.
        /// </summary>
        /// <returns></returns>
        public static RenderThemeEx GetDefaultRenderTheme()
        {
            return GetRenderTheme(DefaultRenderThemeName);
        }

        /// <summary>
        /// Opens a RenderTheme. The rendertheme can be an embedded resource or a rendertheme file
        /// in a directory that contains optional icon and symbol files.
        /// </summary>
        /// <param name="rendertheme"></param>
        /// <returns></returns>
        public static RenderThemeEx GetRenderTheme(string rendertheme)
        {
            if (_cache == null)
                _cache = new Dictionary<string, RenderThemeEx>();

            // The lookup uses the name exactly as passed, before the suffix is added below.
            if (_cache.TryGetValue(rendertheme, out RenderThemeEx r))
            {
                return r;
            }

            try
            {
                // The suffix is added only when missing, so "Outdoor" and "Outdoor" plus the
                // suffix lead to the same resource or file. This suffixed name is also the cache
                // key.
                if (!rendertheme.EndsWithCaseInvariant(GetResourceString(24978)))
                    rendertheme = rendertheme + GetResourceString(24978);

                // Embedded resources are tried before files, so a resource with the same name
                // hides an installed file.
                var resource = HelperX.FindResourceName(rendertheme, null);
                if (!string.IsNullOrEmpty(resource)) //if rendertheme is an embedded resource
                {
                    // Removing the theme name from the full resource name leaves its prefix.
                    // LoadResourceIcon then looks up symbols as that prefix plus the symbol name.
                    var path = resource.ReplaceCaseInvariant(rendertheme, "", StringComparison.OrdinalIgnoreCase);
                    var func = new Func<string, byte[]>(symbol => LoadResourceIcon(path, symbol)); //Set callback delegate to get custom symbol files
                    var xml = HelperX.ReadTextFromResource(HelperX.FindResourceName(resource, null), null);
                    var t = new RenderTheme { Xml = xml, Name = resource, Icons = null };
                    // This branch returns without adding to _cache, so each call builds a new
                    // instance.
                    var rt = new RenderThemeEx(new List<StyleTags>());
                    rt.SetRenderTheme(t, func);
                    return rt;
                }

                //if rendertheme is a file
                var file = ResolveThemeName(rendertheme);
                if (!File.Exists(file))
                    return null;

                // Symbols of a file theme are searched relative to the theme's own folder.
                var rtpath = Path.GetDirectoryName(file);
                var filefunc = new Func<string, byte[]>(symbol => LoadFileIcon(rtpath, symbol)); //Set callback delegate to get custom symbol files
                var filexml = File.ReadAllText(file);
                var ft = new RenderTheme { Xml = filexml, Name = rendertheme, Icons = null };
                var frt = new RenderThemeEx(new List<StyleTags>());
                frt.SetRenderTheme(ft, filefunc);

                _cache[rendertheme] = frt;
                return frt;
            }
            catch (Exception)
            {
                // Any exception while reading or parsing gives null, the same result as a missing
                // file.
                return null;
            }
        }

        /// <summary>
        /// Two resource types are returned as raw bytes. A third is converted to PNG bytes through
        /// SkiaConversions. Any other type, or a name that is not found, gives null.
        /// </summary>
        private static byte[] LoadResourceIcon(string path, string symbolfromxml)
        {
            var name = HelperX.FindResourceName(path + symbolfromxml, null);
            if (string.IsNullOrEmpty(name))
                return null;
            if (Filetypes.MatchExtension(name, new string[] { GetResourceString(136), GetResourceString(126) }))
                return HelperX.ReadImageFromResource(name, null);
            if (Filetypes.MatchExtension(name, new string[] { GetResourceString(31496) }))
                return SkiaConversions.SvgBytesToPngScaled(HelperX.ReadImageFromResource(name, null), 40f, 1f);
            return null;
        }

        private static byte[] LoadFileIcon(string rtpath, string symbolfromxml)
        {
            // Only the file name of the symbol reference is kept, so any folder part in the theme
            // XML is ignored. The first file found under rtpath is used.
            var fn = Path.GetFileName(symbolfromxml);
            var properties = QvxApp.FileOperations.GetFiles(rtpath, fn, false, true).FirstOrDefault();
            var file = properties == null ? null : properties.LocalPathFile;
            if (string.IsNullOrEmpty(file))
                return null;
            if (Filetypes.MatchExtension(file, new string[] { GetResourceString(136), GetResourceString(126) }))
                return File.ReadAllBytes(file);
            if (Filetypes.MatchExtension(file, new string[] { GetResourceString(31496) }))
                return SkiaConversions.SvgFileToPngBytes(file, 40);
            return null;
        }

        /// <summary>
        /// Changes the map item: missing settings are created, and an empty theme name is replaced
        /// by the unresolved default name. The item keeps both changes after the call.
        /// </summary>
        public static RenderThemeEx GetMapItemRenderTheme(MapItem a)
        {
            if (a.Vecmapsettings == null)
                a.Vecmapsettings = new VecmapSettings();
            if (string.IsNullOrEmpty(a.Vecmapsettings.RenderTheme))
                a.Vecmapsettings.RenderTheme = _defaultRenderThemeName;
            return GetRenderTheme(a.Vecmapsettings.RenderTheme);
        }

        /// <summary>
        /// Import a zipped RenderTheme file into the rendertheme directory.
        /// </summary>
        /// <param name="zipfile"></param>
        /// <param name="reportprogress"></param>
        /// <returns></returns>
        public static async Task<bool> ImportZipPackageAsync(string zipfile, ReportProgressDelegate reportprogress)
        {
            // The file stream is disposed only after the awaited import has finished.
            using (var filestream = File.OpenRead(zipfile))
            {
                return await ImportZipStreamAsync(filestream, zipfile, reportprogress);
            }
        }

        /// <summary>
        /// Extracts into a folder under the root named after the zip file without its extension.
        /// Existing files are overwritten because ExtractToFile is called with overwrite set.
        /// </summary>
        private static async Task<bool> ImportZipStreamAsync(Stream zipfile, string file, ReportProgressDelegate reportprogress)
        {
            try
            {
                await Task.Run(async () =>
                {
                    reportprogress?.Invoke(string.Format(AppResources.Importing, Path.GetFileName(file)), eReportStatus.Progress, 0);
                    string name = Path.GetFileNameWithoutExtension(file);
                    string text = Path.Combine(_renderThemeRoot, name);
                    Directory.CreateDirectory(text);
                    using (ZipArchive archive = new ZipArchive(zipfile, ZipArchiveMode.Read, false))
                    {
                        foreach (ZipArchiveEntry entry in archive.Entries)
                        {
                            // Each entry is resolved to a full path. An entry that would land
                            // outside the target folder, such as one starting with "../", is
                            // skipped.
                            var target = Path.GetFullPath(Path.Combine(text, entry.FullName));
                            if (!IsInsideFolder(text, target))
                                continue;
                            // An empty Name marks a directory entry, which is created rather than
                            // extracted.
                            if (string.IsNullOrEmpty(entry.Name))
                            {
                                Directory.CreateDirectory(target);
                            }
                            else
                            {
                                Directory.CreateDirectory(Path.GetDirectoryName(target));
                                entry.ExtractToFile(target, true);
                            }
                        }
                    }
                    // Rescans so the new theme appears in the lists before success is reported.
                    await ScanThemesAsync(false);
                    reportprogress?.Invoke(string.Format(AppResources.ImportSuccessful, name), eReportStatus.OkMessage, 0);
                });
                return true;
            }
            catch (Exception ex)
            {
                // Errors are shown to the user, the progress text is cleared, and false is
                // returned. No extracted files are removed.
                Helper.ShowMessage(HelperX.CreateExeptionMessage(ex, true, null), MessageBoxType.Information);
                reportprogress?.Invoke("", eReportStatus.OkMessage, 0);
                return false;
            }
        }

        public static async Task<bool> ValidateZipStreamAsync(Stream zipfile)
        {
            try
            {
                // Returns true at the first line of any suffixed entry that passes the rendertheme
                // check. Any exception gives false. Because leaveOpen is false, disposing the
                // archive also disposes the caller's stream.
                return await Task.Run(() =>
                {
                    using (ZipArchive zipArchive = new ZipArchive(zipfile, ZipArchiveMode.Read, false))
                    {
                        foreach (var entry in zipArchive.Entries)
                        {
                            if (entry.FullName.EndsWithCaseInvariant(GetResourceString(24978)))
                            {
                                using (var stream = entry.Open())
                                {
                                    var lines = HelperX.ReadLinesStream(stream);
                                    foreach (var line in lines)
                                    {
                                        if (RenderThemeEx.IsValidRendertheme(line))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        return false;
                    }
                });
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Check if file is a valid rendertheme, i.e. zipped file that contains a valid rendertheme entry.
        /// </summary>
        /// <param name="zipfile"></param>
        /// <returns></returns>
        public static async Task<bool> ValidateZipFileAsync(string zipfile)
        {
            // Files that are not zip files are rejected before they are opened.
            if (!DbHelper.IsZipfile(zipfile))
                return false;

            using (var filestream = File.OpenRead(zipfile))
            {
                return await ValidateZipStreamAsync(filestream);
            }
        }

        /// <summary>
        /// If path is an existing rendertheme file, return it, otherwise return the installed rendertheme file with the same name.
        /// </summary>
        /// <param name="rendertheme"></param>
        /// <returns></returns>
        public static string ResolveThemeName(string rendertheme)
        {
            if (string.IsNullOrEmpty(rendertheme))
                return string.Empty;
            if (File.Exists(rendertheme))
                return rendertheme;

            // Only the file name is kept and the rendertheme extension is forced. For example
            // "Outdoor" becomes "Outdoor" plus that extension, which is matched case-insensitively
            // against each whole scanned file name.
            var file = Path.GetFileNameWithoutExtension(rendertheme) + GetResourceString(24978);
            return FilesRt.Find(f => Path.GetFileName(f).EqualCaseInvariant(file));
        }

        private static bool IsInsideFolder(string folder, string fullpath)
        {
            // Both sides end in exactly one separator, so the root folder "C:\t\a" matches
            // "C:\t\a\x" and the folder itself, but not "C:\t\ab". The candidate is not passed
            // through GetFullPath here; the caller already did that.
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var candidate = fullpath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return candidate.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private static string GetResourceString(int id)
        {
            // The file patterns, folder names and theme names used in this class come from this
            // lookup by numeric id.
            return global::Imaging.StringResources.aJl2(id);
        }
    }
}
