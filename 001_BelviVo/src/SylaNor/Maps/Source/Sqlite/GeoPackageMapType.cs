using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LanraVia;
using LanraVia.Db;
using LanraVia.Tiles;
using SQLite;

namespace SylaNor.Maps.Source.Sqlite
{
    /// <summary>
    /// A GeoPackage map file: a sqlite database whose table gpkg_contents names a table of web map
    /// tiles (zoom_level, tile_column, tile_row from the top, tile_data) and its area.
    /// </summary>
    public class GeoPackageMapType : MercatorTileMapSource, ISqliteMapType
    {
        SQLiteConnectionEx _connection;
        string _tileTable;

        public SQLiteConnectionEx Connection { set => _connection = value; }

        public MapItem MapInfo { get; private set; }

        public bool TryLoadTables(List<TableItem> tables)
        {
            return tables.Any(t => t.name == "gpkg_contents") && tables.Any(t => t.name == "gpkg_tile_matrix");
        }

        public void Initialize()
        {
            var content = _connection.QueryVec<Content>("select table_name, identifier, min_x, min_y, max_x, max_y from gpkg_contents where data_type = 'tiles'").First();
            _tileTable = content.table_name;
            var map = new MapItem
            {
                Url = _connection.DatabasePath,
                Name = string.IsNullOrEmpty(content.identifier) ? content.table_name : content.identifier,
                AreaWest = content.min_x,
                AreaSouth = content.min_y,
                AreaEast = content.max_x,
                AreaNorth = content.max_y,
                MinZoomLevel = (int)_connection.ExecuteScalar<long>($"select min(zoom_level) from \"{_tileTable}\""),
                MaxZoomLevel = (int)_connection.ExecuteScalar<long>($"select max(zoom_level) from \"{_tileTable}\""),
            };
            MapInfo = map;
        }

        public override void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
        {
            if (_tileTable == null)
                Initialize();
            SetTileLoader(new TileTable(_connection, _tileTable));
            base.Init(markEx, mapControl, progress);
        }

        class Content
        {
            public string table_name { get; set; }
            public string identifier { get; set; }
            public double min_x { get; set; }
            public double min_y { get; set; }
            public double max_x { get; set; }
            public double max_y { get; set; }
        }

        class Tile
        {
            public byte[] tile_data { get; set; }
        }

        /// <summary>
        /// Reads the tiles of the package's tile table.
        /// </summary>
        class TileTable : ITileLoader, IDisposable
        {
            readonly SQLiteConnectionEx _connection;
            readonly string _table;

            public TileTable(SQLiteConnectionEx connection, string table)
            {
                _connection = connection;
                _table = table;
            }

            public string LastError { get; private set; }
            public string LastTileInfo { get; private set; }

            public Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
            {
                LastTileInfo = $"{zoom}/{x}/{y}";
                var tile = _connection.QueryVec<Tile>($"select tile_data from \"{_table}\" where zoom_level = ? and tile_column = ? and tile_row = ?", zoom, x, y).FirstOrDefault();
                return Task.FromResult(tile?.tile_data);
            }

            public void Dispose()
            {
                _connection.Dispose();
            }
        }
    }
}
