/*
 * Discovers, imports and picks routing database files for two engines, holding every result in
 * static lists. Init must run first, because both refresh methods read the stored roots, the
 * version and the file-operations object, and the path and name lists stay null until a refresh
 * fills them. RefreshQmrList sorts each candidate by its first byte into accepted, too-new and
 * older lists, then builds the warning text. The check and delete methods work from those lists.
 * The import methods write into the routing root, rescan, and raise OnRouterDbsChanged.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Localization;
using LanraVia.Navi.Profiles;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
namespace LanraVia.Navi
{
    public class RouterDbFactory
    {
        public static event RouterDbsChangedDelegate OnRouterDbsChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init(string routingroot, string packageroot, int qmrversion, IFileOperations fileoperations)
        {
            _routingRoot = routingroot;
            _packageRoot = packageroot;
            _fileOperations = fileoperations;
            _qmrVersion = qmrversion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefresRoutingFiles()
        {
            RefreshQmrList();
            RefreshQgbfsList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetNames(OptionFlags engine)
        {
            switch (engine)
            {
                case OptionFlags.EngineOnroadQMR:
                    return _qmrNames;

                case OptionFlags.EngineOnroadTelogis:
                    return _qgbfsNames;

            }
            return new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFiles(OptionFlags engine)
        {
            switch (engine)
            {
                case OptionFlags.EngineOnroadQMR:
                    return _qmrFiles;

                case OptionFlags.EngineOnroadTelogis:
                    return _qgbfsFiles;

            }
            return new List<string>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RefreshQgbfsList()
        {
            _qgbfsFiles = new List<string>();
            _qgbfsNames = new List<string>();

            _qgbfsFiles = Directory.GetFiles(_routingRoot, ProductOptions.SEARCHPATTERN_QGBF, SearchOption.AllDirectories).ToList();
            _qgbfsNames = _qgbfsFiles.Select(f => Path.GetFileNameWithoutExtension(f)).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshQmrList()
        {
            Errors = string.Empty;
            _qmrFiles = new List<string>();
            _qmrNames = new List<string>();

            _oldQmrs = new List<Tuple<string, long, int>>();
            _tooNewQmrs = new List<Tuple<string, int>>();

            var qmrfiles = Directory.GetFiles(_routingRoot, ProductOptions.SEARCHPATTERN_QMR, SearchOption.AllDirectories).ToList();
            var packageaddfiles = Directory.GetFiles(_packageRoot, ProductOptions.SEARCHPATTERN_QMR, SearchOption.AllDirectories).ToList();
            qmrfiles.AddRange(packageaddfiles);

            var qmrs = new List<string>();
            foreach (var qf in qmrfiles)
            {
                // A match smaller than 1000 bytes is read as a text list of paths. Each non-empty
                // line that names an existing file is taken, while larger matches are taken
                // directly.
                if (_fileOperations.GetSize(qf) < 1000)
                {
                    var qmrsinfile = File.ReadAllLines(qf);
                    foreach (var qqmrf in qmrsinfile)
                    {
                        if (!string.IsNullOrEmpty(qqmrf))
                            if (File.Exists(qqmrf))
                            {
                                qmrs.Add(qqmrf);
                            }
                    }
                }
                else
                    qmrs.Add(qf);
            }
         
            foreach (var qmrfile in qmrs)
            {
                try
                {
                    // The first byte is the format version, and ReadByte gives -1 for an empty
                    // file. With _qmrVersion 5, a first byte of 5 is accepted, 7 goes to
                    // _tooNewQmrs, and 3 or -1 goes to _oldQmrs with the file length.
                    using (var stream = new FileStream(qmrfile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        var version = stream.ReadByte();
                        if (version == _qmrVersion)
                        {
                            // Duplicates are dropped only by exact path string, so one file
                            // reached through a list line and through the scan is listed once when
                            // both paths are spelled the same.
                            if (!_qmrFiles.Contains(qmrfile))
                            {
                                _qmrFiles.Add(qmrfile);
                                _qmrNames.Add(Path.GetFileNameWithoutExtension(qmrfile));
                            }
                        }
                        else if (version > _qmrVersion)
                        {
                            var f = new Tuple<string, int>(qmrfile, version);
                            _tooNewQmrs.Add(f);

                        }
                        else
                        {
                            var l = stream.Length;
                            var f = new Tuple<string, long, int>(qmrfile, l, version);
                            _oldQmrs.Add(f);

                        }
                    }
                }
                catch (Exception)
                {

                }
            }

            // prepare errors
            PrepareError();
        }

        public static string Errors { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRouterDb(string file)
        {
            return Filetypes.MatchContent(file, Subtype.Routing);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static async Task<bool> Import(string file, ReportProgressDelegate reportprogress)
        {
            if (file.EndsWithCaseInvariant(Filetypes.QRTR_EXT))
            {
                return await ImportQmr(file, reportprogress);
            }

            else if (file.EndsWithCaseInvariant(Filetypes.LANRAVIA_EXT))
            {
                return await ImportTelogis(file, reportprogress);
            }


            return false;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<bool> ImportTelogis(string file, ReportProgressDelegate reportprogress)
        {
            var filedir = Path.GetDirectoryName(file);
            var filefile = Path.GetFileName(file);
            var contentlines = File.ReadAllLines(file);
            var changedlines = new List<string>();
            foreach (var fi in contentlines)
            {
                if(!string.IsNullOrEmpty(fi))
                    changedlines.Add(Path.Combine(filedir, fi));
            }
            var qgbffile = Path.Combine(_routingRoot, filefile);

            File.WriteAllLines(qgbffile, changedlines);

            reportprogress?.Invoke(string.Format(AppResources.ImportSuccessful, Path.GetFileName(qgbffile)), eReportStatus.Info);
            RefreshQgbfsList();
            OnRouterDbsChanged?.Invoke();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static async Task<bool> ImportQmr(string qmrfile, ReportProgressDelegate reportprogress)
        {
            // Copying and rescanning run on a worker task. Any exception is reported through
            // reportprogress, and the method returns false without raising the change event.
            try
            {
                await Task.Run(() =>
               {
                   reportprogress(string.Format(AppResources.Importing, Path.GetFileName(qmrfile)), eReportStatus.Busy);

                   var qmrtarget = Path.Combine(_routingRoot, Path.GetFileName(qmrfile));
                   _fileOperations.CopyFile(qmrfile, qmrtarget, false, true);
                   RefreshQmrList();

                   reportprogress(string.Format(AppResources.ImportSuccessful, Path.GetFileName(qmrfile)), eReportStatus.Info);
               });

               // Raised only after the copy and the rescan have finished, so listeners see the new
               // list.
               OnRouterDbsChanged?.Invoke();
               return true;
            }
            catch(Exception ex)
            {
                reportprogress(HelperX.CreateExeptionMessage(ex), eReportStatus.Info);
            }
            return false;

        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FindFile(string routerdbfile, OptionFlags engine, string defaultrouterdbfile)
        {
            var routerdbfiles = GetFiles(engine);
            // An empty list may only mean no refresh has run yet, so the roots are scanned once
            // before giving up.
            if (routerdbfiles == null || routerdbfiles.Count == 0)
            {
                RefresRoutingFiles();
                routerdbfiles = GetFiles(engine);
            }
            Func<string, string> find = path =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    var file = Path.GetFileName(path);
                    return routerdbfiles.Find(f => Path.GetFileName(f).EqualCaseInvariant(file));
                }
                return string.Empty;
            };
            var rdb = find(routerdbfile); // not found is allowed here, because there might be a standard routerdbfiles
            if (string.IsNullOrEmpty(rdb))
            {
                rdb = find(defaultrouterdbfile);
            }
            if (string.IsNullOrEmpty(rdb))
            {
                rdb = routerdbfiles.FirstOrDefault();
            }
            return rdb;

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void PrepareError()
        {
            // prepare error message:
            _newError = "";
            if (_tooNewQmrs.Count > 0)
            {
                var errfiles = _tooNewQmrs.Select(f => Path.GetFileNameWithoutExtension(f.Item1) + " (" + f.Item2.ToString());
                var errfilescomma = string.Join(", ", errfiles);
                _newError = string.Format(AppResources.ErrrorRouterDbVersionUpdateApp, errfilescomma);
            }

            _oldError = "";
            if (_oldQmrs.Count > 0)
            {
                var errfiles = _oldQmrs.Select(f => Path.GetFileNameWithoutExtension(f.Item1) + " (" + f.Item3.ToString());
                var errfilescomma = string.Join(", ", errfiles);
                _oldError = string.Format(AppResources.ErrrorRouterDbVersionUpdateQmr, errfilescomma, _qmrVersion);
            }

            // Errors always holds both parts joined by a newline, even when one or both are empty.
            Errors = string.Join(Environment.NewLine, _newError, _oldError);

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckDeleteOldQmr(out string message1)
        {
            if (_oldQmrs.Count == 0)
            {
                message1 = string.Empty;
                return false;
            }

            var l = _oldQmrs.Sum(f => f.Item2);

            message1 = _oldError + Environment.NewLine + string.Format(AppResources.RouterDbAskDeleteOld, Units.FormatSizeMem(l));
            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteOldQmr(out string message2)
        {
            if (_oldQmrs.Count == 0)
            {
                message2 = string.Empty;
                return;
            }
            try
            {
                foreach (var f in _oldQmrs)
                {
                    File.Delete(f.Item1);
                }
                message2 = string.Empty;
            }
            catch (Exception ex)
            {
                message2 = ex.Message;
            }

            RefreshQmrList();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckIsThereAnyQmr(out string message3)
        {
            message3 = _newError;
            if (_qmrFiles.Count == 0)
            {
                HelperX.AddToString(ref message3, Environment.NewLine, AppResources.RouterDbNoInstalledHint);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Full paths of accepted QMR files, in the same order as _qmrNames, so an index in one
        /// list gives the same file in the other.
        /// </summary>
        static List<string> _qmrFiles;
        static List<string> _qmrNames;

        static List<string> _qgbfsFiles;
        static List<string> _qgbfsNames;

        /// <summary>
        /// Each entry is the path, the byte length and the version byte. The length feeds the size
        /// shown by CheckDeleteOldQmr.
        /// </summary>
        static List<Tuple<string, long, int>> _oldQmrs;
        /// <summary>
        /// Each entry is the path and the version byte that was higher than _qmrVersion.
        /// </summary>
        static List<Tuple<string, int>> _tooNewQmrs;

        static string _routingRoot;
        static string _packageRoot;
        static IFileOperations _fileOperations;

        /// <summary>
        /// The only version byte that RefreshQmrList accepts.
        /// </summary>
        static int _qmrVersion;
        /// <summary>
        /// Kept apart from Errors, so CheckDeleteOldQmr and CheckIsThereAnyQmr can each reuse their
        /// own part.
        /// </summary>
        static string _oldError;
        static string _newError;
    }
}
