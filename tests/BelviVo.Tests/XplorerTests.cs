using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BelviVo.UI.Xplorer;
using LanraVia;
using LanraVia.Db;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace BelviVo.Tests
{
    /// <summary>
    /// The Xplorer's list of a table: the query cursor over a database the test makes.
    /// </summary>
    public class XplorerTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "belvivo-xplorer-" + Guid.NewGuid().ToString("N"));

        public XplorerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        ViewModel Open()
        {
            var path = Path.Combine(_dir, "mydata.qvmdb");
            return new ViewModel(new SQLiteConnectionEx(path, false), path, "mydata", eDatatypes.Waypoint | eDatatypes.Route | eDatatypes.RouteWP | eDatatypes.Track | eDatatypes.Trackpoint);
        }

        static string NameAt(QueryCursor cursor, int index) => (string)((ListPresenterGridItem)cursor[index]).Mark.Name;

        [Fact]
        public void TheCursorLoadsOneTableFilteredAndSorted()
        {
            var vm = Open();
            var table = vm.GetOrCreateCategorie(eDatatypes.Waypoint);
            var other = vm.GetOrCreateCategorie("other", eDatatypes.Waypoint, out _);
            foreach (var name in new[] { "Cabin", "Alp", "Bridge" })
                vm.SaveWaypoint(new Waypoint { Name = name, IdCat = table.Id, Lat = 47, Lon = 11 });
            vm.SaveWaypoint(new Waypoint { Name = "Elsewhere", IdCat = other.Id, Lat = 48, Lon = 12 });

            var reports = new List<eReportStatus>();
            var cursor = new QueryCursor((t, s, p) => { reports.Add(s); return true; }, CancellationToken.None);
            // as the table of the Xplorer asks for its rows: the table's records, sorted by a column
            cursor.SetQuery<Waypoint>(vm.GetConenction(), "Waypoint", table.Id, " WHERE idCat = " + table.Id, "name");

            Assert.Equal(3, cursor.Count);
            Assert.Equal(new[] { "Alp", "Bridge", "Cabin" }, ((IEnumerable<object>)cursor).Select(r => (string)((ListPresenterGridItem)r).Mark.Name));
            var bridge = ((ListPresenterGridItem)cursor[1]).Mark;
            Assert.Equal(1, cursor.IndexOfMarkId(bridge.Id));
            Assert.Equal(new[] { eReportStatus.Config, eReportStatus.Done }, reports);
        }

        [Fact]
        public void TheCursorPagesAWholeTableOnDemand()
        {
            var vm = Open();
            var table = vm.GetOrCreateCategorie(eDatatypes.Waypoint);
            for (int i = 0; i < 250; i++)
                vm.SaveWaypoint(new Waypoint { Name = "P" + i.ToString("000"), IdCat = table.Id, Lat = 47, Lon = 11 });

            var cursor = new QueryCursor(null, CancellationToken.None);
            cursor.SetQuery<Waypoint>(vm.GetConenction(), "Waypoint", table.Id, null, null);

            Assert.Equal(250, cursor.Count);
            // a row on the third page, then one on the first
            Assert.Equal("P237", NameAt(cursor, 237));
            Assert.Equal("P005", NameAt(cursor, 5));
        }

        [Fact]
        public void APagedRowKeepsItsPositionWhenRefreshed()
        {
            var vm = Open();
            var table = vm.GetOrCreateCategorie(eDatatypes.Waypoint);
            for (int i = 0; i < 150; i++)
                vm.SaveWaypoint(new Waypoint { Name = "P" + i.ToString("000"), IdCat = table.Id, Lat = 47, Lon = 11 });
            var cursor = new QueryCursor(null, CancellationToken.None);
            cursor.SetQuery<Waypoint>(vm.GetConenction(), "Waypoint", table.Id, null, null);
            var mark = ((ListPresenterGridItem)cursor[120]).Mark;

            Assert.Equal(120, cursor.IndexOfMarkId(mark.Id));
            Assert.Equal(new[] { 120 }, cursor.RefreshMarks(new Selection(new WaypointEx((Waypoint)mark))));
            Assert.Equal("P120", NameAt(cursor, 120));
        }
    }
}
