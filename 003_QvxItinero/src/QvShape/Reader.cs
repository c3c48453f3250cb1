using System;
using System.IO;

namespace QvShape
{
    /// <summary>
    /// Reads the features of an ESRI shapefile (.shp): shape type, bounding box, parts and points.
    /// </summary>
    public class Reader
    {
        private readonly string _file;

        public Reader(string file)
        {
            _file = file;
        }

        /// <summary>
        /// Prints the file's shape type and bounding box, then one line for each of the first
        /// count features.
        /// </summary>
        public void DumpFeatures(int count)
        {
            using (var r = new BinaryReader(File.OpenRead(_file)))
            {
                if (BigEndian(r) != 9994)
                    throw new InvalidDataException("not a shapefile: " + _file);
                r.BaseStream.Position = 32;
                Console.WriteLine("{0}: shape type {1}, box {2}", Path.GetFileName(_file), r.ReadInt32(), Box(r));
                r.BaseStream.Position = 100;
                for (int i = 0; i < count && r.BaseStream.Position + 8 <= r.BaseStream.Length; i++)
                {
                    var number = BigEndian(r);
                    var next = r.BaseStream.Position + 2L * BigEndian(r);
                    var type = r.ReadInt32();
                    if (type == 1 || type == 11 || type == 21)
                        Console.WriteLine("#{0} type {1} point {2} {3}", number, type, r.ReadDouble(), r.ReadDouble());
                    else if (type != 0)
                    {
                        var box = Box(r);
                        var parts = type == 8 || type == 18 || type == 28 ? 1 : r.ReadInt32();
                        Console.WriteLine("#{0} type {1} box {2}, {3} parts, {4} points", number, type, box, parts, r.ReadInt32());
                    }
                    else
                        Console.WriteLine("#{0} null shape", number);
                    r.BaseStream.Position = next;
                }
            }
        }

        private static int BigEndian(BinaryReader r)
        {
            var b = r.ReadBytes(4);
            return b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3];
        }

        private static string Box(BinaryReader r)
        {
            return string.Format("{0} {1} - {2} {3}", r.ReadDouble(), r.ReadDouble(), r.ReadDouble(), r.ReadDouble());
        }
    }
}
