/*
 * Implements the database-and-files interface for this application. A small part of it works: the
 * database list comes from the injected database operations, the root folders come from QvxApp,
 * file listing goes to the injected file operations, and basic file and folder work calls
 * System.IO directly. Every other member throws NotSupportedException, so callers may use only the
 * working subset.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using BelviVo.Settings;
using LanraVia.Db;
using LanraVia.Files;
using SQLite;

namespace BelviVo.Packages
{
    class AllMyData : IAllDatatabases
    {

        /// <summary>
        /// Each get builds a new ObservableCollection from _dbOperations.AllDbs. Adding to or
        /// removing from the returned collection therefore never changes the source list, and the
        /// empty setter throws away any assignment.
        /// </summary>
        public ObservableCollection<ViewModel> AllDBs { get=> new ObservableCollection<ViewModel>(_dbOperations.AllDbs); set { } }

        public string RootFolder => QvxApp.HomeDir;
        public string RootFolderPackages => QvxApp.PackageRoot;

        /// <summary>
        /// Both fields are set once in the constructor and never reassigned.
        /// </summary>
        IDbOperations _dbOperations;
        private IFileOperations _fileOperarions;

        public AllMyData(IDbOperations dbOperations, IFileOperations fileOperations, string s)
        {
            _dbOperations = dbOperations;
            _fileOperarions = fileOperations;
        }

        /// <summary>
        /// File.Exists returns false on a null, empty or invalid path, or when access is denied, so
        /// false does not always mean the file is absent.
        /// </summary>
        public bool GetFileExists(string file)
        {
            return System.IO.File.Exists(file);
        }

        /// <summary>
        /// Opens the file synchronously, and OpenRead throws if the file is missing. The caller
        /// owns the returned stream and must dispose it.
        /// </summary>
        public async Task<Stream> GetReadFileStream(string file)
        {
            return System.IO.File.OpenRead(file);
        }

        /// <summary>
        /// When justAdmin is true, the directory may be created: the result is whatever
        /// Helper.TryCreateDirectory returns, given an empty second argument. When it is false, the
        /// method only checks whether the directory exists and creates nothing.
        /// </summary>
        public bool GetDirExist(string dir, bool justAdmin)
        {
            if (justAdmin) return Helper.TryCreateDirectory(dir, "");
            return System.IO.Directory.Exists(dir);
        }

        /// <summary>
        /// File.Create creates a new file, or cuts an existing one to zero length, and returns a
        /// writable stream that the caller must dispose.
        /// </summary>
        public async Task<Stream> GetWriteFileStream(string file)
        {
            return System.IO.File.Create(file);
        }

        /// <summary>
        /// Any exception turns into false. File.Delete does not throw when the file is missing, so
        /// a missing file still returns true.
        /// </summary>
        public bool DeleteFile(string path)
        {
            try
            {
                System.IO.File.Delete(path);

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// With recursive false, Directory.Delete throws on a folder that is not empty, so the
        /// result is false. A folder that does not exist also gives false.
        /// </summary>
        public bool DeleteFolder(string path, bool recursive)
        {
            try
            {
                System.IO.Directory.Delete(path, recursive);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Failures are swallowed, so the caller cannot tell whether the timestamp was set.
        /// </summary>
        public void SetFileLastWriteTime(string path, DateTime dateTime)
        {
            try
            {
                System.IO.File.SetLastWriteTime(path, dateTime);
            }
            catch (Exception e)
            {
            }
        }

        public ViewModel Import(string path)
        {
            return null;
        }

        public List<string> GetFiles(string dir, string searchPattern, bool returnDirectoriesInList)
        {
            // Passes false as the third option to the file operations, then keeps only each
            // result's LocalPathFile path.
            return _fileOperarions.GetFiles(dir, searchPattern, false, returnDirectoriesInList).Select(f => f.LocalPathFile).ToList();
        }

        public List<string> AllDBsNames()
        {
            // This member and each one after it throw NotSupportedException, so only the members
            // above are usable on this type.
            throw new NotSupportedException();
        }



        public void BroadcastNewFile(string newFileName)
        {
            throw new NotSupportedException();
        }

        public string CopyFile(string src, string target, bool overwrite, bool move)
        {
            throw new NotSupportedException();
        }

        public string CreateFileName(string title, string dir, bool addDate)
        {
            throw new NotSupportedException();
        }

        public ViewModel CreateStandardDb(string filename, EnumsConsts.eDatatypes datatype)
        {
            throw new NotSupportedException();
        }

        public ViewModel CreateStandardDb(string title, string path, string filename, EnumsConsts.eDatatypes datatype, bool download)
        {
            throw new NotSupportedException();
        }

        public bool Delete(ViewModel dbToDelete)
        {
            throw new NotSupportedException();
        }

        public void Dispose()
        {
            throw new NotSupportedException();
        }

        public string FilenameInData(string localFile)
        {
            throw new NotSupportedException();
        }

        public long GetFileSize(string filepath)
        {
            throw new NotSupportedException();
        }

        public ViewModel GetMapCache(string localPath)
        {
            throw new NotSupportedException();
        }

        public string GetMapCacheName(string title, out long minimumMbSqlite)
        {
            throw new NotSupportedException();
        }

        public SQLiteConnectionEx OpenNewSqliteDb(string path, bool v)
        {
            throw new NotSupportedException();
        }

        public ViewModel RenameDb(ViewModel db, string newTitle)
        {
            throw new NotSupportedException();
        }

        public void UpdateDBsInfo()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// These getters throw on every read, including reads made through data binding.
        /// </summary>
        public string RootFolderDbs => throw new NotSupportedException();

        public string RootFolderMaps => throw new NotSupportedException();

        public string RootFolderGpx => throw new NotSupportedException();

        public string RootFolderPic => throw new NotSupportedException();

        public string RootFolderRouting => throw new NotSupportedException();

        /// <summary>
        /// Both the getter and the setter throw, so these properties can be neither read nor
        /// assigned.
        /// </summary>
        public ViewModel ActiveDb { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ViewModel GpsOnlineLogs { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ViewModel SharedLocations { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ViewModel MyData { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public ViewModel SelectedDb { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public Categorie SelectedCat { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public ViewModel OnlineMapsAndPois { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public string DownloadDir { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
    }
}
