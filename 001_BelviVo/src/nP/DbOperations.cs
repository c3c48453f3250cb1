namespace nP {
    using System;
    using System.Linq;
    using System.IO;
    using System.Threading.Tasks;
    using System.Collections.Generic;

    using Eto.Forms;

    using LanraVia;
    using LanraVia.Db;
    using LanraVia.Diagnose;
    using LanraVia.Localization;

    using BelviVo.UI;
    using BelviVo;
    using LanraVia.Files;
    using BelviVo.Database;
    using SQLite;
    using static BelviVo.Helper;

    /// <summary>
    /// Owns the cache of open database view models, keyed by full file name; every open goes
    /// through OpenDatabase so a file is held by at most one cached view model.
    /// </summary>
    public class DbOperations : IDbOperations {
        // cached viewmodels, the key is the full filename of the db
        readonly ObjectCache < string, ViewModel > dbs = new ObjectCache < string, ViewModel >();

        // directories
        readonly string appDir, dataDir, tempDir;

        // reference to the file operations
        readonly IFileOperations fileOperations;

        // projections db, opened on first use
        ViewModel projectionsDb;

        // reference to the file operations
        public IFileOperations FileOperations => fileOperations;

        // inits the viewmodels of the standard dbs
        void InitStandardDbs() {

            // inits VMs for standard dbs
            foreach (var sdb in (( cPQ ) QvxApp.OemConfig).StandardDbs)
                StandardDb(sdb);
        }

        // platform independent
        public DbOperations(string appDirectory, string dataDirectory, string tempDirectory, IFileOperations fileOperations, IDiagnose diagnose) {

            // register sqlite diagnose
            SQLiteConnection.InitForQv(diagnose);

            this.fileOperations = fileOperations;

            appDir = appDirectory;

            // Localdatabases
            dataDir = dataDirectory;

            // Temp
            tempDir = tempDirectory;

            // Runs last so the directories and file operations used by StandardDb are already set.
            InitStandardDbs();
        }

        public List < ViewModel > AllDbs => dbs.Values.ToList();

        // open the internal readonly projections db
        public ViewModel ProjectionsDb {
            get {
                // Opened lazily and read-only with autoclose, then kept for the life of this
                // instance.
                if (projectionsDb == null)
                    projectionsDb = OpenDatabase(Data.db_projection, true, EnumsConsts.eDatatypes.projection, true);
                return projectionsDb;
            }
        }

        // get db by its type, a missing standard db will be opened or created
        public ViewModel StandardDb(DefaultDbs.DbType dBType) {

            ViewModel db = null;

            // Standard db, marks and catagories will be assigned to one of the standard dbs
            db = dbs.Values.FirstOrDefault(x => x.DbType == dBType);

            // A cached db of this type is reused, so each standard type is created or searched at
            // most once per cache lifetime.
            if (db != null)
                return db;

            // create standard dbs
            var DbFilename = DefaultDbs.GetDbNameAndProperties(dBType, out var datatype, out var catlist, out var folderlist);

            // toDefaultDir is true when neither the plain name nor any alternative folder name
            // exists, so the db is created in dataDir.
            var path = SearchDb(DbFilename, folderlist, out var toDefaultDir);

            db = OpenDatabase(path, false, datatype, false);

            if (db == null) {
                // Returns null when the cap on open dbs is reached, the file is not sqlite, or
                // opening throws; callers must check.
                return null;
            }

            db.DbType = dBType;
            db.IsStandardDb = true;

            // create the categories of the standard db
            foreach (var cat in catlist)
                db.GetOrCreateCategorie(cat.Name, cat.Datatype, out var created);

            // the pois of the online maps
            if (dBType == DefaultDbs.DbType.OnlineMapsPois) {
                (( cPQ ) QvxApp.OemConfig).AqO3(db, toDefaultDir, out var added);

                if (string.IsNullOrEmpty(added) == false)
                    Helper.aAX(string.Format(AppResources.OnlineMapsAdded, AppResources.DbOnlineMapsPois, added), MessageBoxType.Information);
            }

            // the db was not found in the data folders
            if (toDefaultDir) {
                // Only a newly created standard db triggers this, and only if a connection manager
                // exists.
                if (QvxApp.ConnectionManager != null)
                    (( ConnectionManager ) QvxApp.ConnectionManager).YLx();
            }

            return db;
        }

        // Search in all folders finally in HomeDir
        string SearchDb(string name, List<string> folders, out bool home) {

            // check if name exits in the default data location
            var filename = Path.Combine(dataDir, name + Data.extDb);

            if (File.Exists(filename)) {
                home = false;

                return filename;
            } else {

                // Alternatives are tried in list order and the first existing file wins; empty
                // entries are skipped.
                foreach (var folder in folders) {

                    var test = Path.Combine(dataDir, folder + Data.extDb);

                    if (!string.IsNullOrEmpty(folder) && File.Exists(test)) {
                        home = false;

                        return test;
                    }
                }
            }

            // if not use users home
            home = true;

            // Falls back to the name in dataDir even though it does not exist, so the open creates
            // it there.
            return filename;
        }
        
        public async Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table) {
            // StandardDb can return null, which ends the call here.
            markex.Viewmodel = StandardDb(dbtype);
            if (markex.Viewmodel == null) return;

            // create categorie for marks if not exist
            var cat = markex.Viewmodel.GetOrCreateCategorie(table.Name, table.Datatype, out var created);

            // Only a newly created category is announced to the command manager; an existing one
            // just gives its id.
            if (created) {
                await (( CommandManager ) QvxApp.CommandManager).UpdateAfterNew(new Selection(new CatEx(cat, markex.Viewmodel)), false);
            }

            markex.Mark.IdCat = cat.Id;
        }

        /// <summary>
        /// closes dbs and removes it out of the cache, name of db is the full path name of db
        /// the file is moved to the trashbin
        /// </summary>
        /// <param name="name"></param>
        void Remove(string name) {
            if (dbs.ContainsKey(name)) {
                // The view model is disposed before the file is moved, so no open connection locks
                // the file.
                dbs[name].Dispose();

                dbs.RemoveItem(name);
            }

            fileOperations.DeleteToTrashbin(name);
        }

        // removes all opened dbs in the path and moves the path to the trashbin
        void RemoveDbs(string path) {

            try {
                // find dbs in the path
                var prefix = path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                foreach (var pair in dbs.Where(x => x.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
                    Remove(pair.Key);

                (( IFileOperations ) QvxApp.FileOperations).DeleteToTrashbin(path);
            } catch (Exception) {
                throw;
            }
        }

        // open a db by its full filename or search it in the data directory
        ViewModel OpenExistingDb(string filename) {

            if (File.Exists(filename))
                return OpenDatabase(filename, false, default(EnumsConsts.eDatatypes), true);

            // Fallback: the first file under dataDir whose path contains the given text, ignoring
            // case, is opened.
            var file = fileOperations.GetFiles(dataDir, "*.*", false, true).FirstOrDefault(f => LanraVia.Extensions.ContainsCaseInvariant(f.LocalPathFile, filename));

            if (file == null)
                return null;

            return OpenDatabase(file.LocalPathFile, false, default(EnumsConsts.eDatatypes), true);
        }

        // create or open db db : filename in platform dependent format
        public ViewModel OpenDatabase(string filename, bool readOnly, EnumsConsts.eDatatypes datatype, bool autoclose) {

            if (string.IsNullOrEmpty(filename))
                return null;

            // A disposed view model is dropped here so the file is opened anew below rather than
            // handing out a dead one.
            if (dbs.ContainsKey(filename)) {
                if (dbs[filename].IsDisposed) {
                    dbs.RemoveItem(filename);
                }
            }

            if (dbs.ContainsKey(filename) == false) {

                // avoid flooding of dbs
                if (dbs.Count >= (( cPQ ) QvxApp.OemConfig).MaxCountDbs + 5) {
                    Helper.aAX(string.Format(AppResources.TooManyOpenMapsError, (( cPQ ) QvxApp.OemConfig).MaxCountDbs), MessageBoxType.Information);

                    return null;
                }

                // The file content is checked, not the extension.
                if (Filetypes.MatchContent(filename, Subtype.sqlite) == false) {
                    return null;
                }

                // write protected files are opened readonly
                if (readOnly == false) {
                    // A write-protected file is opened read-only even when writing was asked for,
                    // so the flag the caller passed may not be the one used.
                    if (fileOperations.GetFileProperties(filename).ReadOnly) {
                        readOnly = true;
                    }
                }

                try {
                    var connectionPool = new SQLiteConnectionEx(filename, readOnly, false);

                    connectionPool.AutoClose = autoclose;

                    var db = new ViewModel(connectionPool, filename, Path.GetFileNameWithoutExtension(filename), datatype);

                    // Added to the cache only after the connection and view model are built; a
                    // failure leaves the cache unchanged and returns null.
                    dbs.AddItem(filename, db);
                }
                catch (Exception) {
                    return null;
                }
            }

            return dbs[filename];
        }

        // get or create a cachedatabase and return it
        public ViewModel GetTileCache(MapItem item) {

            if (!item.UseCache)
                return null;

            var filename = GetTileCacheName(item);
            // POI layers cache generic data, all other layers map tiles.
            var datatype = item.IsPoiLayer ? EnumsConsts.eDatatypes.generic : EnumsConsts.eDatatypes.map;

            return OpenDatabase(filename, false, datatype, true);
        }

        // GetTileCacheName
        public string GetTileCacheName(MapItem item) {
            // The name is reduced to A-Z/0-9 form and the cache version suffix is added, so a new
            // version gets a new file.
            var sfn = Path.Combine(tempDir, HelperX.StringAZ_09(item.Name, false) + item.CacheFileVersionSuffix + Data.extDb);

            return sfn;
        }

        public ViewModel CreateSaveTempDb(string db, List < IMarkEx > marks) {
            ViewModel local = null;

            // Opened writable without autoclose to save all marks; a null result is returned as is.
            local = OpenDatabase(db, false, default(EnumsConsts.eDatatypes), false);
            if (local == null) return null;
            local.IsTemp = true;

            // save the marks in the db
            foreach (var mark in marks) {
                var cat = local.GetOrCreateCategorie(DbExtensions.GetCatName2(mark), mark.Datatype, out var created);

                mark.Mark.IdCat = cat.Id;
                mark.Viewmodel = local;
                mark.Save(true);
            }

            // The writable instance is disposed so the next open replaces the cached entry with a
            // read-only one, and every mark is pointed at it.
            local.Dispose();

            local = OpenDatabase(db, true, default(EnumsConsts.eDatatypes), true);
            local.IsTemp = true;

            marks.ForEach(m => { m.Viewmodel = local; });

            return local;
        }

        public IMarkEx CreateFromUid(LanraVia.Db.UID uid, out string message) {

            message = string.Empty;

            if (uid == null) return null;

            if (string.IsNullOrEmpty(uid.Path)) return null;

            // The cache key is the real path, so the UID path is converted before lookup.
            var fn = Rootfolder.ToRealPath(uid.Path);

            // The result is used rather than the cache, whose key may differ from fn.
            var db = dbs.ContainsKey(fn) ? dbs[fn] : OpenExistingDb(fn);

            if (db == null) {
                message = string.Format(AppResources.DbNotFoundError, uid.Path);

                return null;
            }

            var mk = db.GetMark(uid.Id, uid.Datatype);

            if (mk == null) {
                message = string.Format(AppResources.MarkNotFoundError, uid.Datatype, uid.Id, Path.GetFileNameWithoutExtension(uid.Path));

                return null;
            }

            return DbHelper.NewMarkEx(mk, db, null, null);
        }

        public bool DeleteDbs(Selection selection) {
            var ret = false;

            foreach (var item in selection) {
                if (item is LanraVia.Db.FileEx) {

                    // For files and folders Mark.Source is the path that is closed and moved to
                    // the trashbin.
                    Remove(item.Mark.Source);

                    ret = true;
                }
                else if (item is FolderEx) {

                    RemoveDbs(item.Mark.Source);

                    ret = true;
                }
            }

            return ret;
        }

        public bool CopyDb(string marksource, string newName, bool copy) {

            // The current cached view model, if any, is closed before the file is copied so the
            // copy is not taken from a locked file.
            var db = dbs.GetItem(marksource);

            if (fileOperations.FileExists(newName)) {
                aAX(AppResources.MessageFileExists + "(" + newName + ")", MessageBoxType.Information);

                return false;
            } else {

                if (db != null) {
                    db.Close();
                }

                fileOperations.CopyFile(marksource, newName, copy, false);

                // When copy is true, the cached view model is moved to the new key and reopened on
                // the new file; otherwise the new file is opened once so its table layout is
                // created.
                if (copy) {

                    // own references
                    if (db != null) {

                        dbs.RemoveItem(marksource);

                        dbs.AddItem(newName, db);

                        db.ReOpen(newName, false);
                    }
                } else {

                    // Finally we create table layout
                    OpenDatabase(newName, false, EnumsConsts.eDatatypes.project | EnumsConsts.eDatatypes.generic | EnumsConsts.eDatatypes.map, true);
                }
            }
            
            return true ;
        }

        public void SetReadonly(string drvpath, bool v) {
            var viwimodel = dbs.GetItem(drvpath);

            // close it before the attribute is changed
            if (viwimodel != null) {
                // The db is closed before the attribute changes and reopened afterwards with the
                // new read-only state.
                viwimodel.Close();
            }

            fileOperations.SetReadonly(drvpath, v);

            if (viwimodel != null) {
                viwimodel.ReOpen(drvpath, v);
            }
        }

        // send the selection to an external data provider
        public async Task Send(Selection selection, IExternalDataProvider dest) {

            try {

                // Close opened dbs of the files to avoid file lock 
                foreach (var mk in selection) {
                    if (mk is LanraVia.Db.FileEx) {

                        if (dbs.ContainsKey(mk.Mark.Source)) {
                            dbs[mk.Mark.Source].Close();
                        }
                    }
                }

                // Only dbs of file items are closed; they stay in the cache closed and are not
                // reopened here.
                await dest.Send(selection);

            } catch(Exception) {
                throw;
            }
        }
    }
}
