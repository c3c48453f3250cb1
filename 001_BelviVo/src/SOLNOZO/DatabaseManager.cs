/*
 * Keeps a cache of open SQLite-backed ViewModel databases, keyed by file path, and routes opening,
 * copying, moving, deleting and sending databases through it. The constructor stores the folders,
 * initialises SQLite and then opens each standard database type. StandardDb finds that type's file
 * in the pdata folder, opens it through OpenDatabase and adds the categories the type expects.
 * OpenDatabase is where a ViewModel is built and added to the cache, so a later call with the same
 * path reuses it. Operations that change the file on disk first close or dispose the cached
 * ViewModel, and where they keep it they reopen it afterwards.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using DbType = LanraVia.Db.DefaultDbs.DbType;

namespace SOLNOZO
{
    public class DatabaseManager : IDbOperations
    {
        IFileOperations fileOperations;

        /// <summary>
        /// Keyed by the exact path string passed to OpenDatabase, so the same file reached by a
        /// differently written path gets a separate entry.
        /// </summary>
        ObjectCache<string, ViewModel> dbCache;

        string projectFolder;

        string pdataFolder;

        string filesFolder;

        /// <summary>
        /// Opened lazily by the ProjectionsDb getter and cast back to ViewModel on each read.
        /// </summary>
        object projectionsDb;

        public DatabaseManager(string projectpath, string pdataPath, string filesPath, IFileOperations fileOps, IDiagnose diag)
        {
            fileOperations = fileOps;

            dbCache = new ObjectCache<string, ViewModel>();

            projectFolder = projectpath;

            pdataFolder = pdataPath;

            filesFolder = filesPath;

            // SQLite is initialised before OpenStandardDbs, because opening the standard databases
            // needs a working connection layer.
            SQLiteConnection.InitForQv(diag);

            OpenStandardDbs();
        }

        void OpenStandardDbs()
        {
            // A type whose database fails to open yields null and is not cached, so a later
            // StandardDb call for that type tries again.
            foreach (DbType dbtype in Enum.GetValues(typeof(DbType)))
            {
                StandardDb(dbtype);
            }
        }

        public ViewModel StandardDb(DbType type)
        {
            eDatatypes item1;

            List<Categorie>   categories;

            List<string>   strs;

            bool flag;

            string str;

            List<Categorie>.Enumerator enumerator;

            Categorie categorie;

            ViewModel viewModel;

            string s;

            // Looks up by DbType rather than by path, because a standard database may have been
            // opened from a fallback file name.
            viewModel = dbCache.Values.FirstOrDefault(db => db.DbType == type);

            if (viewModel != null)
            {
                return viewModel;
            }

            // Returns the primary file name and fills in the datatype, the expected categories and
            // the alternate file names.
            string str1 = DefaultDbs.GetDbNameAndProperties(type, out item1, out categories, out strs);

            // flag comes back true only when neither the primary nor any alternate file exists,
            // meaning a new database will be created at the primary path.
            str = FindDbFile(str1, strs, out flag);

            viewModel = OpenDatabase(str, false, item1, false);

            if (viewModel == null)
            {
                return viewModel;
            }

            viewModel.DbType = type;

            viewModel.IsStandardDb = true;

            enumerator = categories.GetEnumerator();

            try
            {
                while (enumerator.MoveNext())
                {
                    categorie = enumerator.Current;

                    // Makes sure every category this type expects exists; whether one was created
                    // is not used here.
                    viewModel.GetOrCreateCategorie(categorie.Name, categorie.Datatype, out bool created);
                }
            }
            finally
            {
                enumerator.Dispose();
            }

            if (type == DbType.OnlinemapsPois)
            {
                // flag tells the check whether the database is new; a non-empty s names the maps
                // that were added and is shown to the user.
                OnlineMapsPois.CheckCreateContent(viewModel, flag, out s);

                if (!string.IsNullOrEmpty(s))
                {
                    BelviVo.Helper.TWI(string.Format(AppResources.OnlineMapsAdded, AppResources.DbOnlineMapsPois, s), MessageBoxType.Information);
                }
            }

            // The connection manager is notified only when the database file was newly created.
            if (flag && QvxApp.ConnectionManager != null)
            {
                QvxApp.ConnectionManager.zfp();
            }
            return viewModel;
        }

        /// <summary>
        /// Tries the primary name first, then each non-empty alternate in order, all in the pdata
        /// folder with the same suffix; the first existing file wins with flag false. Example:
        /// primary "A" missing, alternates ["", "B"] with B present gives the B path and flag
        /// false; with nothing present it returns the A path and flag true.
        /// </summary>
        string FindDbFile(string str, List<string> ss, out bool flag)
        {
            string str1 = Path.Combine(pdataFolder, string.Concat(str, p31.wPlS(51816)));

            if (File.Exists(str1))
            {
                flag = false;

                return str1;
            }

            foreach (string s in ss)
            {
                string str2 = Path.Combine(pdataFolder, string.Concat(s, p31.wPlS(51816)));

                if (string.IsNullOrEmpty(s) || !File.Exists(str2))
                {
                    continue;
                }
                flag = false;

                return str2;
            }

            flag = true;

            return str1;
        }

        public async Task CheckStandardDbAndTable(IMarkEx markex, DbType dbtype, Categorie table)
        {
            // If the standard database cannot be opened, the mark is left bound to null and its
            // category id is unchanged.
            markex.Viewmodel = StandardDb(dbtype);

            if (markex.Viewmodel == null)
            {
                return;
            }

            Categorie orCreateCategorie = markex.Viewmodel.GetOrCreateCategorie(table.Name, table.Datatype, out bool flag);

            // UpdateAfterNew runs only when the category was just created, so existing categories
            // cause no update.
            if (flag)
            {
                await QvxApp.CommandManager.UpdateAfterNew(new Selection(new CatEx(orCreateCategorie, markex.Viewmodel)), false);
            }

            markex.Mark.IdCat = orCreateCategorie.Id;
        }

        void DeleteDbFolder(string folder)
        {
            // ToList takes a snapshot first, because DeleteDb removes entries from dbCache and the
            // query must not run over the cache while it changes. The match is a case-insensitive
            // substring test on the cache key, so every cached database whose path contains the
            // folder path followed by a directory separator is closed and deleted.
            foreach (KeyValuePair<string, ViewModel> entry in dbCache.Where(x => x.Key.ContainsCaseInvariant(folder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)).ToList())
            {
                DeleteDb(entry.Key);
            }

            BelviVo.Native.Recycle.S8S(folder);
        }

        /// <summary>
        /// A path that exists is opened directly; otherwise the first pdata file whose path
        /// contains the name, compared case-insensitively, is opened. Both open with auto-close,
        /// and null is returned when nothing matches.
        /// </summary>
        ViewModel OpenDbByName(string name)
        {
            if (File.Exists(name))
            {
                return OpenDatabase(name, false, eDatatypes.None, true);
            }

            FileProperties file = fileOperations.GetFiles(pdataFolder, p31.wPlS(41518), false, true).FirstOrDefault(f => f.LocalPathFile.ContainsCaseInvariant(name));

            if (file != null)
            {
                return OpenDatabase(file.LocalPathFile, false, eDatatypes.None, true);
            }
            return null;
        }

        void DeleteDb(string str)
        {
            // A cached connection is disposed and removed before the file goes to the trash bin,
            // so no open handle keeps the file. Files that are not cached are still trashed.
            try
            {
                if (dbCache.ContainsKey(str))
                {
                    dbCache[str].Dispose();

                    dbCache.RemoveItem(str);
                }
                fileOperations.DeleteToTrashbin(str);
            }
            catch (Exception exception)
            {
                throw;
            }
        }

        public List<ViewModel> AllDbs
        {
            get
            {
                // Returns a new list, so later changes to the cache do not alter it.
                return dbCache.Values.ToList<ViewModel>();
            }
        }

        public IFileOperations Fen()
        {
            return fileOperations;
        }

        public ViewModel ProjectionsDb
        {
            get
            {
                if (projectionsDb == null)
                {
                    // The projections database is opened read-only with auto-close.
                    projectionsDb = OpenDatabase(p31.wPlS(181408), true, eDatatypes.Projections, true);
                }
                return (ViewModel)projectionsDb;
            }
        }

        /// <summary>
        /// flag requests read-only mode and flag1 sets AutoClose. A cached entry that was disposed
        /// is dropped and the file is opened anew. Files whose content is not a MobileDb give null.
        /// A file marked read-only on disk is always opened read-only. If building the connection
        /// or ViewModel throws, null is returned and nothing is cached.
        /// </summary>
        public ViewModel OpenDatabase(string str, bool flag, eDatatypes datatypes, bool flag1)
        {
            ViewModel viewModel;

            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            if (dbCache.ContainsKey(str) && dbCache[str].IsDisposed)
            {
                dbCache.RemoveItem(str);
            }

            if (dbCache.ContainsKey(str))
            {
                return dbCache[str];
            }

            if (!Filetypes.MatchContent(str, Subtype.MobileDb))
            {
                return null;
            }

            if (!flag && fileOperations.GetFileProperties(str).ReadOnly)
            {
                flag = true;
            }

            try
            {
                SQLiteConnectionEx nullable = new SQLiteConnectionEx(str, flag, false)
                {
                    AutoClose = flag1
                };

                viewModel = new ViewModel(nullable, str, Path.GetFileNameWithoutExtension(str), datatypes);

                dbCache.AddItem(str, viewModel);
            }
            catch (Exception exception)
            {
                viewModel = null;
            }
            return viewModel;
        }

        public LanraVia.Db.ViewModel GetTileCache(LanraVia.Db.MapItem item)
        {
            if (!item.UseCache)
            {
                return null;
            }

            // POI layers open with the POIs datatype, all other layers with Draw.
            return OpenDatabase(this.GetTileCacheName(item), false, item.IsPoiLayer ? LanraVia.Db.EnumsConsts.eDatatypes.POIs : LanraVia.Db.EnumsConsts.eDatatypes.Draw, true);
        }

        public string GetTileCacheName(LanraVia.Db.MapItem item)
        {
            // The item name is passed through StringAZ_09 and the version suffix is appended, so a
            // new cache version maps to a new file name.
            string str = LanraVia.HelperX.StringAZ_09(item.Name, false) + item.CacheFileVersionSuffix;

            return Path.Combine(this.filesFolder, str + p31.wPlS(181446));
        }

        /// <summary>
        /// Opens the file writable without auto-close, saves every mark into a category named after
        /// it, then disposes the ViewModel. The reopen that follows works because OpenDatabase
        /// drops the disposed cache entry, giving a read-only, auto-closing ViewModel to which all
        /// marks are rebound.
        /// </summary>
        public ViewModel CreateSaveTempDb(string dblocalfull, List<IMarkEx> marks)
        {
            ViewModel viewModel = OpenDatabase(dblocalfull, false, eDatatypes.None, false);

            if (viewModel == null)
            {
                return null;
            }

            viewModel.IsTemp = true;

            foreach (IMarkEx mark in marks)
            {
                Categorie orCreateCategorie = viewModel.GetOrCreateCategorie(mark.GetCatName2(), mark.Datatype, out bool flag);

                mark.Mark.IdCat = orCreateCategorie.Id;

                mark.Viewmodel = viewModel;

                mark.Save(true);
            }
            viewModel.Dispose();

            viewModel = OpenDatabase(dblocalfull, true, eDatatypes.None, true);

            viewModel.IsTemp = true;

            marks.ForEach(m => m.Viewmodel = viewModel);

            return viewModel;
        }

        public IMarkEx CreateFromUid(UID uvl, out string err)
        {
            err = string.Empty;

            if (uvl == null || string.IsNullOrEmpty(uvl.Path))
            {
                return null;
            }

            // The cache is keyed by real paths, so the UID path is converted before the lookup.
            string realPath = Rootfolder.ToRealPath(uvl.Path);

            // Opening by name may cache the database under another key, so its return value is
            // used instead of the cache.
            ViewModel viewModel = dbCache.ContainsKey(realPath) ? dbCache[realPath] : OpenDbByName(realPath);
            if (viewModel == null)
            {
                err = string.Format(AppResources.DbNotFoundError, uvl.Path);

                return null;
            }

            IMark mark = viewModel.GetMark(uvl.Id, uvl.Datatype);

            if (mark == null)
            {
                err = string.Format(AppResources.MarkNotFoundError, uvl.Datatype, uvl.Id, Path.GetFileNameWithoutExtension(uvl.Path));

                return null;
            }

            return DbHelper.NewMarkEx(mark, viewModel, null, null);
        }

        /// <summary>
        /// Only FileEx and FolderEx entries are deleted. The result is true if at least one such
        /// entry was found.
        /// </summary>
        public bool DeleteDbs(Selection delStruct)
        {
            bool deleted = false;

            foreach (IMarkEx markEx in delStruct)
            {
                if (markEx is FileEx)
                {
                    DeleteDb(markEx.Mark.Source);

                    deleted = true;
                }
                else if (markEx is FolderEx)
                {
                    DeleteDbFolder(markEx.Mark.Source);

                    deleted = true;
                }
            }
            return deleted;
        }

        public bool CopyDb(string dbsource, string dbdest, bool movedb)
        {
            // An existing destination is never overwritten; the user is told and false is
            // returned.
            if (fileOperations.FileExists(dbdest))
            {
                BelviVo.Helper.TWI(string.Concat(AppResources.MessageFileExists, p31.wPlS(25626), dbdest), MessageBoxType.Information);

                return false;
            }
            ViewModel viewModel = dbCache.GetItem(dbsource);

            if (viewModel != null)
            {
                // The cached source is closed before copying so its connection does not hold the
                // file.
                viewModel.Close();
            }
            fileOperations.CopyFile(dbsource, dbdest, movedb, false);

            // On a move, the same ViewModel is re-keyed to the destination and reopened there. On
            // a copy, the destination is opened as a new cache entry and the source stays closed.
            if (movedb)
            {
                if (viewModel != null)
                {
                    dbCache.RemoveItem(dbsource);

                    dbCache.AddItem(dbdest, viewModel);

                    viewModel.ReOpen(dbdest, false);
                }
            }
            else
            {
                OpenDatabase(dbdest, false, eDatatypes.Default, true);
            }
            return true;
        }

        public void SetReadonly(string dbfull, bool pRO)
        {
            // The cached connection is closed while the file attribute changes, then reopened in
            // the matching read-only state.
            ViewModel h1 = dbCache.GetItem(dbfull);

            if (h1 != null)
            {
                h1.Close();
            }
            fileOperations.SetReadonly(dbfull, pRO);

            if (h1 != null)
            {
                h1.ReOpen(dbfull, pRO);
            }
        }

        async public Task Send(Selection selection, IExternalDataProvider dest)
        {
            // Cached connections for file entries are closed before the selection is handed to the
            // destination.
            foreach (IMarkEx markEx in selection)
            {
                if (markEx is FileEx && dbCache.ContainsKey(markEx.Mark.Source))
                {
                    dbCache[markEx.Mark.Source].Close();
                }
            }

            await dest.Send(selection);
        }
    }
}
