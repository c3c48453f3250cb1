/*
 * Stores and reads map tiles in an SQLite database laid out like MBTiles, with a metadata table of
 * name/value pairs and a tiles table keyed by zoom_level, tile_column and tile_row. Writers call
 * WriteMetas, which creates the tables and merges with any stored metadata, then call WriteTile
 * for each image. Readers get the map description lazily through MapInfo and images through
 * GetTile. Rows are stored with y flipped by WebTile.InvertY. ReadMetas, GetTile and Dispose take
 * _locker with TryEnter and skip their work when another call already holds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SQLite;
using LanraVia.Geo;
using LanraVia.Db;

namespace LanraVia.Tiles
{
	public class MapBoxTileManager : ITileLoader, IDisposable
	{
		MapItem _map;
		public ReportProgressDelegate ReportProgress { get { return _reportProgress; } }
		ReportProgressDelegate _reportProgress;

		public string LastError { get; private set; }
		public string LastTileInfo { get; private set; }

		object _locker;

		SQLiteConnectionEx _connection;

		public MapBoxTileManager(SQLiteConnectionEx connection, ReportProgressDelegate reportprogress)
		{
			_locker = new object();
			_reportProgress = reportprogress;
			_connection = connection;
		}

		public MapBoxTileManager(MapItem map, SQLiteConnectionEx connection, ReportProgressDelegate reportprogress)
		{
			_locker = new object();
			_reportProgress = reportprogress;
			_connection = connection;
			_map = map;
		}

		public void SetReportProgress(ReportProgressDelegate reportprogress)
		{
			_reportProgress = reportprogress;
		}

		/// <summary>
		/// On first access the metadata is read into a new MapItem. That item is cached even when
		/// ReadMetas found nothing or could not take the lock, so later reads do not retry.
		/// </summary>
		public MapItem MapInfo
		{
			get
			{
				if (_map == null)
				{
					_map = new MapItem();
					ReadMetas(_map);
				}
				return _map;
			}
		}


		/// <summary>
		/// Merges the new map with any stored metadata, widening zoom and bounds. For example,
		/// stored zoom 5..12 and a new map at 8..14 give 5..14. North and East keep the larger
		/// value, South and West the smaller. The passed MapItem is changed in place and becomes
		/// the cached map.
		/// </summary>
		public void WriteMetas(MapItem map)
		{
			_connection.Execute(MapBoxMeta.CreateTableCommand);
			_connection.Execute(MapBoxMeta.CreateIndexCommand);
			_connection.Execute(MapBoxTile.CreateTableCommand);
			_connection.Execute(MapBoxTile.CreateIndexCommand);

			var currentmap = new MapItem();
			if (ReadMetas(currentmap))
			{
				// Rows are deleted only when metadata already existed; otherwise the table is
				// empty, so "insert or ignore" drops none of the six names.
				_connection.Execute("delete from metadata;");
				map.MinZoomLevel = Math.Min(map.MinZoomLevel, currentmap.MinZoomLevel);
				map.MaxZoomLevel = Math.Max(map.MaxZoomLevel, currentmap.MaxZoomLevel);
				map.AreaNorth = Math.Max(map.AreaNorth, currentmap.AreaNorth);
				map.AreaEast = Math.Max(map.AreaEast, currentmap.AreaEast);
				map.AreaSouth = Math.Min(map.AreaSouth, currentmap.AreaSouth);
				map.AreaWest = Math.Min(map.AreaWest, currentmap.AreaWest);
			}
			_connection.Execute("insert or ignore into metadata (name, value) values(?, ?);", "format", "jpg");
			_connection.Execute("insert or ignore into metadata (name, value) values(?, ?);", "type", "baselayer");
			_connection.Execute("insert or ignore into metadata (name, value) values(?, ?);", "name", map.Name);
			_connection.Execute("insert or ignore into metadata (name, value) values(?, ?);", "description", map.Info);
			_connection.Execute("insert or ignore into metadata (name, value) values(?, ?);", "bounds", map.Area(0d).ToStringOpenLayersBounds);
			_connection.Execute("insert or ignore into metadata (name, value) values(?, ?);", "version", map.ImageExt);
			_map = map;
		}

		/// <summary>
		/// Each row is appended to map.Info as "name:value;", and "bounds" is parsed as
		/// west,south,east,north. Returns false without touching map when the lock is busy. It also
		/// returns false on an empty table, but map is still cached then.
		/// </summary>
		public bool ReadMetas(MapItem map)
		{
			bool ok = false;

			if (Monitor.TryEnter(_locker))
			{
				var query = "select * from metadata";

				foreach (var m in _connection.QueryVec<MapBoxMeta>(query))
				{
					ok = true;
					map.Info += $"{m.name}:{m.value};";
					if (m.name == "bounds")
					{
						var values = m.value.Split(',');
						if (values.Length == 4)
						{
							map.AreaWest = Units.StringToDouble(values[0]);
							map.AreaSouth = Units.StringToDouble(values[1]);
							map.AreaEast = Units.StringToDouble(values[2]);
							map.AreaNorth = Units.StringToDouble(values[3]);
						}
					}
					else if (m.name == "name")
					{
						map.Name = m.value;
					}
				}
				// The zoom range comes from counting rows in the tiles table, not from metadata,
				// and covers levels 0 to 19 only.
				if (ok)
				{
					bool minFound = false;
					for (int i = 0; i < 20; i++)
					{
						var query2 = "select count(*) from tiles where zoom_level=?";
						var ntiles = _connection.ExecuteScalar<long>(query2, i);
						// The first filled level is the minimum, each filled one the maximum so far.
						// Example: tiles at 0, 3 and 5 give min 0, max 5; tiles at 4 alone give 4, 4.
						if (ntiles > 0 && !minFound)
						{
							map.MinZoomLevel = i;
							minFound = true;
						}
						if (ntiles > 0)
						{
							map.MaxZoomLevel = i;
						}
					}
					map.Info += $"{"mnzl"}:{map.MinZoomLevel.ToString()};";
					map.Info += $"{"mxzl"}:{map.MaxZoomLevel.ToString()};";
					map.Layer = 10;
				}
				_map = map;
				Monitor.Exit(_locker);
			}
			return ok;
		}

		/// <summary>
		/// The connection is disposed only if the lock is free at that moment; otherwise it stays
		/// open and set.
		/// </summary>
		public void Dispose()
		{
			if (Monitor.TryEnter(_locker))
			{
				if (_connection != null) _connection.Dispose();
				_connection = null;
				Monitor.Exit(_locker);
			}
		}

		/// <summary>
		/// Returns false when the tile exists and replace_existing is false, or on any exception.
		/// Otherwise it returns true only if exactly one row changed, whether by updating the
		/// existing row or by inserting a new one.
		/// </summary>
		public bool WriteTile(int x, int y, int zoom, byte[] tile, bool replace_existing)
		{
			try
			{
				var exist = TileExist(x, y, zoom);
				if (exist && !replace_existing)
				{
					return false;
				}

				var query = "";
				object[] par = null;

				var iy = WebTile.InvertY(y, zoom);

				if (exist)
				{
					par = new object[] { tile, zoom, x, iy };
					query = "update tiles set tile_data=? where zoom_level = ? and tile_column = ? and tile_row = ?;";
				}
				else
				{
					par = new object[] { zoom, x, iy, tile };
					query = "insert or replace into tiles (zoom_level, tile_column, tile_row, tile_data) values (?,?,?,?);";
				}

				return (_connection.Execute(query, par) == 1);
			}
			catch (Exception e)
			{
				return false;
			}
		}

		bool TileExist(int x, int y, int zoom)
		{
			var iy = WebTile.InvertY(y, zoom);
			var query = "select count(*) from tiles where zoom_level=? and tile_column=? and tile_row=?";
			var i = _connection.ExecuteScalar<int>(query, zoom, x, iy);
			return i > 0;
		}

		/// <summary>
		/// Returns null when the lock is held, no row matches, or the query throws. LastTileInfo
		/// shows the flipped row, not the caller's y.
		/// </summary>
		public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
		{
			if (Monitor.TryEnter(_locker))
			{
				try
				{
					var iy = WebTile.InvertY(y, zoom);
					LastTileInfo = $"mbox X:{x}, Y:{iy}, Z:{zoom}";

					var query = "select * from tiles where zoom_level = ? and tile_column = ? and tile_row = ?";

					var t = _connection.QueryVec<MapBoxTile>(query, zoom, x, iy).FirstOrDefault();
					if (t != null)
					{
						return t.tile_data;
					}
				}
				catch (Exception e)
				{
				}
				finally
				{
					Monitor.Exit(_locker);
				}
			}
			return null;
		}

		/// <summary>
		/// Computes 2^zoom - y - 1; for example, zoom 3 and y 2 give 8 - 2 - 1 = 5. Applying it
		/// twice returns the original y.
		/// </summary>
		public int InvertY(int y, int zoom)
		{
			return (int)(Math.Floor(Math.Pow(2, zoom)) - y - 1);
		}

		/// <summary>
		/// tile_row comes back as stored, already flipped.
		/// </summary>
		public IEnumerable<MapBoxTile> GetAllTiles()
		{
			var query = $"select zoom_level, tile_column, tile_row, tile_data from tiles;";
			return _connection.QueryVec<MapBoxTile>(query);
		}

		/// <summary>
		/// Selects only the key columns, so no image blobs are read.
		/// </summary>
		public IEnumerable<MapBoxTile> GetAllTilesJustXYZ()
		{
			var query = $"select zoom_level, tile_column, tile_row from tiles;";
			return _connection.QueryVec<MapBoxTile>(query);
		}

		public int GetTilesCount()
		{
			var query = $"select count(*) from tiles";
			return _connection.ExecuteScalar<int>(query);
		}

		/// <summary>
		/// Always throws; use the async GetTile.
		/// </summary>
		public byte[] GetTileBlocking(int x, int y, int zoom, CancellationToken cancellationtoken, bool fillcachemode = false)
		{
			throw new NotSupportedException();
		}
	}
}
