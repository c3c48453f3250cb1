/*
 * Keeps one cache of open SQLite-backed view models keyed by file path and routes every open,
 * copy, move, read-only change, delete and send through it so that no file is touched while its
 * cached connection is still open. Standard databases are opened in the constructor and later
 * found again by their DbType rather than by path. OpenDatabase is the single place where entries
 * are created: it drops disposed entries, enforces a count limit, checks file content and falls
 * back to read-only for write-protected files. The other methods close an entry, change the file
 * and then reopen, re-key or remove it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo;
using SQLite;
using static LanraVia.Db.DbHelper;
using static LanraVia.Db.DbExtensions;

namespace Imaging
{
    public class DatabaseManager : IDbOperations
    {
        IFileOperations fileOperations;

        /// <summary>
        /// Keys are the exact path strings passed to OpenDatabase, so two spellings of one file
        /// yield two entries.
        /// </summary>
        ObjectCache<string, ViewModel> databases;

        object context;
        string dbFolder;
        string tileCacheFolder;
        /// <summary>
        /// Filled on first use of ProjectionsDb and kept for the lifetime of the manager.
        /// </summary>
        ViewModel projectionsDb;

        /// <summary>
        /// Databases live in dbfolder, tile caches in tilecachefolder; the standard databases of
        /// the program's configuration are opened (and created when missing) at once.
        /// </summary>
        public DatabaseManager(string homefolder, string dbfolder, string tilecachefolder, IFileOperations fileoperations, LanraVia.Diagnose.IDiagnose diagnose)
        {
            context = homefolder;
            dbFolder = dbfolder;
            tileCacheFolder = tilecachefolder;
            fileOperations = fileoperations;
            databases = new ObjectCache<string, ViewModel>();
            OpenStandardDbs();
        }

        void OpenStandardDbs()
        {
            foreach (var dbType in QvxApp.OemConfig.StandardDbs)
            {
                StandardDb(dbType);
            }
        }

        /// <summary>
        /// A cached database with the same DbType is returned before any path lookup; otherwise the
        /// file is opened writable without auto-close, tagged as standard and given every
        /// configured category, which GetOrCreateCategorie leaves alone when it already exists.
        /// </summary>
        public ViewModel StandardDb(DefaultDbs.DbType dbType)
        {
            var viewModel = databases.Values.FirstOrDefault((ViewModel db) => db.DbType == dbType);
            if (viewModel != null)
                return viewModel;
            var dbName = DefaultDbs.GetDbNameAndProperties(dbType, out var datatype, out var categories, out var altNames);
            var path = FindDbPath(dbName, altNames, out var isNew);
            viewModel = OpenDatabase(path, false, datatype, false);
            if (viewModel == null)
                return null;
            viewModel.DbType = dbType;
            viewModel.IsStandardDb = true;
            foreach (var categorie in categories)
            {
                viewModel.GetOrCreateCategorie(categorie.Name, categorie.Datatype, out _);
            }
            if (dbType == DefaultDbs.DbType.OnlineMapsPois)
            {
                // ResolveText receives isNew, so it can tell a freshly created file from an
                // existing one; the message appears only when it yields non-empty text.
                QvxApp.OemConfig.ResolveText(viewModel, isNew, out var text);
                if (!string.IsNullOrEmpty(text))
                    BelviVo.Helper.ShowMessage(string.Format(AppResources.OnlineMapsAdded, AppResources.DbOnlineMapsPois, text), MessageBoxType.Information);
            }
            if (isNew)
            {
                var connectionManager = QvxApp.ConnectionManager;
                // CreateRootAsync is started but not awaited, so StandardDb returns before it
                // completes.
                if (connectionManager != null)
                    connectionManager.CreateRootAsync();
            }
            return viewModel;
        }

        /// <summary>
        /// The primary name wins, then the first alternative name whose file exists, with empty
        /// names skipped. For example, if only the second alternative exists, that path is returned
        /// with isNew false. If none exists, the primary path is returned with isNew true and the
        /// open creates the file there.
        /// </summary>
        string FindDbPath(string dbName, List<string> altNames, out bool isNew)
        {
            var path = Path.Combine(dbFolder, dbName + StringResources.Lookup(26140));
            if (File.Exists(path))
            {
                isNew = false;
                return path;
            }
            foreach (var name in altNames)
            {
                var altPath = Path.Combine(dbFolder, name + StringResources.Lookup(26140));
                if (!string.IsNullOrEmpty(name) && File.Exists(altPath))
                {
                    isNew = false;
                    return altPath;
                }
            }
            isNew = true;
            return path;
        }

        /// <summary>
        /// Binds the mark to the standard database and to a table in it. When the table is created
        /// here, the UI update is awaited before the mark's category id is set.
        /// </summary>
        public async Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table)
        {
            markex.Viewmodel = StandardDb(dbtype);
            var categorie = markex.Viewmodel.GetOrCreateCategorie(table.Name, table.Datatype, out bool created);
            if (created)
                await QvxApp.CommandManager.UpdateAfterNew(new Selection(new CatEx(categorie, markex.Viewmodel)), false);
            markex.Mark.IdCat = categorie.Id;
        }

        void DeleteFolderDbs(string folder)
        {
            try
            {
                // Keys are matched case-insensitively by folder prefix, so any cached database
                // located inside the folder is closed and trashed; the list is copied before
                // the loop because DeleteDb removes entries.
                var folderPrefix = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                foreach (var keyValuePair in databases.Where((KeyValuePair<string, ViewModel> x) => x.Key.StartsWith(folderPrefix, StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    DeleteDb(keyValuePair.Key);
                }
                QvxApp.FileOperations.DeleteToTrashbin(folder);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// An absent path is retried against the files listed in dbFolder by case-insensitive
        /// substring, and the first hit is opened in its place.
        /// </summary>
        ViewModel OpenDbByPath(string path)
        {
            if (!File.Exists(path))
            {
                var fileProperties = fileOperations.GetFiles(dbFolder, StringResources.Lookup(23128), false, true).FirstOrDefault((FileProperties f) => f.LocalPathFile.ContainsCaseInvariant(path));
                if (fileProperties == null)
                    return null;
                return OpenDatabase(fileProperties.LocalPathFile, false, default(EnumsConsts.eDatatypes), true);
            }
            return OpenDatabase(path, false, default(EnumsConsts.eDatatypes), true);
        }

        void DeleteDb(string path)
        {
            try
            {
                // The connection is disposed and its cache entry removed before the file goes to
                // the trash bin, because otherwise the open file would be moved under a live
                // connection.
                if (databases.ContainsKey(path))
                {
                    databases[path].Dispose();
                    databases.RemoveItem(path);
                }
                fileOperations.DeleteToTrashbin(path);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IFileOperations GetFileOperations() => fileOperations;

        public List<ViewModel> AllDbs
        {
            get
            {
                return databases.Values.ToList();
            }
        }

        /// <summary>
        /// Opened read-only with auto-close and the ProjParams datatype; if the open fails, the
        /// field stays null and the next access tries again.
        /// </summary>
        public ViewModel ProjectionsDb
        {
            get
            {
                if (projectionsDb == null)
                    projectionsDb = OpenDatabase(StringResources.Lookup(161080), true, EnumsConsts.eDatatypes.ProjParams, true);
                return projectionsDb;
            }
        }

        /// <summary>
        /// On a cache hit, readOnly, datatype and autoClose are ignored and the existing view model
        /// is returned as it was first opened.
        /// </summary>
        public ViewModel OpenDatabase(string path, bool readOnly, EnumsConsts.eDatatypes datatype, bool autoClose)
        {
            if (string.IsNullOrEmpty(path))
                return null;
            if (databases.ContainsKey(path))
            {
                // A disposed view model, for example one closed by CreateSaveTempDb, is dropped
                // here so that the code below opens a fresh one for the same path.
                if (databases[path].IsDisposed)
                {
                    databases.RemoveItem(path);
                }
            }
            if (!databases.ContainsKey(path))
            {
                // The limit sits five above the configured maximum. With MaxCountDbs at 10, the
                // sixteenth open is refused with a message and returns null.
                if (databases.Count >= QvxApp.OemConfig.MaxCountDbs + 5)
                {
                    BelviVo.Helper.ShowMessage(string.Format(StringResources.Lookup(161118), QvxApp.OemConfig.MaxCountDbs), MessageBoxType.Information);
                    return null;
                }
                // Files whose content does not match the expected subtype are rejected without a
                // message.
                if (!Filetypes.MatchContent(path, (Subtype)32))
                    return null;
                // A writable request on a write-protected file is downgraded to read-only instead
                // of failing.
                if (!readOnly && fileOperations.GetFileProperties(path).ReadOnly)
                {
                    readOnly = true;
                }
                try
                {
                    var connection = new SQLiteConnectionEx(path, readOnly, false);
                    connection.AutoClose = autoClose;
                    var viewModel = new ViewModel(connection, path, Path.GetFileNameWithoutExtension(path), datatype);
                    databases.AddItem(path, viewModel);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return databases[path];
        }

        /// <summary>
        /// Layers without caching get null. A POI layer's cache is typed Poi, and every other
        /// layer's cache is typed MapTile.
        /// </summary>
        public ViewModel GetTileCache(MapItem mapItem)
        {
            if (!mapItem.UseCache)
                return null;
            var name = GetTileCacheName(mapItem);
            return OpenDatabase(name, false, mapItem.IsPoiLayer ? EnumsConsts.eDatatypes.Poi : EnumsConsts.eDatatypes.MapTile, true);
        }

        public string GetTileCacheName(MapItem mapItem)
        {
            // The layer name is passed through StringAZ_09 and suffixed with the cache version, so
            // a version change points to a different file.
            var name = HelperX.StringAZ_09(mapItem.Name, false) + mapItem.CacheFileVersionSuffix;
            return Path.Combine(tileCacheFolder, name + StringResources.Lookup(161302));
        }

        /// <summary>
        /// First pass: the file is opened writable without auto-close, and each mark is moved into
        /// a category of the same name there and saved. The database is then disposed and reopened
        /// read-only with auto-close, and every mark is pointed at that second instance, which is
        /// the one returned.
        /// </summary>
        public ViewModel CreateSaveTempDb(string dlPath, List<IMarkEx> markexList)
        {
            var db = OpenDatabase(dlPath, false, default(EnumsConsts.eDatatypes), false);
            db.IsTemp = true;
            foreach (IMarkEx m in markexList)
            {
                // The category name is read from the mark's old database before Viewmodel is
                // reassigned on the next lines, so this order matters.
                var cat = db.GetOrCreateCategorie(m.Viewmodel.GetCategorie(m.Mark.IdCat).Name, m.Datatype, out _);
                m.Mark.IdCat = cat.Id;
                m.Viewmodel = db;
                m.Save(true);
            }
            db.Dispose();
            db = OpenDatabase(dlPath, true, default(EnumsConsts.eDatatypes), true);
            db.IsTemp = true;
            markexList.ForEach((IMarkEx m) => m.Viewmodel = db);
            return db;
        }

        public IMarkEx CreateFromUid(UID uid, out string ErrText)
        {
            // ErrText stays empty when null is returned for a missing uid or path, which separates
            // invalid input from a lookup failure.
            ErrText = string.Empty;
            if (uid == null)
                return null;
            if (string.IsNullOrEmpty(uid.Path))
                return null;
            // Cache keys are real paths, so the stored uid path is converted before the lookup.
            var path = Rootfolder.ToRealPath(uid.Path);
            // The database is opened on demand; the null check catches both a missing file and a
            // failed or refused open.
            var viewModel = databases.ContainsKey(path) ? databases[path] : OpenDbByPath(path);
            if (viewModel == null)
            {
                ErrText = string.Format(AppResources.DbNotFoundError, uid.Path);
                return null;
            }
            // The mark is looked up by id and datatype in the database found above; the error text
            // names the database by file name only.
            var imark = viewModel.GetMark(uid.Id, uid.Datatype);
            if (imark == null)
            {
                ErrText = string.Format(AppResources.MarkNotFoundError, uid.Datatype, uid.Id, Path.GetFileNameWithoutExtension(uid.Path));
                return null;
            }
            return DbHelper.NewMarkEx(imark, viewModel, null, null);
        }

        /// <summary>
        /// Only file and folder entries count. The result is true when at least one was deleted,
        /// and other selected items are skipped silently.
        /// </summary>
        public bool DeleteDbs(Selection selection)
        {
            var result = false;
            foreach (IMarkEx imarkEx in selection)
            {
                if (imarkEx is FileEx)
                {
                    DeleteDb(imarkEx.Mark.Source);
                    result = true;
                }
                else if (imarkEx is FolderEx)
                {
                    DeleteFolderDbs(imarkEx.Mark.Source);
                    result = true;
                }
            }
            return result;
        }

        public bool CopyDb(string Source, string Dest, bool Move)
        {
            // An existing target aborts the operation before anything is closed or copied.
            if (fileOperations.FileExists(Dest))
            {
                BelviVo.Helper.ShowMessage(AppResources.MessageFileExists + StringResources.Lookup(1378) + Dest, MessageBoxType.Information);
                return false;
            }
            var viewModel = databases.GetItem(Source);
            if (viewModel != null)
            {
                // The source connection is closed first so the file can be copied or moved while
                // no connection holds it.
                viewModel.Close();
            }
            fileOperations.CopyFile(Source, Dest, Move, false);
            if (Move)
            {
                // After a move, the same view model is re-keyed to Dest and reopened there
                // writable. After a copy, the source stays closed in the cache and Dest is opened
                // as a separate entry.
                if (viewModel != null)
                {
                    databases.RemoveItem(Source);
                    databases.AddItem(Dest, viewModel);
                    viewModel.ReOpen(Dest, false);
                }
            }
            else
            {
                OpenDatabase(Dest, false, EnumsConsts.eDatatypes.AllDatatypes, true);
            }
            return true;
        }

        /// <summary>
        /// The cached connection is closed around the attribute change and reopened with the new
        /// flag, so its mode follows the file.
        /// </summary>
        public void SetReadonly(string s, bool ro)
        {
            var item = databases.GetItem(s);
            if (item != null)
            {
                item.Close();
            }
            fileOperations.SetReadonly(s, ro);
            if (item != null)
            {
                item.ReOpen(s, ro);
            }
        }

        public async Task Send(Selection selection, IExternalDataProvider dest)
        {
            foreach (IMarkEx markex in selection)
            {
                // Only databases that are already cached are closed; none is opened or removed.
                // This happens before the provider receives the selection.
                if (markex is FileEx && databases.ContainsKey(markex.Mark.Source))
                {
                    databases[markex.Mark.Source].Close();
                }
            }
            await dest.Send(selection);
        }
    }
}
