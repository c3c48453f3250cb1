using System;
using System.Collections.Generic;

namespace LanraVia.Geo
{
    /// <summary>
    /// Distances, courses and points on the earth (a sphere of the mean radius), in meters and
    /// degrees (course 0 = north, clockwise).
    /// </summary>
    public static class Calculations
    {
        public const double EarthRadiusMeter = 6371000.0;
        private const double DegToRad = Math.PI / 180.0;
        private const double RadToDeg = 180.0 / Math.PI;

        /// <summary>Meters of one degree of latitude.</summary>
        public static double MeterPerDegree => EarthRadiusMeter * DegToRad;

        public static double CalcDistanceMeter(Coordinate c1, Coordinate c2)
        {
            return CalcDistanceMeter(c1.Latitude, c1.Longitude, c2.Latitude, c2.Longitude);
        }

        /// <summary>Great circle distance (haversine).</summary>
        public static double CalcDistanceMeter(double lat1, double lon1, double lat2, double lon2)
        {
            double dlat = (lat2 - lat1) * DegToRad;
            double dlon = (lon2 - lon1) * DegToRad;
            double a = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) +
                       Math.Cos(lat1 * DegToRad) * Math.Cos(lat2 * DegToRad) * Math.Sin(dlon / 2) * Math.Sin(dlon / 2);
            return EarthRadiusMeter * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(Math.Max(0, 1 - a)));
        }

        /// <summary>A distance in meters as degrees of a great circle.</summary>
        public static double CalcDistanceDegreeFromMeter(double meter) => meter / MeterPerDegree;

        public static double MeterToDegree(double meter) => CalcDistanceDegreeFromMeter(meter);

        /// <summary>Plain distance in degrees, without the earth's curvature (for short ranges and sorting).</summary>
        /// <summary>
        /// Distance in meters from a point (lat, lon) to the line from 1 to 2. beyond tells where
        /// the foot of the perpendicular falls: 0 on the line, 1 before point 1, 2 after point 2;
        /// then the nearer end is the foot. The foot is returned as footX (latitude) and footY
        /// (longitude).
        /// </summary>
        public static double CalcDistancePointLine(double lat1, double lon1, double lat2, double lon2, double lat, double lon, ref int beyond, ref double footX, ref double footY)
        {
            // Plane coordinates around the point: longitudes shrink with the cosine of the latitude.
            double k = Math.Cos(lat * DegToRad);
            double ax = lon1 * k, ay = lat1, bx = lon2 * k, by = lat2, px = lon * k, py = lat;
            double dx = bx - ax, dy = by - ay;
            double len2 = dx * dx + dy * dy;
            double t = len2 == 0 ? 0 : ((px - ax) * dx + (py - ay) * dy) / len2;
            beyond = t < 0 ? 1 : t > 1 ? 2 : 0;
            t = Math.Max(0, Math.Min(1, t));
            footX = lat1 + t * (lat2 - lat1);
            footY = lon1 + t * (lon2 - lon1);
            return CalcDistanceMeter(lat, lon, footX, footY);
        }

        /// <summary>The same for coordinates; the foot comes back as a coordinate.</summary>
        public static double CalcDistancePointLine(Coordinate c1, Coordinate c2, Coordinate c, ref int beyond, ref Coordinate foot)
        {
            double fx = 0, fy = 0;
            var d = CalcDistancePointLine(c1.Latitude, c1.Longitude, c2.Latitude, c2.Longitude, c.Latitude, c.Longitude, ref beyond, ref fx, ref fy);
            foot = new Coordinate(fx, fy);
            return d;
        }

        public static double CalcDistDegreeQuick(double lat1, double lon1, double lat2, double lon2)
        {
            double dlat = lat2 - lat1;
            double dlon = lon2 - lon1;
            return Math.Sqrt(dlat * dlat + dlon * dlon);
        }

        /// <summary>
        /// Speed in meters per second from c1 to c2 by their distance and times; nospeed when no
        /// time passed between them.
        /// </summary>
        public static double CalSpeedMeterSec(Coordinate c1, Coordinate c2, double nospeed)
        {
            double seconds = (c2.Datetime - c1.Datetime).TotalSeconds;
            return seconds > 0 ? CalcDistanceMeter(c1, c2) / seconds : nospeed;
        }

        public static double CalcDistanceDegree(Coordinate c1, Coordinate c2) => CalcDistDegreeQuick(c1.Latitude, c1.Longitude, c2.Latitude, c2.Longitude);

        /// <summary>
        /// The map centre that shows a position ahead of it: a quarter of the visible height
        /// forward along the course, so the position sits in the lower part of the view.
        /// </summary>
        public static Coordinate CenterForward(Coordinate location, double course, LocationArea detail)
        {
            return CalcPointDistCourse(location, detail.Height / 4 * MeterPerDegree, course);
        }

        /// <summary>Initial course from c1 to c2, 0 to 360 degrees.</summary>
        public static double CalcCourse(Coordinate c1, Coordinate c2)
        {
            double lat1 = c1.Latitude * DegToRad, lat2 = c2.Latitude * DegToRad;
            double dlon = (c2.Longitude - c1.Longitude) * DegToRad;
            double y = Math.Sin(dlon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dlon);
            return (Math.Atan2(y, x) * RadToDeg + 360.0) % 360.0;
        }

        /// <summary>The point reached from c going dist meters at the given course.</summary>
        public static Coordinate CalcPointDistCourse(Coordinate c, double dist, double course)
        {
            double d = dist / EarthRadiusMeter;
            double brg = course * DegToRad;
            double lat1 = c.Latitude * DegToRad, lon1 = c.Longitude * DegToRad;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(brg));
            double lon2 = lon1 + Math.Atan2(Math.Sin(brg) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            double lon = (lon2 * RadToDeg + 540.0) % 360.0 - 180.0;
            return new Coordinate(lat2 * RadToDeg, lon);
        }

        /// <summary>The smallest angle between two courses, -180 to 180 (positive: course2 is right of course1).</summary>
        public static double CalcAngleBetween(double course1, double course2)
        {
            double a = (course2 - course1) % 360.0;
            if (a > 180) a -= 360;
            if (a < -180) a += 360;
            return a;
        }

        /// <summary>Seconds since 1970-01-01 UTC as a UTC time.</summary>
        /// <summary>
        /// The angle in degrees of the screen line from (x1, y1) to (x2, y2), 0 along the x axis.
        /// </summary>
        public static double CalAngleCourse(double x1, double y1, double x2, double y2)
        {
            return Math.Atan2(y2 - y1, x2 - x1) * RadToDeg;
        }

        /// <summary>
        /// count points on the ellipse that fits into the box with the corners c1 and c2, the
        /// first at its east end, going round counterclockwise.
        /// </summary>
        public static List<Coordinate> CalcCirclePoints(Coordinate c1, Coordinate c2, int count)
        {
            double lat = (c1.Latitude + c2.Latitude) / 2, lon = (c1.Longitude + c2.Longitude) / 2;
            double rlat = Math.Abs(c1.Latitude - c2.Latitude) / 2, rlon = Math.Abs(c1.Longitude - c2.Longitude) / 2;
            var points = new List<Coordinate>();
            for (int i = 0; i < count; i++)
            {
                double a = 2 * Math.PI * i / count;
                points.Add(new Coordinate(lat + rlat * Math.Sin(a), lon + rlon * Math.Cos(a)));
            }
            return points;
        }

        /// <summary>
        /// The height above a sphere of the given radius from which a camera with the vertical
        /// field of view fovY (degrees) sees the whole area (its larger side, in degrees).
        /// </summary>
        public static double AltToSeeArea(LocationArea area, double fovY, float radius)
        {
            double degrees = Math.Max(area.Height, area.Width);
            return degrees * DegToRad * radius / (2 * Math.Tan(fovY / 2 * DegToRad));
        }

        /// <summary>
        /// How far one sees over a sphere of the given radius from the given height above it, as
        /// the angle in degrees from the point below to the horizon.
        /// </summary>
        public static double SichtweiteDegree(double radius, double height)
        {
            if (height <= 0) return 0;
            return Math.Acos(radius / (radius + height)) * RadToDeg;
        }

        /// <summary>
        /// The foot of the perpendicular from c on the line from a to b; beyond tells where it
        /// lies, as CalcDistancePointLine gives it.
        /// </summary>
        public static Coordinate FindClosestPoint(Coordinate c, out int beyond, Coordinate a, Coordinate b)
        {
            beyond = 0;
            Coordinate foot = null;
            CalcDistancePointLine(a, b, c, ref beyond, ref foot);
            return foot;
        }

        public static DateTime ConvertUnixtime(long seconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }

        /// <summary>A time as seconds since 1970-01-01 UTC.</summary>
        public static long ConvertUnixtime(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }
    }
}
