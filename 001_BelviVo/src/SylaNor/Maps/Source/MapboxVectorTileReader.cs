/*
 * Supplies a map source that reads vector tiles through a web tile manager backed by a tile cache,
 * parses each tile's bytes into layers and passes every layer to AddLayerFeatures. Init must run
 * first: it stores the map item, builds the manager and sets up projection before any render. Two
 * static properties build sample map descriptions that span the whole globe.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Eto.Forms;
using GeoJSON.Net.Feature;
using GeoJSON.Net.Geometry;
using Mapbox.Vector.Tile;
using Newtonsoft.Json;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics.OpenGL4;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Tiles;
using BelviVo;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
    public partial class MapboxVectorTileReader : VectorMapSource
    {
        /// <summary>
        /// Created in Init and null until then, so RenderTilesAsync depends on Init having run.
        /// </summary>
        private WebTileManager _manager;
        private MapItem _map;

        /// <summary>
        /// Builds a new map description on every read and wraps it with a null second argument.
        /// </summary>
        public static IMarkEx SampleMapMapbox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                var map = new MapItem()
                {
                    Name = "Mapbot.Org",
                    Url = "https://api.mapbox.com/v4/mapbox.streets"
                };
                // Bounds cover all longitudes from -180 to 180 and latitudes from -90 to 90, with
                // zoom 1 through 19.
                map.AreaEast = 180;
                map.AreaWest = -180;
                map.AreaNorth = 90;
                map.AreaSouth = -90;
                map.MinZoomLevel = 1;
                map.MaxZoomLevel = 19;
                return new MapEx(map, null);
            }
        }

        public static IMarkEx SampleMapMapzen
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                var map = new MapItem()
                {
                    Name = "Mapzen.Com",
                    Url = "https://vector.mapzen.com/osm/all/{z}/{x}/{y}.mvt?api_key="
                };
                map.AreaEast = 180;
                map.AreaWest = -180;
                map.AreaNorth = 90;
                map.AreaSouth = -90;
                map.MinZoomLevel = 1;
                map.MaxZoomLevel = 19;
                return new MapEx(map, null);
            }
        }
        public override int MinLevel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 1; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Init(IMarkEx mark, IMapControlQvx1 inmapinfo, ReportProgressDelegate reportProgress)
        {
            base.Init(mark, inmapinfo, reportProgress);
            // The cast throws if mark.Mark is not a MapItem.
            _map = (MapItem)mark.Mark;
            // The cache connection for this map is handed to the manager.
            var connection=QvxApp.DatabaseFactory.GetTileCache(_map);
            _manager = new WebTileManager(_map, connection, reportProgress, true);

            // This assignment replaces the protocol setting for the whole process, not only this
            // source.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            // Runs after _map is set.
            InitializeProjection();
        }

        protected override async Task RenderTilesAsync(System.Threading.CancellationToken cancellationtoken, SylaNor.Maps.Scene.IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);

            // The same level is used for listing tiles and for fetching and placing each one.
            int level = _tile.Level;

            foreach (WebTile tile in WebTiles.TileListArea(_tile, level, 0, 1000))
            {
                // Cancellation is checked only between tiles, and layers already added stay in
                // place.
                if (cancellationtoken.IsCancellationRequested)
                {
                    return;
                }

                var data = _manager.GetTile(tile.X, tile.Y, _tile.Level, cancellationtoken, false).Result;

                // Tiles with no data are skipped without error.
                if (data == null) continue;

                using (System.IO.MemoryStream fs = new System.IO.MemoryStream(data))
                {
                    foreach (VectorTileLayer layer in VectorTileParser.Parse(fs))
                    {
                        // Tile X, Y and level go with each layer so its features can be placed at
                        // that tile.
                        AddLayerFeatures(layer, tile.X, tile.Y, _tile.Level);
                    }
                }
            }
        }

        /// <summary>
        /// Fills two parallel arrays, one entry per coordinate, by passing each point through
        /// ToPixel; an empty line gives empty arrays.
        /// </summary>
        private void ProjectLineString(LineString line, out float[] xr, out float[] yr)
        {
            int elements = line.Coordinates.Count;
            xr = new float[elements];
            yr = new float[elements];
            for (int z = 0; z < elements; z++)
            {
                IPosition position = line.Coordinates[z];
                ToPixel( new Coordinate(position.Latitude, position.Longitude), out xr[z], out yr[z] );
            }
        }
    }
}
