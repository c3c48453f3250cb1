using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Tiles;
using SQLite;

namespace SylaNor.Maps.Source.Sqlite
{
    /// <summary>
    /// An MBTiles map file: a sqlite database of web map tiles (table tiles) with its name, area
    /// and zoom levels in the table metadata.
    /// </summary>
    public class MbTilesMapType : MercatorTileMapSource, ISqliteMapType
    {
        SQLiteConnectionEx _connection;

        public SQLiteConnectionEx Connection { set => _connection = value; }

        public MapItem MapInfo { get; private set; }

        public bool TryLoadTables(List<TableItem> tables)
        {
            return tables.Any(t => t.name == "metadata") && tables.Any(t => t.name == "tiles");
        }

        public void Initialize()
        {
            var map = new MapItem { Url = _connection.DatabasePath };
            new MapBoxTileManager(_connection, null).ReadMetas(map);
            MapInfo = map;
        }

        public override void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate progress)
        {
            SetTileLoader(new MapBoxTileManager((MapItem)markEx.Mark, _connection, progress));
            base.Init(markEx, mapControl, progress);
        }
    }
}
