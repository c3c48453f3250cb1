// Stand-in for MapsforgeSharp.Reader (MapsforgeSharp is not served): reads the header of a
// mapsforge binary map file (area, zoom levels, comment). The map data is not decoded: a tile
// reads as empty.
using System;
using System.IO;
using System.Text;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;

namespace MapsforgeSharp.Reader
{
    public class MapFileInfo
    {
        public byte ZoomLevelMin { get; internal set; }

        public byte ZoomLevelMax { get; internal set; }

        public string Comment { get; internal set; }
    }

    public class MapFile
    {
        const string Magic = "mapsforge binary OSM";

        Stream _stream;

        public MapFile(Stream stream)
        {
            _stream = stream ?? throw new ArgumentNullException(nameof(stream));
            var r = new BigEndianReader(stream);
            if (Encoding.ASCII.GetString(r.Bytes(Magic.Length)) != Magic)
                throw new InvalidDataException("Not a mapsforge map file");
            r.Int32(); // header size
            r.Int32(); // file version
            r.Int64(); // file size
            r.Int64(); // date of creation
            double minLat = r.Int32() / 1e6, minLon = r.Int32() / 1e6, maxLat = r.Int32() / 1e6, maxLon = r.Int32() / 1e6;
            BoundingBox = new BoundingBox(minLat, minLon, maxLat, maxLon);
            r.Bytes(2); // tile size
            r.String(); // projection
            byte flags = r.Bytes(1)[0];
            var info = new MapFileInfo();
            if ((flags & 0x40) != 0) { r.Int32(); r.Int32(); } // start position
            if ((flags & 0x20) != 0) r.Bytes(1); // start zoom level
            if ((flags & 0x10) != 0) r.String(); // language preference
            if ((flags & 0x08) != 0) info.Comment = r.String();
            if ((flags & 0x04) != 0) r.String(); // created by
            for (int list = 0; list < 2; list++) // tags of points of interest, then of ways
            {
                var c = r.Bytes(2);
                int count = c[0] << 8 | c[1];
                for (int i = 0; i < count; i++) r.String();
            }
            int intervals = r.Bytes(1)[0];
            info.ZoomLevelMin = byte.MaxValue;
            for (int i = 0; i < intervals; i++)
            {
                var z = r.Bytes(3); // base, min and max zoom level
                info.ZoomLevelMin = Math.Min(info.ZoomLevelMin, z[1]);
                info.ZoomLevelMax = Math.Max(info.ZoomLevelMax, z[2]);
                r.Int64(); // sub-file start
                r.Int64(); // sub-file size
            }
            if (intervals == 0) info.ZoomLevelMin = 0;
            MapFileInfo = info;
        }

        public BoundingBox BoundingBox { get; }

        public MapFileInfo MapFileInfo { get; }

        /// <summary>The ways and points of interest of a tile; the stand-in decodes none.</summary>
        public MapReadResult ReadMapData(int tileX, int tileY, byte zoomLevel)
        {
            if (_stream == null)
                throw new ObjectDisposedException(nameof(MapFile));
            return new MapReadResult();
        }

        public void Close()
        {
            _stream?.Dispose();
            _stream = null;
        }

        class BigEndianReader
        {
            readonly Stream _s;

            public BigEndianReader(Stream s) => _s = s;

            public byte[] Bytes(int n)
            {
                var b = new byte[n];
                int read = 0;
                while (read < n)
                {
                    int k = _s.Read(b, read, n - read);
                    if (k <= 0) throw new EndOfStreamException("Map file header is cut short");
                    read += k;
                }
                return b;
            }

            public int Int32()
            {
                var b = Bytes(4);
                return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
            }

            public long Int64() => (long)(uint)Int32() << 32 | (uint)Int32();

            // A string: its byte length as an unsigned variable-byte number, then UTF-8.
            public string String()
            {
                int len = 0, shift = 0;
                byte b;
                do
                {
                    b = Bytes(1)[0];
                    len |= (b & 0x7f) << shift;
                    shift += 7;
                } while ((b & 0x80) != 0);
                return Encoding.UTF8.GetString(Bytes(len));
            }
        }
    }
}
