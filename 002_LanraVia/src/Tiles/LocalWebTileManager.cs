/*
 * Serves map tiles from a folder tree on disk, laid out as zoom/column/row or as zoom/row/column
 * when rows are flipped, and declares the SQL schema of a tile database. Import scans a folder and
 * builds a MapItem whose Url is a path format string, then passes it to SetMap, which keeps the
 * map and decides whether row numbers must be inverted. GetTile fills that format string with
 * zoom, x and y and reads the file. GetAllFiles uses the image extension that Import detects, so
 * Import must run first on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using LanraVia.Db;
using LanraVia;
using System.Threading;

namespace LanraVia.Tiles
{
    public class LocalWebTileManager : IDisposable, ITileLoader
    {
        private string _url;
        private string _ext ;
        private bool _invert = false;

        public ReportProgressDelegate ReportProgress { get { return null; } }
        public string LastError { get; private set; }
        public string LastTileInfo { get; private set; }
        public MapItem MapInfo { get; private set; }

        public LocalWebTileManager(MapItem map = null)
        {
            SetMap(map);
        }

        /// <summary>
        /// A null map leaves the previous map, url and invert flag unchanged.
        /// </summary>
        private void SetMap(MapItem map)
        {
            if (map != null)
            {
                MapInfo = map;
                _url = map.Url;
                // Import writes the row folder before the column folder for a folder with flipped rows.
                if (_url.Contains(@"y/{z}/{x}") || _url.Contains(Path.Combine("{0}", "{2}", "{1}")))
                {
                    _invert = true;
                    _url = _url.Replace(@"y/{z}/{x}", "y/{x}/{y}");
                }
            }
        }

        public List<string> GetAllFiles(string foldername)
        {
            // Paths come back relative to foldername, in the same form Import builds them. Until
            // Import sets _ext, the search pattern has no extension.
            return Directory.GetFiles(foldername, "*." + _ext, SearchOption.AllDirectories).Select(d => d.Replace(foldername,"")).ToList();
        }

        public MapItem Import(string foldername, bool yinvert = false)
        {
            try
            {
                _invert = yinvert;

                // Folder names that are not numbers become -1, so after the ascending sort the
                // last entry is the highest zoom. For folders 3, 12 and tmp the list becomes -1,
                // 3, 12, and maxzoom is 12. With no subfolders, maxzoom is 0.
                var dirs = Directory.GetDirectories(foldername, "*.*").Select(d => Path.GetFileName(d)).Select(z => 
                    int.TryParse(z, out int zi) ? zi : -1
                ).ToList();

                dirs.Sort();

                var maxzoom = dirs.LastOrDefault();
                var tfolder = Path.Combine(foldername, maxzoom.ToString());
                // Throws when the chosen zoom folder is missing, for example when every folder
                // name is non-numeric and maxzoom is -1.
                if (!Directory.Exists(tfolder))
                {
                    throw new Exception("Expected to find a folder with the max zoom level but not found: "+tfolder);
                }

                // Only the max zoom folder is scanned. PNG is tried first, and JPEG only when that
                // folder holds no PNG files.
                _ext = "png";
                List<string> allfiles = Directory.GetFiles(tfolder, "*.png", SearchOption.AllDirectories).Select(d => d.Replace(foldername, "")).ToList();
                if (allfiles.Count == 0)
                {
                    allfiles = Directory.GetFiles(tfolder, "*.jpeg", SearchOption.AllDirectories).Select(d => d.Replace(foldername, "")).ToList();
                    _ext = "jpeg";
                }

                // When yinvert is set, the row folder comes before the column folder on disk. The
                // url is a format string: {0} takes the zoom, {1} x and {2} y.
                string url = (yinvert ? Path.Combine(foldername, "{0}", "{2}", "{1}") : Path.Combine(foldername, "{0}", "{1}", "{2}")) + "." + _ext;

                // The covered area is computed from the max zoom file list, using the same row
                // order flag as the url.
                var area = WebTiles.GetAreaFromFiles(allfiles, yinvert);

                var map = new MapItem()
                {
                    Name = Path.GetFileName(foldername),
                    Url = url,
                    Info = "",
                    Flags = 131072,
                    MaxZoomLevel = maxzoom
                };
                map.SetArea(area);

                // SetMap recognizes the flipped url pattern, so _invert stays true for later
                // GetTile calls.
                SetMap(map);

                return map;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void Dispose()
        {
        }

        public async Task<Byte[]> GetTile(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
        {
            // With flipped rows, y is converted by WebTile.InvertY for this zoom before it goes
            // into the path.
            if (_invert) y = WebTile.InvertY(y, zoom);
            string url = String.Format(_url, zoom, x, y);

            // A missing file yields null rather than an exception, so an absent tile is an
            // ordinary result.
            if (File.Exists(url))
            {
                return File.ReadAllBytes(url);
            }
            return null;
        }

        public byte[] GetTileBlocking(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
        {
            // Tiles are read only through GetTile. This method throws on every call.
            throw new NotSupportedException();
        }
    }

    public class MapBoxMeta
    {
        public string name { get; set; }
        public string value { get; set; }

        public static string CreateTableCommand
        {
            get
            {
                return @"CREATE TABLE IF NOT EXISTS metadata (name text, value text)";

            }
        }

        public static string CreateIndexCommand
        {
            get
            {
                // The unique index allows one row per metadata name.
                return @"CREATE UNIQUE index IF NOT EXISTS metadata_index on metadata (name)";
            }
        }
    }

    public class MapBoxTile
    {
        public Int32 zoom_level { get; set; }

        public Int32 tile_column { get; set; }

        public Int32 tile_row { get; set; }

        public byte[] tile_data { get; set; }

        public static string CreateTableCommand
        {
            get
            {
                return @"CREATE TABLE IF NOT EXISTS tiles (
    zoom_level integer,
    tile_column integer,
    tile_row integer,
    tile_data blob);";

            }
        }

        public static string CreateIndexCommand
        {
            get
            {
                // This index is not unique, so the same zoom, column and row can be stored more
                // than once. It serves lookups by that key.
                return 
                @"CREATE index IF NOT EXISTS tiles_ndx on tiles (zoom_level,tile_column,tile_row);";
            }
        }
    }


}
