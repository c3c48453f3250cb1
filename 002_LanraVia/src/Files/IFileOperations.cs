using System.Collections.Generic;

namespace LanraVia.Files
{
    /// <summary>
    /// File work of the program (copy, list, delete, properties); the platform may change how a
    /// file is deleted (to the recycle bin).
    /// </summary>
    public interface IFileOperations
    {
        bool CopyFile(string source, string dest, bool move, bool overwrite);
        List<string> GetFiles(string folder, string pattern, bool recursive, bool fullpath);
        long GetSize(string path);
        bool FileExists(string path);
        void DeleteToTrashbin(string path);
        bool IsReadonly(string path);
        void SetReadonly(string path, bool isreadonly);
        FileProperties GetFileProperties(string path);
    }
}
