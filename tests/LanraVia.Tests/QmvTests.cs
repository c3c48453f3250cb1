using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LanraVia.Db;
using LanraVia.Portal;
using LanraVia.Qmv;
using SQLite;
using Xunit;

namespace LanraVia.Tests
{
    public class QmvTests
    {
        [Fact]
        public async Task VectorMapIsWrittenAndReadWithItsRenderTheme()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".qmv");
            var map = new MapItem { Name = "Tour", Url = file };
            using (var writer = new VectorMap(new SQLiteConnectionEx(file, false)))
            {
                writer.CreateNewWithMarkex(map);
                // marks shown from level 12, as the exporter writes them: the map's tiles are read up to that level
                writer.AddWaypoint(new Waypoint { Name = "Hut", Lat = 47.5, Lon = 11.5, Symbol = "hut" }, new byte[] { 1, 2, 3 }, 12);
                var walk = new TrackEx(new Track { Name = "Walk", Color1 = unchecked((int)0xffff0000), Size1 = 300 }, null);
                foreach (var i in new[] { 0, 1, 2 })
                    walk.AddPoint(new Trackpoint { Lat = 47.6 + i * 0.001, Lon = 11.6 + i * 0.001 });
                writer.AddMarkex(walk, 12);
                writer.AddTile(new Tile { Id = 1, StyleId = 100000, Bitmap = new byte[] { 4, 5, 6 }, Left = 11.25f, Right = 11.5f, Bottom = 47.25f, Top = 47.5f,
                    Boundingbox = new BoundingBox { X0 = 11.25f, X1 = 11.5f, Y0 = 47.25f, Y1 = 47.5f, Z0 = 11.5f, Z1 = 12.5f } });
                writer.FinalizeNewMapWithMarkex(null);
            }

            using (var reader = new VectorMap(new SQLiteConnectionEx(file, true)))
            {
                reader.OpenForRead();
                var poi = reader.GetPoisByLabel("Hut").Single();
                Assert.Equal(47.5, poi.Lat, 4);
                Assert.Equal(11.5, poi.Lon, 4);
                // found by its area (north, south, east, west), not outside it
                Assert.Single(reader.GetPoisInArea(48, 47, 12, 11, 32));
                Assert.Empty(reader.GetPoisInArea(48, 47, 11.4, 11, 32));

                var theme = new RenderThemeEx(reader.GetAllStyles());
                theme.SetRenderTheme(reader.GetRenderTheme("Tour", false));
                Assert.True(theme.IsValid);
                var symbol = theme.GetStyleRender(poi).Styles.Single(s => s.IsPoi);
                Assert.Equal("hut", symbol.ImageSrc);
                Assert.Equal(new byte[] { 1, 2, 3 }, symbol.Image);

                // the track is a line of its points in its area (beside the map's outline), drawn in the track's colour
                var line = reader.GetLinesInArea(48, 47, 12, 11, 32, false).Single(l => l.Label == "Walk");
                Assert.Equal(1, reader.GetLinesInAreaCount(47.7, 47.55, 11.7, 11.55, 32, true));
                Assert.Equal(3, reader.GetLineById(line.Id).LatLons.Count);
                Assert.Contains(theme.GetStyleRender(line).Styles, s => s.Color == unchecked((int)0xffff0000));

                // the raster tile is read back for its area, with its id, style and bitmap
                var tile = Assert.Single(reader.GetTilesIntersectingArea(47.5, 47.25, 11.5, 11.25, 12, true));
                Assert.Equal((1L, 100000, "BAUG"), (tile.Id, tile.StyleId, Convert.ToBase64String(tile.Bitmap)));

                // a search in the vector map finds the waypoint by its name, with its (empty) info
                var search = new MultiSearch();
                search.AddVectormapSearch(reader, "Hut", null, 0, null, eSearchDbFieldsFlags.Name);
                var found = (await search.AsyncSearchAllJobs()).Marks.Single().Mark;
                Assert.Equal(("Hut", ""), (found.Name, found.Info));
                // a search in all vector maps with no databases given fails to its caller
                Assert.Throws<NullReferenceException>(() => new MultiSearch().AddVectormapSearch(null, "Hut", null, 0, null, eSearchDbFieldsFlags.Name));
            }
            File.Delete(file);
        }

        [Fact]
        public void VectorMapReusedWithMarkexKeepsItsThemeAndAddsTheNewSymbol()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".qmv");
            var map = new MapItem { Name = "Tour", Url = file };
            foreach (var (reuse, name, symbol) in new[] { (false, "Hut", "hut"), (true, "Bar", "bar") })
                using (var writer = new VectorMap(new SQLiteConnectionEx(file, false)))
                {
                    writer.CreateNewWithMarkex(map, !reuse);
                    writer.AddWaypoint(new Waypoint { Name = name, Lat = 47.5, Lon = 11.5, Symbol = symbol }, new byte[] { 1, 2, 3 }, 12);
                    writer.FinalizeNewMapWithMarkex(null);
                }

            using (var reader = new VectorMap(new SQLiteConnectionEx(file, true)))
            {
                reader.OpenForRead();
                var theme = new RenderThemeEx(reader.GetAllStyles());
                theme.SetRenderTheme(reader.GetRenderTheme("Tour", false));
                foreach (var name in new[] { "Hut", "Bar" })
                    Assert.Equal(name.ToLower(), theme.GetStyleRender(reader.GetPoisByLabel(name).Single()).Styles.Single(s => s.IsPoi).ImageSrc);
            }
            File.Delete(file);
        }
    }
}
