/*
 * Keeps one open ViewModel per database file in a path-keyed cache and handles opening, creating,
 * copying, moving, deleting and read-only changes of those files. The constructor initialises the
 * SQLite layer and stores the folder paths before ProcessStandardDbs opens or creates one standard
 * database for each DbType, so those fields must be set first. OpenDatabase is where connections
 * are created and cached. Most other methods either look up that cache by path or call
 * OpenDatabase. Methods that change a file on disk first close its cached ViewModel, then reopen
 * it, re-key it or drop it afterwards.
 */
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Localization;
using SQLite;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DbType = LanraVia.Db.DefaultDbs.DbType;
using eDatatypes = LanraVia.Db.EnumsConsts.eDatatypes;

namespace CALRIRO
{
    public class DbOperations : IDbOperations
    {
        private IFileOperations fileOperations;
        /// <summary>
        /// Open databases keyed by the path string that was passed to OpenDatabase.
        /// </summary>
        private ObjectCache<string, ViewModel> databases;
        private string transPath;
        private string dbFolder;
        private string tileCacheFolder;
        /// <summary>
        /// Filled lazily by the ProjectionsDb getter.
        /// </summary>
        private ViewModel projectionsDb;

        public DbOperations(string transPath, string dbPath, string tileCachePath, IFileOperations fileOperations, LanraVia.Diagnose.IDiagnose diagnose)
        {
            databases = new ObjectCache<string, ViewModel>();
            SQLiteConnection.InitForQv(diagnose);
            this.transPath = transPath;
            dbFolder = dbPath;
            tileCacheFolder = tileCachePath;
            this.fileOperations = fileOperations;
            ProcessStandardDbs();
        }

        public IFileOperations FileOperations
        {
            get
            {
                return fileOperations;
            }
        }

        public List<ViewModel> AllDbs
        {
            get
            {
                return databases.Values.ToList();
            }
        }

        public ViewModel ProjectionsDb
        {
            get
            {
                // Opened on first access as read-only and shared; if OpenDatabase returns null,
                // the field stays null and the next access tries again.
                if (projectionsDb == null)
                {
                    projectionsDb = OpenDatabase(swa.Ko63(187072), true, eDatatypes.edtProjection, true);
                }
                return projectionsDb;
            }
        }

        private void ProcessStandardDbs()
        {
            // Opens or creates every standard database up front; a DbType whose file cannot be
            // opened is skipped, because StandardDb then returns null.
            foreach (DbType dbType in Enum.GetValues(typeof(DbType)))
            {
                StandardDb(dbType);
            }
        }

        public ViewModel StandardDb(DbType dbtype)
        {
            // A standard database already in the cache is found by its DbType tag rather than its
            // path, so repeated calls return the same instance.
            ViewModel viewModel = databases.Values.FirstOrDefault(db => db.DbType == dbtype);
            if (viewModel != null)
            {
                return viewModel;
            }
            string dbNameAndProperties = DefaultDbs.GetDbNameAndProperties(dbtype, out eDatatypes eDatatype, out List<Categorie> categories, out List<string> altnames);
            // isNew is true when neither the primary nor any alternative file exists, and path
            // then names the primary file to be created.
            string path = FindDbFile(dbNameAndProperties, altnames, out bool isNew);
            // Standard databases are opened writable and unshared, so AutoClose is false on their
            // connection.
            viewModel = OpenDatabase(path, false, eDatatype, false);
            if (viewModel == null)
            {
                return null;
            }
            viewModel.DbType = dbtype;
            viewModel.IsStandardDb = true;
            // Makes sure every default category of this DbType is present in the database.
            foreach (Categorie categorie in categories)
            {
                viewModel.GetOrCreateCategorie(categorie.Name, categorie.Datatype, out _);
            }
            if (dbtype == DbType.OnlineMaps)
            {
                // The information message appears only when CheckCreateContent reports non-empty
                // content.
                OnlineMapsPois.CheckCreateContent(viewModel, isNew, out string content);
                if (!string.IsNullOrEmpty(content))
                {
                    BelviVo.Helper.Wh0(string.Format(AppResources.OnlineMapsAdded, AppResources.DbOnlineMapsPois, content), MessageBoxType.Information);
                }
            }
            // The connection manager is notified only when the database file was newly created.
            if (!isNew)
            {
                return viewModel;
            }
            BelviVo.QvxApp.ConnectionManager?.e9h();
            return viewModel;
        }

        private string FindDbFile(string dbname, List<string> altnames, out bool isNew)
        {
            // For example, dbname "Marks" checks dbFolder/Marks.gsg first, then each alternative
            // name in list order; the first existing file wins, and if none exists the primary
            // path is returned with isNew set to true.
            string text = Path.Combine(dbFolder, dbname + ".gsg");
            if (File.Exists(text))
            {
                isNew = false;
                return text;
            }
            foreach (string altname in altnames)
            {
                string text2 = Path.Combine(dbFolder, altname + ".gsg");
                // Empty alternative names are skipped.
                if (!string.IsNullOrEmpty(altname) && File.Exists(text2))
                {
                    isNew = false;
                    return text2;
                }
            }
            isNew = true;
            return text;
        }

        public async Task CheckStandardDbAndTable(IMarkEx markex, DbType dbtype, Categorie table)
        {
            // Binds markex to the standard database of this type and to the named table in it,
            // creating the table if needed; the UI update runs only for a new table, while IdCat
            // is set in both cases.
            markex.Viewmodel = StandardDb(dbtype);
            Categorie categorie = markex.Viewmodel.GetOrCreateCategorie(table.Name, table.Datatype, out bool created);
            if (created)
            {
                await BelviVo.QvxApp.CommandManager.UpdateAfterNew(new Selection((IMarkEx)new CatEx(categorie, markex.Viewmodel)), false);
            }
            markex.Mark.IdCat = categorie.Id;
        }

        private void DeleteFolderDbs(string dbName)
        {
            // Closes and trashes every cached database whose path lies inside the folder,
            // ignoring case.
            string prefix = dbName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            List<KeyValuePair<string, ViewModel>> list = databases.Where(x => x.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (KeyValuePair<string, ViewModel> current in list)
            {
                DeleteDb(current.Key);
            }
            BelviVo.Native.Recycle.MoveToRecycleBin(dbName);
        }

        private ViewModel FindAndOpenDb(string localPath)
        {
            if (File.Exists(localPath))
            {
                return OpenDatabase(localPath, false, eDatatypes.edtUnknown, true);
            }
            // Falls back to a database file under dbFolder whose path contains localPath. Callers
            // use the return value, since the cache key may differ from localPath.
            FileProperties fileProperties = fileOperations.GetFiles(dbFolder, "*.gsg", false, true).FirstOrDefault(f => f.LocalPathFile.ContainsCaseInvariant(localPath));
            if (fileProperties != null)
            {
                return OpenDatabase(fileProperties.LocalPathFile, false, eDatatypes.edtUnknown, true);
            }
            return null;
        }

        private void DeleteDb(string localPath)
        {
            // A cached instance is disposed and removed before the file is trashed, so no
            // connection stays on the file; the file is trashed even if it was never opened.
            if (databases.ContainsKey(localPath))
            {
                databases[localPath].Dispose();
                databases.RemoveItem(localPath);
            }
            fileOperations.DeleteToTrashbin(localPath);
        }

        public ViewModel OpenDatabase(string dbPath, bool readonly_, eDatatypes eDatatype, bool shared)
        {
            if (string.IsNullOrEmpty(dbPath))
            {
                return null;
            }
            // A disposed instance left in the cache is dropped so the path is reopened below
            // instead of being returned dead.
            if (databases.ContainsKey(dbPath) && databases[dbPath].IsDisposed)
            {
                databases.RemoveItem(dbPath);
            }
            if (databases.ContainsKey(dbPath))
            {
                return databases[dbPath];
            }
            // Files whose content does not match the expected type are refused with null.
            if (!Filetypes.MatchContent(dbPath, Subtype.Onlinemaps))
            {
                return null;
            }
            // A writable request for a file marked read-only on disk is downgraded to read-only.
            if (!readonly_ && fileOperations.GetFileProperties(dbPath).ReadOnly)
            {
                readonly_ = true;
            }
            try
            {
                SQLiteConnectionEx connection = new SQLiteConnectionEx(dbPath, readonly_, false);
                // AutoClose follows the shared flag.
                connection.AutoClose = shared;
                ViewModel viewModel = new ViewModel(connection, dbPath, Path.GetFileNameWithoutExtension(dbPath), eDatatype);
                // The cache gets an entry only when opening succeeds; any exception yields null
                // and nothing is cached.
                databases.AddItem(dbPath, viewModel);
            }
            catch (Exception)
            {
                return null;
            }
            return databases[dbPath];
        }

        public ViewModel GetTileCache(MapItem mapitem)
        {
            // Returns null when the map item does not use a cache; otherwise POI layers open as
            // POI databases and all others as tile databases.
            if (!mapitem.UseCache)
            {
                return null;
            }
            string tileCacheName = GetTileCacheName(mapitem);
            return OpenDatabase(tileCacheName, false, mapitem.IsPoiLayer ? eDatatypes.edtOnlineMapsPoi : eDatatypes.edtTile, true);
        }

        public string GetTileCacheName(MapItem mapitem)
        {
            // The file name is the map name reduced by StringAZ_09 plus the cache version suffix,
            // so a different suffix points to a different cache file.
            string str = HelperX.StringAZ_09(mapitem.Name, false) + mapitem.CacheFileVersionSuffix;
            return Path.Combine(tileCacheFolder, str + swa.Ko63(187110));
        }

        public ViewModel CreateSaveTempDb(string dbpath, List<IMarkEx> markex)
        {
            // The first pass opens the file writable and unshared and saves each mark into a
            // category named by GetCatName2.
            ViewModel tempdb = OpenDatabase(dbpath, false, eDatatypes.edtUnknown, false);
            tempdb.IsTemp = true;
            foreach (IMarkEx item in markex)
            {
                Categorie orCreateCategorie = tempdb.GetOrCreateCategorie(item.GetCatName2(), item.Datatype, out bool _);
                item.Mark.IdCat = orCreateCategorie.Id;
                item.Viewmodel = tempdb;
                item.Save(true);
            }
            // Disposing is required before reopening: OpenDatabase drops the disposed cache entry
            // and creates a read-only shared instance instead of returning the writable one, and
            // every mark is then relinked to it.
            tempdb.Dispose();
            tempdb = OpenDatabase(dbpath, true, eDatatypes.edtUnknown, true);
            tempdb.IsTemp = true;
            markex.ForEach(delegate (IMarkEx m)
            {
                m.Viewmodel = tempdb;
            });
            return tempdb;
        }

        public IMarkEx CreateFromUid(UID u, out string rslt)
        {
            // rslt stays empty on success and for a null or pathless UID; it carries a message
            // when the database or the mark is not found.
            rslt = string.Empty;
            if (u == null || string.IsNullOrEmpty(u.Path))
            {
                return null;
            }
            string localPath = Rootfolder.ToRealPath(u.Path);
            // The cache is checked under the real path first, and FindAndOpenDb is used only on a
            // miss.
            ViewModel db = databases.ContainsKey(localPath) ? databases[localPath] : FindAndOpenDb(localPath);
            if (db == null)
            {
                rslt = string.Format(AppResources.DbNotFoundError, u.Path);
                return null;
            }
            IMark mark = (IMark)db.GetMark(u.Id, u.Datatype);
            if (mark != null)
            {
                return DbHelper.NewMarkEx(mark, db, null, null);
            }
            rslt = string.Format(AppResources.MarkNotFoundError, u.Datatype, u.Id, Path.GetFileNameWithoutExtension(u.Path));
            return null;
        }

        public bool DeleteDbs(Selection selection)
        {
            // Returns true if the selection held at least one file or folder item; all other items
            // are ignored.
            bool result = false;
            foreach (IMarkEx current in selection)
            {
                if (current is FileEx)
                {
                    DeleteDb(current.Mark.Source);
                    result = true;
                }
                else if (current is FolderEx)
                {
                    DeleteFolderDbs(current.Mark.Source);
                    result = true;
                }
            }
            return result;
        }

        public bool CopyDb(string source, string dest, bool move)
        {
            // An existing destination is never overwritten; the user is told and nothing changes.
            if (fileOperations.FileExists(dest))
            {
                BelviVo.Helper.Wh0(AppResources.MessageFileExists + swa.Ko63(1244) + dest, MessageBoxType.Information);
                return false;
            }
            // Closing the cached source releases its connection before the file is copied or
            // moved.
            ViewModel viewModel = databases.GetItem(source);
            if (viewModel != null)
            {
                viewModel.Close();
            }
            fileOperations.CopyFile(source, dest, move, false);
            // After a copy, the new file is opened as its own cache entry.
            if (!move)
            {
                OpenDatabase(dest, false, eDatatypes.edtAllMarks, true);
                return true;
            }
            // After a move, the same instance is re-keyed under dest and reopened there writable.
            if (viewModel != null)
            {
                databases.RemoveItem(source);
                databases.AddItem(dest, viewModel);
                viewModel.ReOpen(dest, false);
            }
            return true;
        }

        public void SetReadonly(string path, bool readOnly)
        {
            // An uncached path only has its attribute changed; a cached one is closed first and
            // reopened afterwards with the new read-only flag.
            ViewModel viewModel = databases.GetItem(path);
            if (viewModel != null)
            {
                viewModel.Close();
            }
            fileOperations.SetReadonly(path, readOnly);
            if (viewModel != null)
            {
                viewModel.ReOpen(path, readOnly);
            }
        }

        public async Task Send(Selection selection, IExternalDataProvider dest)
        {
            // Closes the cached database of each selected file item before the selection is handed
            // to the external provider.
            foreach (IMarkEx m in selection)
            {
                if (m is FileEx && databases.ContainsKey(m.Mark.Source))
                {
                    databases[m.Mark.Source].Close();
                }
            }
            await dest.Send(selection);
        }
    }
}
