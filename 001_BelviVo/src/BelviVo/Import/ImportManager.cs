/*
 * Imports data into the program in two ways. The first copies SQLite database files into a target
 * folder, and hands SpatiaLite files to a helper, on a background thread. The second reads a
 * track, route, waypoint, photo or map file by picking a reader from its lower-cased extension.
 * Results live in shared properties (ImportedMarks, CantImportMarks, Error) that each call
 * overwrites, so callers read them after awaiting and before the next import. ImportFileAsync runs
 * DispatchImportAsync on the thread pool, then updates track statistics and stamps each mark.
 * OpenDatabaseMark afterwards moves the current ImportedMarks into a database.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Imaging;
using QvFit;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Statistic;
using LanraVia.Exif;
using LanraVia.Files;
using LanraVia.Gps;
using LanraVia.Localization;
using LanraVia.Xml;
using BelviVo.Packages;
using SylaNor.Maps.Source;
using MeltaLia;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace BelviVo.Import
{
    /// <summary>
    /// The Import Manager tries to import Tracks from various filetypes 
    /// </summary>
    public class ImportManager
    {
        #region Variablen
        /// <summary>
        /// Progress sink from the constructor. DispatchImportAsync and OutputProgress invoke it
        /// null-conditionally, but ImportDatabasesBg calls it directly.
        /// </summary>
        private LanraVia.ReportProgressDelegate _reportProgress;
        #endregion

        #region properties
        /// <summary>
        /// Only ImportDatabasesBg resets this to empty. ImportFileAsync overwrites it on an
        /// exception and OutputProgress appends to it, so it can still hold text from earlier
        /// calls.
        /// </summary>
        public string Error {get; private set;}
        /// <summary>
        /// After DispatchImportAsync this holds only the marks whose Datatype is a flag of the
        /// requested datatype. It is null for an unsupported extension or an image without usable
        /// position data.
        /// </summary>
        public List<IMarkEx> ImportedMarks { get; private set; }
        /// <summary>
        /// The complement of ImportedMarks: marks the reader produced whose Datatype is not a flag
        /// of the requested datatype.
        /// </summary>
        public List<IMarkEx> CantImportMarks { get; private set; }
        #endregion

        #region Init
        /// <summary>
        /// The delegate may be null; ImportFileAsync then falls back to the main window status
        /// display.
        /// </summary>
        public ImportManager(ReportProgressDelegate progress)
        {
            _reportProgress = progress;
        }

        #endregion

        #region api: import


        /// <summary>
        /// Runs ImportDatabasesBg on a thread-pool thread; the closure captures its count, which is
        /// returned after the await. A failure on one file is reported through progress and does
        /// not throw.
        /// </summary>
        public async Task<int> CopyFilesAsync(List<string> dbfiles, string destpath)
        {
            var result = 0;
            await Task.Run(() => { result = ImportDatabasesBg(dbfiles, destpath); });
            return result;
        }

        /// <summary>
        /// Import multiple databases to the work directory, works background
        /// </summary>
        /// <param name="dbfiles">List of absolute file names</param>
        private int ImportDatabasesBg(List<string> dbfiles, string destpath)
        {
            // Sums the SQLite copies that finished without an exception plus the count returned by
            // the SpatiaLite helper.
            var count = 0;
            Error = string.Empty;
            try
            {
                // first import sqlite qvxrain
                foreach (var db in dbfiles.Where(db => db.EndsWithCaseInvariant(Db.CSqLiteDbExtension)).ToList())
                {
                    // The try is per file, so one failed copy is reported as an error and the loop
                    // moves on to the next file.
                    try
                    {
                        // The copy keeps the source file name but is placed in destpath.
                        var targetPath = Path.Combine(destpath, Path.GetFileName(db));
                        // if target file exists rename target file
                        var msg = string.Empty;
                        // A non-empty msg signals that the target path was changed because the
                        // file already existed; it is reported only as information.
                        targetPath = HelperFiles.RenumberFileIfExist(targetPath, out msg);
                        if (!string.IsNullOrEmpty(msg))
                        {
                            _reportProgress(msg, eReportStatus.Information, 0);
                        }
                        QvxApp.DatabaseFactory.CopyDb(db, targetPath, false);
                        _reportProgress(string.Format(AppResources.ImportSuccessful, Path.GetFileNameWithoutExtension(targetPath)), eReportStatus.Information, 0);
                        count++;
                    }
                    catch (Exception ex)
                    {
                        _reportProgress(HelperX.CreateExeptionMessage(ex, false, null), eReportStatus.Error, 0);
                    }
                }

                // then import spatialite qvxrain
                var dbs = dbfiles.Where(db => db.EndsWithCaseInvariant(Db.CSpatiaLiteDbExtension)).ToList();
                // SpatiaLite files are processed only when at least one is present, and only after
                // TestSpatialLite succeeds. Otherwise its message is reported as an error and none
                // of them is counted.
                if (dbs.Count > 0)
                {
                    string erg;
                    if (!HelperQv7.TestSpatialLite(out erg))
                    {
                        _reportProgress(erg, eReportStatus.Error, 0);
                    }
                    else
                    {
                        count += HelperQv7.ImportMultipleDatabasesSpatialite(dbs, destpath, _reportProgress);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached for failures outside the per-file try, for example a null dbfiles, which
                // makes Where throw. The count reached so far is still returned.
                Error = ex.Message;
            }
            return count;
        }

        #region import database selected marks
        /// <summary>
        /// Opens the database beside the source of <code>sel</code> and assigns the imported marks to it.
        /// </summary>
        /// <param name="dbfile">dbfile to read from</param>
        /// <param name="sel">selection whose first mark gives the folder of the database</param>
        /// <param name="catprefix"></param>
        /// <returns></returns>
        public IMarkEx OpenDatabaseMark(string dbfile, Selection sel, string catprefix = null)
        {
            // Any exception below turns the result into null instead of propagating.
            var result = default(IMarkEx);
            try
            {
                // The target folder is the Source of the selection's first mark.
                var item = sel.MarkFirstItem.Source;
                var fi = new FileItem();
                // The database name is the dbfile name with one resource substring replaced by
                // another, plus the SQLite extension.
                fi.Source = Path.Combine(item, Path.GetFileName(dbfile).Replace(GetString(120), GetString(158)) + Db.CSqLiteDbExtension);
                var vm = QvxApp.DatabaseFactory.OpenDatabase(fi.Source, false, default(eDatatypes), true);
                // Info records the current time, a resource text and the originating dbfile.
                vm.Info = DateTime.Now + GetString(26156) + dbfile;

                // Works on ImportedMarks left by a previous import. Each mark is bound to the
                // opened database and put in a category for its datatype, prefixed when catprefix
                // is given, then saved.
                foreach (var e in this.ImportedMarks)
                {
                    e.Viewmodel = vm;
                    if (String.IsNullOrEmpty(catprefix))
                        e.Mark.IdCat = vm.GetOrCreateCategorie(e.Datatype).Id;
                    else
                        e.Mark.IdCat = vm.GetOrCreateCategorieId(catprefix, e.Datatype);
                    e.Save(true);
                }
                // Wraps the file item and the opened database as the returned mark.
                result = new FileEx(fi, vm, null);
            }
            catch (Exception)
            {
                result = null;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Imports the file with every datatype and collects all imported marks.
        /// </summary>
        /// <param name="file">selected File</param>
        /// <param name="progress">progress delegate to report status</param>
        /// <param name="catprefix">Prefix of Categories to read from and they keep the prefix on import</param>
        public async Task ImportFileAllTypesAsync(string file, ReportProgressDelegate progress = null, string catprefix = null)
        {
            // Collects marks over every datatype in the list. The list has the single entry
            // ImportAll, so there is one pass. At the end ImportedMarks is an empty list, not
            // null, when nothing was imported.
            var marks = new List<IMarkEx>();
            var datatypes = new List<eDatatypes> { eDatatypes.ImportAll };
            foreach (var datatype in datatypes)
            {
                // alwaysallow is false here, so the license check in DispatchImportAsync applies.
                await ImportFileAsync(file, datatype, progress, catprefix, false);
                if (ImportedMarks != null)
                    marks.AddRange(ImportedMarks);
            }
            ImportedMarks = marks;
        }

        /// <summary>
        /// A selected Filename is given, try to read it.
        /// </summary>
        /// <param name="file">selected File</param>
        /// <param name="datatype">type of filter</param>
        /// <param name="progress">progress delegate to report status</param>
        /// <param name="catprefix">Prefix of Categories to read from and they keep the prefix on import</param>
        /// <returns></returns>
        public async Task<bool> ImportFileAsync(string file, eDatatypes datatype, ReportProgressDelegate progress = null, string catprefix = null, bool alwaysallow = false)
        {
            // Fallback order for progress: the argument, then the constructor's delegate, then the
            // main window status. Only the Map branch uses this local; DispatchImportAsync reports
            // through the field.
            bool result = false;
            if (progress == null)
                progress = _reportProgress;
            if (progress == null)
                progress = new ReportProgressDelegate(QvxApp.MainWindow.ShowStatus);
            try
            {
                // Task.Run with an async lambda returns a task for the inner work, so this await
                // waits for the whole import, including the post-processing below.
                await Task.Run(async () =>
                {
                    // A datatype not listed in any case leaves result false and ImportedMarks
                    // unchanged.
                    switch (datatype)
                    {
                        case eDatatypes.Track:
                        case eDatatypes.Route:
                        case eDatatypes.Waypoint:
                        case eDatatypes.Photo:
                        case eDatatypes.ImportAll:
                            result = await DispatchImportAsync(file, datatype, alwaysallow);
                            break;
                        case eDatatypes.Map:
                            // A null map leaves result false.
                            var map = await MapSourceFactory.LoadMapAsync(file, progress);
                            if (map != null)
                            {
                                ImportedMarks = new List<IMarkEx> { new MapEx(map, null) };
                                result = true;
                            }
                            break;
                    }
                    // Runs only on success. Track statistics are recomputed, Source is set to the
                    // bare file name without its folder, and Name2 is set to catprefix, which may
                    // be null.
                    if (result)
                    {
                        foreach (var track in ImportedMarks.Where(m => m is TrackEx))
                        {
                            StatsManager.UpdateTrackStatistic(track.Mark, track.Track);
                        }
                        var source = Path.GetFileName(file);
                        foreach (var mark in ImportedMarks)
                        {
                            mark.Mark.Source = source;
                            mark.Name2 = catprefix;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                // The resource text and file name go before the exception message; result keeps
                // the value it had at the throw.
                Error = GetString(218896) + file + Environment.NewLine + ex.Message;
            }
            return result;
        }
        #endregion

        #region Help

        /// <summary>
        /// Checks the license for importing files with the given extension
        /// </summary>
        /// <param name="ext">lower case extension of the file</param>
        /// <returns>true if the import is licensed</returns>
        bool IsImportAllowed(string ext)
        {
            // Two extensions, the ones the GpxManager branch and the PackageImporter branch
            // handle, need the ImportGpx feature; every other extension needs ImportOther. ext
            // must already be lower case.
            if (ext == GetString(26190)) return QvxApp.AccountManager.ApplySearchTarget(LicenseFeature.ImportGpx);
            if (ext == GetString(26202)) return QvxApp.AccountManager.ApplySearchTarget(LicenseFeature.ImportGpx);
            return QvxApp.AccountManager.ApplySearchTarget(LicenseFeature.ImportOther);
        }

        /// <summary>
        /// Reads the file with the reader that fits its extension and keeps the marks of the datatype
        /// </summary>
        private async Task<bool> DispatchImportAsync(string file, eDatatypes datatype, bool alwaysallow = false)
        {
            bool result;
            try
            {
                // Lower-cased so the exact comparisons against resource strings below match
                // regardless of the file's casing.
                var ext = Path.GetExtension(file).ToLower();
                // The thrown exception is caught below, reported through OutputProgress and turned
                // into false.
                if (!alwaysallow && !IsImportAllowed(ext))
                    throw new Exception(AppResources.AccountFunctionNoLicFound);
                // Raw photo files get the substituted extension, so a Photo import of them reaches
                // the image branch.
                if (datatype == eDatatypes.Photo && HelperPhotos.IsRaw(file))
                    ext = GetString(218568);

                if (ext == GetString(26190))
                {
                    _reportProgress?.Invoke(GetString(218682) + file, eReportStatus.Progress, 0);
                    using (var stream = File.OpenRead(file))
                    {
                        var gpx = new GpxManager();
                        await gpx.Read(stream);
                        ImportedMarks = gpx.Marks;
                        // On this platform every imported route gets the default routing profile
                        // and is recalculated one after another, with its progress suppressed by
                        // the dummy delegate.
                        if (PlatformDependant.IsERX)
                        {
                            foreach (RouteEx route in ImportedMarks.Where(m => m is RouteEx))
                            {
                                route.Profile = QvxApp.OemConfig.DefaultRoutingProfile;
                                await route.CalculateAsync(ReportProgressHelper.DummyReportProgress, false);
                            }
                        }
                    }
                }
                else if (ext == GetString(218596))
                {
                    _reportProgress?.Invoke(GetString(218710) + file, eReportStatus.Progress, 0);
                    using (var stream = File.OpenRead(file))
                    {
                        // TcxManager reads the whole stream in its constructor, so its marks are
                        // taken before the stream is disposed.
                        var tcx = new TcxManager(stream);
                        ImportedMarks = tcx.Marks;
                    }
                }
                else if (ext == GetString(35264) || ext == GetString(43422))
                {
                    _reportProgress?.Invoke(GetString(218768) + file, eReportStatus.Progress, 0);
                    using (var stream = File.OpenRead(file))
                    {
                        var kml = new KmlExporter();
                        await kml.ImportAsync(stream, file);
                        ImportedMarks = kml.GetMarks();
                    }
                }
                else if (ext == GetString(43364))
                {
                    _reportProgress?.Invoke(GetString(218796) + file, eReportStatus.Progress, 0);
                    using (var stream = File.OpenRead(file))
                    {
                        var tomtom = new TomTomManager();
                        await tomtom.ReadItn(stream, file);
                        ImportedMarks = tomtom.Marks;
                    }
                }
                else if (ext == GetString(26202))
                {
                    // No progress message is written here; PackageImporter receives the progress
                    // delegate itself.
                    var importer = new PackageImporter();
                    await importer.ImportAsync(file, _reportProgress, null, null, false);
                    ImportedMarks = importer.Imported;
                }
                else if (ext == GetString(43444))
                {
                    _reportProgress?.Invoke(GetString(218824) + file, eReportStatus.Progress, 0);
                    var fit = new FitManager();
                    await fit.ReadFit(file);
                    ImportedMarks = fit.Marks;
                }
                else if (ext == GetString(218584))
                {
                    _reportProgress?.Invoke(GetString(218622) + file, eReportStatus.Progress, 0);
                    var babel = new GpsBabelManager();
                    // GpsBabelManager gets the requested datatype. Its Error text goes to
                    // OutputProgress, which ignores it when empty.
                    ImportedMarks = await babel.LoadMarksAsync(file, datatype);
                    OutputProgress(babel.Error, file);
                }
                else if (ext == GetString(414) || ext == GetString(218568))
                {
                    _reportProgress?.Invoke(GetString(218650) + file, eReportStatus.Progress, 0);
                    if (datatype == eDatatypes.Photo)
                    {
                        var photo = await HelperPhotos.CreatePhotoFull(file);
                        if (photo != null)
                            ImportedMarks = new List<IMarkEx> { new PhotoEx(photo, null) };
                    }
                    else
                    {
                        WaypointEx wp;
                        // A plain image becomes a waypoint only if it carries usable EXIF position
                        // data; otherwise ImportedMarks is cleared.
                        ImportedMarks = new ExifFile(file).TryCreateWp(out wp) ? new List<IMarkEx> { wp } : null;
                    }
                }
                else if (ext == GetString(218608))
                {
                    _reportProgress?.Invoke(GetString(218738) + file, eReportStatus.Progress, 0);
                    using (var stream = File.OpenRead(file))
                    {
                        // The list is created before parsing, so a null track from NMEA.Import
                        // leaves an empty list and the method returns false.
                        ImportedMarks = new List<IMarkEx>();
                        var track = NMEA.Import(stream, Path.GetFileNameWithoutExtension(file));
                        if (track != null)
                            ImportedMarks.Add(track);
                    }
                }
                else
                {
                    // An unsupported extension is only reported and does not throw. ImportedMarks
                    // is reset here.
                    ImportedMarks = null;
                    _reportProgress?.Invoke(GetString(218852) + ext.ToUpper() + ": " + file, eReportStatus.Error, 0);
                }

                // This must run before ImportedMarks is reassigned, since both lines filter the
                // same reader output. HasFlag keeps a mark when all bits of its Datatype are set
                // in the requested datatype.
                CantImportMarks = ImportedMarks?.Where(m => !datatype.HasFlag(m.Datatype)).ToList();
                ImportedMarks = ImportedMarks?.Where(m => datatype.HasFlag(m.Datatype)).ToList();
                // Runs after filtering, so the numbering counts only the kept marks.
                UpdateMarkName(ImportedMarks, file);
                // True only if at least one mark survives the datatype filter.
                result = ImportedMarks != null && ImportedMarks.Count > 0;
            }
            catch (Exception ex)
            {
                // ImportedMarks keeps whatever was assigned before the exception.
                OutputProgress(ex.Message, file);
                result = false;
            }
            return result;
        }

        private static string GetString(int id)
        {
            // Returns a resource text looked up by its numeric id.
            return StringResources.GetString(id);
        }
        #endregion

        #region other

        public bool HasError
        {
            // True whenever Error holds any text, including text kept from earlier calls.
            get { return !string.IsNullOrEmpty(Error); }
        }

        /// <summary>
        /// Helper function to display import errors
        /// </summary>
        void OutputProgress(string error, string file)
        {
            // An empty message, for example from a reader that reported no error, is ignored.
            if (string.IsNullOrEmpty(error))
                return;
            // This text is fixed English rather than a resource string.
            var msg = $"Failed to open {file}: {error}";
            _reportProgress?.Invoke(msg, eReportStatus.Error, 0);
            // Appended with a resource separator, so messages accumulate until ImportDatabasesBg
            // resets Error.
            Error = Error + GetString(1378) + msg;
        }

        void UpdateMarkName(List<IMarkEx> imarks, string file)
        {
            // Nothing to do for a null list or an empty file name.
            if (imarks == null || string.IsNullOrEmpty(file))
            {
                return;
            }
            // The counter advances only for unnamed marks. For file "trip" with marks [unnamed,
            // "A", unnamed], the first becomes "trip-1", the third "trip-2", and "A" is left
            // unchanged.
            var i = 0;
            var name = Path.GetFileNameWithoutExtension(file);
            foreach (var ix in imarks)
            {
                if (string.IsNullOrEmpty(ix.Mark.Name))
                {
                    ix.Mark.Name = name + "-" + (++i);
                }
            }
        }
        #endregion
    }
}
