// Stand-in for Proj4CSharp's parameter tables (Proj4CSharp is not served): the projections the
// stand-in reads, with the parameters each takes, and a hint text and choices for a parameter.
using System.Collections.Generic;
using System.Linq;

namespace Proj4CSharp
{
    public static class Parameters
    {
        /// <summary>A projection by its proj4 name, with its parameters and their defaults.</summary>
        public class Projdef
        {
            public Projdef(string proj)
            {
                Proj = proj;
                ProjParams = AllProjectionsDatum.FirstOrDefault(p => p.Proj == proj)?.ProjParams ?? "+proj=" + proj;
            }

            internal Projdef(string proj, string projParams)
            {
                Proj = proj;
                ProjParams = projParams;
            }

            public string Proj { get; }

            public string ProjParams { get; }

            public override string ToString() => Proj;
        }

        /// <summary>Every projection, the geographic one with the datum parameters first.</summary>
        public static readonly List<Projdef> AllProjectionsDatum = new List<(string, string)>
        {
            ("longlat", "+proj=longlat +ellps=WGS84 +datum=WGS84 +towgs84=0,0,0,0,0,0,0 +a=6378137 +rf=298.257223563 +no_defs"),
            ("utm", "+proj=utm +zone=32 +south"),
            ("tmerc", "+proj=tmerc +lat_0=0 +lon_0=9 +k=1 +x_0=3500000 +y_0=0"),
            ("merc", "+proj=merc +lat_ts=0 +lon_0=0 +k=1 +x_0=0 +y_0=0"),
            ("lcc", "+proj=lcc +lat_1=49 +lat_2=46 +lat_0=47.5 +lon_0=13.33333333333333 +x_0=400000 +y_0=400000"),
            ("aea", "+proj=aea +lat_1=29.5 +lat_2=45.5 +lat_0=37.5 +lon_0=-96 +x_0=0 +y_0=0"),
            ("sterea", "+proj=sterea +lat_0=52.15616055555555 +lon_0=5.38763888888889 +k=0.9999079 +x_0=155000 +y_0=463000"),
            ("somerc", "+proj=somerc +lat_0=46.9524055555556 +lon_0=7.43958333333333 +k_0=1 +x_0=600000 +y_0=200000"),
            ("cass", "+proj=cass +lat_0=0 +lon_0=0 +x_0=0 +y_0=0"),
            ("laea", "+proj=laea +lat_0=52 +lon_0=10 +x_0=4321000 +y_0=3210000"),
            ("poly", "+proj=poly +lat_0=0 +lon_0=0 +x_0=0 +y_0=0"),
        }.Select(p => new Projdef(p.Item1, p.Item2)).ToList();

        static readonly Dictionary<string, string> Hints = new Dictionary<string, string>
        {
            { "proj", "Projection name" },
            { "zone", "UTM zone, 1 to 60" },
            { "south", "UTM zone on the southern hemisphere" },
            { "lat_0", "Latitude of origin in degrees" },
            { "lon_0", "Central meridian in degrees" },
            { "lat_1", "First standard parallel in degrees" },
            { "lat_2", "Second standard parallel in degrees" },
            { "lat_ts", "Latitude of true scale in degrees" },
            { "k", "Scale factor at the origin" },
            { "k_0", "Scale factor at the origin" },
            { "x_0", "False easting" },
            { "y_0", "False northing" },
            { "ellps", "Ellipsoid: WGS84, GRS80, bessel, intl, clrk66, clrk80, krass, airy, sphere" },
            { "datum", "Datum: WGS84, NAD83, potsdam, hermannskogel, OSGB36" },
            { "towgs84", "Shift to WGS84: dx,dy,dz or dx,dy,dz,rx,ry,rz,ppm" },
            { "a", "Semi-major axis in metres" },
            { "b", "Semi-minor axis in metres" },
            { "rf", "Inverse flattening" },
            { "R", "Radius of a sphere in metres" },
            { "units", "Unit: m, km, ft, us-ft" },
            { "to_meter", "Metres per unit" },
            { "no_defs", "Use no defaults file" },
            { "wktext", "Keep the parameters as written" },
        };

        /// <summary>A short help text for a parameter, or "" if there is none.</summary>
        public static string ParameterHint(string key)
        {
            return key != null && Hints.TryGetValue(key, out var hint) ? hint : "";
        }

        /// <summary>The values a parameter offers to pick from (empty if it takes free text).</summary>
        public static List<string> ParameterValuesList(string key)
        {
            switch (key)
            {
                case "no_defs":
                case "wktext":
                    return new List<string> { "true" };
                case "towgs84":
                    return new List<string> { "0,0,0,0,0,0,0", "598.1,73.7,418.2,0.202,0.045,-2.455,6.7", "577.326,90.129,463.919,5.137,1.474,5.297,2.4232", "446.448,-125.157,542.06,0.1502,0.247,0.8421,-20.4894" };
                default:
                    return new List<string>();
            }
        }
    }
}
