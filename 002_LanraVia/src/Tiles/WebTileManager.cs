using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using LanraVia.Db;

namespace LanraVia.Tiles
{
    /// <summary>
    /// Loads the tiles of an online map: from its tile cache when the tile is there, else from
    /// the map's server (and then keeps it in the cache). The map's Url is the tile address with
    /// {0} for the server (a, b or c), {1} x, {2} y, {3} the zoom level, and {name} for a value
    /// of the map's Params ("name=value;..."). Without a map only the cache is read.
    /// </summary>
    public class WebTileManager : ITileLoader, IDisposable
    {
        readonly MapItem _map;
        readonly ViewModel _cache;
        readonly SQLiteConnectionEx _connection;
        readonly ReportProgressDelegate _reportProgress;
        readonly bool _vectorTiles;
        int _server;

        public WebTileManager(MapItem map, ViewModel cache, ReportProgressDelegate reportProgress, bool vectorTiles)
        {
            _map = map;
            _cache = cache;
            _reportProgress = reportProgress;
            _vectorTiles = vectorTiles;
        }

        /// <summary>
        /// Reads the tiles of a tile cache database only.
        /// </summary>
        public WebTileManager(SQLiteConnectionEx connection)
        {
            _connection = connection;
        }

        public string LastError { get; private set; }
        public string LastTileInfo { get; private set; }

        public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
        {
            var cached = _cache != null ? _cache.GetMapTile(zoom, x, y)
                : _connection?.Table<MapTile>().Where(t => t.Z == zoom && t.X == x && t.Y == y).FirstOrDefault();
            if (cached?.Tile != null)
                return cached.Tile;
            if (string.IsNullOrEmpty(_map?.Url) || cancellationtoken.IsCancellationRequested)
                return null;

            var url = TileUrl(x, y, zoom);
            LastTileInfo = url;
            var result = await HelperWeb.DownloadAsyncResult(url, HelperWeb.eWhat.image).ConfigureAwait(false);
            if (!result.IsOk || result.ResultAsBytes == null || result.ResultAsBytes.Length == 0)
            {
                LastError = result.ErrorMessage;
                _reportProgress?.Invoke(url + " " + result.ErrorMessage, eReportStatus.Error, 0);
                return null;
            }
            _cache?.SaveMapTile(zoom, x, y, result.ResultAsBytes);
            return result.ResultAsBytes;
        }

        string TileUrl(int x, int y, int zoom)
        {
            var server = "abc"[_server++ % 3].ToString();
            var url = _map.Url.Replace("{0}", server).Replace("{1}", x.ToString()).Replace("{2}", y.ToString()).Replace("{3}", zoom.ToString());
            foreach (var param in (_map.Params ?? "").Split(new[] { ';', '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = param.Split(new[] { '=' }, 2);
                if (kv.Length == 2)
                    url = url.Replace("{" + kv[0].Trim() + "}", kv[1].Trim());
            }
            return url;
        }

        public void Dispose()
        {
        }
    }
}
