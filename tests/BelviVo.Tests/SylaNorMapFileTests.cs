using System.Collections.Generic;
using System.IO;
using LanraVia;
using LanraVia.Db;
using LanraVia.Tiles;
using SQLite;
using SylaNor.Maps.Source.Sqlite;
using Xunit;

namespace BelviVo.Tests
{
    /// <summary>
    /// A map in a sqlite file: the map engine knows its kind by its tables and reads its name,
    /// area and zoom levels.
    /// </summary>
    public class SylaNorMapFileTests
    {
        [Fact]
        public void SqliteMapFileIsKnownByItsTablesAndRead()
        {
            var dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "alps.mbtiles");
            using (var db = new SQLiteConnection(path))
            {
                db.Execute("create table metadata (name text, value text)");
                db.Execute("create table tiles (zoom_level integer, tile_column integer, tile_row integer, tile_data blob)");
                db.Execute("insert into metadata (name, value) values ('name', 'Alps'), ('bounds', '9.5,46.5,11.5,47.5')");
                db.Execute("insert into tiles values (?, ?, ?, ?)", 12, 2200, 2752, new byte[] { 1, 2, 3 });
            }
            var other = Path.Combine(dir, "notes.db");
            using (var db = new SQLiteConnection(other))
                db.Execute("create table notes (text text)");
            var statuses = new List<eReportStatus>();
            ReportProgressDelegate progress = (text, status, percent) => { statuses.Add(status); return true; };

            Assert.True(SqliteMapManager.HasValidHeader(path));
            MapItem map = SqliteMapManager.LoadMapItem(path, progress);

            Assert.Equal("Alps", map.Name);
            Assert.Equal(path, map.Url);
            Assert.Equal(47.5, map.AreaNorth);
            Assert.Equal(9.5, map.AreaWest);
            Assert.Equal(12, map.MinZoomLevel);
            Assert.Equal(eReportStatus.Completed, statuses[statuses.Count - 1]);
            Assert.IsType<MbTilesMapType>(SqliteMapManager.OpenMapSource(map));
            // its tile is read from the MBTiles columns, the row counted from the south
            Assert.Equal(new byte[] { 1, 2, 3 }, new MapBoxTileManager(new SQLiteConnectionEx(path, true), null).GetTile(2200, 1343, 12, System.Threading.CancellationToken.None).Result);
            // with a world tile at zoom 0 as well, the zoom levels reach from 0 to 12
            using (var db = new SQLiteConnection(path))
                db.Execute("insert into tiles values (0, 0, 0, x'01')");
            map = SqliteMapManager.LoadMapItem(path, progress);
            Assert.Equal((0, 12), (map.MinZoomLevel, map.MaxZoomLevel));
            // a database of no known map kind is no map
            Assert.Null(SqliteMapManager.LoadMapItem(other, progress));
        }

        [Fact]
        public void OruxMapsFileWithoutItsCalibrationIsNoMap()
        {
            var dir = Path.Combine(Path.GetTempPath(), System.Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, "OruxMapsImages.db");
            using (var db = new SQLiteConnection(path))
            {
                db.Execute("create table tiles (x int, y int, z int, image blob)");
                db.Execute("create table android_metadata (locale text)");
                db.Execute("insert into tiles values (0, 0, 12, x'01')");
            }

            // the folder holds no .otrk2.xml beside the database
            Assert.Null(SqliteMapManager.LoadMapItem(path, (text, status, percent) => true));
        }
    }
}
