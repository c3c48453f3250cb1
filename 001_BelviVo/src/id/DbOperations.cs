/*
 * Keeps one cache of open SQLite-backed ViewModels keyed by file path, so every caller that asks
 * for the same path shares one connection. The constructor sets up SQLite, then tries to open each
 * standard database type through StandardDb, which finds or creates the file and adds its default
 * categories. Delete, copy, move, read-only and send operations close or dispose the cached
 * connection before touching the file, then reopen it, re-register it or drop it. ToRealPath and
 * ToQvmPath convert between paths under _rootPath and a form that begins with a fixed marker
 * string.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.EnumsConsts;
using LanraVia.Diagnose;
using LanraVia.Files;
using LanraVia.Localization;
using BelviVo;
using BelviVo.Database;
using BelviVo.Native;
using SQLite;
using Eto.Forms;

namespace id
{
	public class DbOperations : IDbOperations
	{
		/// <summary>
		/// The standard database type that also gets the online-maps content check in StandardDb.
		/// </summary>
		private const DefaultDbs.DbType OnlineMapsPoisDbType = (DefaultDbs.DbType)4;

		private const eDatatypes NoDatatypes = 0;

		private const eDatatypes TileDatatypes = (eDatatypes)256;

		private const eDatatypes PoiTileDatatypes = (eDatatypes)1024;

		private const eDatatypes ProjectionDatatypes = (eDatatypes)4194304;

		private const eDatatypes CopiedDbDatatypes = (eDatatypes)36950;

		private const Subtype DatabaseSubtype = (Subtype)32;

		private IFileOperations _fileOperations;

		/// <summary>
		/// Cache keys are paths exactly as given to OpenDatabase; most lookups need an exact key
		/// match, while DeleteFolderDbs matches by prefix.
		/// </summary>
		private ObjectCache<string, ViewModel> _dbs;

		private string _rootPath;

		private string _dbFolder;

		private string _tileCacheFolder;

		private ViewModel _projectionsDb;

		public DbOperations(string rootPath, string dbFolder, string tileCacheFolder, IFileOperations fileOperations, IDiagnose diagnose)
		{
			_dbs = new ObjectCache<string, ViewModel>();
			// Called before InitStandardDbs, which is the first code here to open connections.
			SQLiteConnection.InitForQv(diagnose);
			_rootPath = rootPath;
			_dbFolder = dbFolder;
			_tileCacheFolder = tileCacheFolder;
			_fileOperations = fileOperations;
			InitStandardDbs();
		}

		public List<ViewModel> AllDbs
		{
			get
			{
				// Returns a snapshot list, so later cache changes do not alter a list a caller
				// already holds.
				return ((ConcurrentDictionary<string, ViewModel>)_dbs).Values.ToList();
			}
		}

		public ViewModel ProjectionsDb
		{
			get
			{
				if (_projectionsDb == null)
				{
					// Opened once as a read-only temp database; if opening fails, the field stays
					// null and the next get tries again.
					_projectionsDb = OpenDatabase(Kc9.XpSl(171660), readOnly: true, ProjectionDatatypes, temp: true);
				}
				return _projectionsDb;
			}
		}

		private void InitStandardDbs()
		{
			foreach (DefaultDbs.DbType type in Enum.GetValues(typeof(DefaultDbs.DbType)))
			{
				StandardDb(type);
			}
		}

		public ViewModel StandardDb(DefaultDbs.DbType dbType)
		{
			// An already opened database of this type is reused, so calling this repeatedly does
			// not add new cache entries.
			ViewModel val = ((ConcurrentDictionary<string, ViewModel>)_dbs).Values.FirstOrDefault((ViewModel db) => db.DbType == dbType);
			if (val != null)
			{
				return val;
			}
			eDatatypes datatypes;
			string dbNameAndProperties = DefaultDbs.GetDbNameAndProperties(dbType, out datatypes, out var list, out var viewFilterString);
			// The flag is true only when neither candidate file exists, meaning the open below
			// creates a new database.
			string path = GetStandardDbPath(dbNameAndProperties, viewFilterString, out var flag);
			val = OpenDatabase(path, readOnly: false, datatypes, temp: false);
			if (val == null)
			{
				return null;
			}
			val.DbType = dbType;
			val.IsStandardDb = true;
			// Makes sure each default category exists; the created flag is ignored because nothing
			// here needs it.
			foreach (Categorie item in list)
			{
				val.GetOrCreateCategorie(item.Name, item.Datatype, out var _);
			}
			if (dbType == OnlineMapsPoisDbType)
			{
				OnlineMapsPois.CheckCreateContent(val, flag, out var sqlFile);
				if (!string.IsNullOrEmpty(sqlFile))
				{
					BelviVo.Helper.G9v(string.Format(AppResources.OnlineMapsAdded, AppResources.DbOnlineMapsPois, sqlFile), MessageBoxType.Information);
				}
			}
			// Only a newly created standard database triggers the connection manager call.
			if (flag)
			{
				ConnectionManager connectionManager = QvxApp.ConnectionManager;
				if (connectionManager != null)
				{
					connectionManager.qsQ();
				}
			}
			return val;
		}

		private string GetStandardDbPath(string dbName, string alternativeName, out bool created)
		{
			// Looks for the primary name first, then the alternative name; if neither file exists,
			// the primary path is returned for creation.
			string text = Path.Combine(_dbFolder, dbName + "$v");
			string text2 = Path.Combine(_dbFolder, alternativeName + "$v");
			if (File.Exists(text))
			{
				created = false;
				return text;
			}
			if (!string.IsNullOrEmpty(alternativeName) && File.Exists(text2))
			{
				created = false;
				return text2;
			}
			created = true;
			return text;
		}

		public async Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table)
		{
			// The mark's Viewmodel is assigned even when it is null, and then the method returns
			// without setting a category.
			markex.Viewmodel = StandardDb(dbtype);
			if (markex.Viewmodel == null)
				return;
			Categorie categorie = markex.Viewmodel.GetOrCreateCategorie(table.Name, table.Datatype, out var created);
			// The command manager is updated only for a category that was just created.
			if (created)
			{
				await QvxApp.CommandManager.UpdateAfterNew(new Selection(new CatEx(categorie, markex.Viewmodel)), false);
			}
			markex.Mark.IdCat = categorie.Id;
		}

		private void DeleteFolderDbs(string folder)
		{
			// Matches every cached path inside the folder, ignoring case, and copies the matches to
			// a list first because DeleteDb removes entries from the cache during the loop.
			string prefix = folder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			// Because the prefix ends with a separator, a folder C:\a matches C:\a\x$v but not
			// C:\ab\x$v.
			foreach (KeyValuePair<string, ViewModel> item in ((IEnumerable<KeyValuePair<string, ViewModel>>)_dbs).Where((KeyValuePair<string, ViewModel> x) => x.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).ToList())
			{
				DeleteDb(item.Key);
			}
			// The folder is moved to the recycle bin only after its cached databases have been
			// disposed and deleted.
			Recycle.MoveToRecycleBin(folder);
		}

		private ViewModel OpenTempDb(string path)
		{
			// An exact existing path is opened directly; otherwise the files listed under the
			// database folder are searched for one whose path contains the given text, ignoring
			// case.
			if (File.Exists(path))
			{
				return OpenDatabase(path, readOnly: false, NoDatatypes, temp: true);
			}
			FileProperties fileProperties = _fileOperations.GetFiles(_dbFolder, "*", false, true).FirstOrDefault((FileProperties f) => f.LocalPathFile.ContainsCaseInvariant(path));
			if (fileProperties != null)
			{
				return OpenDatabase(fileProperties.LocalPathFile, readOnly: false, NoDatatypes, temp: true);
			}
			return null;
		}

		private void DeleteDb(string path)
		{
			// The cached connection is disposed and removed first; the file goes to the trash bin
			// whether or not it was cached.
			if (((ConcurrentDictionary<string, ViewModel>)_dbs).ContainsKey(path))
			{
				((ConcurrentDictionary<string, ViewModel>)_dbs)[path].Dispose();
				_dbs.RemoveItem(path);
			}
			_fileOperations.DeleteToTrashbin(path);
		}

		public ViewModel OpenDatabase(string path, bool readOnly, eDatatypes datatypes, bool temp)
		{
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			// A disposed entry is dropped, so the next steps open a new connection instead of
			// returning a dead one.
			if (((ConcurrentDictionary<string, ViewModel>)_dbs).ContainsKey(path) && ((ConcurrentDictionary<string, ViewModel>)_dbs)[path].IsDisposed)
			{
				_dbs.RemoveItem(path);
			}
			if (((ConcurrentDictionary<string, ViewModel>)_dbs).ContainsKey(path))
			{
				return ((ConcurrentDictionary<string, ViewModel>)_dbs)[path];
			}
			// Files whose content does not match the database subtype are rejected before any
			// connection is attempted.
			if (!Filetypes.MatchContent(path, DatabaseSubtype))
			{
				return null;
			}
			// A write request on a file marked read-only is quietly downgraded to read-only.
			if (!readOnly && _fileOperations.GetFileProperties(path).ReadOnly)
			{
				readOnly = true;
			}
			try
			{
				SQLiteConnectionEx sQLiteConnectionEx = new SQLiteConnectionEx(path, readOnly);
				// AutoClose follows the temp flag.
				sQLiteConnectionEx.AutoClose = temp;
				ViewModel val = new ViewModel(sQLiteConnectionEx, path, Path.GetFileNameWithoutExtension(path), datatypes);
				_dbs.AddItem(path, val);
			}
			catch (Exception)
			{
				// Any failure while creating the connection or the ViewModel returns null, and
				// nothing is cached.
				return null;
			}
			return ((ConcurrentDictionary<string, ViewModel>)_dbs)[path];
		}

		public ViewModel GetTileCache(MapItem mapItem)
		{
			if (!mapItem.UseCache)
			{
				return null;
			}
			// Returns null when the map item does not use a cache; POI layers get different
			// datatypes than tile layers.
			return OpenDatabase(GetTileCacheName(mapItem), readOnly: false, mapItem.IsPoiLayer ? PoiTileDatatypes : TileDatatypes, temp: true);
		}

		public string GetTileCacheName(MapItem mapItem)
		{
			// The map name is passed through StringAZ_09 before the version suffix is appended,
			// and the result lands in the tile cache folder.
			string text = HelperX.StringAZ_09(mapItem.Name, false) + mapItem.CacheFileVersionSuffix;
			return Path.Combine(_tileCacheFolder, text + "$v");
		}

		public ViewModel CreateSaveTempDb(string path, List<IMarkEx> marks)
		{
			// Works in two phases: marks are saved through a writable connection, which is then
			// disposed and reopened as read-only temp.
			ViewModel db = OpenDatabase(path, readOnly: false, NoDatatypes, temp: false);
			if (db == null)
				return null;
			db.IsTemp = true;
			foreach (IMarkEx item in marks)
			{
				Categorie categorie = db.GetOrCreateCategorie(item.GetCatName2(), item.Datatype, out var _);
				item.Mark.IdCat = categorie.Id;
				item.Viewmodel = db;
				item.Save(true);
			}
			db.Dispose();
			// Reopening relies on OpenDatabase discarding the cached entry once it reports
			// IsDisposed.
			db = OpenDatabase(path, readOnly: true, NoDatatypes, temp: true);
			db.IsTemp = true;
			// Every mark is repointed to the reopened read-only ViewModel.
			marks.ForEach(delegate(IMarkEx m)
			{
				m.Viewmodel = db;
			});
			return db;
		}

		public IMarkEx CreateFromUid(UID uid, out string error)
		{
			error = string.Empty;
			if (uid == null || string.IsNullOrEmpty(uid.Path))
			{
				return null;
			}
			string text = ToRealPath(uid.Path);
			// A database that is not in the cache yet is opened on demand; the return value tells
			// whether that worked, since the cache key may differ from the path.
			ViewModel val = ((ConcurrentDictionary<string, ViewModel>)_dbs).ContainsKey(text) ? ((ConcurrentDictionary<string, ViewModel>)_dbs)[text] : OpenTempDb(text);
			if (val == null)
			{
				error = string.Format(AppResources.DbNotFoundError, uid.Path);
				return null;
			}
			// The mark is looked up by both id and datatype taken from the UID.
			IMark mark = val.GetMark(uid.Id, uid.Datatype);
			if (mark != null)
			{
				return DbHelper.NewMarkEx(mark, val, null, null);
			}
			error = string.Format(AppResources.MarkNotFoundError, uid.Datatype, uid.Id, Path.GetFileNameWithoutExtension(uid.Path));
			return null;
		}

		public bool DeleteDbs(Selection selection)
		{
			bool result = false;
			// Returns true if at least one selected item was a file or a folder; any other kind of
			// item is skipped.
			foreach (IMarkEx item in (List<IMarkEx>)selection)
			{
				if (item is FileEx)
				{
					DeleteDb(item.Mark.Source);
					result = true;
				}
				else if (item is FolderEx)
				{
					DeleteFolderDbs(item.Mark.Source);
					result = true;
				}
			}
			return result;
		}

		public bool CopyDb(string source, string target, bool moveFile)
		{
			// An existing target is never overwritten; the user is told and the method returns
			// false.
			if (_fileOperations.FileExists(target))
			{
				BelviVo.Helper.G9v(AppResources.MessageFileExists + Kc9.XpSl(24902) + target, MessageBoxType.Information);
				return false;
			}
			ViewModel viewModel = _dbs.GetItem(source);
			if (viewModel != null)
			{
				// The cached connection is closed before copying so the source file is not held
				// open.
				viewModel.Close();
			}
			_fileOperations.CopyFile(source, target, moveFile, false);
			if (moveFile)
			{
				// On a move, the same ViewModel is re-registered under the target key and reopened
				// there as writable.
				if (viewModel != null)
				{
					_dbs.RemoveItem(source);
					_dbs.AddItem(target, viewModel);
					viewModel.ReOpen(target, false);
				}
				return true;
			}
			// A copy is opened as its own cache entry, separate from the source.
			OpenDatabase(target, readOnly: false, CopiedDbDatatypes, temp: true);
			return true;
		}

		public void SetReadonly(string path, bool readOnly)
		{
			// Closes the connection, changes the file attribute and then reopens the connection
			// with the matching mode.
			ViewModel item = _dbs.GetItem(path);
			if (item != null)
			{
				item.Close();
			}
			_fileOperations.SetReadonly(path, readOnly);
			if (item != null)
			{
				item.ReOpen(path, readOnly);
			}
		}

		public async Task Send(Selection selection, IExternalDataProvider dest)
		{
			foreach (IMarkEx item in (List<IMarkEx>)selection)
			{
				// Cached connections of selected files are closed before the external provider
				// receives the selection.
				if (item is FileEx && ((ConcurrentDictionary<string, ViewModel>)_dbs).ContainsKey(item.Mark.Source))
				{
					((ConcurrentDictionary<string, ViewModel>)_dbs)[item.Mark.Source].Close();
				}
			}
			await dest.Send((List<IMarkEx>)selection);
		}

		public string ToRealPath(string path)
		{
			if (string.IsNullOrEmpty(path) || !path.ContainsCaseInvariant(Kc9.XpSl(171726)))
			{
				return path;
			}
			// The marker text is removed, one leading separator is dropped and the rest is joined
			// to _rootPath, so marker plus \sub\a$v becomes _rootPath\sub\a$v.
			string text = path.ReplaceCaseInvariant(Kc9.XpSl(171726), "", StringComparison.OrdinalIgnoreCase);
			if (text.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				text = text.Substring(1);
			}
			return Path.Combine(_rootPath, text);
		}

		public string ToQvmPath(string path)
		{
			// This is the reverse of ToRealPath, but it only applies when the path starts with
			// _rootPath; ToRealPath checks whether the marker appears anywhere.
			if (string.IsNullOrEmpty(path) || !path.StartsWithCaseInvariant(_rootPath))
			{
				return path;
			}
			string text = path.ReplaceCaseInvariant(_rootPath, "", StringComparison.OrdinalIgnoreCase);
			if (text.StartsWith(Path.DirectorySeparatorChar.ToString()))
			{
				text = text.Substring(1);
			}
			return Kc9.XpSl(171726) + text;
		}
	}
}
