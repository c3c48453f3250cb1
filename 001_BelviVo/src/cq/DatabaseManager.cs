#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Eto.Forms;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.EnumsConsts;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Database;
using BelviVo.UI;
using SQLite;

#endregion

namespace cq
{
    /// <summary>
    /// Keeps one ViewModel per database file path in a cache and opens files on demand. Delete,
    /// copy, read-only and send operations go through that cache, so an open connection is closed
    /// or disposed before its file is changed on disk.
    /// </summary>
    public class DatabaseManager : IDbOperations
    {
        /// <summary>
        /// Used for file property checks, listing, copying and trash deletion, though RemoveFolder
        /// uses QvxApp.FileOperations instead.
        /// </summary>
        private readonly IFileOperations fileOperations;
        /// <summary>
        /// Keyed by the path string given to OpenDatabase, and the other methods look entries up
        /// with that same string.
        /// </summary>
        private readonly ObjectCache<string, ViewModel> dbs;
        private readonly string proj;
        private readonly string dbDir;
        private readonly string tempFileDir;
        /// <summary>
        /// Filled lazily by the ProjectionsDb getter and null until first read.
        /// </summary>
        private ViewModel projectionsDb;


        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseManager(string proj, string dir, string tempfiledir, IFileOperations fileops, IDiagnose d)
        {
            // Must run before any connection is created, because LoadStandardDbs below already
            // opens databases.
            SQLiteConnection.InitForQv(d);
            fileOperations = fileops;
            dbs = new ObjectCache<string, ViewModel>();
            this.proj = proj;
            dbDir = dir;
            tempFileDir = tempfiledir;

            // Opens every standard database listed in the OEM config during construction, so they
            // are cached before any other call.
            LoadStandardDbs();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadStandardDbs()
        {
            foreach (var db in ((Gqm)QvxApp.OemConfig).StandardDbs) StandardDb(db);
        }

        /// <summary>
        /// ToList returns a snapshot, so later changes to the cache do not alter a list already
        /// handed out.
        /// </summary>
        public List<ViewModel> AllDbs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return dbs.Values.ToList(); }
        }

        public ViewModel ProjectionsDb
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Opened read-only with autoClose on. If OpenDatabase returns null, the field
                // stays null and the next read tries again.
                if (projectionsDb == null)
                    projectionsDb = OpenDatabase("projections.gpkg", true, eDatatypes.Projections, true);
                return projectionsDb;
            }
        }


        /// <summary>
        /// Returns the cached database of this type when one exists. Otherwise it locates or picks
        /// the file, opens it writable, tags it as standard and requests its default categories.
        /// Returns null when opening fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModel StandardDb(DefaultDbs.DbType dbtype)
        {
            ViewModel db = dbs.Values.FirstOrDefault(x => x.DbType == dbtype);
            if (db != null)
                return db;

            bool isnew;
            string name = DefaultDbs.GetDbNameAndProperties(dbtype, out var datatype, out var tableCategories,
                out var altNames);
            // isnew is true only when neither the main name nor any alternative name exists, and
            // the main path is then opened. The OnlineMaps step and the connection manager call
            // below depend on this flag.
            string realname = FindDbPath(name, altNames, out isnew);
            db = OpenDatabase(realname, false, datatype, false);
            if (db == null)
                return null;

            db.DbType = dbtype;
            db.IsStandardDb = true;
            // Each default category from DefaultDbs is requested, and the per-category isnew flag
            // is discarded.
            foreach (Categorie table in tableCategories)
                db.GetOrCreateCategorie(table.Name, table.Datatype, out _);

            // Only the OnlineMaps database gets the extra OEM step. A message appears only when
            // that step reports a non-empty added name.
            if (dbtype == DefaultDbs.DbType.OnlineMaps)
            {
                ((Gqm)QvxApp.OemConfig).AaFg(db, isnew, out string addedName);
                if (!string.IsNullOrEmpty(addedName))
                    Helper.y5X(string.Format(AppResources.OnlineMapsAdded, AppResources.DbOnlineMapsPois, addedName),
                        MessageBoxType.Information);
            }

            // RUI runs only for a file that did not exist before, and only when a connection
            // manager is present.
            if (isnew)
            {
                var connectionManager = (ConnectionManager)QvxApp.ConnectionManager;
                if (connectionManager != null)
                    connectionManager.RUI();
            }

            return db;
        }

        /// <summary>
        /// Tries dbDir/subfolder plus the extension first, then each alternative name in list
        /// order, and returns the first file that exists. Example: subfolder "Pois" with altNames
        /// ["Old"], where only Old exists, gives dbDir/Old plus the extension with isnew false. If
        /// nothing exists, it returns the primary path with isnew true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string FindDbPath(string subfolder, List<string> altNames, out bool isnew)
        {
            string path = Path.Combine(dbDir, subfolder + Config.DefaultDBExtension);
            if (File.Exists(path))
            {
                isnew = false;
                return path;
            }

            foreach (string altName in altNames)
            {
                var realname = Path.Combine(dbDir, altName + Config.DefaultDBExtension);
                // Empty alternative names are skipped even though their combined path was already
                // built.
                if (!string.IsNullOrEmpty(altName) && File.Exists(realname))
                {
                    isnew = false;
                    return realname;
                }
            }

            isnew = true;
            return path;
        }

        /// <summary>
        /// Points the mark at the standard database of the given type and makes sure the category
        /// exists there. UpdateAfterNew runs only for a newly created category, and the category id
        /// is written to the mark after that await.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table)
        {
            markex.Viewmodel = StandardDb(dbtype);
            Categorie cat = ((ViewModel)markex.Viewmodel).GetOrCreateCategorie(table.Name, table.Datatype, out bool isnew);

            if (isnew)
                await ((CommandManager)QvxApp.CommandManager).UpdateAfterNew(new Selection(new CatEx(cat, (ViewModel)markex.Viewmodel)), false);

            markex.Mark.IdCat = cat.Id;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveFolder(string name)
        {
            try
            {
                // Every open database whose path lies inside the folder is removed before the
                // folder goes to the trash bin.
                string prefix = name.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                List<KeyValuePair<string, ViewModel>> m = dbs.Where(x => x.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList();

                foreach (KeyValuePair<string, ViewModel> db in m) RemoveDb(db.Key);
                BelviVo.QvxApp.FileOperations.DeleteToTrashbin(name);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// A path to an existing file opens directly. Otherwise the first database file under dbDir
        /// whose path satisfies ContainsCaseInvariant with the name is opened, and null is returned
        /// when nothing matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ViewModel OpenByName(string name)
        {
            if (File.Exists(name))
                return OpenDatabase(name, false, eDatatypes.None, true);
            FileProperties fileProperties =
                fileOperations.GetFiles(dbDir, Config.DefaultDBExtension, false, true).FirstOrDefault(q =>
                    q.LocalPathFile.ContainsCaseInvariant(name));
            if (fileProperties != null)
                return OpenDatabase(fileProperties.LocalPathFile, false, eDatatypes.None, true);
            return null;
        }

        /// <summary>
        /// The cached ViewModel is disposed and dropped first, so its connection is released before
        /// the file goes to the trash. A path that is not open is still moved to the trash.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveDb(string f)
        {
            try
            {
                if (dbs.ContainsKey(f))
                {
                    dbs[f].Dispose();
                    dbs.RemoveItem(f);
                }

                fileOperations.DeleteToTrashbin(f);
            }
            catch (Exception)
            {
                throw;
            }
        }


        public IFileOperations FileOperations
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fileOperations; }
        }

        /// <summary>
        /// A live entry for the same path string is returned as it is, whatever readOnly, datatype
        /// and autoClose ask for. A disposed entry is dropped and then reopened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModel OpenDatabase(string file, bool readOnly, eDatatypes datatype, bool autoClose)
        {
            if (string.IsNullOrEmpty(file))
                return null;

            if (dbs.ContainsKey(file))
            {
                if (dbs[file].IsDisposed)
                    dbs.RemoveItem(file);
                else
                    return dbs[file];
            }

            // The limit is MaxCountDbs plus five entries. With MaxCountDbs 10, the check refuses
            // once 15 are cached, so the sixteenth open returns null after the message.
            if (dbs.Count >= ((Gqm)QvxApp.OemConfig).MaxCountDbs + 5)
            {
                Helper.y5X(string.Format(AppResources.ErrorTooManyDbs, ((Gqm)QvxApp.OemConfig).MaxCountDbs),
                    MessageBoxType.Information);
                return null;
            }

            // Files whose content does not match SQLite are rejected before any connection is
            // made.
            if (!Filetypes.MatchContent(file, Subtype.Sqlite))
                return null;

            // A read-only file on disk forces read-only mode even when write access was requested.
            // A writable file is still opened read-only if that was requested.
            if (!readOnly && fileOperations.GetFileProperties(file).ReadOnly) readOnly = true;

            // If creating the connection or the ViewModel fails, the method returns null and adds
            // no cache entry.
            try
            {
                SQLiteConnectionEx con = new SQLiteConnectionEx(file, readOnly, false);
                con.AutoClose = autoClose;
                ViewModel vm = new ViewModel(con, file, Path.GetFileNameWithoutExtension(file), datatype);
                dbs.AddItem(file, vm);
            }
            catch (Exception)
            {
                return null;
            }

            return dbs[file];
        }

        /// <summary>
        /// Tile caches live in tempFileDir rather than dbDir and are opened writable with autoClose
        /// on. Items with UseCache off get null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModel GetTileCache(MapItem item)
        {
            if (!item.UseCache) return null;
            string dbname = GetTileCacheName(item);
            return OpenDatabase(dbname, false, item.IsPoiLayer ? eDatatypes.OnlinePois : eDatatypes.OnlineMap,
                true);
        }

        /// <summary>
        /// The file name is the item name filtered by StringAZ_09 followed by
        /// CacheFileVersionSuffix, so a different suffix leads to a different cache file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetTileCacheName(MapItem item)
        {
            string filename = item.Name
                                  .StringAZ_09(false)
                              + item.CacheFileVersionSuffix;

            return Path.Combine(tempFileDir, filename + ".gpkg");
        }

        /// <summary>
        /// Works in two phases. First it opens the file writable and saves every mark into a
        /// category named by GetCatName2. Then it disposes that handle and reopens the file
        /// read-only. Disposing first lets OpenDatabase drop the stale entry through its IsDisposed
        /// check instead of returning the writable instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ViewModel CreateSaveTempDb(string file, List<IMarkEx> markexs)
        {
            ViewModel db = OpenDatabase(file, false, eDatatypes.None, false);
            if (db == null)
                return null;
            db.IsTemp = true;
            foreach (var markex in markexs)
            {
                var cat = db.GetOrCreateCategorie(markex.GetCatName2(), markex.Datatype, out _);
                markex.Mark.IdCat = cat.Id;
                markex.Viewmodel = db;
                markex.Save(true);
            }

            db.Dispose();
            db = OpenDatabase(file, true, eDatatypes.None, true);
            if (db == null)
                return null;
            // The reopened file is a new ViewModel, so IsTemp is set again and every mark is
            // repointed to it.
            db.IsTemp = true;
            markexs.ForEach(m => m.Viewmodel = db);
            return db;
        }

        /// <summary>
        /// err stays empty when uid or its path is null or empty. It is set only when the database
        /// or the mark cannot be found.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IMarkEx CreateFromUid(UID uid, out string err)
        {
            err = string.Empty;
            if (uid == null)
                return null;
            if (string.IsNullOrEmpty(uid.Path))
                return null;

            // Cache keys are real paths, so the stored uid path is converted before the lookup.
            string path = Rootfolder.ToRealPath(uid.Path);

            // OpenByName may match a different file by substring, so its return value is used
            // rather than the path key.
            ViewModel db = dbs.ContainsKey(path) ? dbs[path] : OpenByName(path);
            if (db == null)
            {
                err = string.Format(AppResources.DbNotFoundError, uid.Path);
                return null;
            }

            IMark mark = db.GetMark(uid.Id, uid.Datatype);
            if (mark == null)
            {
                string dbname = Path.GetFileNameWithoutExtension(uid.Path);
                err = string.Format(AppResources.MarkNotFoundError, uid.Datatype, uid.Id, dbname);
                return null;
            }

            return DbHelper.NewMarkEx(mark, db, null, null);
        }

        /// <summary>
        /// Only FileEx and FolderEx items are deleted, and other items in the selection are
        /// ignored. Returns true if at least one item was deleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeleteDbs(Selection sel)
        {
            bool remove = false;
            foreach (IMarkEx o in sel)
            {
                if (o is FileEx)
                {
                    RemoveDb(o.Mark.Source);
                    remove = true;
                }
                else if (o is FolderEx)
                {
                    RemoveFolder(o.Mark.Source);
                    remove = true;
                }
            }

            return remove;
        }

        /// <summary>
        /// Refuses before touching source when dest already exists. With replace, the cached
        /// ViewModel for source is moved to the dest key and reopened on dest. Without it, dest is
        /// opened as a separate entry with all datatypes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CopyDb(string source, string dest, bool replace)
        {
            if (fileOperations.FileExists(dest))
            {
                Helper.y5X(string.Concat(AppResources.MessageFileExists, " ", dest), MessageBoxType.Information);
                return false;
            }

            // The source connection is closed before the copy, so the file is not held open by
            // this ViewModel while it is copied.
            ViewModel viewModel = dbs.GetItem(source);
            if (viewModel != null)
                viewModel.Close();

            fileOperations.CopyFile(source, dest, replace, false);

            if (replace)
            {
                if (viewModel != null)
                {
                    dbs.RemoveItem(source);
                    dbs.AddItem(dest, viewModel);
                    viewModel.ReOpen(dest, false);
                }
            }
            else
            {
                OpenDatabase(dest, false, eDatatypes.All, true);
            }

            return true;
        }

        /// <summary>
        /// Closes the database, changes the attribute, then reopens it in the new mode. A file that
        /// is not open only has its attribute changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetReadonly(string f, bool readonlymode)
        {
            var vm = dbs.GetItem(f);
            if (vm != null)
                vm.Close();

            fileOperations.SetReadonly(f, readonlymode);

            if (vm != null)
                vm.ReOpen(f, readonlymode);
        }

        /// <summary>
        /// Open files in the selection are closed before the provider runs, while folders and other
        /// items keep their connections. Exceptions from dest.Send propagate to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task Send(Selection selection, IExternalDataProvider dest)
        {
            try
            {
                foreach (var m in selection)
                    if (dbs.ContainsKey(m.Mark.Source))
                    {
                        if (m is FileEx) dbs[m.Mark.Source].Close();
                    }

                await dest.Send(selection);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
