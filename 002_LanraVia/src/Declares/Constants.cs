using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Files;

namespace LanraVia.Declares
{
    /// <summary>
    /// File extensions (with their dot) and folder names of the program's own files.
    /// </summary>
    public static class Constants
    {
        public const string DATABASE_EXTENSION = ".qvmdb";
        public const string MAP_CACHE_EXTENSION = "_cache" + DATABASE_EXTENSION;
        public const string GPX_EXTENSION = ".gpx";
        public const string KML_EXTENSION = ".kml";
        public const string PACKAGE_EXTENSION = ".qmp";
        public const string ROUTING_EXTENSION = ".qmr";
        public const string ZIPFILE_EXTENSION = ".zip";
        public const string TILECACHE = "TileCache";

        /// <summary>
        /// Extensions of the files that hold maps: the map formats of Filetypes and the vector maps.
        /// </summary>
        public static readonly List<string> MAP_DOT_EXTENSIONS = Filetypes.All
            .Where(t => t.Datatypes.Contains(EnumsConsts.eDatatypes.Map))
            .Select(t => "." + t.Extension.ToLowerInvariant())
            .Concat(new[] { ".qmv", ".qmz" })
            .Distinct()
            .ToList();
    }
}
