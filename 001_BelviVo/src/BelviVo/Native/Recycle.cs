using System;
using System.IO;

namespace BelviVo.Native
{
    /// <summary>
    /// Moves a file or folder to the recycle bin: the Windows shell's on Windows, the desktop
    /// trash folder (XDG) elsewhere.
    /// </summary>
    public static class Recycle
    {
        public static void MoveToRecycleBin(object path)
        {
            string p = (string)path;
            if (!File.Exists(p) && !Directory.Exists(p)) return;
            if (OperatingSystem.IsWindows())
            {
                if (File.Exists(p))
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(p, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                else
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteDirectory(p, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs, Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                return;
            }
            string data = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            if (string.IsNullOrEmpty(data))
                data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
            string files = Path.Combine(data, "Trash", "files"), info = Path.Combine(data, "Trash", "info");
            Directory.CreateDirectory(files);
            Directory.CreateDirectory(info);
            string name = Path.GetFileName(p.TrimEnd(Path.DirectorySeparatorChar)), target = name;
            for (int i = 2; File.Exists(Path.Combine(files, target)) || Directory.Exists(Path.Combine(files, target)); i++)
                target = Path.GetFileNameWithoutExtension(name) + "." + i + Path.GetExtension(name);
            File.WriteAllText(Path.Combine(info, target + ".trashinfo"),
                "[Trash Info]\nPath=" + Uri.EscapeDataString(Path.GetFullPath(p)).Replace("%2F", "/") + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
            if (File.Exists(p))
                File.Move(p, Path.Combine(files, target));
            else
                Directory.Move(p, Path.Combine(files, target));
        }
    }
}
