using System.Globalization;
using System.Text.RegularExpressions;
using LanraVia.Db;

namespace LanraVia.Gps
{
    /// <summary>
    /// NMEA position data.
    /// </summary>
    public static class NMEA
    {
        /// <summary>
        /// State of a received position line.
        /// </summary>
        public enum eStatus
        {
            no_fix,
            qvpos_ok
        }

        /// <summary>
        /// True for an NMEA sentence: "$", talker and type, fields, and when it has one, a
        /// checksum "*hh" that matches (XOR of the characters between "$" and "*").
        /// </summary>
        public static bool IsNmea(string line)
        {
            if (string.IsNullOrEmpty(line)) return false;
            line = line.Trim();
            if (line.Length < 6 || line[0] != '$' || line.IndexOf(',') < 6) return false;
            int star = line.IndexOf('*');
            if (star < 0) return true;
            int sum = 0;
            for (int i = 1; i < star; i++) sum ^= line[i];
            return star + 3 == line.Length && int.TryParse(line.Substring(star + 1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int given) && given == sum;
        }

        static readonly Regex _latlon = new Regex(@"(-?\d+(?:\.\d+)?)\s*,\s*(-?\d+(?:\.\d+)?)");

        /// <summary>
        /// Takes the first "lat,lon" pair of a position text into pos: decimal degrees, or with
        /// nmea set degrees and minutes as NMEA writes them (ddmm.mmmm, dddmm.mmmm). no_fix when
        /// the text holds no pair or it lies outside the world.
        /// </summary>
        public static eStatus ParseWp(Waypoint pos, string text, bool nmea)
        {
            var m = _latlon.Match(text ?? "");
            if (!m.Success)
                return eStatus.no_fix;
            double lat = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            double lon = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
            if (nmea)
            {
                lat = (int)(lat / 100) + (lat % 100) / 60;
                lon = (int)(lon / 100) + (lon % 100) / 60;
            }
            if (lat < -90 || lat > 90 || lon < -180 || lon > 180)
                return eStatus.no_fix;
            pos.Lat = lat;
            pos.Lon = lon;
            return eStatus.qvpos_ok;
        }
    }
}
