using System.IO;
using System.Linq;
using System.Text;
using LanraVia.Db;
using LanraVia.Gps;
using Xunit;

namespace LanraVia.Tests
{
    public class NmeaLogTests
    {
        static Stream Log(params string[] lines) => new MemoryStream(Encoding.ASCII.GetBytes(string.Join("\r\n", lines)));

        [Fact]
        public void ALogOfSentencesBecomesATrackOfItsFixes()
        {
            var track = NMEA.Import(Log(
                "$GPGGA,123519,4807.038,N,01131.000,E,1,08,0.9,545.4,M,46.9,M,,*47",
                "$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W*6A",
                "$GPGGA,123520,4807.038,N,01131.000,E,1,08,0.9,546.0,M,46.9,M,,*47",
                "$GPRMC,123520,V,4807.038,N,01131.000,E,,,230394,,*6A",
                "$GPRMC,123521,A,3352.128,S,15112.558,W,000.0,000.0,230394,,*6A",
                "garbage"), "log");

            Assert.Equal("log", track.Mark.Name);
            var points = track.Track.SelectMany(s => s).Cast<Trackpoint>().ToList();
            // the sentence without fix (V) gives no point; the GGA after a point sets its altitude
            Assert.Equal(2, points.Count);
            Assert.Equal(48.1173, points[0].Lat, 4);
            Assert.Equal(11.5167, points[0].Lon, 4);
            Assert.Equal(546.0, points[0].Alt);
            Assert.Equal(22.4 * 1.852, points[0].Speed, 3);
            Assert.Equal(84.4, points[0].Course);
            Assert.Equal(new System.DateTime(1994, 3, 23, 12, 35, 19, System.DateTimeKind.Utc), points[0].Datetime.ToUniversalTime());
            Assert.Equal(-33.8688, points[1].Lat, 4);
            Assert.Equal(-151.2093, points[1].Lon, 4);
            Assert.True(points[0].Fp);
            Assert.False(points[1].Fp);

            Assert.Null(NMEA.Import(Log("$GPRMC,123520,V,4807.038,N,01131.000,E,,,230394,,*6A"), "none"));
        }
    }
}
