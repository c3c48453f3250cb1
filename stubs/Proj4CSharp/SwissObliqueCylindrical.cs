// Stand-in for Proj4CSharp's Swiss oblique cylindrical projection, +proj=somerc (Proj4CSharp is not
// served, and no ProjNET projection stands for it): the conformal sphere of the ellipsoid at the
// latitude of origin, turned so that the origin lies on its equator, and projected as a Mercator.
using System;
using System.Collections.Generic;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Projections;
using ProjNet.CoordinateSystems.Transformations;

namespace Proj4CSharp
{
    internal class SwissObliqueCylindrical : MapProjection
    {
        // alpha: ratio of sphere to ellipsoid longitudes, b0: latitude of origin on the sphere,
        // k: constant of the latitude mapping, radius: the sphere's radius times the scale.
        readonly double alpha, b0, k, radius;

        public SwissObliqueCylindrical(IEnumerable<ProjectionParameter> parameters)
            : this(parameters, null)
        {
        }

        SwissObliqueCylindrical(IEnumerable<ProjectionParameter> parameters, SwissObliqueCylindrical inverse)
            : base(parameters, inverse)
        {
            double sin0 = Math.Sin(lat_origin), cos0 = Math.Cos(lat_origin);
            alpha = Math.Sqrt(1 + _es / (1 - _es) * Math.Pow(cos0, 4));
            b0 = Math.Asin(sin0 / alpha);
            k = LnTan(b0) - alpha * LnTan(lat_origin) + alpha * _e / 2 * Math.Log((1 + _e * sin0) / (1 - _e * sin0));
            radius = scale_factor * _semiMajor * Math.Sqrt(1 - _es) / (1 - _es * sin0 * sin0);
        }

        static double LnTan(double phi) => Math.Log(Math.Tan(Math.PI / 4 + phi / 2));

        protected override void RadiansToMeters(ref double lon, ref double lat)
        {
            double sin = Math.Sin(lat);
            double s = alpha * LnTan(lat) - alpha * _e / 2 * Math.Log((1 + _e * sin) / (1 - _e * sin)) + k;
            double b = 2 * (Math.Atan(Math.Exp(s)) - Math.PI / 4);
            double l = alpha * (lon - central_meridian);
            // turned about the east-west axis through the origin
            double lt = Math.Atan2(Math.Sin(l), Math.Sin(b0) * Math.Tan(b) + Math.Cos(b0) * Math.Cos(l));
            double bt = Math.Asin(Math.Cos(b0) * Math.Sin(b) - Math.Sin(b0) * Math.Cos(b) * Math.Cos(l));
            lon = radius * lt;
            lat = radius / 2 * Math.Log((1 + Math.Sin(bt)) / (1 - Math.Sin(bt)));
        }

        protected override void MetersToRadians(ref double x, ref double y)
        {
            double lt = x / radius;
            double bt = 2 * (Math.Atan(Math.Exp(y / radius)) - Math.PI / 4);
            double b = Math.Asin(Math.Cos(b0) * Math.Sin(bt) + Math.Sin(b0) * Math.Cos(bt) * Math.Cos(lt));
            double l = Math.Atan2(Math.Sin(lt), Math.Cos(b0) * Math.Cos(lt) - Math.Sin(b0) * Math.Tan(bt));
            x = central_meridian + l / alpha;
            // the latitude on the ellipsoid, by iteration from the one on the sphere
            double phi = b, last;
            int n = 0;
            do
            {
                last = phi;
                double s = (LnTan(b) - k) / alpha + _e * LnTan(Math.Asin(_e * Math.Sin(phi)));
                phi = 2 * Math.Atan(Math.Exp(s)) - Math.PI / 2;
            }
            while (Math.Abs(phi - last) > 1e-12 && ++n < 30);
            y = phi;
        }

        public override MathTransform Inverse()
        {
            return _inverse ?? (_inverse = new SwissObliqueCylindrical(_Parameters.ToProjectionParameter(), this));
        }
    }
}
