using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Tests
{
    // A temp folder of program databases, shared by the database and copy/paste tests.
    public abstract class DatabaseTestBase : IDisposable
    {
        protected readonly string _dir = Path.Combine(Path.GetTempPath(), "lanravia-db-" + Guid.NewGuid().ToString("N"));

        protected DatabaseTestBase()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        protected ViewModel Open(string file)
        {
            var path = Path.Combine(_dir, file);
            return new ViewModel(new SQLiteConnectionEx(path, false), path, Path.GetFileNameWithoutExtension(path),
                eDatatypes.Waypoint | eDatatypes.Route | eDatatypes.RouteWP | eDatatypes.Track | eDatatypes.Trackpoint);
        }
    }

    public class DatabaseTests : DatabaseTestBase
    {
        [Fact]
        public async System.Threading.Tasks.Task StoresListsRenamesAndDeletesMarks()
        {
            var vm = Open("mydata.qvmdb");
            Assert.False(vm.CantUse);
            var wpcat = vm.GetOrCreateCategorie(eDatatypes.Waypoint);
            Assert.Equal("TextDbMy TextDbWps", wpcat.Name);
            var wp = new Waypoint { Name = "Summit", IdCat = wpcat.Id, Lat = 47.42, Lon = 10.98 };
            vm.SaveWaypoint(wp);

            var route = new RouteEx(new Route { Name = "Tour", IdCat = vm.GetOrCreateCategorie(eDatatypes.Route).Id }, vm);
            route.AddRouteWp(new RouteWaypoint { Name = "Start", Lat = 47.0, Lon = 11.0 });
            route.AddRouteWp(new RouteWaypoint { Name = "End", Lat = 47.1, Lon = 11.1 });
            await route.Save(true);

            var track = new TrackEx(new Track { Name = "Walk", IdCat = vm.GetOrCreateCategorie(eDatatypes.Track).Id }, vm);
            track.AddPoint(new Trackpoint { Lat = 47.0, Lon = 11.0 });
            track.AddPoint(new Trackpoint { Lat = 47.001, Lon = 11.001 });
            track.AddPoint(null);   // a second segment
            track.AddPoint(new Trackpoint { Lat = 47.002, Lon = 11.002 });
            await track.Save(true);

            // a second connection to the same file sees what was stored
            var again = Open("mydata.qvmdb");
            var stored = again.GetWaypoints(0).Single();
            Assert.Equal("Summit", stored.Name);
            Assert.Equal(47.42, stored.Lat, 6);
            var storedroute = again.GetRoutes(0).Single();
            Assert.Equal(new[] { "Start", "End" }, new RouteEx(storedroute, again).RWPs.Select(p => p.Name));
            Assert.Equal(3, new TrackEx(again.GetTracks(0).Single(), again).CountPoints());
            Assert.Equal(new[] { 2, 1 }, new TrackEx(again.GetTracks(0).Single(), again).Track.Select(s => s.Count));
            // opened as the Xplorer opens a database file, with the kinds its tables hold
            var path = Path.Combine(_dir, "mydata.qvmdb");
            Assert.Equal("Summit", new ViewModel(new SQLiteConnectionEx(path, false), path, "mydata", eDatatypes.Undefined).GetWaypoints(0).Single().Name);

            Rename.RenameSelection(new IMark[] { stored }, new Rename { Prefix = "Peak ", Start = 1, Increment = 1 });
            again.SaveWaypoint(stored);
            Assert.Equal("Peak 1", Open("mydata.qvmdb").GetWaypoints(0).Single().Name);
            // a name pattern with a counter numbers the selected marks one after another
            var two = new Selection(new IMarkEx[] { new WaypointEx(stored, again), new WaypointEx(new Waypoint(), again) });
            var pattern = new RenameX("Peak [counter]", two);
            Assert.Equal(new[] { "Peak 1", "Peak 2" }, two.Select(m => pattern.DoRename(m.Mark.Name, m)));

            // deleted to the trash bin, the route is what the trash bin's search finds; restored, it is back with its points
            Assert.True(new Selection(new RouteEx(storedroute, again)).Delete(DeleteMode.ToTrashBin, null));
            var trash = new Search.Worker(new SearchWorkerTests.MapControl(), new SearchWorkerTests.Status(), new List<ViewModel> { again }, null, 0, "", "", null, false);
            await trash.Run(Search.SearchParameter.DeletedItems);
            Assert.Equal("Tour", Assert.Single(trash.Results.Marks).Mark.Name);
            new Selection(trash.Results.Marks).Restore();
            Assert.Equal(2, new RouteEx(again.GetRoute(storedroute.Id), again).RWPs.Count);

            again.DeleteItem(stored, DeleteMode.Delete);
            Assert.Empty(Open("mydata.qvmdb").GetWaypoints(0));
        }

        [Fact]
        public void MarksAreFoundByNameAndTilesCounted()
        {
            var vm = Open("find.qvmdb");
            vm.SaveWaypoint(new Waypoint { Name = "Summit", IdCat = vm.GetOrCreateCategorie(eDatatypes.Waypoint).Id });
            Assert.Equal("Summit", vm.FindFirstMark("Summit", eDatatypes.Waypoint)?.Name);

            var path = Path.Combine(_dir, "tiles.qvmdb");
            var tiles = new ViewModel(new SQLiteConnectionEx(path, false), path, "tiles", eDatatypes.MapTile);
            tiles.SaveMapTile(12, 1, 2, new byte[] { 1 });
            tiles.SaveMapTile(12, 1, 3, new byte[] { 2 });
            Assert.Equal(2, tiles.CountTiles);
        }

        [Fact]
        public void MovingACopiedDrawingLeavesTheOriginal()
        {
            var original = new DrawingEntity { Segment = new Segment(new[] { new Coordinate(10, 20), new Coordinate(11, 21) }) };
            var copy = (DrawingEntity)original.Clone;
            copy.Coordinate = new Coordinate(12, 22);
            Assert.Equal((12.0, 22.0), (copy.Coordinate.Latitude, copy.Coordinate.Longitude));
            Assert.Equal((10.0, 20.0), (original.Coordinate.Latitude, original.Coordinate.Longitude));
        }

        [Fact]
        public void ATrashFileCountsItsRecordsLessTheDeletedOnes()
        {
            var path = Path.Combine(_dir, "old" + Constants.FileExtensionDeleted);
            using (var db = new SQLiteConnection(path))
            {
                db.Execute("create table Waypoint (Name text, Deleted integer)");
                db.Execute("insert into Waypoint values ('a', null), ('b', 1)");
            }
            using (var connection = new SQLiteConnectionEx(path, false))
                Assert.Equal(1, connection.GetCounts("Waypoint"));
        }

        [Fact]
        public void LikeSearchesFindTheValuesWithinTheText()
        {
            var path = Path.Combine(_dir, "like.db");
            using (var db = new SQLiteConnection(path))
            {
                db.Execute("create table Waypoint (Name text, Info text)");
                db.Execute("insert into Waypoint values ('Alpine hut', 'open in summer'), ('Alp', 'summer')");
            }
            using (var connection = new SQLiteConnectionEx(path, false))
                Assert.Equal(1, connection.GetCounts("Waypoint", "where [Name] LIKE ? and [Info] like ? and Name not like '%lake%' and Name <> ?", "Alp", "summer", "Alp"));
        }

        [Fact]
        public void UndoBringsBackTheEditedPoints()
        {
            var track = new TrackEx(new Track { Name = "Edit" }, null);
            track.AddPoint(new Trackpoint { Lat = 1, Lon = 1 });
            track.AddPoint(new Trackpoint { Lat = 2, Lon = 2 });

            UndoEdit.SaveUndoState(track);
            track.AddPoint(new Trackpoint { Lat = 3, Lon = 3 });
            Assert.Equal(3, track.CountPoints());

            Assert.True(track.Undo.UndoLast());
            Assert.Equal(2, track.CountPoints());
            Assert.False(track.Undo.CanUndo);
        }

        [Fact]
        public void TheSymbolDrawingGetsTheSymbolDefaultStyle()
        {
            Db.Style.DefaultStyles.InitDefaultStyles(new Dictionary<Db.Style.DefaultStyles.StyleTypes, IMarkStyle>());
            Assert.Same(Db.Style.DefaultStyles.GetDefaultStyle(Db.Style.DefaultStyles.StyleTypes.DrawingSymbol),
                Db.Style.DefaultStyles.GetDefaultStyle(DrawingEntityType.Symbol));
        }
    }
}

namespace LanraVia.Tests
{
    public class DatabaseRulesTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lanravia-rules-" + Guid.NewGuid().ToString("N"));

        public DatabaseRulesTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void AnEmptyFileBecomesANewDatabase()
        {
            var path = Path.Combine(_dir, "empty.qvmdb");
            File.WriteAllBytes(path, new byte[0]);
            var vm = new ViewModel(new SQLiteConnectionEx(path, false), path, "empty", eDatatypes.Waypoint);
            Assert.False(vm.CantUse);
            Assert.True(vm.IsNewDb);
            vm.SaveWaypoint(new Waypoint { Name = "First", IdCat = vm.GetOrCreateCategorie(eDatatypes.Waypoint).Id });
            Assert.Single(vm.GetWaypoints(0));

            // a new database as the Xplorer's add dialog makes it gets a table of each kind
            var added = Path.Combine(_dir, "added.qvmdb");
            var all = new ViewModel(new SQLiteConnectionEx(added, false), added, "added", eDatatypes.AllDatatypes);
            Assert.Equal(new[] { eDatatypes.Waypoint, eDatatypes.Track, eDatatypes.Route, eDatatypes.Map }, all.GetCategories(false).Select(c => c.Datatype));
        }

        [Fact]
        public void ADatabaseOfANewerVersionIsRefused()
        {
            var path = Path.Combine(_dir, "newer.qvmdb");
            var conn = new SQLiteConnectionEx(path, false);
            new ViewModel(conn, path, "newer", eDatatypes.Waypoint);
            conn.Execute("PRAGMA user_version = 99999");

            var vm = new ViewModel(new SQLiteConnectionEx(path, false), path, "newer", eDatatypes.Waypoint);
            Assert.True(vm.CantUse);
            Assert.False(string.IsNullOrEmpty(vm.CantUseReason));
        }

        [Fact]
        public void AFileNameInUseGetsTheNextNumber()
        {
            var file = Path.Combine(_dir, "track.gpx");
            Assert.Equal(file, Files.HelperFiles.RenumberFileIfExist(file, out var none));
            Assert.Equal("", none);

            File.WriteAllText(file, "");
            File.WriteAllText(Path.Combine(_dir, "track_1.gpx"), "");
            Assert.Equal(Path.Combine(_dir, "track_2.gpx"), Files.HelperFiles.RenumberFileIfExist(file, out var message));
            Assert.NotEqual("", message);
        }

        [Fact]
        public void TheRedSixPixelCircleHasItsOwnImage()
        {
            var styles = new Db.Style.MarkStyleFactory<object>(null, null, null, null, null, new Files.BasicFileOperations(), null);
            Assert.True(styles.TryFindSymbolSet("symbol_circle_06_red", out _, out var symbol));
            Assert.Equal("Circle 6, Red", symbol.Name);
        }
    }
}
