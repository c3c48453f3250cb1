using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using BelviVo.Export;
using LanraVia;
using LanraVia.Db;
using LanraVia.Export;
using LanraVia.Packages;
using LanraVia.Qmv;
using LanraVia.Xml;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.Tests
{
    /// <summary>
    /// A waypoint, a route and a track stored in a database, exported by the program's exporters
    /// and read back.
    /// </summary>
    public class ExportTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "belvivo-export-" + Guid.NewGuid().ToString("N"));
        WaypointEx _summit;
        RouteEx _tour;
        TrackEx _walk;

        public ExportTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        async Task StoreMarksAsync()
        {
            var path = Path.Combine(_dir, "mydata.qvmdb");
            var vm = new ViewModel(new SQLiteConnectionEx(path, false), path, "mydata", eDatatypes.Waypoint | eDatatypes.Route | eDatatypes.RouteWP | eDatatypes.Track | eDatatypes.Trackpoint);
            var wp = new Waypoint { Name = "Summit", IdCat = vm.GetOrCreateCategorie(eDatatypes.Waypoint).Id, Lat = 47.42, Lon = 10.98 };
            vm.SaveWaypoint(wp);
            _summit = new WaypointEx(wp, vm);
            _tour = new RouteEx(new Route { Name = "Tour", IdCat = vm.GetOrCreateCategorie(eDatatypes.Route).Id }, vm);
            _tour.AddRouteWp(new RouteWaypoint { Name = "Start", Lat = 47.0, Lon = 11.0 });
            _tour.AddRouteWp(new RouteWaypoint { Name = "End", Lat = 47.1, Lon = 11.1 });
            await _tour.Save(true);
            _walk = new TrackEx(new Track { Name = "Walk", IdCat = vm.GetOrCreateCategorie(eDatatypes.Track).Id }, vm);
            foreach (var i in new[] { 0, 1, 2 })
                _walk.AddPoint(new Trackpoint { Lat = 47.0 + i * 0.001, Lon = 11.0 + i * 0.001 });
            await _walk.Save(true);
        }

        MarksExportParameter Parameter(MarksExportFormat format, string file) => new MarksExportParameter { Format = format, File = Path.Combine(_dir, file) };

        static bool NoProgress(string text, eReportStatus status, int percent) => true;

        [Fact]
        public async Task TheMarksAreWrittenAsItineraryAndPackageAndReadBack()
        {
            await StoreMarksAsync();

            // the route as a TomTom itinerary, read back as a route with its two stations
            var itn = Parameter(MarksExportFormat.ItnRoute, "tour.itn");
            await new TomTomItnExporter(itn, NoProgress).Export(new Selection(_tour), null);
            var tomtom = new TomTomManager();
            using (var stream = File.OpenRead(itn.File))
                await tomtom.ReadItn(stream, itn.File);
            var route = Assert.IsType<RouteEx>(tomtom.Marks.Single());
            Assert.Equal(new[] { "Start", "End" }, route.JustStations().Select(p => p.Name));
            Assert.Equal(47.1, route.JustStations()[1].Lat, 4);

            // all three marks as a package: one entry named after the selection, holding the marks
            var all = new Selection(new IMarkEx[] { _summit, _tour, _walk });
            var qmp = Parameter(MarksExportFormat.QPilot, "marks.qmp");
            await new QmpExporter(qmp, NoProgress).Export(all, null);
            PackageManager.AnalyzeQmp(qmp.File, out long size, out List<string> files);
            Assert.Equal(all + ".json", files.Single());
            using (var zip = ZipFile.OpenRead(qmp.File))
            using (var reader = new StreamReader(zip.Entries.Single().Open()))
            {
                var json = reader.ReadToEnd();
                Assert.Contains("\"Summit\"", json);
                Assert.Contains("\"Walk\"", json);
            }
        }

        [Fact]
        public async Task AnItineraryTakesASingleRouteOnly()
        {
            await StoreMarksAsync();
            var itn = Parameter(MarksExportFormat.ItnRoute, "two.itn");
            await Assert.ThrowsAsync<Exception>(() => new TomTomItnExporter(itn, NoProgress).Export(new Selection(new IMarkEx[] { _tour, _walk }), null));
            // nothing is written then, not even an empty file
            Assert.False(File.Exists(itn.File));
        }

        [Fact]
        public async Task TheTracksOfASelectionAreWrittenAsAVectorMapAndReadBack()
        {
            await StoreMarksAsync();
            var qmv = Parameter(MarksExportFormat.QVoyager, "marks.qmv");
            File.WriteAllText(qmv.File, "an older file is replaced");
            await new QmvExporter(qmv, NoProgress).Export(new Selection(new IMarkEx[] { _tour, _walk }), null);

            using (var map = new VectorMap(new SQLiteConnectionEx(qmv.File, true)))
            {
                map.OpenForRead();
                Assert.Equal("marks", map.Map.Name);
                // the track is one line of its three points, the route is not a line of the map
                var points = ListLatLon.CreateFromBytes(map.Connection.ExecuteScalar<byte[]>("SELECT latlons FROM Lines WHERE label = ?", "Walk"));
                Assert.Equal(3, points.Count);
                Assert.Equal(47.002, points[2].Lat, 4);
                Assert.Equal(0, map.Connection.ExecuteScalar<int>("SELECT COUNT(*) FROM Lines WHERE label = ?", "Tour"));
            }
        }

        [Fact]
        public async Task ATomTomGpxTakesOnlyRoutesThatNeedNoRecalculation()
        {
            await StoreMarksAsync();
            var gpx = Parameter(MarksExportFormat.Gpx_1_1_TomTom, "tomtom.gpx");
            var exporter = DbExportWorker.CreateExporterFor(gpx, new ReportProgressDelegate(NoProgress));
            await Assert.ThrowsAsync<Exception>(() => exporter.Export(new Selection(_walk), null));
            // a route whose stations changed stops the export, named in the message
            _tour.RevertPoints();
            var e = await Assert.ThrowsAsync<Exception>(() => exporter.Export(new Selection(new IMarkEx[] { _tour }), null));
            Assert.EndsWith("Tour", e.Message);
            Assert.False(File.Exists(gpx.File));
            // the plain GPX, the one format the export dialog offers every edition, has its exporter too
            Assert.IsType<GpxExporter>(DbExportWorker.CreateExporterFor(Parameter(MarksExportFormat.Gpx, "marks.gpx"), null));
        }

        [Fact]
        public void ThePrintFormatHasTheListExporterThatPrints()
        {
            // the print dialog builds its options from the exporter made for the Print format
            Assert.IsType<CSVExporter>(DbExportWorker.CreateExporterFor(Parameter(MarksExportFormat.Print, "marks.txt"), null));
        }

        [Fact]
        public void AFileNameWithoutFolderIsOfferedInTheExportFolder()
        {
            // the export dialog opens on the name the caller gives, put in the export folder
            QvxApp.Settings ??= new BelviVo.Settings.Settings();
            QvxApp.ExportRoot = _dir;
            var choice = BelviVo.UI.Xplorer.Dialogs.FileDialogChoices.ResolveDialogChoice(BelviVo.UI.Xplorer.Dialogs.FileDialogPurpose.ExportGpx, "Tour.gpx");
            Assert.Equal(Path.Combine(_dir, "Tour.gpx"), choice.Filename);
        }
    }
}
