/*
 * Installs, inspects, builds and removes map packages, which are zip archives with a .qmp or .qmv
 * name, each tied to its own folder under the packages root. SetFolders derives the package name,
 * folder and info XML name from a package path and stores them in shared fields. The instance
 * methods read those fields after calling it, and GetInstalledFiles does so on behalf of
 * GetInstalledMarkex and DeleteFiles. OpenPackage must run before Info or UnpackFiles, since both
 * read the archive it opens. The static members UnpackAll, AnalyzeQmp and Export work on local
 * paths directly and use no instance state.
 */
namespace LanraVia.Packages;

using System;
using Db;
using Files;
using static LanraVia.Packages.QvFiles;
using LanraVia;
using LanraVia.Localization;
using LanraVia.Qmv;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// Holds at most one open archive and one set of derived folder fields at a time, so each
/// SetFolders call replaces the fields left by the previous package.
/// </summary>
public class PackageManager : IDisposable
{
    #region dispose

    /// <summary>
    /// Releases the archive opened by OpenPackage; nulling the field makes a second call do
    /// nothing.
    /// </summary>
    public void Dispose()
    {
        if (_zip != null)
        {
            _zip.Dispose(); _zip = null;
        }
    }
    /// <summary>
    /// Read-mode archive opened by OpenPackage with leaveOpen false, so disposing it also closes
    /// the file stream it reads from.
    /// </summary>
    private ZipArchive _zip;

    #endregion dispose


    private IAllDatatabases _alldata;
    private ReportProgressDelegate _reportProgress;
    /// <summary>
    /// Cached by the Info getter and never cleared by SetFolders; UnpackFiles writes this cached
    /// object into the package folder instead of the archive's own XML bytes.
    /// </summary>
    private PackageInfo _packageInfo;
    /// <summary>
    /// Set by SetFolders as RootFolder combined with _packageName.
    /// </summary>
    private string _packageFolder;
    private string _packageName;
    /// <summary>
    /// File name only, without a folder; it is empty for a .qmp until a folder lookup fills it, and
    /// null when the folder holds no XML.
    /// </summary>
    private string _packageXML;

    /// <summary>
    /// Leaves _alldata null, so RootFolder and the instance methods that reach the databases cannot
    /// be used; only the static members need no setup.
    /// </summary>
    public PackageManager()
    {
    }

    public PackageManager(IAllDatatabases alldata, ReportProgressDelegate reportprogress)
    {
        _alldata = alldata;
        _reportProgress = reportprogress;
    }

    public string RootFolder => _alldata.RootFolderPackages;

    public string XmlName => _packageXML;

    /// <summary>
    /// Optional catalogue searched by URL so that a .qmp package can take its folder name from the
    /// entry's ModuleID.
    /// </summary>
    public List<QvFiles.File> AllFiles { get; set; }

    /// <summary>
    /// Only .qmv and .qmp are handled; for any other extension the name and XML fields keep their
    /// previous values before the folder is combined.
    /// </summary>
    private void SetFolders(string packagefile)
    {
        try
        {
            QvFiles.File file = AllFiles?.FirstOrDefault(f => f.Url == packagefile);

            switch (packagefile.Extension())
            {
                case ".qmv":
                    _packageName = System.IO.Path.GetFileNameWithoutExtension(packagefile).ToProperCase(true);
                    _packageXML = _packageName + ".xml";
                    break;

                case ".qmp":
                    // For example, a .qmp whose catalogue entry has ModuleID "M1" goes to
                    // RootFolder/M1, whatever the archive file is called.
                    _packageName = string.IsNullOrEmpty(file?.ModuleID) ?
                        System.IO.Path.GetFileNameWithoutExtension(packagefile).ToProperCase(true) :
                        file.ModuleID;
                    _packageXML = "";
                    break;
            }

            _packageFolder = Path.Combine(RootFolder, _packageName);

            // For a .qmp, _packageXML is "" here, so the combined path is the folder itself,
            // File.Exists returns false for a directory, and the first XML found in an existing
            // folder is adopted.
            if (Directory.Exists(_packageFolder) && !System.IO.File.Exists(Path.Combine(_packageFolder, _packageXML)))
            {
                // FirstOrDefault yields null when the folder has no XML, which CheckPackageStatus
                // guards with ?? "".
                _packageXML = Directory.GetFiles(_packageFolder, "*.xml", SearchOption.TopDirectoryOnly).FirstOrDefault();

                if (!string.IsNullOrEmpty(_packageXML))
                {
                    _packageXML = Path.GetFileName(_packageXML);
                }
            }
        }
        catch (Exception ex)
        {
            // Rethrows with the package path appended to the message and the original exception
            // kept as the inner exception.
            throw new Exception(ex.Message + "\n - " + packagefile, ex);
        }
    }

    /// <summary>
    /// Returns the package folder for a package path and, on request, creates it through the
    /// database layer first.
    /// </summary>
    public string GetDestPath(string qmp_url, bool create_if_not_exist = false)
    {
        SetFolders(qmp_url);

        if (create_if_not_exist)
        {
            _alldata.GetDirExist(_packageFolder, true);
        }

        return _packageFolder;
    }

    /// <summary>
    /// Returns null, not an empty list, both when the folder is missing and when it holds no files.
    /// </summary>
    public List<string> GetInstalledFiles(string qmp_url)
    {
        SetFolders(qmp_url);

        if (!_alldata.GetDirExist(_packageFolder))
        {
            return null;
        }

        List<string> x = _alldata.GetFiles(_packageFolder, "*.*", true);

        if (x == null || x.Count == 0)
        {
            return null;
        }

        return x;
    }

    /// <summary>
    /// Collects the database map records for each installed raster map, vector map or DEM file,
    /// running one awaited search per matching file in turn.
    /// </summary>
    public async Task<List<IMarkEx>> GetInstalledMarkex(string qmp_url)
    {
        var marklist = new List<IMarkEx>();
        List<string> x = GetInstalledFiles(qmp_url);

        if (x != null)
        {
            foreach (string file in x)
            {
                if (Filetypes.MatchContent(file, Subtype.Rastermap | Subtype.Vectormap | Subtype.Dem))
                {
                    // find in db:
                    string shortfile = DbHelper.StripRoot(file, _alldata);
                    // The SQL filter compares the root-stripped path and doubles single quotes, so
                    // a file named O'Hare.tif becomes file = 'O''Hare.tif'.
                    var ms = new Portal.MultiSearch(null);

                    ms.AddDatabaseSearch(_alldata.AllDBs.ToList(),
                        $"file = '{shortfile?.Replace("'", "''")}'",
                        null,
                        null,
                        Portal.eSearchInWhichDbs.Maps,
                        Portal.eSearchDbFieldsFlags.SqlWhere,
                        null,
                        0);

                        var results = await ms.AsyncSearchAllJobs();

                    if (results.HasResult)
                    {
                        marklist.AddRange(results.Marks);
                    }
                }
            }
        }

        return marklist;
    }

    /// <summary>
    /// Returns null when every deletion succeeded, otherwise the collected error messages separated
    /// by newlines.
    /// </summary>
    public string DeleteFiles(string qmp_url)
    {
        string result = null;
        List<string> x = GetInstalledFiles(qmp_url);

        if (x != null)
        {
            foreach (string file in x)
            {
                try
                {
                    // A failing file is recorded and the loop goes on with the rest.
                    _alldata.DeleteFile(file);
                }
                catch (Exception ex)
                {
                    HelperX.AddToString(ref result, Environment.NewLine, ex.Message);
                }
            }
        }

        // _packageFolder was set by the SetFolders call inside GetInstalledFiles, so the folder
        // removal is tried even when no files were listed.
        if (!_alldata.DeleteFolder(_packageFolder))
        {
            HelperX.AddToString(ref result, Environment.NewLine, "Could not remove folder: " + _packageFolder);
        }

        return result;
    }

    /// <summary>
    /// Writes name.qmp into output_path holding name.qmv, name.gpkg, an optional legend read from
    /// the path in legend, and name.xml; missing sources are reported as progress messages, not
    /// raised as errors.
    /// </summary>
    public async Task CreateSimple(string output_path, string name, BoundingBox bb, string legend = "")
    {
        using (Stream packagefile = await _alldata.GetWriteFileStream(Path.Combine(output_path, name + ".qmp")))
        using (ZipArchive zip = new ZipArchive(packagefile, ZipArchiveMode.Create))
        {
            await AddFile(zip, name + ".qmv", Path.Combine(output_path, name + ".qmv"));
            await AddFile(zip, name + ".gpkg", Path.Combine(output_path, name + ".gpkg"));

            if (!string.IsNullOrEmpty(legend))
            {
                // The legend is stored under the fixed entry name legend.json whatever its source
                // file is called.
                await AddFile(zip, "legend.json", legend);
            }

            using var ms = new MemoryStream();
            var info = new PackageInfo();

            // Only a non-null bb fills in the map table and the compile time; the box itself is
            // not stored, and a null bb gives a default PackageInfo.
            if (bb != null)
            {
                string mydatamap = AppResources.TextPackages;

                info = new PackageInfo
                {
                    Info = string.Empty,
                    MyDataMapTable = mydatamap,
                    DateCompiled = DateTime.UtcNow
                };
            }

            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(PackageInfo));

            serializer.Serialize(ms, info);
            // Rewinds after serializing, because otherwise the copy in AddFile would start at the
            // end and write an empty entry.
            ms.Seek(0, SeekOrigin.Begin);

            await AddFile(zip, name + ".xml", ms);
        }

        // Runs after the using blocks, so Done is reported only once the archive has been finished
        // and its stream closed.
        _reportProgress.Invoke(AppResources.StatusDone, eReportStatus.Done, 0);
    }

    /// <summary>
    /// Exceptions are caught and reported as Error progress, so a failing source does not stop the
    /// other entries from being added.
    /// </summary>
    private async Task AddFile(ZipArchive archive, string entry_name, string source_path)
    {
        try
        {
            if (_alldata.GetFileExists(source_path))
            {
                _reportProgress.Invoke(AppResources.StatusAddingPackage + entry_name, eReportStatus.Info, 0);

                ZipArchiveEntry zipentry = archive.CreateEntry(entry_name, CompressionLevel.Optimal);
                zipentry.LastWriteTime = DateTime.Now;

                using Stream source = await _alldata.GetReadFileStream(source_path);
                using Stream entrystream = zipentry.Open();
                await source.CopyToAsync(entrystream);
            }
            else
            {
                _reportProgress.Invoke(AppResources.StatusMissing + entry_name, eReportStatus.Info, 0);
            }
        }
        catch (Exception ex)
        {
            _reportProgress.Invoke(ex.Message, eReportStatus.Error, 0);
        }
    }

    /// <summary>
    /// Copies from the stream's current position and, having no try block, lets any failure
    /// propagate to the caller.
    /// </summary>
    private async Task AddFile(ZipArchive archive, string entry_name, Stream source_stream)
    {
        _reportProgress.Invoke(AppResources.StatusAddingPackage + entry_name, eReportStatus.Busy);
        ZipArchiveEntry zipentry = archive.CreateEntry(entry_name, CompressionLevel.Optimal);
        zipentry.LastWriteTime = DateTime.Now;
        using Stream entrystream = zipentry.Open();
        await source_stream.CopyToAsync(entrystream);
    }

    /// <summary>
    /// Status values written to QvFiles.File.VersionInfo by CheckPackageStatus.
    /// </summary>
    public enum eNewPackageStatus
    {
        NEW, INSTALLED, UPDATE,
        Link, ORDERED
    };

    /// <summary>
    ///     Checks a package for updates and if it is new.
    /// </summary>
    /// <param name="qmpfile"></param>
    public async Task CheckPackageStatus(QvFiles.File qmpfile)
    {
        // The checks run in order: a zero size marks a link, then an ordered shop item, and only
        // after that does the URL lead to the installed-folder check.
        if (qmpfile.SizeMB == 0) // Link
        {
            qmpfile.VersionInfo = eNewPackageStatus.Link;
        }
        else if (qmpfile.Status == QvShopCommercialMaps.STATUSORDERED) // QVMAPSHOP
        {
            qmpfile.VersionInfo = eNewPackageStatus.ORDERED;
        }

        else if (!string.IsNullOrEmpty(qmpfile.Url))
        {
            // NEW stays in place unless the installed XML is read and parsed; read or parse errors
            // are swallowed below and also leave NEW.
            qmpfile.VersionInfo = eNewPackageStatus.NEW;
            SetFolders(qmpfile.Url);

            string file = Path.Combine(_packageFolder, _packageXML ?? "");

            if (!string.IsNullOrEmpty(_packageXML) && _alldata.GetFileExists(file))
            {
                try
                {
                    string version;

                    using (Stream stream = await _alldata.GetReadFileStream(file))
                    {
                        version = stream.ReadStringStream();
                    }

                    if (!string.IsNullOrEmpty(version))
                    {
                        var result = version.DeserialiseXmlString<PackageInfo>(out Exception error);

                        if (result != null)
                        {
                            // Compares the catalogue date with the install time saved by
                            // UnpackFiles; if the file date is 2 hours later the result is 2 > 0
                            // and gives UPDATE, while an equal or earlier date gives INSTALLED.
                            if ((qmpfile.Date - result.DateInstalled).TotalHours > 0)
                            {
                                qmpfile.VersionInfo = eNewPackageStatus.UPDATE;
                            }
                            else
                            {
                                qmpfile.VersionInfo = eNewPackageStatus.INSTALLED;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            else if (System.IO.File.Exists(file))
            {
                // Reached when no XML name is known or the database layer reports it missing; this
                // branch checks the local file system directly.
                qmpfile.VersionInfo = eNewPackageStatus.INSTALLED;
            }
        }
    }

    /// <summary>
    /// The archive takes ownership of the opened stream, and the folder fields are derived from the
    /// same path for the later Info and UnpackFiles calls.
    /// </summary>
    public async Task OpenPackage(string qmp_file_name)
    {
        try
        {
            Stream x = await _alldata.GetReadFileStream(qmp_file_name);
            _zip = new ZipArchive(x, ZipArchiveMode.Read, leaveOpen: false);
            SetFolders(qmp_file_name);
        }
        catch (Exception)
        {
            throw;
        }
    }

    /// <summary>
    /// Sums the uncompressed length of every entry and collects the entry names without their
    /// folder parts.
    /// </summary>
    public static void AnalyzeQmp(string zipfile, out long sizebytes, out List<string> files)
    {
        sizebytes = 0;
        files = new List<string>();

        using (System.IO.FileStream fs = System.IO.File.OpenRead(zipfile))
        {
            using (var archive = new ZipArchive(fs, ZipArchiveMode.Read, leaveOpen: false))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    sizebytes += entry.Length;
                    files.Add(entry.Name);
                }
            }
        }
    }

    /// <summary>
    /// Shared by all callers and replaced at the start of each UnpackAll, so it lists only the
    /// paths written by the latest call, partly filled if that call failed.
    /// </summary>
    public static List<string> FilesUnpacked { get; private set; }

    /// <summary>
    ///     Unpacks all entries of a package into the destination folder.
    /// </summary>
    public static async Task<bool> UnpackAll(string zipfile,
        string destdirectory, ReportProgressDelegate progress)
    {
        // Entries are flattened into destdirectory; returns true on success, and any failure,
        // cancellation included, is reported as Error and rethrown instead of returning false.
        try
        {
            progress.Invoke(string.Format(AppResources.TextUnpacking, ""), eReportStatus.Busy);
            FilesUnpacked = new List<string>();

            using (System.IO.FileStream fs = System.IO.File.OpenRead(zipfile))
            {
                using (var archive = new ZipArchive(fs, ZipArchiveMode.Read, leaveOpen: false))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Backslashes are turned into slashes first so that "maps\a\b.tif" also
                        // reduces to "b.tif"; entries with the same file name in different folders
                        // overwrite one another.
                        string name = Path.GetFileName(entry.Name.Replace(@"\", "/"));

                        // Folder entries end in a separator and give an empty name, so they are
                        // skipped.
                        if (string.IsNullOrEmpty(name))
                        {
                            continue;
                        }

                        string destpath = Path.Combine(destdirectory, name);

                        // A false return from the progress callback cancels the unpack before the
                        // current entry is written.
                        if (!progress.Invoke(string.Format(AppResources.TextUnpacking, name), eReportStatus.Busy, 0))
                        {
                            throw new Exception("Cancelled");
                        }

                        using (Stream inFile = entry.Open())
                        using (Stream outFile = System.IO.File.Create(destpath))
                        {
                            await inFile.CopyToAsync(outFile);
                        }

                        FilesUnpacked.Add(destpath);
                    }

                    progress.Invoke(AppResources.StatusDone, eReportStatus.Done, 0);
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            progress.Invoke(ex.Message, eReportStatus.Error, 0);

            throw;
        }
    }

    /// <summary>
    /// Lazily reads the first entry whose name ends in .xml and caches the result; it needs
    /// OpenPackage to have run first, and a package with no XML yields a new empty PackageInfo.
    /// </summary>
    public PackageInfo Info
    {
        get
        {
            if (_packageInfo is null)
            {
                foreach (ZipArchiveEntry entry in _zip.Entries)
                {
                    if (entry.Name.EndsWithCaseInvariant(".xml"))
                    {
                        using (Stream stream = entry.Open())
                        {
                            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(PackageInfo));
                            _packageInfo = (PackageInfo)serializer.Deserialize(stream);
                            break;
                        }
                    }
                }
            }

            if (_packageInfo is null)
            {
                _packageInfo = new PackageInfo();
            }

            return _packageInfo;
        }
    }

    // unpacks into _packageFolder set by SetFolders
    
    public async Task<Tuple<int, string>> UnpackFiles(

        Func<string, string, System.Threading.Tasks.Task<bool>> FileImportFunc, QvFiles.File qvfile)
    {
        // The folder from SetFolders is created here when missing, and creation failure stops the
        // whole unpack.
        if (!_alldata.GetDirExist(_packageFolder, isCreateIfMissing: true))
        {
            throw new Exception(  "Could not create folder: " + _packageFolder) ;
         }

        string sumup = "";
        string sumerrors = "";
        int installednewfiles = 0;

        // Each entry is handled inside its own try block, so one failing file is recorded and the
        // remaining entries are still installed.
        foreach (ZipArchiveEntry entry in _zip.Entries)
        {
            // get target file in the package folder:
            string file = Path.GetFileName(entry.Name.Replace(@"\", "/"));
            if (string.IsNullOrEmpty(file))
            {
                continue;
            }
            string targetfile = Path.Combine(_packageFolder, file);

            // The XML entry is not copied byte for byte but rewritten with the current UTC install
            // time, which CheckPackageStatus later compares with the catalogue date.
            bool isinfofile = file.EndsWithCaseInvariant(".xml");

            try
            {
                using (Stream outFile = await _alldata.GetWriteFileStream(targetfile))
                {
                    if (isinfofile)
                    {
                        using (var ms = new MemoryStream())
                        {
                            _packageInfo.DateInstalled = DateTime.UtcNow;
                            new System.Xml.Serialization.XmlSerializer(typeof(PackageInfo)).Serialize(ms, _packageInfo);
                            ms.Seek(0, SeekOrigin.Begin);
                            await ms.CopyToAsync(outFile);
                        }
                    }
                    else
                    {
                        _reportProgress?.Invoke("Extracted file: " + file, eReportStatus.Busy, 0);

                        using (Stream inFile = entry.Open())
                        {
                            await inFile.CopyToAsync(outFile);
                        }
                    }
                }

                // Gives the extracted file the timestamp stored in the archive rather than the
                // extraction time.
                _alldata.SetFileLastWriteTime(targetfile, entry.LastWriteTime.DateTime);

                if (targetfile.EndsWithCaseInvariant(".qmv"))
                {
                    UpgradeQmv.PatchInfo(targetfile, qvfile);
                }

                if (DbHelper.IsDbFile(file))
                {
                    _alldata.Import(targetfile);
                }

                // The callback gets the target path and the package's map table name; a false
                // result is turned into an exception, so that file is deleted and counted as an
                // error.
                if (!isinfofile && FileImportFunc != null)
                {
                    if (!await FileImportFunc(targetfile, Info.MyDataMapTable))
                    {
                        throw new Exception();
                    }
                }

                if (!isinfofile)
                {
                    installednewfiles++;
                    HelperX.AddToString(ref sumup, ", ", file);
                }
            }
            catch (Exception ex2)
            {
                // Deletes the partly written target so that a failed file is not left behind in
                // the package folder.
                HelperX.AddToString(ref sumerrors, ", ", file + ": " + ex2.Message);
                _alldata.DeleteFile(targetfile);
                _reportProgress.Invoke("Error: " + file, eReportStatus.Error);
            }

            _reportProgress?.Invoke("", eReportStatus.Done);
        }

        // if folder holds no package file remove it (installation could have failed)
        try
        {
            // When no file of a known package type remains after extraction, the folder is removed
            // recursively; errors during this cleanup are ignored.
            var filesinfolder = System.IO.Directory.GetFiles(_packageFolder);
            var issomething = false;

            foreach (var file in filesinfolder)
            {
                if (new List<string> { ".gpkg", EXT.qmv, ".qvf", EXT.idx, ".xml", ".shp" }.Any(
                    ext => file.EndsWithCaseInvariant(ext)))
                {
                    issomething = true; break;
                }
            }

            if (!issomething)
            {
                System.IO.Directory.Delete(_packageFolder, true);
            }
        }
        catch (Exception)
        {

        }

        // The summary lists the installed file names, and any errors are appended on a further
        // line.
        var resultsum = string.Format(AppResources.TextInstalledPackageOK, string.IsNullOrEmpty(sumup) ? "" : sumup);

        if (!string.IsNullOrEmpty(sumerrors))
        {
            HelperX.AddLine(ref resultsum, "Errors encountered: " + sumerrors);
        }

        // Returns the number of non-XML files installed with the summary text.
        return new Tuple<int, string>(installednewfiles, resultsum);
    }

    /// <summary>
    /// Creates a zip holding a single JSON entry named after the selection's ToString(), which
    /// contains the selection's JSON text.
    /// </summary>
    public static void Export(Selection selection, string filename)
    {
        using (FileStream zipToOpen = System.IO.File.Create(filename))
        {
            using (var archive = new ZipArchive(zipToOpen, ZipArchiveMode.Create))
            {
                string text = selection.ToJson();
                ZipArchiveEntry readmeEntry = archive.CreateEntry(selection.ToString() + ".json");
                readmeEntry.LastWriteTime = DateTime.UtcNow;
                using (var writer = new StreamWriter(readmeEntry.Open()))
                {
                    writer.Write(text);
                }
            }
        }
    }
}
