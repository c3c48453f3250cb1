using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Tiles;
using SQLite;
using Xunit;

namespace LanraVia.Tests
{
    public class TilesTests
    {
        [Fact]
        public void QuadKeyRoundTripsTileAndLevel()
        {
            Assert.Equal("213", BingTiles.TileXYToQuadKey(3, 5, 3));
            BingTiles.QuadKeyToTileXY("213", out int x, out int y, out int level);
            Assert.Equal((3, 5, 3), (x, y, level));
            Assert.Throws<System.ArgumentException>(() => BingTiles.QuadKeyToTileXY("24", out _, out _, out _));
        }

        [Fact]
        public void ZoomLevelFollowsMetersPerPixel()
        {
            // 100 m/pixel lies between level 10 (152.746) and 11 (76.373), nearer to 11
            Assert.Equal(11, ZoomLevel.FromMeterpixel(100).Level);
            Assert.InRange(ZoomLevel.FromMeterpixelWithFraction(100), 10.6f, 10.8f);
            // fewer meters per pixel: past level 11 towards 12
            Assert.InRange(ZoomLevel.FromMeterpixelWithFraction(60), 11.3f, 11.5f);
            Assert.Equal(20, ZoomLevel.FromMeterpixelWithFraction(0.01), 3);
            Assert.Equal(5, ZoomLevel.FromLevel(5).Level);
            Assert.Equal(20, ZoomLevel.FromLevel(25).Level);
        }

        [Fact]
        public void MbTilesOfOneLevelGiveItAsMinimumAndMaximumZoom()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mbtiles");
            using (var db = new SQLiteConnection(path))
            {
                db.Execute("create table metadata (name text, value text)");
                db.Execute("create table tiles (zoom_level integer, tile_column integer, tile_row integer, tile_data blob)");
                db.Execute("insert into metadata (name, value) values ('name', 'Alps')");
                db.Execute("insert into tiles values (12, 2200, 2752, x'01')");
            }
            var map = new LanraVia.Db.MapItem();
            using (var connection = new SQLiteConnectionEx(path, true))
                Assert.True(new MapBoxTileManager(connection, null).ReadMetas(map));
            Assert.Equal((12, 12), (map.MinZoomLevel, map.MaxZoomLevel));
        }

        [Fact]
        public void MbTilesListsItsTilesWithTheirLevelColumnAndRow()
        {
            using (var connection = new SQLiteConnectionEx(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mbtiles"), false))
            {
                connection.Execute("create table tiles (zoom_level integer, tile_column integer, tile_row integer, tile_data blob)");
                connection.Execute("insert into tiles values (12, 2200, 2752, x'01')");
                var tiles = new MapBoxTileManager(connection, null);
                var t = tiles.GetAllTiles().Single();
                Assert.Equal((12, 2200, 2752, 1), (t.zoom_level, t.tile_column, t.tile_row, t.tile_data.Length));
                Assert.Equal(2752, tiles.GetAllTilesJustXYZ().Single().tile_row);
            }
        }

        [Fact]
        public void MbTilesMetadataWrittenAgainKeepsTheStoredLevels()
        {
            using (var connection = new SQLiteConnectionEx(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mbtiles"), false))
            {
                var tiles = new MapBoxTileManager(connection, null);
                tiles.WriteMetas(new LanraVia.Db.MapItem { Name = "Alps", MinZoomLevel = 12, MaxZoomLevel = 12 });
                Assert.True(tiles.WriteTile(2200, 1343, 12, new byte[] { 1 }, false));
                var map = new LanraVia.Db.MapItem { Name = "Alps", MinZoomLevel = 14, MaxZoomLevel = 15 };
                tiles.WriteMetas(map);
                Assert.Equal((12, 15), (map.MinZoomLevel, map.MaxZoomLevel));
            }
        }

        [Fact]
        public async Task TileFolderWithFlippedRowsIsReadWhenOpenedAgain()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // rows flipped and before the columns: tile x 5, y 1 at zoom 3 lies in 3/6/5.png
            Directory.CreateDirectory(Path.Combine(root, "3", "6"));
            File.WriteAllBytes(Path.Combine(root, "3", "6", "5.png"), new byte[] { 2 });
            var map = new LocalWebTileManager().Import(root, true);
            Assert.Equal(new byte[] { 2 }, await new LocalWebTileManager(map).GetTile(5, 1, 3, CancellationToken.None));
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task LocalTileFolderIsImportedAsAMap()
        {
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            foreach (var (x, y, b) in new[] { (5, 1, (byte)1), (6, 1, (byte)2) })
            {
                Directory.CreateDirectory(Path.Combine(root, "3", x.ToString()));
                File.WriteAllBytes(Path.Combine(root, "3", x.ToString(), y + ".png"), new[] { b });
            }
            Directory.CreateDirectory(Path.Combine(root, "2", "2"));
            File.WriteAllBytes(Path.Combine(root, "2", "2", "0.png"), new byte[] { 9 });

            var tiles = new LocalWebTileManager();
            var map = tiles.Import(root);
            // the deepest zoom folder gives the level and the area
            Assert.Equal(3, map.MaxZoomLevel);
            Assert.Equal(45, map.AreaWest, 6);
            Assert.Equal(135, map.AreaEast, 6);
            Assert.Equal(79.171, map.AreaNorth, 3);
            Assert.Equal(66.513, map.AreaSouth, 3);
            // a tile on the zero meridian keeps it as its west edge
            Assert.Equal(0, WebTiles.GetAreaFromFiles(new System.Collections.Generic.List<string> { "10/512/300.png" }, false).West);
            // marked as a tile folder, which the map engine opens as one
            Assert.True(map.IsUrlFolder);

            Assert.Equal(new byte[] { 2 }, await new LocalWebTileManager(map).GetTile(6, 1, 3, CancellationToken.None));
            Assert.Null(await tiles.GetTile(7, 1, 3, CancellationToken.None));
            Directory.Delete(root, true);
        }
    }
}
