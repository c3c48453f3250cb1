using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace BelviVo.Native
{
    /// <summary>
    /// The file system as the Windows shell shows it: the program's instance mutex, the downloads
    /// folder, and folders or files opened in the shell.
    /// </summary>
    public static class FileSystem
    {
        static Mutex _mutex;

        /// <summary>
        /// A named mutex held while the program runs, so other processes (an installer) see that it
        /// runs.
        /// </summary>
        public static void CreateNamedMutex()
        {
            _mutex = new Mutex(false, QvxApp.OemConfig.AppName);
        }

        /// <summary>
        /// The user's downloads folder.
        /// </summary>
        public static string GetKnownFolderLocation()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
        }

        /// <summary>
        /// Opens a folder in the shell; for a file, its folder. A path that does not exist opens
        /// nothing.
        /// </summary>
        public static void OpenExistingPath(object path)
        {
            var target = (string)path;
            if (File.Exists(target))
                target = Path.GetDirectoryName(target);
            if (!Directory.Exists(target))
                return;
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
        }
    }
}
