using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using LanraVia.Xml;
using LanraVia.Xml.Sources;
using LanraVia.Xml.Tcx;
using LanraVia.Xml.Tcx.v2;
using Xunit;

namespace LanraVia.Tests
{
    public class XmlFormatsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "lanravia-formats-" + Guid.NewGuid().ToString("N"));

        public XmlFormatsTests() => Directory.CreateDirectory(_dir);

        public void Dispose() => Directory.Delete(_dir, true);

        private string WriteFile(string name, string content)
        {
            var path = Path.Combine(_dir, name);
            File.WriteAllText(path, content);
            return path;
        }

        private const string Gpx10 = @"<?xml version=""1.0""?>
<gpx version=""1.0"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/0"">
  <wpt lat=""47.1"" lon=""8.2""><ele>400</ele><name>Hut</name><desc>on the ridge</desc></wpt>
  <rte><name>Way</name><rtept lat=""47.0"" lon=""8.0""><name>A</name></rtept><rtept lat=""47.2"" lon=""8.1""><name>B</name></rtept></rte>
  <trk><name>Walk</name>
    <trkseg><trkpt lat=""46.0"" lon=""7.0""><ele>500</ele><time>2021-06-01T10:00:00Z</time><course>90</course></trkpt><trkpt lat=""46.001"" lon=""7.001""/></trkseg>
    <trkseg><trkpt lat=""46.002"" lon=""7.002""/></trkseg>
  </trk>
</gpx>";

        private const string Gpx11 = @"<?xml version=""1.0""?>
<gpx version=""1.1"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/1"">
  <wpt lat=""47.1"" lon=""8.2""><ele>400</ele><time>2021-06-01T09:00:00Z</time><name>Hut</name><sym>Flag</sym></wpt>
  <rte><name>Way</name><rtept lat=""47.0"" lon=""8.0""><name>A</name></rtept><rtept lat=""47.2"" lon=""8.1""><name>B</name></rtept></rte>
  <trk><name>Walk</name>
    <trkseg>
      <trkpt lat=""46.0"" lon=""7.0""><ele>500</ele><time>2021-06-01T10:00:00Z</time>
        <extensions><gpxtpx:TrackPointExtension xmlns:gpxtpx=""http://www.garmin.com/xmlschemas/TrackPointExtension/v1""><gpxtpx:hr>120</gpxtpx:hr><gpxtpx:atemp>21.5</gpxtpx:atemp></gpxtpx:TrackPointExtension></extensions>
      </trkpt>
      <trkpt lat=""46.001"" lon=""7.001""><time>2021-06-01T10:01:00Z</time></trkpt>
    </trkseg>
    <trkseg><trkpt lat=""46.002"" lon=""7.002""><time>2021-06-01T10:02:00Z</time></trkpt></trkseg>
  </trk>
</gpx>";

        private const string Tcx = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<TrainingCenterDatabase xmlns=""http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v2"" xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
  <Activities><Activity Sport=""Biking""><Id>2021-06-01T10:00:00Z</Id>
    <Lap StartTime=""2021-06-01T10:00:00Z""><TotalTimeSeconds>120</TotalTimeSeconds>
      <Track>
        <Trackpoint><Time>2021-06-01T10:00:00Z</Time><Position><LatitudeDegrees>46.0</LatitudeDegrees><LongitudeDegrees>7.0</LongitudeDegrees></Position><AltitudeMeters>500</AltitudeMeters><HeartRateBpm><Value>120</Value></HeartRateBpm></Trackpoint>
        <Trackpoint><Time>2021-06-01T10:00:30Z</Time><HeartRateBpm><Value>121</Value></HeartRateBpm></Trackpoint>
        <Trackpoint><Time>2021-06-01T10:01:00Z</Time><Position><LatitudeDegrees>46.001</LatitudeDegrees><LongitudeDegrees>7.001</LongitudeDegrees></Position></Trackpoint>
      </Track>
      <Track>
        <Trackpoint><Time>2021-06-01T10:02:00Z</Time><Position><LatitudeDegrees>46.002</LatitudeDegrees><LongitudeDegrees>7.002</LongitudeDegrees></Position></Trackpoint>
      </Track>
    </Lap>
    <Creator xsi:type=""Device_t""><Name>Edge</Name></Creator>
  </Activity></Activities>
  <Courses><Course><Name>Loop</Name>
    <Track><Trackpoint><Time>2021-06-02T08:00:00Z</Time><Position><LatitudeDegrees>45.0</LatitudeDegrees><LongitudeDegrees>6.0</LongitudeDegrees></Position></Trackpoint></Track>
    <CoursePoint><Name>Water</Name><Time>2021-06-02T08:00:00Z</Time><Position><LatitudeDegrees>45.0</LatitudeDegrees><LongitudeDegrees>6.0</LongitudeDegrees></Position><PointType>Water</PointType></CoursePoint>
  </Course></Courses>
  <Author xsi:type=""Application_t""><Name>Trainer</Name></Author>
</TrainingCenterDatabase>";

        private static TcxDocument TcxOn(Stream stream) => new TcxDocument(new XmlStreamSource(stream));

        [Fact]
        public void TcxDocumentWritesBackWhatItRead()
        {
            var tcx = (TrainingCenterDatabase_t)TcxOn(new MemoryStream(Encoding.UTF8.GetBytes(Tcx))).Tcx;

            var output = new MemoryStream();
            var written = TcxOn(output);
            written.Tcx = tcx;
            written.Save();

            var again = TcxOn(new MemoryStream(output.ToArray()));
            var back = (TrainingCenterDatabase_t)again.Tcx;
            Assert.Equal(TcxVersion.Tcxv2, again.Version);
            var points = back.Activities.Activity[0].Lap[0].Track.SelectMany(t => t.Trackpoint).ToList();
            Assert.Equal(4, points.Count);
            Assert.Equal(46.001, points[2].Position.LatitudeDegrees);
            Assert.Equal(120, points[0].HeartRateBpm.Value);
            Assert.Equal("Loop", back.Courses[0].Name);
            Assert.IsType<Application_t>(back.Author);
        }

        [Theory]
        [InlineData("")]
        [InlineData("<gpx xmlns=\"http://www.topografix.com/GPX/1/1\"><wpt lat=\"1\" lon=\"2\"/></gpx>")]
        [InlineData("<TrainingCenterDatabase xmlns=\"http://www.garmin.com/xmlschemas/TrainingCenterDatabase/v1\"><Activities/></TrainingCenterDatabase>")]
        public void TcxDocumentRefusesWhatIsNoTcxV2(string content)
        {
            var doc = TcxOn(new MemoryStream(Encoding.UTF8.GetBytes(content)));
            Assert.Throws<XmlException>(() => doc.Tcx);
        }
    }
}
