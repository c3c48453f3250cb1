using System.Collections.Generic;

namespace LanraVia.Files
{
    /// <summary>
    /// File work of the program (copy, list, delete, properties); the platform may change how a
    /// file is deleted (to the recycle bin).
    /// </summary>
    public interface IFileOperations
    {
        /// <summary>Copies or moves a file; the outcome as text ("True", "False").</summary>
        string CopyFile(string sourcepathfile, string destpathfile, bool movefile, bool overwrite_if_exists);
        /// <summary>The files of a folder matching a pattern such as "*.gpx".</summary>
        List<FileProperties> GetFiles(string path, string searchPattern, bool includefileinfo, bool recursivesubdirectories);
        long GetSize(string path);
        bool FileExists(string path);
        bool DirectoryExists(string path);
        void DeleteToTrashbin(string path);
        bool IsReadonly(string path);
        void SetReadonly(string path, bool isreadonly);
        FileProperties GetFileProperties(string path);
    }
}
