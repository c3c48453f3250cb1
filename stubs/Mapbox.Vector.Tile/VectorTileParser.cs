// Stand-in for Mapbox.Vector.Tile's parser (the library is not served): reads the protobuf of a
// Mapbox vector tile (gzip-packed or plain) into its layers.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Mapbox.Vector.Tile
{
    public static class VectorTileParser
    {
        public static List<VectorTileLayer> Parse(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] data = ms.ToArray();
            if (data.Length > 1 && data[0] == 0x1f && data[1] == 0x8b)
            {
                using (var gz = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (var plain = new MemoryStream())
                {
                    gz.CopyTo(plain);
                    data = plain.ToArray();
                }
            }
            var layers = new List<VectorTileLayer>();
            var tile = new Pbf(data, 0, data.Length);
            while (tile.Next())
            {
                if (tile.Field == 3 && tile.WireType == 2)
                    layers.Add(ReadLayer(tile.Message()));
                else
                    tile.Skip();
            }
            return layers;
        }

        static VectorTileLayer ReadLayer(Pbf pbf)
        {
            var layer = new VectorTileLayer();
            var keys = new List<string>();
            var values = new List<object>();
            var features = new List<Pbf>();
            while (pbf.Next())
            {
                switch (pbf.Field)
                {
                    case 1: layer.Name = pbf.String(); break;
                    case 2: features.Add(pbf.Message()); break;
                    case 3: keys.Add(pbf.String()); break;
                    case 4: values.Add(ReadValue(pbf.Message())); break;
                    case 5: layer.Extent = (uint)pbf.Varint(); break;
                    case 15: layer.Version = (uint)pbf.Varint(); break;
                    default: pbf.Skip(); break;
                }
            }
            foreach (var f in features)
                layer.VectorTileFeatures.Add(ReadFeature(f, keys, values));
            return layer;
        }

        static VectorTileFeature ReadFeature(Pbf pbf, List<string> keys, List<object> values)
        {
            var feature = new VectorTileFeature();
            var tags = new List<uint>();
            var geometry = new List<uint>();
            while (pbf.Next())
            {
                switch (pbf.Field)
                {
                    case 1: feature.Id = pbf.Varint().ToString(); break;
                    case 2: pbf.Packed(tags); break;
                    case 3: feature.GeometryType = (Tile.GeomType)pbf.Varint(); break;
                    case 4: pbf.Packed(geometry); break;
                    default: pbf.Skip(); break;
                }
            }
            for (int i = 0; i + 1 < tags.Count; i += 2)
                feature.Attributes.Add(new KeyValuePair<string, object>(keys[(int)tags[i]], values[(int)tags[i + 1]]));
            feature.Geometry = Decode(geometry);
            return feature;
        }

        static object ReadValue(Pbf pbf)
        {
            object value = null;
            while (pbf.Next())
            {
                switch (pbf.Field)
                {
                    case 1: value = pbf.String(); break;
                    case 2: value = BitConverter.Int32BitsToSingle((int)pbf.Fixed(4)); break;
                    case 3: value = BitConverter.Int64BitsToDouble((long)pbf.Fixed(8)); break;
                    case 4: value = (long)pbf.Varint(); break;
                    case 5: value = pbf.Varint(); break;
                    case 6: { ulong v = pbf.Varint(); value = (long)(v >> 1) ^ -(long)(v & 1); } break;
                    case 7: value = pbf.Varint() != 0; break;
                    default: pbf.Skip(); break;
                }
            }
            return value;
        }

        // The command stream: MoveTo (1) and LineTo (2) with zigzag deltas, ClosePath (7).
        static List<List<Coordinate>> Decode(List<uint> geometry)
        {
            var parts = new List<List<Coordinate>>();
            List<Coordinate> part = null;
            int x = 0, y = 0, i = 0;
            while (i < geometry.Count)
            {
                uint command = geometry[i++];
                uint id = command & 7, count = command >> 3;
                if (id == 7)
                {
                    if (part != null && part.Count > 0) part.Add(part[0]);
                    continue;
                }
                for (uint n = 0; n < count && i + 1 < geometry.Count; n++)
                {
                    x += Zigzag(geometry[i++]);
                    y += Zigzag(geometry[i++]);
                    if (id == 1)
                    {
                        part = new List<Coordinate>();
                        parts.Add(part);
                    }
                    part?.Add(new Coordinate { X = x, Y = y });
                }
            }
            return parts;
        }

        static int Zigzag(uint v) => (int)(v >> 1) ^ -(int)(v & 1);

        /// <summary>A reader of protobuf fields.</summary>
        class Pbf
        {
            readonly byte[] _data;
            int _pos;
            readonly int _end;

            public Pbf(byte[] data, int start, int end)
            {
                _data = data;
                _pos = start;
                _end = end;
            }

            public int Field { get; private set; }

            public int WireType { get; private set; }

            public bool Next()
            {
                if (_pos >= _end) return false;
                ulong key = Varint();
                Field = (int)(key >> 3);
                WireType = (int)(key & 7);
                return true;
            }

            public ulong Varint()
            {
                ulong v = 0;
                for (int shift = 0; ; shift += 7)
                {
                    if (_pos >= _end) throw new InvalidDataException("Vector tile ends inside a number");
                    byte b = _data[_pos++];
                    v |= (ulong)(b & 0x7f) << shift;
                    if (b < 0x80) return v;
                }
            }

            public ulong Fixed(int bytes)
            {
                ulong v = 0;
                for (int i = 0; i < bytes; i++) v |= (ulong)_data[_pos++] << (8 * i);
                return v;
            }

            int Length()
            {
                int len = (int)Varint();
                if (len < 0 || _pos + len > _end) throw new InvalidDataException("Vector tile field runs past its end");
                return len;
            }

            public Pbf Message()
            {
                int len = Length();
                var m = new Pbf(_data, _pos, _pos + len);
                _pos += len;
                return m;
            }

            public string String()
            {
                int len = Length();
                var s = Encoding.UTF8.GetString(_data, _pos, len);
                _pos += len;
                return s;
            }

            public void Packed(List<uint> into)
            {
                if (WireType != 2)
                {
                    into.Add((uint)Varint());
                    return;
                }
                var m = Message();
                while (m._pos < m._end) into.Add((uint)m.Varint());
            }

            public void Skip()
            {
                switch (WireType)
                {
                    case 0: Varint(); break;
                    case 1: _pos += 8; break;
                    case 2: _pos += Length(); break;
                    case 5: _pos += 4; break;
                    default: throw new InvalidDataException("Unknown protobuf wire type " + WireType);
                }
            }
        }
    }
}
