// Stand-in for GarXface4Net's unit conversions (the library is not served): Garmin semicircles
// and radians to degrees, and Garmin time (seconds since 1989-12-31 00:00 UTC) to DateTime.
using System;

namespace GarXface.Math
{
    public static class WGS84
    {
        const double SemicirclesPerDegree = 2147483648.0 / 180.0;

        public static double radiansToDegrees(double radians) => radians * 180.0 / System.Math.PI;

        public static int degreesToSemicircles(double degrees) => (int)System.Math.Round(degrees * SemicirclesPerDegree);

        public static double semicirclesToDegrees(int semicircles) => semicircles / SemicirclesPerDegree;
    }

    public static class UTC
    {
        static readonly DateTime Epoch = new DateTime(1989, 12, 31, 0, 0, 0, DateTimeKind.Utc);

        public static DateTime GarminTimeToDateTime(uint seconds) => Epoch.AddSeconds(seconds);

        /// <summary>The time of a position report: days of the week's start since the epoch, seconds into the week, leap seconds.</summary>
        public static DateTime GarminTimeToDateTime(uint weekNumberDays, double timeOfWeek, uint leapSeconds)
        {
            return Epoch.AddDays(weekNumberDays).AddSeconds(timeOfWeek - leapSeconds);
        }

        public static uint DateTimeToGarminTime(DateTime time) => (uint)System.Math.Max(0, (time.ToUniversalTime() - Epoch).TotalSeconds);
    }
}
