// Stand-in for Proj4CSharp's EPSG lookup (Proj4CSharp is not served): the proj4 strings of the
// common EPSG codes (WGS84, Web Mercator, UTM, ETRS89, Gauss-Krueger, British National Grid).
using System.Text.RegularExpressions;

namespace Proj4CSharp
{
    internal static class Epsg
    {
        /// <summary>The proj4 string of a name such as "EPSG:32632", or null if the code is not known.</summary>
        internal static string Lookup(string name)
        {
            var m = Regex.Match(name ?? "", @"^\s*EPSG\s*:?\s*(\d+)\s*$", RegexOptions.IgnoreCase);
            if (!m.Success)
                return null;
            int code = int.Parse(m.Groups[1].Value);
            switch (code)
            {
                case 4326: return "+proj=longlat +datum=WGS84 +no_defs";
                case 4258: return "+proj=longlat +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +no_defs";
                case 4269: return "+proj=longlat +datum=NAD83 +no_defs";
                case 3857:
                case 3785:
                case 900913: return "+proj=merc +a=6378137 +b=6378137 +lat_ts=0 +lon_0=0 +x_0=0 +y_0=0 +k=1 +units=m +nadgrids=@null +no_defs";
                case 3395: return "+proj=merc +lon_0=0 +k=1 +x_0=0 +y_0=0 +datum=WGS84 +units=m +no_defs";
                case 27700: return "+proj=tmerc +lat_0=49 +lon_0=-2 +k=0.9996012717 +x_0=400000 +y_0=-100000 +datum=OSGB36 +units=m +no_defs";
            }
            if (code > 32600 && code <= 32660)
                return $"+proj=utm +zone={code - 32600} +datum=WGS84 +units=m +no_defs";
            if (code > 32700 && code <= 32760)
                return $"+proj=utm +zone={code - 32700} +south +datum=WGS84 +units=m +no_defs";
            if (code >= 25828 && code <= 25838)
                return $"+proj=utm +zone={code - 25800} +ellps=GRS80 +towgs84=0,0,0,0,0,0,0 +units=m +no_defs";
            if (code >= 31466 && code <= 31469)
            {
                int zone = code - 31464;
                return $"+proj=tmerc +lat_0=0 +lon_0={zone * 3} +k=1 +x_0={zone * 1000000 + 500000} +y_0=0 +datum=potsdam +units=m +no_defs";
            }
            return null;
        }
    }
}
