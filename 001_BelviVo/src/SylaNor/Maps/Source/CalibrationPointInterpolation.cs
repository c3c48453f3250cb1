using System;
using LanraVia.Maps.Projection;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// Converts between the projected coordinates of a map (northing first, then easting, as the
    /// map sources hand them) and its pixels (column, row from the top), by the affine transform
    /// that fits the map's calibration points best (least squares). With fewer than three points
    /// the transform only scales and shifts; without points it is the identity.
    /// </summary>
    public class CalibrationPointInterpolation
    {
        // pixel = (_a * northing + _b * easting + _c, _d * northing + _e * easting + _f)
        double _a, _b, _c, _d, _e, _f;

        public string Name { get; }

        CalibrationPointInterpolation(string name)
        {
            Name = name;
            _a = 1; _e = 1;
            _b = _c = _d = _f = 0;
        }

        public CalibrationPointInterpolation(CalibrationInfo calibration, IMapProjection projection, string name)
            : this(name)
        {
            var n = new System.Collections.Generic.List<double>();
            var e = new System.Collections.Generic.List<double>();
            var px = new System.Collections.Generic.List<double>();
            var py = new System.Collections.Generic.List<double>();
            foreach (var cp in calibration.CalibrationPoints)
            {
                if (!cp.IsOk) continue;
                // points in projected units (metres) are taken as they are
                double x = cp.GeoPoint.X.Value, y = cp.GeoPoint.Y.Value;
                if (calibration.CalPointsAreLatLon)
                    projection.LatLon2XY(cp.GeoPoint.Y.Value, cp.GeoPoint.X.Value, out x, out y);
                n.Add(y); e.Add(x); px.Add(cp.MapPoint.X.Value); py.Add(cp.MapPoint.Y.Value);
            }
            if (n.Count >= 3 && FitAffine(n, e, px, out _a, out _b, out _c) && FitAffine(n, e, py, out _d, out _e, out _f))
                return;
            if (n.Count >= 2)
            {
                // pixel column follows easting, pixel row follows northing
                _a = 0; _b = Scale(e, px, out _c);
                _e = 0; _d = Scale(n, py, out _f);
            }
        }

        public static CalibrationPointInterpolation CreateEmpty(string name)
        {
            return new CalibrationPointInterpolation(name);
        }

        public void ProjectionXY2MappixelXY(double northing, double easting, out double pixelX, out double pixelY)
        {
            pixelX = _a * northing + _b * easting + _c;
            pixelY = _d * northing + _e * easting + _f;
        }

        public void MappixelXY2ProjectionXY(double pixelX, double pixelY, out double northing, out double easting)
        {
            double det = _a * _e - _b * _d;
            double x = pixelX - _c, y = pixelY - _f;
            northing = (_e * x - _b * y) / det;
            easting = (_a * y - _d * x) / det;
        }

        static double Scale(System.Collections.Generic.List<double> from, System.Collections.Generic.List<double> to, out double offset)
        {
            int i = 0, j = 1;
            for (int k = 0; k < from.Count; k++)
            {
                if (from[k] < from[i]) i = k;
                if (from[k] > from[j]) j = k;
            }
            double scale = from[j] == from[i] ? 1 : (to[j] - to[i]) / (from[j] - from[i]);
            offset = to[i] - scale * from[i];
            return scale;
        }

        /// <summary>
        /// Least squares fit of v = a * n + b * e + c.
        /// </summary>
        static bool FitAffine(System.Collections.Generic.List<double> n, System.Collections.Generic.List<double> e, System.Collections.Generic.List<double> v, out double a, out double b, out double c)
        {
            double snn = 0, sne = 0, see = 0, sn = 0, se = 0, cnt = n.Count, snv = 0, sev = 0, sv = 0;
            for (int k = 0; k < n.Count; k++)
            {
                snn += n[k] * n[k]; sne += n[k] * e[k]; see += e[k] * e[k];
                sn += n[k]; se += e[k];
                snv += n[k] * v[k]; sev += e[k] * v[k]; sv += v[k];
            }
            // normal equations [snn sne sn; sne see se; sn se cnt] * (a b c) = (snv sev sv)
            double det = snn * (see * cnt - se * se) - sne * (sne * cnt - se * sn) + sn * (sne * se - see * sn);
            a = b = c = 0;
            if (Math.Abs(det) < 1e-12 * Math.Max(1, Math.Abs(snn * see * cnt)))
                return false;
            a = (snv * (see * cnt - se * se) - sne * (sev * cnt - se * sv) + sn * (sev * se - see * sv)) / det;
            b = (snn * (sev * cnt - se * sv) - snv * (sne * cnt - se * sn) + sn * (sne * sv - sev * sn)) / det;
            c = (snn * (see * sv - sev * se) - sne * (sne * sv - sev * sn) + snv * (sne * se - see * sn)) / det;
            return true;
        }
    }
}
