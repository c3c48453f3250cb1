using System;
using System.IO;
using System.Linq;
using LanraVia.Db;
using LanraVia.Qmv;
using SQLite;
using Xunit;

namespace LanraVia.Tests
{
    public class QmvTests
    {
        [Fact]
        public void VectorMapIsWrittenAndReadWithItsRenderTheme()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".qmv");
            var map = new MapItem { Name = "Tour", Url = file };
            using (var writer = new VectorMap(new SQLiteConnectionEx(file, false)))
            {
                writer.CreateNewWithMarkex(map);
                writer.AddWaypoint(new Waypoint { Name = "Hut", Lat = 47.5, Lon = 11.5, Symbol = "hut" }, new byte[] { 1, 2, 3 });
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
            }
            File.Delete(file);
        }
    }
}
