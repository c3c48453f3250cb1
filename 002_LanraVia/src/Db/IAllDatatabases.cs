using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// All databases and data folders of the user, with the file work the package and download
    /// code needs.
    /// </summary>
    public interface IAllDatatabases : IDisposable
    {
        ObservableCollection<ViewModel> AllDBs { get; set; }
        string RootFolder { get; }
        string RootFolderPackages { get; }
        string RootFolderDbs { get; }
        string RootFolderMaps { get; }
        string RootFolderGpx { get; }
        string RootFolderPic { get; }
        string RootFolderRouting { get; }
        ViewModel ActiveDb { get; set; }
        ViewModel GpsOnlineLogs { get; set; }
        ViewModel SharedLocations { get; set; }
        ViewModel MyData { get; set; }
        ViewModel SelectedDb { get; set; }
        Categorie SelectedCat { get; set; }
        ViewModel OnlineMapsAndPois { get; set; }
        string DownloadDir { get; set; }
        bool GetFileExists(string file);
        Task<Stream> GetReadFileStream(string file);
        bool GetDirExist(string dir, bool isCreateIfMissing = false);
        Task<Stream> GetWriteFileStream(string file);
        bool DeleteFile(string path);
        bool DeleteFolder(string path, bool recursive = true);
        void SetFileLastWriteTime(string path, DateTime dateTime);
        ViewModel Import(string path);
        List<string> GetFiles(string dir, string searchPattern, bool returnDirectoriesInList);
        List<string> AllDBsNames();
        void BroadcastNewFile(string newFileName);
        string CopyFile(string src, string target, bool overwrite, bool move);
        string CreateFileName(string title, string dir, bool addDate);
        ViewModel CreateStandardDb(string filename, EnumsConsts.eDatatypes datatype);
        ViewModel CreateStandardDb(string title, string path, string filename, EnumsConsts.eDatatypes datatype, bool download);
        bool Delete(ViewModel dbToDelete);
        string FilenameInData(string localFile);
        long GetFileSize(string filepath);
        ViewModel GetMapCache(string localPath);
        string GetMapCacheName(string title, out long minimumMbSqlite);
        SQLiteConnectionEx OpenNewSqliteDb(string path, bool v = false);
        ViewModel RenameDb(ViewModel db, string newTitle);
        void UpdateDBsInfo();
    }
}
