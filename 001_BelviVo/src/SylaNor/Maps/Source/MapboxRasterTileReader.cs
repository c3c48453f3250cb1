/*
 * Builds map information for an SQLite tile database and wires up tile loading for a Mercator map
 * source. Initialize reads the metadata table into a MapItem, then counts tiles per zoom level to
 * find the usable zoom range. Init hands the same Connection to a MapBoxTileManager and registers
 * it as the tile loader before base initialization. Connection must be set before either method is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using SkiaSharp;
using SQLite;

namespace SylaNor.Maps.Source
{
	public class MapboxRasterTileReader : MercatorTileMapSource, Sqlite.ISqliteMapType
    {
		private const string InfoLineFormat = "{0}: {1}\r\n";

		private SQLiteConnectionEx _connection;
		public SQLiteConnectionEx Connection { 
			private get { return _connection; }
			set 
            {
                _connection = value;
            }
		}
        private MapItem _mapInfo;
        public MapItem MapInfo { get { return _mapInfo; } private set { _mapInfo = value;  } }


		//gather the metadata and determine the min/max zoom that can be used in the map selection window
        public void Initialize()
        {
			const string sql = "SELECT * FROM metadata";

			MapItem map_info = new MapItem();

			foreach (MapBoxMeta value in Connection.QueryVec<MapBoxMeta>(sql))
			{
                // Every metadata row, including bounds and name, is appended as a "name: value"
                // line.
                map_info.Info = map_info.Info + string.Format(InfoLineFormat, value.name, value.value);

                if(value.name == "bounds")
                {
                    var components = value.value.Split(',');
                    // Bounds are taken as west, south, east, north; a value without exactly four
                    // parts leaves the area fields unset.
                    if (components.Length == 4)
                    {
                        map_info.AreaWest = Units.StringToDouble(components[0]);
                        map_info.AreaSouth = Units.StringToDouble(components[1]);
                        map_info.AreaEast = Units.StringToDouble(components[2]);
                        map_info.AreaNorth = Units.StringToDouble(components[3]);
                    }
                }
                else if (value.name == "name")
                {
                    map_info.Name = value.value;
                }
            }

			bool min_found = false;
			// Only zooms 0 to 19 are checked. Tiles at zooms 3, 4 and 7 give min 3 and max 7; with
			// no tiles, this loop sets neither value.
			for (int zoom = 0; zoom < 20; zoom++) //find zoom levels with any data
			{
				string sql1 = $"SELECT count(*) FROM tiles WHERE zoom_level = {zoom}";
				var count = Connection.ExecuteScalar<Int64>(sql1);
				if (count > 0)
				{
					if (!min_found)
					{
						map_info.MinZoomLevel = zoom;
						min_found = true;
					}
					map_info.MaxZoomLevel = zoom;
				}
			}

			map_info.Calibration = CalibrationInfo.CreateDontNeedThis();
			map_info.Info = map_info.Info + string.Format(InfoLineFormat, "Min Zoom Level", map_info.MinZoomLevel.ToString());
			map_info.Info = map_info.Info + string.Format(InfoLineFormat, "Max Zoom Level", map_info.MaxZoomLevel.ToString());
			map_info.Layer = 10;

			MapInfo = map_info;
		}


		public override void Init(IMarkEx mark, IMapControlQvx1 par, ReportProgressDelegate rpd)
        {
            var mtm = new MapBoxTileManager(Connection,
                rpd);

            // The loader is set before base.Init, so the base class can use it during its own
            // setup.
            SetTileLoader(mtm);

            base.Init(mark, par, rpd);
		}


		public MapboxRasterTileReader()
		{
        }

        public bool TryLoadTables(List<TableItem> bag)
        {
            // Accepts the database only when the table list holds both "tile_id" and
            // "mercator_tile".
            return(bag.Count >= 2 && bag.Any(t => t.name == "tile_id") && bag.Any(t => t.name == "mercator_tile"));
        }
	}
}
