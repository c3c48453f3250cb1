/*
 * Converts paths between a virtual form that starts with "/qvm/" and real paths under the
 * platform's app-data root folder, and finds a file on disk from either form. ToRealPath and
 * ToQvmPath undo each other for paths inside the root. FindLocalFile tries the path as given and
 * then its real form. After that it tries the path under the root, under "map" and under
 * "routing", and last it searches the whole root tree by file name. Every root is read from
 * PlatformDependant on each access.
 */
using System;
using System.IO;
using System.Linq;

namespace LanraVia.Files
{
    public class Rootfolder
    {
        private static string _rootFolder
        {
            get
            {
                return PlatformDependant.AppDataRootFolder;
            }
        }

        
        private static string _rootFolderMap
        {
            get
            {
                return Path.Combine(PlatformDependant.AppDataRootFolder, "map");
            }
        }

        
        private static string _rootFolderRouting
        {
            get
            {
                return Path.Combine(PlatformDependant.AppDataRootFolder, "routing");
            }
        }

         
        /// <summary>
        /// Example: "/qvm/test/a.qvnet" loses "/qvm/" and becomes "test/a.qvnet", which is then
        /// joined to the root folder. Empty or null input, or a path without "/qvm/", is returned
        /// unchanged.
        /// </summary>
        public static string ToRealPath(string qvmpath)
        {
            if (string.IsNullOrEmpty(qvmpath))
                return qvmpath;

            if (!qvmpath.ContainsCaseInvariant(@"/qvm/"))
                return qvmpath;

            var tmp = qvmpath.ReplaceCaseInvariant(@"/qvm/", "", StringComparison.OrdinalIgnoreCase);
            //serwer zwróci ścieżkę nazywając root folder qvm, a nie jego nazwą, np na serwerze
            //to qvm//test/kilometraz/il_wielkopolskie.qvnet
            //dlatego usuwamy pierwszy katalog
            if (tmp.StartsWith(Path.DirectorySeparatorChar.ToString()))
                tmp = tmp.Substring(1);

            // Turns any doubled forward slash left by the join into the platform separator.
            return Path.Combine(_rootFolder, tmp).Replace("//", Path.DirectorySeparatorChar.ToString());
        }

        /// <summary>
        /// Only paths that start with the root folder, ignoring case, are converted. For a root R,
        /// the path "R/map/x" becomes "/qvm/map/x", and any other path is returned as it is.
        /// </summary>
        public static string ToQvmPath(string realpath)
        {
            if (string.IsNullOrEmpty(realpath))
                return realpath;

            if (!realpath.StartsWithCaseInvariant(_rootFolder))
                return realpath;

            var tmp = realpath.ReplaceCaseInvariant(_rootFolder, "", StringComparison.OrdinalIgnoreCase);
            if (tmp.StartsWith(Path.DirectorySeparatorChar.ToString()))
                tmp = tmp.Substring(1);

            return @"/qvm/" + tmp;
        }

        
        /// <summary>
        /// Returns the first existing candidate in a fixed order, or null when none exists. Null or
        /// empty input is returned unchanged.
        /// </summary>
        public static string FindLocalFile(string pathfile)
        {
            if (string.IsNullOrEmpty(pathfile))
                return pathfile;

            if (File.Exists(pathfile))
                return pathfile;

            pathfile = ToRealPath(pathfile);
            if (File.Exists(pathfile))
                return pathfile;


            var fname = Path.GetFileName(pathfile);

            //szukaj w qvm
            var candidate = Path.Combine(_rootFolder, pathfile);
            if (File.Exists(candidate))
                return candidate;

            //szukaj w qvm/map
            candidate = Path.Combine(_rootFolderMap, pathfile);
            if (File.Exists(candidate))
                return candidate;

            //szukaj w qvm/rpouting
            candidate = Path.Combine(_rootFolderRouting, pathfile);
            if (File.Exists(candidate))
                return candidate;

            //szukaj wszedzie w qvm
            var res = Directory.GetFiles(_rootFolder, fname, SearchOption.AllDirectories);
            // When several files have the same name, the first one listed is returned.
            if (!string.IsNullOrEmpty(res?.FirstOrDefault()))
                return res[0];


            return null;
        }
        
        
    }
}
