using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Gps;
using Xunit;

namespace LanraVia.Tests
{
    /// <summary>
    /// The rules that the device and photo jobs of the program rest on: photos placed on a track by
    /// their times, NMEA sentences told from other lines.
    /// </summary>
    public class DevicesTests
    {
        static readonly DateTime T0 = new DateTime(2024, 6, 1, 10, 0, 0, DateTimeKind.Utc);

        static Segments Track()
        {
            var track = new Segments();
            for (int i = 0; i < 3; i++)
                track.AddPoint(new Trackpoint { Lat = 47.0, Lon = 8.0 + 0.01 * i, Datetime = T0.AddMinutes(i) });
            return track;
        }

        static Photo Place(Segments track, DateTime taken, int offsetmilliseconds)
        {
            var photo = new Photo { Datetime = taken };
            int closest = track.ClosestPointTime(photo, offsetmilliseconds, out int delta);
            track.InterpolateTime(photo, closest, delta);
            return photo;
        }

        [Fact]
        public void PhotosArePlacedOnTheTrackByTheirTimes()
        {
            var track = Track();

            // Half way between the first two points in time: half way between them in place.
            Assert.Equal(8.005, Place(track, T0.AddSeconds(30), 0).Lon, 6);
            // A camera clock one minute late: the offset moves the photo a minute on.
            Assert.Equal(8.015, Place(track, T0.AddSeconds(30), 60000).Lon, 6);
            // Before the track and after it: its first and last point.
            Assert.Equal(8.0, Place(track, T0.AddHours(-1), 0).Lon, 6);
            Assert.Equal(8.02, Place(track, T0.AddHours(1), 0).Lon, 6);

            // The gap to the nearest point in time is signed: positive when the point lies later.
            track.ClosestPointTime(new Photo { Datetime = T0.AddSeconds(50) }, 0, out int delta);
            Assert.Equal(10000, delta);
        }

        [Fact]
        public void RoutePointsAreNumberedAlongTheirTrack()
        {
            // A route's track with its three route points on its first, middle and last point:
            // each track point gets the number of the last route point reached.
            var track = new Segment(Enumerable.Range(0, 5).Select(i => new Coordinate(47.0, 8.0 + 0.01 * i)));
            var rwps = new List<RouteWaypoint>
            {
                new RouteWaypoint { Coordinate = new Coordinate(47.0, 8.0) },
                new RouteWaypoint { Coordinate = new Coordinate(47.0, 8.02) },
                new RouteWaypoint { Coordinate = new Coordinate(47.0, 8.04) }
            };
            Assert.Equal(new[] { 1, 1, 2, 2, 3 }, track.GetTrpIdx2RwpIdx(rwps));
        }

        [Fact]
        public void FilesOfAFolderAreListedByPattern()
        {
            string dir = Path.Combine(Path.GetTempPath(), "files" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.gpx"), "<gpx>");
                File.WriteAllText(Path.Combine(dir, "b.txt"), "");
                File.WriteAllText(Path.Combine(dir, "sub", "c.gpx"), "");
                var files = new BasicFileOperations();

                var top = files.GetFiles(dir, "*.gpx", true, false);
                Assert.Equal(Path.Combine(dir, "a.gpx"), Assert.Single(top).LocalPathFile);
                Assert.Equal("a", top[0].Name);
                Assert.Equal(5, top[0].SizeBytes);
                Assert.Equal(2, files.GetFiles(dir, "*.gpx", false, true).Count);
                Assert.Empty(files.GetFiles(Path.Combine(dir, "none"), "*.gpx", false, true));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void NmeaSentencesAreToldByTheirChecksum()
        {
            Assert.True(NMEA.IsNmea("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A"));
            Assert.True(NMEA.IsNmea("$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47\r"));
            Assert.False(NMEA.IsNmea("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6B"));
            Assert.False(NMEA.IsNmea("GPRMC,123519,A,4807.038,N"));
            Assert.False(NMEA.IsNmea(""));
        }
    }
}
