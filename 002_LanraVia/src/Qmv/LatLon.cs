/*
 * Represents a geographic point with float coordinates and altitude, compared with a small
 * tolerance and convertible to a packed integer key or text.
 */
using System;

namespace LanraVia.Qmv
{
    public class LatLon
    {
        public float Lat { get; set; }
        public float Lon { get; set; }
        public float Alt { get; set; }

        public long ToLong
        {
            get
            {
                var faktor = 100000.0;
                // Shifts both coordinates to be non-negative, scales to five decimals, truncates
                // and joins the digit strings: Lat 1 and Lon 2 give 9100000 and 18200000, hence
                // 910000018200000.
                return long.Parse((((int)((Lat + 90) * faktor)).ToString() + ((int)((Lon + 180) * faktor)).ToString()));
            }
        }
        public override bool Equals(object obj)
        {
            var o = (LatLon)obj;
            if (o.Lat == this.Lat && o.Lon == Lon)
                return true;
            // Alt is ignored; coordinates within 0.00001 of each other count as equal.
            if ( Math.Abs(o.Lat - Lat) < 0.000010f)
            {
                if (Math.Abs(o.Lon - Lon) < 0.000010f)
                    return true;
            }
            return false;
         }

        public override string ToString()
        {
            return string.Format("Lat={0}, Lon={1}, Alt={2}m", Geo.Units.FormatDouble5US(Lat), Geo.Units.FormatDouble5US(Lon), (int)Alt);
        }
        public static LatLon Empty;
        static LatLon()
        {
            Empty = new LatLon()
            {
                Lat = 0,
                Lon = 0
            };
        }
    }
}
