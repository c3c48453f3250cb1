using System;
using System.Globalization;
using System.IO;
using LanraVia.Geo;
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

        /// <summary>
        /// Reads a log of NMEA sentences into a track named name: each RMC sentence with a valid
        /// fix gives a point (time, position, speed in km/h, course), a GGA sentence its altitude.
        /// Null when the log holds no position.
        /// </summary>
        public static TrackEx Import(Stream stream, string name)
        {
            var segment = new Segment();
            Trackpoint last = null;
            var reader = new StreamReader(stream);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var f = line.Trim().Split('*')[0].Split(',');
                if (f[0].Length != 6 || !f[0].StartsWith("$"))
                    continue;
                var type = f[0].Substring(3);
                if (type == "RMC" && f.Length >= 10 && f[2] == "A")
                {
                    var time = DateTime.ParseExact(f[9] + f[1].Split('.')[0], "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
                    last = new Trackpoint
                    {
                        Coordinate = new Coordinate(Degrees(f[3], f[4]), Degrees(f[5], f[6]), 0, Number(f[8]), Number(f[7]) * 1.852, time),
                        Fp = segment.Count == 0
                    };
                    segment.Add(last);
                }
                else if (type == "GGA" && f.Length >= 10 && last != null && f[6] != "0")
                    last.Alt = Number(f[9]);
            }
            if (segment.Count == 0)
                return null;
            return new TrackEx(new Track { Name = name }, null) { Track = new Segments { segment } };
        }

        static double Number(string s) => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;

        /// <summary>Degrees of an NMEA angle (d)ddmm.mmmm with its hemisphere N, S, E or W.</summary>
        static double Degrees(string value, string hemisphere)
        {
            double v = Number(value);
            double deg = (int)(v / 100) + (v % 100) / 60;
            return hemisphere == "S" || hemisphere == "W" ? -deg : deg;
        }
    }
}
