using System.Collections.Generic;
using LanraVia.Db;

namespace LanraVia.Navi
{
    /// <summary>
    /// Reads the encoded polylines of Google's directions: per point the differences of latitude
    /// and longitude in 1e-5 degrees, zig-zag signed, in groups of 5 bits (63 added to each char).
    /// </summary>
    public static class GooglePoly
    {
        public static List<IMarkPoint> DecodePolyline(string encoded)
        {
            var points = new List<IMarkPoint>();
            if (string.IsNullOrEmpty(encoded)) return points;
            int index = 0, lat = 0, lon = 0;
            while (index < encoded.Length)
            {
                lat += NextValue(encoded, ref index);
                lon += NextValue(encoded, ref index);
                points.Add(new Trackpoint { Lat = lat / 1e5, Lon = lon / 1e5 });
            }
            return points;
        }

        static int NextValue(string encoded, ref int index)
        {
            int result = 0, shift = 0, b;
            do
            {
                b = index < encoded.Length ? encoded[index++] - 63 : 0;
                result |= (b & 0x1f) << shift;
                shift += 5;
            } while (b >= 0x20);
            return (result & 1) != 0 ? ~(result >> 1) : result >> 1;
        }
    }
}
