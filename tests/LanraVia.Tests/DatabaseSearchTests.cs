using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Portal;
using SQLite;
using Xunit;
using static LanraVia.Db.EnumsConsts;

// MultiSearch keeps one static cancellation source, so a search that one test starts cancels the
// search of another test running beside it: the tests of this project run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanraVia.Tests
{
    public class DatabaseSearchTests : IDisposable
    {
        readonly string _dir = Path.Combine(Path.GetTempPath(), "lanravia-search-" + Guid.NewGuid().ToString("N"));

        public DatabaseSearchTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch (IOException) { }
        }

        [Fact]
        public void RatingFilterCountsItsStars()
        {
            Assert.True(Ratings.IsRatingFilter(">=★★", out int rating, out string comparer));
            Assert.Equal((2, ">="), (rating, comparer));
        }

        [Fact]
        public async Task NameSearchInTheDatabaseWithinARadius()
        {
            var path = Path.Combine(_dir, "search.qvmdb");
            var vm = new ViewModel(new SQLiteConnectionEx(path, false), path, "search", eDatatypes.Waypoint);
            int cat = vm.GetOrCreateCategorie(eDatatypes.Waypoint).Id;
            vm.SaveWaypoint(new Waypoint { Name = "Summit cross", IdCat = cat, Lat = 47.42, Lon = 10.98 });
            vm.SaveWaypoint(new Waypoint { Name = "Summit far away", IdCat = cat, Lat = 48.5, Lon = 12.0 });
            vm.SaveWaypoint(new Waypoint { Name = "Hut", Info = "below the summit", IdCat = cat, Lat = 47.41, Lon = 10.97 });

            var search = new MultiSearch();
            search.AddDatabaseSearch(new System.Collections.Generic.List<ViewModel> { vm }, "summit", null, new Coordinate(47.42, 10.98),
                eSearchInWhichDbs.Wps, eSearchDbFieldsFlags.Name, null, 5000);
            var result = await search.AsyncSearchAllJobs();

            Assert.Null(result.ErrorMessage);
            Assert.Equal(new[] { "Summit cross" }, result.Marks.Select(m => m.Mark.Name));

            search = new MultiSearch();
            search.AddDatabaseSearch(new System.Collections.Generic.List<ViewModel> { vm }, "summit", null, null,
                eSearchInWhichDbs.Wps, eSearchDbFieldsFlags.Name | eSearchDbFieldsFlags.Info);
            result = await search.AsyncSearchAllJobs();
            Assert.Equal(3, result.Marks.Count);

            // the search worker looks in the current table (category) alone
            vm.SaveWaypoint(new Waypoint { Name = "Summit of another table", IdCat = cat + 1, Lat = 47.42, Lon = 10.98 });
            var worker = new Search.Worker(new SearchWorkerTests.MapControl(), new SearchWorkerTests.Status(), new System.Collections.Generic.List<ViewModel> { vm }, vm, cat, "search", "Waypoints", null, false);
            await worker.Run(new Search.SearchParameter { What = Search.SearchParameter.eWhat.Waypoints, Where = Search.SearchParameter.eWhere.TableCurrent, TextToSearch = "summit" });
            Assert.Equal(new[] { "Summit cross", "Summit far away" }, worker.Results.Marks.Select(m => m.Mark.Name).OrderBy(n => n));
        }

        [Fact]
        public async Task MapsWhoseAreaMeetsTheSearchArea()
        {
            var path = Path.Combine(_dir, "maps.qvmdb");
            var vm = new ViewModel(new SQLiteConnectionEx(path, false), path, "maps", eDatatypes.Map);
            int cat = vm.GetOrCreateCategorie(eDatatypes.Map).Id;
            vm.SaveMap(new MapItem { Name = "Alps map", IdCat = cat, Url = "alps.qmv", AreaNorth = 48, AreaSouth = 46, AreaWest = 10, AreaEast = 12 });
            vm.SaveMap(new MapItem { Name = "Alps online", IdCat = cat, Url = "https://tiles/{z}/{x}/{y}", AreaNorth = 48, AreaSouth = 46, AreaWest = 10, AreaEast = 12 });
            vm.SaveMap(new MapItem { Name = "Alaska map", IdCat = cat, Url = "alaska.qmv", AreaNorth = 70, AreaSouth = 60, AreaWest = -160, AreaEast = -140 });

            var search = new MultiSearch();
            search.AddDatabaseSearch(new System.Collections.Generic.List<ViewModel> { vm }, "", null, new Coordinate(47, 11),
                eSearchInWhichDbs.Maps, eSearchDbFieldsFlags.NoOnlinemaps, null, 10000);
            var result = await search.AsyncSearchAllJobs();

            Assert.Null(result.ErrorMessage);
            Assert.Equal(new[] { "Alps map" }, result.Marks.Select(m => m.Mark.Name));

            // a text with "no online maps" ticked, and neither name nor info, is looked for in the names
            var worker = new Search.Worker(new SearchWorkerTests.MapControl(), new SearchWorkerTests.Status(), new System.Collections.Generic.List<ViewModel> { vm }, vm, cat, "maps", "Maps", null, false);
            await worker.Run(new Search.SearchParameter { What = Search.SearchParameter.eWhat.Maps, Filter = Search.SearchParameter.eFilter.NoOnlineMaps, TextToSearch = "alps" });
            Assert.Equal(new[] { "Alps map" }, worker.Results.Marks.Select(m => m.Mark.Name));
        }
    }
}
