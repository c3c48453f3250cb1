/*
 * Converts between WGS84 latitude/longitude in degrees and the coordinates of a proj-described
 * system through the Proj4CSharp library. Each instance holds a WGS84 longlat system and the
 * target system. For targets that IsWgs does not recognise as WGS84, it also holds a longlat
 * system built from the target's datum parameters, and every conversion passes through it. Forward
 * conversion runs WGS84, datum system, target; the inverse runs the same chain backwards, and both
 * can mirror y against a flip height. Static helpers normalise parameter strings, and CreateProj4
 * keeps one instance per parameter string in a static cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Tiles;
using Proj4CSharp;
using static LanraVia.Geo.Coordinatesystems;

namespace LanraVia.Maps.Projection
{
    public class Proj4 : IMapProjection
    {
        private eUnits _unit;
        private bool _flip_y;
        private LocationArea _validgeoarea;
        private string _id;

        /// <summary>
        /// The target system; every conversion ends or starts here.
        /// </summary>
        private IProjection _proj;
        /// <summary>
        /// Longitude/latitude system on the target's datum, built from ExtractDatumParams. It stays
        /// null when the parameters pass IsWgs and in the two constructors that do not build it;
        /// conversions then go straight between _wgs84 and _proj.
        /// </summary>
        private IProjection _datumConvert;
        /// <summary>
        /// Source of LatLon2XY and destination of XY2LatLon, built anew by each constructor.
        /// </summary>
        private IProjection _wgs84;
        /// <summary>
        /// Non-zero means y is mirrored as _flipHeight - y; zero means no mirroring.
        /// </summary>
        private double _flipHeight;

        // IMapProjection
        public eUnits Unit { get => _unit; set => _unit = value; }
        public bool FlipY { get => _flip_y; set => _flip_y = value; }
        public LocationArea ValidGeoArea { get => _validgeoarea; set => _validgeoarea = value; }
        public string Id { get => _id; set => _id = value; }

        /// <summary>
        /// Builds a projection from calibration parameters; empty parameters throw. The datum
        /// system is only built for non-WGS parameters and before the target, and a factory failure
        /// in either step propagates out of the constructor. Id becomes the target's init parameter
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Proj4(CalibrationInfo calibrationinfo, double flipy = 0)
        {

            ValidGeoArea = LocationArea.World;
            _wgs84 = GeoDatum.CreateProj(GeoDatum.WGS84.ParameterForProj4);
            _flipHeight = flipy;
            // Unit is the flipped kind when _flipHeight is non-zero, otherwise the unflipped kind.
            Unit = (_flipHeight != 0) ? eUnits.CoordinateProj4flippedWgs84 : eUnits.CoordinateProj4Wgs84;

            try
            {
                if (string.IsNullOrEmpty(calibrationinfo.ProjParams))
                {
                    throw new Exception("Cannot create GeoProj4 from empty proj params");
                }
                string projparams = calibrationinfo.ProjParams;
                if (!IsWgs(projparams))
                {
                    string datum_params = ExtractDatumParams(projparams);
                    _datumConvert = Proj4CSharp.Proj4CSharp.ProjectionFactory(datum_params);
                }
                _proj = Proj4CSharp.Proj4CSharp.ProjectionFactory(projparams);
                _id = _proj.InitParameter;
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Reuses the target system object of the given coordinate system's Proj4, so both
        /// instances share it. No datum system or flip is set up, and Id and Unit are not set here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Proj4(ICoordinatesystem coordinatesystem)
        {
            ValidGeoArea = LocationArea.World;
            _wgs84 = GeoDatum.CreateProj(GeoDatum.WGS84.ParameterForProj4);
            _proj = coordinatesystem.Proj4._proj;
        }
        /// <summary>
        /// Parameters with an uppercase EPSG prefix are resolved by name; any other string first
        /// gets missing + signs through ProjParamsFixPlus. No datum system or flip is set up, and
        /// Id and Unit are not set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Proj4(string projparams)
        {
            ValidGeoArea = LocationArea.World;
            _wgs84 = GeoDatum.CreateProj(GeoDatum.WGS84.ParameterForProj4);
            try
            {
                if (projparams.StartsWith("EPSG"))
                {
                    _proj = Proj4CSharp.Proj4CSharp.ProjectionFactoryFromName(projparams);
                }
                else
                {
                    string projparams_fixed = ProjParamsFixPlus(projparams);
                    _proj = Proj4CSharp.Proj4CSharp.ProjectionFactory(projparams_fixed);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }
        /// <summary>
        /// Input is in degrees and is first clipped into ValidGeoArea, so positions outside it are
        /// projected at its edge; the library works in radians.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LatLon2XY(double lat, double lon, out double x, out double y)
        {
            HelperX.Clip(ref lat, ValidGeoArea.South, ValidGeoArea.North);
            HelperX.Clip(ref lon, ValidGeoArea.West, ValidGeoArea.East);

            // xs holds the latitude and ys the longitude, and both are passed as (ys, xs), so the
            // library sees longitude as x and latitude as y. The transform writes its result back
            // into these one-element arrays, which is why x is read from ys afterwards.
            var xs = new double[] { lat * Proj4CSharp.Proj4CSharp.DEG_TO_RAD };
            var ys = new double[] { lon * Proj4CSharp.Proj4CSharp.DEG_TO_RAD };

            // A failing transform is swallowed and the output is NaN.
            try
            {
                double[] z = new double[1];
                // With a datum system the point goes from WGS84 to the target's datum and then to
                // the target, in two steps on the same arrays.
                if (_datumConvert != null)
                {
                    _wgs84.Transform(_datumConvert, 1, 0, ys, xs, z);
                    _datumConvert.Transform(_proj, 1, 0, ys, xs, z);
                }
                else
                {
                    _wgs84.Transform(_proj, 1, 0, ys, xs, z);
                }
            }
            catch (Exception ex)
            {
                xs[0] = double.NaN;
                ys[0] = double.NaN;
            }

            x = ys[0];
            y = xs[0];
            if (_flipHeight != 0)
            {
                // Example: with _flipHeight = 1000 a projected y of 200 becomes 800.
                y = _flipHeight - y;
            }
        }
        /// <summary>
        /// Undoes the flip first, e.g. with _flipHeight = 1000 an input y of 800 becomes 200. It
        /// then runs the inverse chain (target, datum system if any, WGS84) and turns radians into
        /// degrees. The result is not clipped to ValidGeoArea, and a failing transform gives NaN
        /// for both angles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate XY2LatLon(double x, double y)
        {
            if (_flipHeight != 0)
            {
                y = _flipHeight - y;
            }
            var xs = new double[] { y };
            var ys = new double[] { x };

            try
            {
                double[] z = new double[1];
                if (_datumConvert != null)
                {
                    _proj.Transform(_datumConvert, 1, 0, ys, xs, z);
                    _datumConvert.Transform(_wgs84, 1, 0, ys, xs, z);
                }
                else
                {
                    _proj.Transform(_wgs84, 1, 0, ys, xs, z);
                }
            }
            catch (Exception ex)
            {
                xs[0] = double.NaN;
                ys[0] = double.NaN;
            }
            double x2 = ys[0] * Proj4CSharp.Proj4CSharp.RAD_TO_DEG;
            return new Coordinate(xs[0] * Proj4CSharp.Proj4CSharp.RAD_TO_DEG, x2);
        }
        /// <summary>
        /// Any + anywhere leaves the string untouched. Otherwise each space-separated token gets a
        /// leading +, e.g. "proj=utm zone=32" becomes "+proj=utm +zone=32", and runs of spaces
        /// collapse to one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ProjParamsFixPlus(string projparams)
        {
            if (projparams.Contains("+")) return projparams;

            bool changed = false; ;
            string[] parameters = projparams.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < parameters.Length; i++)
            {
                if (!parameters[i].StartsWith("+"))
                {
                    changed = true;
                    parameters[i] = "+" + parameters[i];
                }
            }
            if (changed)
            {
                return string.Join(" ", parameters);
            }
            return projparams;
        }
        /// <summary>
        /// Case-insensitive substring tests decide this: longlat, wgs together with 84 or 1984
        /// anywhere in the string, or EPSG:3857 count as WGS84. For example, "+proj=utm +zone=32
        /// +datum=WGS84" passes on wgs and 84. A true result makes the calibration constructor skip
        /// the datum step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsWgs(string parameter)
        {
            if (parameter.ContainsCaseInvariant("proj=longlat")) return true;
            if (parameter.ContainsCaseInvariant("wgs") && parameter.ContainsCaseInvariant("84")) return true;
            if (parameter.ContainsCaseInvariant("wgs") && parameter.ContainsCaseInvariant("1984")) return true;
            if (parameter.ContainsCaseInvariant("EPSG:3857")) return true;
            return false;
        }
        /// <summary>
        /// A string that already names a grid, shift, datum, ellipsoid, +a or +rf is returned as
        /// is, with case-sensitive checks. Otherwise a zero seven-parameter towgs84 shift and the
        /// WGS84 ellipsoid are appended.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ProjParamsFixDatum(string projparams)
        {
            if (projparams.Contains("nadgrid=") ||
                projparams.Contains("towgs84=") ||
                projparams.Contains("datum=") ||
                projparams.Contains("ellps=") ||
                projparams.Contains("+a=") ||
                projparams.Contains("+rf=")) return projparams;

            return projparams + " towgs84=0,0,0,0,0,0,0 +ellps=WGS84";
        }

        /// <summary>
        /// Adds missing plus signs first and then the default datum.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FixProjParams(ref string projparams)
        {
            projparams = ProjParamsFixPlus(projparams);
            projparams = ProjParamsFixDatum(projparams);
        }
        /// <summary>
        /// Keeps only tokens starting with one of the listed datum keys, compared
        /// case-insensitively, behind +proj=longlat. For example, "+proj=tmerc +k=0.9996
        /// +ellps=bessel +units=m" gives "+proj=longlat +ellps=bessel".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string ExtractDatumParams(string projparams)
        {
            List<string> datum_params = new List<string>();
            datum_params.Add("+proj=longlat");
            foreach (string p in projparams.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (p.StartsWithCaseInvariant("+datum") ||
                     p.StartsWithCaseInvariant("+nadgrid") ||
                     p.StartsWithCaseInvariant("+towgs84") ||
                     p.StartsWithCaseInvariant("+ellps") ||
                     p.StartsWithCaseInvariant("+a") ||
                     p.StartsWithCaseInvariant("+rf"))
                {
                    datum_params.Add(p);
                }
            }
            return string.Join(" ", datum_params);
        }

        /// <summary>
        /// The cache key is the exact string, so strings differing only in spacing get separate
        /// instances, and callers with the same string receive the same instance. A constructor
        /// exception propagates and nothing is cached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Proj4 CreateProj4(string projparams)
        {
            Proj4 proj4;
            if (!_proj4_static.TryGetValue(projparams, out proj4))
            {
                proj4 = new Proj4(projparams);
                _proj4_static.Add(projparams, proj4);
            }
            return proj4;
        }

        /// <summary>
        /// Shared by all callers for the life of the process; entries are only added.
        /// </summary>
        static Dictionary<string, Proj4> _proj4_static = new Dictionary<string, Proj4>();
    }
}
