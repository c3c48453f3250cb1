using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Files;

namespace BelviVo.Import
{
    /// <summary>
    /// The local files behind a path given to an import: the file itself, or the files of a folder.
    /// </summary>
    public static class PropertiesHelper
    {
        /// <summary>The full path, without the quotes a drop or a command line may put around it.</summary>
        public static string Normalize(string path)
        {
            return Path.GetFullPath(path.Trim().Trim('"'));
        }

        /// <summary>A file gives itself, a folder the files in it; a path that is neither gives null.</summary>
        public static List<FileProperties> DirectoryToFileProperties(string path)
        {
            IEnumerable<string> files;
            if (Directory.Exists(path))
                files = Directory.GetFiles(path);
            else if (File.Exists(path))
                files = new[] { path };
            else
                return null;

            return files.Select(f => new FileInfo(f)).Select(fi => new FileProperties(fi.FullName, fi.LastWriteTimeUtc, fi.Length, fi.IsReadOnly)).ToList();
        }
    }
}
