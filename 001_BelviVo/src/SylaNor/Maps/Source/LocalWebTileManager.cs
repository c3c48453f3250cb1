/*
 * Serves map tiles from local disk by formatting the map item's URL template into a file path and
 * returning the file's bytes. A missing file yields null.
 */
using LanraVia.Db;
using LanraVia.Tiles;
using System;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using LanraVia;

namespace SylaNor.Maps.Source
{
    public class LocalWebTileManager : IDisposable, ITileLoader
    {
        private string lastError;
        private string lastTileinfo;
        private MapItem mapItem;
        private string _url;

        public ReportProgressDelegate ReportProgress => null;
        public string LastError { 
            get { 
                return lastError; 
            }
            private set { lastError = value; }
        }
        public string LastTileInfo
        {
            get
            {
                return lastTileinfo;
            }
            private set { lastTileinfo = value; }
        }

        public MapItem MapInfo
        {
            get
            {
                return mapItem;
            }
            private set { mapItem = value; }
        }

        public LocalWebTileManager(MapItem mapItem)
        {
            MapInfo = mapItem;
            // The template is read once here, and GetTile formats this stored copy.
            _url = mapItem.Url;
        }

        public void Dispose()
        {
        }

        public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancel, bool autoFetch = false)
        {
            // Placeholders map as {0}=zoom, {1}=x, {2}=y, so a template "tiles/{0}/{1}/{2}.png"
            // with zoom 3, x 5, y 2 gives "tiles/3/5/2.png".
            var path = string.Format(_url, zoom, x, y);
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
    }
}
