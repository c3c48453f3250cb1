using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Serialization;
using LanraVia.Db;
using LanraVia.Import;
using LanraVia.Xml;
using LanraVia.Xml.Kml.v2_1;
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

        private static void AssertMarks(List<IMarkEx> marks, int segments)
        {
            var wp = (Waypoint)marks.OfType<WaypointEx>().Single().Mark;
            Assert.Equal(("Hut", 47.1, 8.2, 400.0), (wp.Name, wp.Lat, wp.Lon, wp.Alt));
            var route = marks.OfType<RouteEx>().Single();
            Assert.Equal("Way", route.Mark.Name);
            Assert.Equal(new[] { "A", "B" }, route.RWPs.Select(p => p.Name));
            var track = marks.OfType<TrackEx>().Single();
            Assert.Equal("Walk", track.Mark.Name);
            Assert.Equal(segments, track.Track.Count);
            var points = track.Track.SelectMany(seg => seg).Cast<Trackpoint>().ToList();
            Assert.Equal(new[] { 46.0, 46.001, 46.002 }, points.Select(p => p.Lat));
            Assert.Equal(500.0, points[0].Alt);
        }

        [Theory]
        [InlineData(Gpx10, 1)]
        [InlineData(Gpx11, 2)]
        public async Task GpxFileIsReadAndWrittenBack(string content, int segments)
        {
            var gpx = new GpxManager();
            await gpx.ReadFile(WriteFile("in.gpx", content));
            Assert.Null(gpx.Error);
            Assert.Equal(3, gpx.Marks.Count);
            AssertMarks(gpx.Marks, segments);

            var outfile = Path.Combine(_dir, "out.gpx");
            using (var fs = File.Create(outfile))
            {
                Assert.Equal(3, new GpxManager().Export(fs, gpx.Marks, "test", false));
            }
            var again = new GpxManager();
            await again.ReadFile(outfile);
            Assert.Null(again.Error);
            AssertMarks(again.Marks, segments);
        }

        [Fact]
        public async Task GpxTrackPointExtensionsAreRead()
        {
            var gpx = new GpxManager();
            await gpx.Read(Gpx11);
            var first = (Trackpoint)gpx.Marks.OfType<TrackEx>().Single().Track[0][0];
            Assert.Equal(120, first.HeartBeatsPerMinute);
            Assert.Equal(21.5f, first.Temperature);
        }

        [Theory]
        [InlineData("")]
        [InlineData("<gpx xmlns=\"http://www.topografix.com/GPX/1/1\"><wpt lat=\"1\" lon=\"2\">")]
        public async Task GpxThatIsNoXmlGivesErrorAndKeepsTheMarks(string content)
        {
            var gpx = new GpxManager();
            await gpx.ReadFile(WriteFile("bad.gpx", content));
            Assert.NotNull(gpx.Error);
            Assert.Null(gpx.Marks);

            await gpx.Read(Gpx11);
            var marks = gpx.Marks;
            await gpx.ReadFile(WriteFile("bad.gpx", content));
            Assert.Same(marks, gpx.Marks);
        }

        [Theory]
        [InlineData("1.0")]
        [InlineData("1.1")]
        public async Task ARouteWithoutPointsKeepsTheTrackAfterIt(string version)
        {
            var gpx = new GpxManager();
            await gpx.Read($@"<gpx version=""{version}"" creator=""test"" xmlns=""http://www.topografix.com/GPX/{version.Replace('.', '/')}"">
  <rte><name>Empty</name></rte><trk><name>Walk</name><trkseg><trkpt lat=""46.0"" lon=""7.0""/></trkseg></trk></gpx>");
            Assert.Null(gpx.Error);
            Assert.Equal(new[] { "Empty", "Walk" }, gpx.Marks.Select(m => m.Mark.Name));
        }

        [Fact]
        public async Task XmlOfAnotherKindGivesNoMarks()
        {
            var gpx = new GpxManager();
            await gpx.Read("<kml xmlns=\"http://earth.google.com/kml/2.1\"><Document/></kml>");
            Assert.Null(gpx.Error);
            Assert.Empty(gpx.Marks);
        }

        [Fact]
        public void TcxFileIsReadIntoTracksAndWaypoints()
        {
            TcxManager tcx;
            using (var fs = File.OpenRead(WriteFile("in.tcx", Tcx)))
            {
                tcx = new TcxManager(fs);
            }
            var tracks = tcx.Marks.OfType<TrackEx>().ToList();
            Assert.Equal(new[] { "2021-06-01 10:00:00", "Loop" }, tracks.Select(t => t.Mark.Name));
            // the point without a position is left out; each Track element is a segment
            Assert.Equal(new[] { 2, 1 }, tracks[0].Track.Select(seg => seg.Count));
            var first = (Trackpoint)tracks[0].Track[0][0];
            Assert.Equal((46.0, 7.0, 500.0, (ushort)120), (first.Lat, first.Lon, first.Alt, first.HeartBeatsPerMinute));
            var water = (Waypoint)tcx.Marks.OfType<WaypointEx>().Single().Mark;
            Assert.Equal(("Water", 45.0, 6.0), (water.Name, water.Lat, water.Lon));
        }

        [Theory]
        [InlineData("marks.kml")]
        [InlineData("marks.kmz")]
        public async Task MarksAreWrittenAsKml(string file)
        {
            var gpx = new GpxManager();
            await gpx.Read(Gpx11);
            var path = Path.Combine(_dir, file);
            new KmlManager().Export(path, gpx.Marks, "test");

            KmlType kml;
            using (var fs = File.OpenRead(path))
            {
                var stream = file.EndsWith(".kmz") ? new ZipArchive(fs).GetEntry("doc.kml").Open() : fs;
                kml = (KmlType)new XmlSerializer(typeof(KmlType)).Deserialize(stream);
            }
            var features = kml.Document.Feature;
            var hut = (PlacemarkType)features[0];
            Assert.Equal("Hut", hut.name);
            Assert.Equal("8.2,47.1,400", ((PointType)hut.Geometry).coordinates);
            var walk = (PlacemarkType)features.Single(f => f.name == "Walk");
            Assert.Equal(2, ((MultiGeometryType)walk.Geometry).LineString.Length);
            var way = (FolderType)features.Single(f => f.name == "Way");
            Assert.Equal(new[] { "Way", "A", "B" }, way.Feature.Select(f => f.name));
        }

        [Fact]
        public async Task ItnRouteIsWrittenAndReadBack()
        {
            var route = new RouteEx(new Route { Name = "Tour" }, null);
            route.AddRouteWp(new RouteWaypoint { Name = "Start", Lat = 47.0, Lon = 11.0 });
            route.AddRouteWp(new RouteWaypoint { Name = "End", Lat = 47.12345, Lon = 11.5 });
            var path = Path.Combine(_dir, "tour.itn");
            using (var fs = File.Create(path))
            {
                new TomTomManager().ExportItn(fs, route);
            }
            Assert.Equal(new[] { "1100000|4700000|Start|4|", "1150000|4712345|End|2|" }, File.ReadAllLines(path));

            var itn = new TomTomManager();
            using (var fs = File.OpenRead(path))
            {
                await itn.ReadItn(fs, path);
            }
            var back = (RouteEx)itn.Marks.Single();
            Assert.Equal("tour", back.Mark.Name);
            Assert.Equal(new[] { ("Start", 47.0, 11.0), ("End", 47.12345, 11.5) }, back.RWPs.Select(p => (p.Name, p.Lat, p.Lon)));
        }

        [Fact]
        public async Task CsvFileIsImported()
        {
            var file = WriteFile("places.csv", "Name,Latitude,Longitude,Note\n\"Hut, upper\",47.5,8.25,x\nLake,46.1,7.2,y\n");
            var mapping = new List<Tuple<string, string>> { Tuple.Create("Name", "Name"), Tuple.Create("Latitude", "Lat"), Tuple.Create("Longitude", "Lon") };
            var wps = await new CsvImporter(null, new CsvImporter.Settings()).ImportCsv<Waypoint>(file, mapping);
            Assert.Equal(new[] { ("Hut, upper", 47.5, 8.25), ("Lake", 46.1, 7.2) }, wps.Select(w => (w.Name, w.Lat, w.Lon)));
        }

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
