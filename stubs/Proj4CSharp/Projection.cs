// Stand-in for Proj4CSharp's projection (Proj4CSharp is not served): reads a proj4 string into a
// ProjNET coordinate system (by way of WKT) and converts points with ProjNET's transformations.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Projections;
using ProjNet.CoordinateSystems.Transformations;

namespace Proj4CSharp
{
    internal class Projection : IProjection
    {
        // Ellipsoids by proj4 name: semi-major axis, inverse flattening (0 for a sphere).
        static readonly Dictionary<string, double[]> Ellipsoids = new Dictionary<string, double[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "WGS84", new[] { 6378137.0, 298.257223563 } },
            { "GRS80", new[] { 6378137.0, 298.257222101 } },
            { "bessel", new[] { 6377397.155, 299.1528128 } },
            { "intl", new[] { 6378388.0, 297.0 } },
            { "clrk66", new[] { 6378206.4, 294.9786982139 } },
            { "clrk80", new[] { 6378249.145, 293.465 } },
            { "krass", new[] { 6378245.0, 298.3 } },
            { "airy", new[] { 6377563.396, 299.3249646 } },
            { "sphere", new[] { 6370997.0, 0.0 } },
        };

        // Datums by proj4 name: ellipsoid and shift to WGS84.
        static readonly Dictionary<string, string[]> Datums = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "WGS84", new[] { "WGS84", "0,0,0,0,0,0,0" } },
            { "NAD83", new[] { "GRS80", "0,0,0,0,0,0,0" } },
            { "potsdam", new[] { "bessel", "598.1,73.7,418.2,0.202,0.045,-2.455,6.7" } },
            { "hermannskogel", new[] { "bessel", "577.326,90.129,463.919,5.137,1.474,5.297,2.4232" } },
            { "OSGB36", new[] { "airy", "446.448,-125.157,542.06,0.1502,0.247,0.8421,-20.4894" } },
        };

        static readonly Dictionary<string, double> Units = new Dictionary<string, double>(StringComparer.OrdinalIgnoreCase)
        {
            { "m", 1.0 }, { "km", 1000.0 }, { "ft", 0.3048 }, { "us-ft", 1200.0 / 3937.0 },
        };

        static readonly CoordinateSystemFactory CsFactory = new CoordinateSystemFactory();
        static readonly CoordinateTransformationFactory CtFactory = new CoordinateTransformationFactory();

        readonly CoordinateSystem _cs;
        readonly Dictionary<IProjection, MathTransform> _transforms = new Dictionary<IProjection, MathTransform>();

        static Projection()
        {
            ProjectionsRegistry.Register("Swiss_Oblique_Cylindrical", typeof(SwissObliqueCylindrical));
        }

        public Projection(string projparams)
        {
            InitParameter = projparams?.Trim() ?? throw new ArgumentNullException(nameof(projparams));
            _cs = CsFactory.CreateFromWkt(ToWkt(Proj4CSharp.SplitParametersValues(InitParameter)));
        }

        public string InitParameter { get; }

        bool IsGeographic => _cs is GeographicCoordinateSystem;

        public void Transform(IProjection dst, int count, int offset, double[] x, double[] y, double[] z)
        {
            var target = (Projection)dst;
            MathTransform t;
            lock (_transforms)
            {
                if (!_transforms.TryGetValue(dst, out t))
                    _transforms[dst] = t = CtFactory.CreateFromCoordinateSystems(_cs, target._cs).MathTransform;
            }
            for (int i = offset; i < offset + count; i++)
            {
                double a = x[i], b = y[i], h = z == null ? 0 : z[i];
                if (IsGeographic)
                {
                    a *= Proj4CSharp.RAD_TO_DEG;
                    b *= Proj4CSharp.RAD_TO_DEG;
                }
                t.Transform(ref a, ref b, ref h);
                if (target.IsGeographic)
                {
                    a *= Proj4CSharp.DEG_TO_RAD;
                    b *= Proj4CSharp.DEG_TO_RAD;
                }
                x[i] = a;
                y[i] = b;
                if (z != null) z[i] = h;
            }
        }

        static string ToWkt(Dictionary<string, string> p)
        {
            string Get(string key, string fallback = null) => p.TryGetValue(key, out var v) ? v : fallback;
            double Num(string key, double fallback) => p.TryGetValue(key, out var v) ? Proj4CSharp.Number(v) : fallback;

            if (!p.TryGetValue("proj", out string proj))
                throw new ArgumentException("No +proj parameter");

            // ellipsoid and datum shift
            string towgs84 = Get("towgs84");
            string ellps = Get("ellps");
            string datum = Get("datum");
            if (datum != null)
            {
                if (!Datums.TryGetValue(datum, out var d))
                    throw new ArgumentException("Unknown datum " + datum);
                ellps = ellps ?? d[0];
                towgs84 = towgs84 ?? d[1];
            }
            double a, rf;
            if (p.ContainsKey("R"))
            {
                a = Num("R", 0);
                rf = 0;
            }
            else
            {
                if (!Ellipsoids.TryGetValue(ellps ?? "WGS84", out double[] e))
                    throw new ArgumentException("Unknown ellipsoid " + ellps);
                a = Num("a", e[0]);
                rf = e[1];
                if (p.ContainsKey("rf")) rf = Num("rf", rf);
                else if (p.ContainsKey("b")) rf = Num("b", 0) == a ? 0 : a / (a - Num("b", 0));
                else if (p.ContainsKey("a") && ellps == null) rf = 0;
            }
            var geog = new StringBuilder();
            geog.Append("GEOGCS[\"").Append(ellps ?? "user").Append("\",DATUM[\"").Append(datum ?? ellps ?? "user").Append("\",SPHEROID[\"")
                .Append(ellps ?? "user").Append("\",").Append(W(a)).Append(',').Append(W(rf)).Append(']');
            if (towgs84 != null)
            {
                var shift = towgs84.Split(',');
                if (shift.Length != 3 && shift.Length != 7)
                    throw new ArgumentException("towgs84 needs 3 or 7 values");
                geog.Append(",TOWGS84[").Append(string.Join(",", Array.ConvertAll(shift, s => W(Proj4CSharp.Number(s))))).Append(shift.Length == 3 ? ",0,0,0,0" : "").Append(']');
            }
            geog.Append("],PRIMEM[\"Greenwich\",0],UNIT[\"degree\",0.0174532925199433]]");

            string projection;
            var parameters = new List<KeyValuePair<string, double>>();
            void Param(string name, double value) => parameters.Add(new KeyValuePair<string, double>(name, value));
            double k = Num("k", Num("k_0", 1));
            switch (proj.ToLowerInvariant())
            {
                case "longlat":
                case "latlong":
                case "lonlat":
                case "latlon":
                    return geog.ToString();
                case "utm":
                    int zone = (int)Num("zone", 0);
                    if (zone < 1 || zone > 60)
                        throw new ArgumentException("UTM needs +zone from 1 to 60");
                    projection = "Transverse_Mercator";
                    Param("latitude_of_origin", 0);
                    Param("central_meridian", zone * 6 - 183);
                    Param("scale_factor", 0.9996);
                    Param("false_easting", 500000);
                    Param("false_northing", p.ContainsKey("south") ? 10000000 : 0);
                    break;
                case "tmerc":
                    projection = "Transverse_Mercator";
                    Param("latitude_of_origin", Num("lat_0", 0));
                    Param("central_meridian", Num("lon_0", 0));
                    Param("scale_factor", k);
                    break;
                case "merc":
                    // ProjNET reads the latitude of true scale of Mercator_2SP from latitude_of_origin.
                    if (Num("lat_ts", 0) != 0)
                    {
                        projection = "Mercator_2SP";
                        Param("latitude_of_origin", Num("lat_ts", 0));
                    }
                    else
                    {
                        projection = "Mercator_1SP";
                        Param("latitude_of_origin", 0);
                        Param("scale_factor", k);
                    }
                    Param("central_meridian", Num("lon_0", 0));
                    break;
                case "lcc":
                    projection = "Lambert_Conformal_Conic_2SP";
                    Param("standard_parallel_1", Num("lat_1", 0));
                    Param("standard_parallel_2", Num("lat_2", Num("lat_1", 0)));
                    Param("latitude_of_origin", Num("lat_0", 0));
                    Param("central_meridian", Num("lon_0", 0));
                    break;
                case "aea":
                    projection = "Albers_Conic_Equal_Area";
                    Param("standard_parallel_1", Num("lat_1", 0));
                    Param("standard_parallel_2", Num("lat_2", Num("lat_1", 0)));
                    Param("latitude_of_center", Num("lat_0", 0));
                    Param("longitude_of_center", Num("lon_0", 0));
                    break;
                case "sterea":
                    projection = "Oblique_Stereographic";
                    Param("latitude_of_origin", Num("lat_0", 0));
                    Param("central_meridian", Num("lon_0", 0));
                    Param("scale_factor", k);
                    break;
                case "somerc":
                    projection = "Swiss_Oblique_Cylindrical";
                    Param("latitude_of_origin", Num("lat_0", 0));
                    Param("central_meridian", Num("lon_0", 0));
                    Param("scale_factor", k);
                    break;
                case "cass":
                    projection = "Cassini_Soldner";
                    Param("latitude_of_origin", Num("lat_0", 0));
                    Param("central_meridian", Num("lon_0", 0));
                    break;
                case "laea":
                    projection = "Lambert_Azimuthal_Equal_Area";
                    Param("latitude_of_center", Num("lat_0", 0));
                    Param("longitude_of_center", Num("lon_0", 0));
                    break;
                case "poly":
                    projection = "Polyconic";
                    Param("latitude_of_origin", Num("lat_0", 0));
                    Param("central_meridian", Num("lon_0", 0));
                    break;
                default:
                    throw new ArgumentException("Projection not supported: " + proj);
            }
            if (proj != "utm")
            {
                Param("false_easting", Num("x_0", 0));
                Param("false_northing", Num("y_0", 0));
            }
            double unit = p.TryGetValue("to_meter", out var toMeter) ? Proj4CSharp.Number(toMeter) : 1;
            if (p.TryGetValue("units", out var units) && !Units.TryGetValue(units, out unit))
                throw new ArgumentException("Unknown unit " + units);

            var wkt = new StringBuilder("PROJCS[\"").Append(proj).Append("\",").Append(geog).Append(",PROJECTION[\"").Append(projection).Append("\"]");
            foreach (var pair in parameters)
                wkt.Append(",PARAMETER[\"").Append(pair.Key).Append("\",").Append(W(pair.Value)).Append(']');
            wkt.Append(",UNIT[\"unit\",").Append(W(unit)).Append("]]");
            return wkt.ToString();
        }

        static string W(double v) => v.ToString("R", CultureInfo.InvariantCulture);
    }
}
