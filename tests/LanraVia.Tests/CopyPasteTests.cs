using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.DragDrop;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Tests
{
    // The paste command of the program hands the copied or cut marks to CopyPasteSelections.
    public class CopyPasteTests : DatabaseTestBase
    {
        static Selection Table(ViewModel vm, eDatatypes datatype) => new Selection(new CatEx(vm.GetOrCreateCategorie(datatype), vm));

        [Fact]
        public async Task CopyAddsTheTrackWithItsPointsAndMoveTakesItAway()
        {
            var source = Open("a.qvmdb");
            var track = new TrackEx(new Track { Name = "Walk", IdCat = source.GetOrCreateCategorie(eDatatypes.Track).Id }, source);
            track.AddPoint(new Trackpoint { Lat = 47.0, Lon = 11.0 });
            track.AddPoint(new Trackpoint { Lat = 47.001, Lon = 11.001 });
            track.AddPoint(new Trackpoint { Lat = 47.002, Lon = 11.002 });
            await track.Save(true);
            var dest = Open("b.qvmdb");

            CopyPasteSelections.Init(new Selection(track), DropAction.Copy);
            Assert.True(CopyPasteSelections.CanPaste(Table(dest, eDatatypes.Track)));
            var done = await CopyPasteSelections.Paste(CopyPasteSelections.SourceSelection, Table(dest, eDatatypes.Track), CopyPasteSelections.PasteAction, -1, null);

            Assert.Equal(DropAction.Copy, done);
            var copy = Open("b.qvmdb").GetTracks(0).Single();
            Assert.Equal("Walk", copy.Name);
            Assert.Equal(3, new TrackEx(copy, dest).CountPoints());
            Assert.Single(Open("a.qvmdb").GetTracks(0));

            done = await CopyPasteSelections.Paste(new Selection(new TrackEx(source.GetTracks(0).Single(), source)), Table(dest, eDatatypes.Track), DropAction.Move, -1, null);

            Assert.Equal(DropAction.Move, done);
            Assert.Empty(Open("a.qvmdb").GetTracks(0));
            Assert.Equal(2, Open("b.qvmdb").GetTracks(0).Count());
        }

        [Fact]
        public async Task MarksGoOnlyIntoATableOfTheirKind()
        {
            var source = Open("a.qvmdb");
            var wp = new Waypoint { Name = "Summit", IdCat = source.GetOrCreateCategorie(eDatatypes.Waypoint).Id, Lat = 47.42, Lon = 10.98 };
            source.SaveWaypoint(wp);
            var dest = Open("b.qvmdb");
            var waypoints = new Selection(new WaypointEx(wp, source));

            Assert.False(CopyPasteSelections.CanPaste(waypoints, Table(dest, eDatatypes.Track), DropAction.Copy));
            Assert.False(CopyPasteSelections.CanPaste(waypoints, Table(dest, eDatatypes.Waypoint), DropAction.None));
            Assert.Equal(DropAction.None, await CopyPasteSelections.Paste(waypoints, Table(dest, eDatatypes.Track), DropAction.Copy, -1, null));
            Assert.Empty(dest.GetTracks(0));
        }
    }
}
