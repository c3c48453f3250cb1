using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LanraVia.Files
{
    /// <summary>
    /// File operations on the local file system. DeleteToTrashbin deletes for good here; a
    /// platform that has a recycle bin overrides it.
    /// </summary>
    public class BasicFileOperations : IFileOperations
    {
        /// <summary>Copies (or moves) a file, making the destination folder; false when it could not.</summary>
        public virtual bool CopyFile(string source, string dest, bool move, bool overwrite)
        {
            try
            {
                var dir = Path.GetDirectoryName(dest);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                if (move)
                {
                    if (overwrite && File.Exists(dest)) File.Delete(dest);
                    File.Move(source, dest);
                }
                else
                    File.Copy(source, dest, overwrite);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (System.UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>The files of a folder matching a pattern such as "*.qvmdb"; only their names unless fullpath.</summary>
        public virtual List<string> GetFiles(string folder, string pattern, bool recursive, bool fullpath)
        {
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) return new List<string>();
            var files = Directory.GetFiles(folder, string.IsNullOrEmpty(pattern) ? "*" : pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            return fullpath ? files.ToList() : files.Select(Path.GetFileName).ToList();
        }

        public virtual long GetSize(string path) => File.Exists(path) ? new FileInfo(path).Length : 0;

        public virtual bool FileExists(string path) => File.Exists(path);

        public virtual void DeleteToTrashbin(string path)
        {
            if (File.Exists(path)) File.Delete(path);
            else if (Directory.Exists(path)) Directory.Delete(path, true);
        }

        public virtual bool IsReadonly(string path) => File.Exists(path) && new FileInfo(path).IsReadOnly;

        public virtual void SetReadonly(string path, bool isreadonly)
        {
            if (File.Exists(path)) new FileInfo(path).IsReadOnly = isreadonly;
        }

        public virtual FileProperties GetFileProperties(string path) => new FileProperties(GetSize(path));
    }
}
