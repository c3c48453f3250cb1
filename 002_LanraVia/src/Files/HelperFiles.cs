/*
 * Static helpers for file paths: resolving a bare file name against another file's folder, picking
 * an unused numbered name next to an existing file, and testing whether a path is a directory. The
 * methods are independent and share no state.
 */
using System.IO;

namespace LanraVia.Files
{
    //------------------------------------------------------------------------

    public class HelperFiles
    {
        //------------------------------------------------------------------------

        public static string FullPath(string needfile, string alternativefile)
        {
            if (string.IsNullOrEmpty(needfile)) return string.Empty;
            // A name that already carries any folder part, relative or absolute, is returned as
            // is; only a bare name is placed in alternativefile's folder, e.g. "a.cal" with
            // "/maps/x.png" gives "/maps/a.cal".
            if (!string.IsNullOrEmpty(Path.GetDirectoryName(needfile))) return needfile;
            return Path.Combine(Path.GetDirectoryName(alternativefile), needfile);
        }

        //------------------------------------------------------------------------

        public static string RenumberFileIfExist(string file, out string renamemessage)
        {
            renamemessage = string.Empty;
            // No rename is needed when the target is free, and the message then stays empty.
            if (!File.Exists(file)) return file;
            string basefilename = Path.GetFileNameWithoutExtension(file);
            string ext = Path.GetExtension(file);
            string dir = Path.GetDirectoryName(file);
            int idx = 0;
            string filename;
            string newfile;
            // Counts up from 1 until a free name is found: if "track.gpx" and "track_1.gpx" exist,
            // the result is "track_2.gpx". The file is only looked up, not created.
            do
            {
                idx++;
                filename = basefilename + "_" + idx.ToString() + ext;
                newfile = Path.Combine(dir, filename);
            } while (File.Exists(newfile));
            renamemessage = string.Format(Localization.Ui.FileExistsRenamed, basefilename, filename);
            return newfile;
        }

        //------------------------------------------------------------------------

        public static bool IsDirectory(string path)
        {
            try
            {
                // A missing or unreadable path throws here and is reported as not a directory by
                // the catch.
                FileAttributes attr = File.GetAttributes(path);
                bool IsDir = false;
                if ((attr & FileAttributes.Directory) == FileAttributes.Directory) IsDir = true;
                return IsDir;
            }
            catch
            {
                return false;
            }
        }

        //------------------------------------------------------------------------
    }

    //------------------------------------------------------------------------
}
