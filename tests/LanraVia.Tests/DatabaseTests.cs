using System;
using System.IO;
using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Tests
{
    public class DatabaseTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lanravia-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Directory.CreateDirectory(_dir);
            // the LanraVia host names its default categories by a fixed pattern, not from the texts
            PlatformDependant.IsLanraVia = true;
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        ViewModel Open(string file)
        {
            var path = Path.Combine(_dir, file);
            return new ViewModel(new SQLiteConnectionEx(path, false), path, Path.GetFileNameWithoutExtension(path),
                eDatatypes.Waypoint | eDatatypes.Route | eDatatypes.RouteWP | eDatatypes.Track | eDatatypes.Trackpoint);
        }

        [Fact]
        public void StoresListsRenamesAndDeletesMarks()
        {
            var vm = Open("mydata.qvmdb");
            Assert.False(vm.CantUse);
            var wpcat = vm.GetOrCreateCategorie(eDatatypes.Waypoint);
            var wp = new Waypoint { Name = "Summit", IdCat = wpcat.Id, Lat = 47.42, Lon = 10.98 };
            vm.SaveWaypoint(wp);

            var route = new RouteEx(new Route { Name = "Tour", IdCat = vm.GetOrCreateCategorie(eDatatypes.Route).Id }, vm);
            route.AddRouteWp(new RouteWaypoint { Name = "Start", Lat = 47.0, Lon = 11.0 });
            route.AddRouteWp(new RouteWaypoint { Name = "End", Lat = 47.1, Lon = 11.1 });
            route.Save(true).Wait();

            var track = new TrackEx(new Track { Name = "Walk", IdCat = vm.GetOrCreateCategorie(eDatatypes.Track).Id }, vm);
            track.AddPoint(new Trackpoint { Lat = 47.0, Lon = 11.0 });
            track.AddPoint(new Trackpoint { Lat = 47.001, Lon = 11.001 });
            track.AddPoint(new Trackpoint { Lat = 47.002, Lon = 11.002 });
            track.Save(true).Wait();

            // a second connection to the same file sees what was stored
            var again = Open("mydata.qvmdb");
            var stored = again.GetWaypoints(0).Single();
            Assert.Equal("Summit", stored.Name);
            Assert.Equal(47.42, stored.Lat, 6);
            var storedroute = again.GetRoutes(0).Single();
            Assert.Equal(new[] { "Start", "End" }, new RouteEx(storedroute, again).RWPs.Select(p => p.Name));
            Assert.Equal(3, new TrackEx(again.GetTracks(0).Single(), again).CountPoints());

            Rename.RenameSelection(new IMark[] { stored }, new Rename { Prefix = "Peak ", Start = 1, Increment = 1 });
            again.SaveWaypoint(stored);
            Assert.Equal("Peak 1", Open("mydata.qvmdb").GetWaypoints(0).Single().Name);

            again.DeleteItem(stored, DeleteMode.Delete);
            Assert.Empty(Open("mydata.qvmdb").GetWaypoints(0));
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
    }
}
