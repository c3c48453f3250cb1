using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Tests
{
    // The program's undo manager keeps, before an edit is saved, the mark as its database holds
    // it (FullCloneFromDb), and takes a deletion to the trash bin back with Selection.Restore.
    public class UndoSnapshotTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lanravia-undo-" + Guid.NewGuid().ToString("N"));

        public UndoSnapshotTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public async Task SnapshotIsTheStoredMarkAndTrashDeletionIsTakenBack()
        {
            var path = Path.Combine(_dir, "mydata.qvmdb");
            var vm = new ViewModel(new SQLiteConnectionEx(path, false), path, "mydata", eDatatypes.Waypoint);
            var wp = new Waypoint { Name = "Summit", IdCat = vm.GetOrCreateCategorie(eDatatypes.Waypoint).Id, Lat = 47.42, Lon = 10.98 };
            vm.SaveWaypoint(wp);
            var markex = new WaypointEx(wp, vm);

            // an edit not saved yet: the snapshot keeps the stored name, and restoring it saves that back
            wp.Name = "Peak";
            var snapshot = markex.FullCloneFromDb();
            Assert.Equal("Summit", snapshot.Mark.Name);
            await new Selection(snapshot).Save(false);
            Assert.Equal("Summit", vm.GetWaypoint(wp.Id).Name);

            var selection = new Selection(markex);
            Assert.True(selection.Delete(DeleteMode.MarkAsDeleted, null));
            Assert.True(vm.GetWaypoint(-wp.Id).Deleted);
            selection.Restore();
            Assert.False(vm.GetWaypoint(wp.Id).Deleted);
        }
    }
}
