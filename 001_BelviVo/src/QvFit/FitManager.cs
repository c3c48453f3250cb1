using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;

namespace QvFit
{
    /// <summary>
    /// Reads FIT activity files (Garmin's binary format): the record messages (number 20) with a
    /// position become the points of one track (time, position, altitude, heart rate,
    /// temperature).
    /// </summary>
    public class FitManager
    {
        static readonly DateTime FitEpoch = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);

        class Definition
        {
            public bool BigEndian;
            public ushort Global;
            public List<(byte Num, byte Size)> Fields = new List<(byte, byte)>();
            public int DeveloperBytes;
        }

        public List<IMarkEx> Marks { get; private set; } = new List<IMarkEx>();

        public Task ReadFit(string file)
        {
            return Task.Run(() =>
            {
                var data = File.ReadAllBytes(file);
                int headersize = data[0];
                if (data.Length < headersize || data[8] != '.' || data[9] != 'F' || data[10] != 'I' || data[11] != 'T')
                    throw new Exception("No FIT file: " + file);
                int end = Math.Min(data.Length, headersize + BitConverter.ToInt32(data, 4));
                var definitions = new Dictionary<int, Definition>();
                var segment = new Segment();
                uint lasttime = 0;
                int pos = headersize;
                while (pos < end)
                {
                    byte h = data[pos++];
                    if ((h & 0x80) == 0 && (h & 0x40) != 0)
                    {
                        var def = new Definition { BigEndian = data[pos + 1] == 1 };
                        def.Global = def.BigEndian ? (ushort)(data[pos + 2] << 8 | data[pos + 3]) : BitConverter.ToUInt16(data, pos + 2);
                        int count = data[pos + 4];
                        pos += 5;
                        for (int i = 0; i < count; i++, pos += 3)
                            def.Fields.Add((data[pos], data[pos + 1]));
                        if ((h & 0x20) != 0)
                        {
                            int devcount = data[pos++];
                            for (int i = 0; i < devcount; i++, pos += 3)
                                def.DeveloperBytes += data[pos + 1];
                        }
                        definitions[h & 0x0F] = def;
                        continue;
                    }
                    var compressed = (h & 0x80) != 0;
                    var d = definitions[compressed ? (h >> 5) & 0x03 : h & 0x0F];
                    if (compressed)
                    {
                        uint offset = (uint)(h & 0x1F);
                        lasttime = (lasttime & ~0x1Fu) + offset + (offset < (lasttime & 0x1F) ? 0x20u : 0u);
                    }
                    var values = new Dictionary<byte, long>();
                    foreach (var (num, size) in d.Fields)
                    {
                        if (size == 1 || size == 2 || size == 4)
                            values[num] = Read(data, pos, size, d.BigEndian);
                        pos += size;
                    }
                    pos += d.DeveloperBytes;
                    if (values.TryGetValue(253, out long ts))
                        lasttime = (uint)ts;
                    if (d.Global != 20 || !values.TryGetValue(0, out long lat) || !values.TryGetValue(1, out long lon) || (int)lat == int.MaxValue)
                        continue;
                    var tp = new Trackpoint { Coordinate = new Coordinate((int)lat * (180.0 / 2147483648.0), (int)lon * (180.0 / 2147483648.0)), Datetime = FitEpoch.AddSeconds(lasttime), Fp = segment.Count == 0 };
                    if (values.TryGetValue(78, out long ealt) && (uint)ealt != uint.MaxValue)
                        tp.Alt = (uint)ealt / 5.0 - 500;
                    else if (values.TryGetValue(2, out long alt) && (ushort)alt != ushort.MaxValue)
                        tp.Alt = (ushort)alt / 5.0 - 500;
                    if (values.TryGetValue(3, out long hr) && (byte)hr != byte.MaxValue)
                        tp.HeartBeatsPerMinute = (byte)hr;
                    if (values.TryGetValue(13, out long temp) && (sbyte)temp != sbyte.MaxValue)
                        tp.Temperature = (sbyte)temp;
                    segment.Add(tp);
                }
                Marks = new List<IMarkEx>();
                if (segment.Count > 0)
                    Marks.Add(new TrackEx(new Track { Name = Path.GetFileNameWithoutExtension(file) }, null) { Track = new Segments { segment } });
            });
        }

        static long Read(byte[] data, int pos, int size, bool bigendian)
        {
            long v = 0;
            for (int i = 0; i < size; i++)
                v |= (long)data[pos + (bigendian ? size - 1 - i : i)] << (8 * i);
            return v;
        }
    }
}
