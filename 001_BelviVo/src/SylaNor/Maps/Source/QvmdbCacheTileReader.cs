/*
 * Reads a SQLite tile cache and exposes it as a Mercator tile map source. Initialize queries the
 * Tiles table for its zoom range and, at the coarsest zoom, its column and row extent, then stores
 * the result as MapInfo with a text description. TryLoadTables checks whether a table list looks
 * like this cache format. Init connects a WebTileManager over the same connection as the tile
 * loader before base initialisation. Connection must be assigned before either Initialize or Init
 * runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QvxCore;
using LanraVia;
using LanraVia.Db;
using LanraVia.Files;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Maps.Projection;
using LanraVia.Tiles;
using BelviVo;
using SylaNor.Maps.Source.Sqlite;
using SQLite;

namespace SylaNor.Maps.Source
{
    public class QvmdbCacheTileReader : MercatorTileMapSource, ISqliteMapType
    {
        #region Properties ************************************************************

        /// <summary>
        /// Shared by Initialize, Init and the ViewModel; there is no null check, so it must be set
        /// first.
        /// </summary>
        public SQLiteConnectionEx Connection { private get; set; }

        public MapItem MapInfo { get; private set; }

        #endregion

        #region MapType ***************************************************************

        public void Initialize()
        {
            // Get Map info from Database.
            var minZoom = Connection.ExecuteScalar<int>("SELECT MIN(Level) FROM Tiles;");
            var maxZoom = Connection.ExecuteScalar<int>("SELECT MAX(Level) FROM Tiles;");

            LocationArea mapArea = LocationArea.World;
            // For minimum zoom levels 0 to 2 the area is left as the whole world; only caches that
            // start at zoom 3 or finer get a bounding box from their tiles.
            if (minZoom > 2)
            {
                var minX = Connection.ExecuteScalar<int>("SELECT MIN(Column) FROM Tiles WHERE Level=?", minZoom);
                var maxX = Connection.ExecuteScalar<int>("SELECT MAX(Column) FROM Tiles WHERE Level=?", minZoom);
                var minY = Connection.ExecuteScalar<int>("SELECT MIN(Row) FROM Tiles WHERE Level=?", minZoom);
                var maxY = Connection.ExecuteScalar<int>("SELECT MAX(Row) FROM Tiles WHERE Level=?", minZoom);
                var zoom = minZoom;

                // Convert XY to World Coords.
                double minLat, minLon;
                WebTiles.FromXyToLatLon(minX, minY, zoom, out minLat, out minLon);
                double maxLat, maxLon;
                // Adding 1 moves to the far edge of the last tile. For example, at zoom 3 with
                // columns 2 to 5, the box runs from x=2 to x=6.
                WebTiles.FromXyToLatLon(maxX + 1, maxY + 1, zoom, out maxLat, out maxLon);

                // Create MapArea
                var corners = new CoordinateList();
                corners.Add(new Coordinate(minLat, minLon));
                corners.Add(new Coordinate(maxLat, maxLon));
                // The two corners are opposite tile corners, so the LocationArea spans the full
                // tile extent at the minimum zoom.
                mapArea = new LocationArea(corners);
            }

            var map = new MapItem
            {
                Name = Path.GetFileNameWithoutExtension(Connection.DatabasePath),
                Url = Connection.DatabasePath,
                MinZoomLevel = minZoom,
                MaxZoomLevel = maxZoom,
                Calibration = CalibrationInfo.CreateDontNeedThis(),
                Layer = 10,
                AreaNorth = mapArea.North,
                AreaSouth = mapArea.South,
                AreaEast = mapArea.East,
                AreaWest = mapArea.West
            };

            // The ViewModel is disposed right after it is used for the description, so it is not
            // held beyond Initialize.
            using (var viewModel = new ViewModel(Connection))
            {
                map.Info = DateTime.Now.ToString() + ": " + QvmdbCacheTileReader.FormatDescription(viewModel, false);
            }

            map.Info = map.Info + "; Min Zoom: " + map.MinZoomLevel.ToString() + "; Max Zoom: " + map.MaxZoomLevel.ToString();

            MapInfo = map;
        }


        #endregion

        #region Internals**************************************************************

        public static string FormatDescription(object obj, bool usePoiCount = false)
        {
            int cnt;
            // The cast throws if obj is not a ViewModel.
            var l = (ViewModel)obj;
            if (usePoiCount)
                cnt = l.CountPois;
            else
                cnt = l.CountTiles;
            // The size is read from the file at the ViewModel's path, not from the database
            // contents.
            long size = BelviVo.QvxApp.FileOperations.GetFileProperties(l.Path).SizeBytes;

            return string.Format("Path {0}, Size {1} or {2} images{3}",
                l.Path, Units.FormatSizeMem(size, Units.eSizeUnit.Auto, false), Units.FormatInt1000(cnt),
                usePoiCount ? "" : ". Att.: Info may be incorrect! Use 'Debug->Refresh View' to recalc.");
        }

        public bool TryLoadTables(List<TableItem> tables)
        {
            // Returns true only when at least two tables exist and both Tiles and TileCache2 are
            // among them.
            if (tables.Count >= 2)
            {
                if (tables.Any(t => t.name == "Tiles"))
                    return tables.Any(t => t.name == "TileCache2");
            }
            return false;
        }

        public override void Init(IMarkEx shp, IMapControlQvx1 map, ReportProgressDelegate progressCallback)
        {
            var tileManager = new WebTileManager(Connection);
            // The loader is set before base.Init, so the base class already has a way to fetch
            // tiles when it initialises.
            SetTileLoader(tileManager);
            base.Init(shp, map, progressCallback);
        }

        #endregion Internals
    }
}
