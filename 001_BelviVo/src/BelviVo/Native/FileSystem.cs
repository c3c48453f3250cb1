using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace BelviVo.Native
{
    /// <summary>
    /// File system services of the desktop: the named mutex that shows installers and a second
    /// start that the program runs, the user's Downloads folder, and showing a file or folder in
    /// the file manager.
    /// </summary>
    public static class FileSystem
    {
        static Mutex _mutex;

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid id, uint flags, IntPtr token, out string path);

        static readonly Guid FolderDownloads = new Guid("374DE290-123F-4565-9164-39C4925E467B");

        /// <summary>Holds the program's named mutex for as long as the program runs.</summary>
        public static void CreateNamedMutex()
        {
            if (_mutex == null)
                _mutex = new Mutex(false, "BelviVo");
        }

        /// <summary>The user's Downloads folder.</summary>
        public static string GetKnownFolderLocation()
        {
            if (OperatingSystem.IsWindows() && SHGetKnownFolderPath(FolderDownloads, 0, IntPtr.Zero, out string path) == 0)
                return path;
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }

        /// <summary>
        /// Shows a file (selected in its folder) or a folder in the file manager; a path that does
        /// not exist is passed over.
        /// </summary>
        public static void OpenExistingPath(object path)
        {
            var p = (string)path;
            if (File.Exists(p))
            {
                if (OperatingSystem.IsWindows())
                    Process.Start("explorer.exe", "/select,\"" + p + "\"");
                else
                    Process.Start("xdg-open", Path.GetDirectoryName(p));
            }
            else if (Directory.Exists(p))
                Process.Start(OperatingSystem.IsWindows() ? "explorer.exe" : "xdg-open", "\"" + p + "\"");
        }
    }
}
