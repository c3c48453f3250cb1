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
        /// <summary>Copies (or moves) a file, making the destination folder; "False" when it could not.</summary>
        public virtual string CopyFile(string sourcepathfile, string destpathfile, bool movefile, bool overwrite_if_exists)
        {
            try
            {
                var dir = Path.GetDirectoryName(destpathfile);
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                if (movefile)
                {
                    if (overwrite_if_exists && File.Exists(destpathfile)) File.Delete(destpathfile);
                    File.Move(sourcepathfile, destpathfile);
                }
                else
                    File.Copy(sourcepathfile, destpathfile, overwrite_if_exists);
                return true.ToString();
            }
            catch (IOException)
            {
                return false.ToString();
            }
            catch (System.UnauthorizedAccessException)
            {
                return false.ToString();
            }
        }

        /// <summary>
        /// The files of a folder matching a pattern such as "*.qvmdb", with their write time, size
        /// and read-only flag when includefileinfo is set.
        /// </summary>
        public virtual List<FileProperties> GetFiles(string path, string searchPattern, bool includefileinfo, bool recursivesubdirectories)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path)) return new List<FileProperties>();
            var files = Directory.GetFiles(path, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, recursivesubdirectories ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            return files.Select(f =>
            {
                if (!includefileinfo) return new FileProperties(f);
                var fi = new FileInfo(f);
                return new FileProperties(f, fi.LastWriteTimeUtc, fi.Length, fi.IsReadOnly);
            }).ToList();
        }

        public virtual long GetSize(string path) => File.Exists(path) ? new FileInfo(path).Length : 0;

        public virtual bool FileExists(string path) => File.Exists(path);

        public virtual bool DirectoryExists(string path) => Directory.Exists(path);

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
