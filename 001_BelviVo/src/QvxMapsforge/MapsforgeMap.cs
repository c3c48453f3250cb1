using System;
using System.IO;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Reader;

namespace QvxMapsforge
{
    /// <summary>
    /// A mapsforge map file opened for the vector map source, which reads it tile by tile.
    /// </summary>
    public class MapsforgeMap : IDisposable
    {
        private readonly MapFile _mapFile;

        public MapsforgeMap(Stream stream)
        {
            _mapFile = new MapFile(stream);
        }

        /// <summary>
        /// The ways and points of interest of the web tile x, y at the zoom level.
        /// </summary>
        public MapReadResult GetTileData(int x, int y, int level)
        {
            return _mapFile.ReadMapData(x, y, (byte)level);
        }

        public void Dispose()
        {
            _mapFile.Close();
        }
    }
}
