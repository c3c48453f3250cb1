using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanraVia.Geo.Astro
{
    /// <summary>
    /// The line between day and night on the earth, and the places where the sun and the moon
    /// stand overhead (low precision formulas, good to a fraction of a degree).
    /// </summary>
    public static class DayNightTerminator
    {
        /// <summary>
        /// The terminator as points (X longitude, Y latitude) from -180 to 180 degrees; sunZenith
        /// and moonZenith are the places below the sun and the moon, the moon's Altitude holds its
        /// age in days.
        /// </summary>
        public static List<PointF> CalcTerminator(DateTime utc, out Coordinate sunZenith, out Coordinate moonZenith)
        {
            const double rad = Math.PI / 180;
            double d = (utc - new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc)).TotalDays;
            double eps = (23.439 - 0.00000036 * d) * rad;
            double gmst = 280.46061837 + 360.98564736629 * d;

            // Sun: ecliptic longitude from the mean anomaly.
            double g = (357.529 + 0.98560028 * d) * rad;
            double q = 280.459 + 0.98564736 * d;
            double lambda = (q + 1.915 * Math.Sin(g) + 0.020 * Math.Sin(2 * g)) * rad;
            EquatorialToZenith(lambda, 0, eps, gmst, out double sunLat, out double sunLon);
            sunZenith = new Coordinate(sunLat, sunLon);

            // Moon: main terms of its longitude and latitude.
            double moonLambda = (218.316 + 13.176396 * d + 6.289 * Math.Sin((134.963 + 13.064993 * d) * rad)) * rad;
            double moonBeta = 5.128 * Math.Sin((93.272 + 13.229350 * d) * rad) * rad;
            EquatorialToZenith(moonLambda, moonBeta, eps, gmst, out double moonLat, out double moonLon);
            moonZenith = new Coordinate(moonLat, moonLon) { Altitude = SunMonnRiseSet.moon_age(utc.Year, utc.Month, utc.Day) };

            // Where the sun stands on the horizon: tan(lat) = -cos(lon - sunLon) / tan(declination).
            // At the equinoxes the declination is near 0 and the line runs along the meridians.
            double tanDec = Math.Tan((Math.Abs(sunLat) < 0.0001 ? 0.0001 : sunLat) * rad);
            var points = new List<PointF>();
            for (int lon = -180; lon <= 180; lon++)
            {
                double lat = Math.Atan(-Math.Cos((lon - sunLon) * rad) / tanDec) / rad;
                points.Add(new PointF(lon, (float)lat));
            }
            return points;
        }

        static void EquatorialToZenith(double lambda, double beta, double eps, double gmst, out double lat, out double lon)
        {
            double ra = Math.Atan2(Math.Sin(lambda) * Math.Cos(eps) - Math.Tan(beta) * Math.Sin(eps), Math.Cos(lambda));
            lat = Math.Asin(Math.Sin(beta) * Math.Cos(eps) + Math.Cos(beta) * Math.Sin(eps) * Math.Sin(lambda)) * 180 / Math.PI;
            lon = ra * 180 / Math.PI - gmst;
            lon = ((lon % 360) + 540) % 360 - 180;
        }
    }
}
