using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Portal;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Search;
using Xunit;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Tests
{
    /// <summary>Any address lookup goes to a server on 127.0.0.1 (HelperWeb.Server) that knows no address.</summary>
    [Collection("web")]
    public class SearchWorkerTests
    {
        /// <summary>The map window the worker moves: its centre and cursor, no loaded maps.</summary>
        internal class MapControl : IMapControlQvm3
        {
            public Coordinate Center { get; set; } = new Coordinate(50, 11);
            public Coordinate CursorLocation { get; set; } = new Coordinate(50, 11);
            public LocationArea CurrentVisibleMapDetail { get; set; }
            public List<IMarkEx> GetLoadedMarks(eDatatypes eMapDatatype) => new List<IMarkEx>();
            public float Zoom { get; set; }
            public float AltWorld { get; set; }
            public float ViewDirection { get; set; }
            public Coordinate MyLocation { set { } }
            public Worldmodes Worldmode { get; set; }
            public ReportProgressDelegate ReportProgress { get; set; }
            public Task AddMark(IMarkEx markex) => Task.CompletedTask;
            public void UpdateMark(IMarkEx markex, WhatsChanging what) { }
            public void UpdateMarks(Selection selects, WhatsChanging what) { }
            public void RemoveMark(IMarkEx markex) { }
            public bool ContainsMark(IMarkEx markex) => false;
            public Task<bool> AddSelection(Selection selection) => Task.FromResult(false);
            public Task RemoveSelection(Selection selection) => Task.CompletedTask;
            public object PerformCommand(MapHelpers.Commands mapCommand, params object[] args) => null;
            public void Resume() { }
            public void Close() { }
        }

        /// <summary>The progress line of the search screen: keeps what it is told.</summary>
        internal class Status : IReportProgressControl
        {
            public List<string> Messages { get; } = new List<string>();
            public bool ReportProgress(string message, eReportStatus status = eReportStatus.InProgress, int percent = 0)
            {
                Messages.Add(message);
                return true;
            }
            public void Restart() { }
        }

        [Fact]
        public async Task ACoordinateTextMovesTheMapThere()
        {
            using var web = new LoopbackWeb("", 404);
            Coordinatesystems.Init(Units.eCoordinatesystem.DDDDD);
            var map = new MapControl();
            var status = new Status();
            var worker = new Worker(map, status, new List<ViewModel>(), null, 0, "", "", null, false);
            SearchResults finished = null;
            worker.OnSearchFinished += (sender, results) => finished = results;

            var result = await worker.Run(new SearchParameter { What = SearchParameter.eWhat.Coordinates, TextToSearch = "47.5 11.25" });

            Assert.Equal(SearchParameter.eSearchResult.Ok, result);
            Assert.Equal(47.5, map.Center.Latitude, 6);
            Assert.Equal(11.25, map.CursorLocation.Longitude, 6);
            Assert.NotNull(finished);
            Assert.Contains(status.Messages, m => m.StartsWith("Cursor @"));
        }

        [Fact]
        public async Task AWorkerWithoutMapRefusesToSearch()
        {
            var status = new Status();
            var worker = new Worker(null, status, new List<ViewModel>(), null, 0, "", "", null, false);
            var result = await worker.Run(new SearchParameter { What = SearchParameter.eWhat.Coordinates, TextToSearch = "47.5 11.25" });
            Assert.Equal(SearchParameter.eSearchResult.InsufficentParameter, result);
        }
    }
}
