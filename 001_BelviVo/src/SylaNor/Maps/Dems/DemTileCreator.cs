/*
 * Renders map tiles from elevation data. For each requested tile it sizes a sampling grid of at
 * most 256 cells per side plus a one-cell border. It takes the elevations from a database tile
 * cache or from the DEM reader, then turns them into an image with the colour shader and, when one
 * was created, a hillshade layer. The constructor opens the reader, builds the shaders through
 * UpdateShaders and opens the cache, and GetTile relies on all three. Cached entries are raw
 * elevation floats rather than pictures, so shader changes from UpdateShaders apply to later tiles
 * without touching the cache.
 */
using Imaging;
using LanraVia;
using LanraVia.Dems;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Tiles;
using System;
using System.Threading;
using System.Threading.Tasks;
using LanraVia.Qmv;
using BelviVo;

namespace SylaNor.Maps.Dems
{
    class DemTileCreator : ITileLoader, IDisposable
    {
        private ViewModel _sqlitecache;
        internal IDemReader _demReader;
        private ColorShader _shader;
        private ColorShader _hillShader;
        /// <summary>
        /// Set to true in the constructor; when false, GetTile neither reads from nor writes to the
        /// cache.
        /// </summary>
        private bool _useElevsChache;

        public MapItem MapInfo { get; private set; }

        public ReportProgressDelegate ReportProgress { get; set; }

        public string LastError { get; private set; }

        public string LastTileInfo { get; private set; }

        public DemTileCreator(MapItem mapItem, ReportProgressDelegate reportProgress)
        {
            this.MapInfo = mapItem;
            this.ReportProgress = reportProgress;
            this._demReader = (IDemReader)DemTools.CreateDemReader(mapItem.Url);
            this.UpdateShaders(mapItem, WhatsChanging.None);
            this._useElevsChache = true;
            if (this._useElevsChache)
            {
                if (this._sqlitecache != null)
                {
                    this._sqlitecache.Dispose();
                }
                // The cache is opened for a separate MapItem whose name is this map's name plus a
                // resource suffix.
                MapItem mapItem1 = new MapItem();
                mapItem1.Name = mapItem.Name + StringResources.aJl2(148898);
                mapItem1.Flags = 32768;
                MapItem mapItem2 = mapItem1;
                this._sqlitecache = (ViewModel)QvxApp.DatabaseFactory.GetTileCache(mapItem2);
            }
        }

        /// <summary>
        /// The main shader follows the map's DemShaderType; a separate hillshade shader is created
        /// only when that type is not hillshading itself.
        /// </summary>
        public void UpdateShaders(MapItem mapItem, WhatsChanging whatsChanging)
        {
            this.MapInfo = mapItem;
            ColorShader.ShaderType shaderType = (ColorShader.ShaderType)this.MapInfo.Vecmapsettings.DemShaderType;
            this._shader = (ColorShader)ColorShader.CreateShader(shaderType);
            if (shaderType == ColorShader.ShaderType.Hillshading)
                return;
            this._hillShader = (ColorShader)ColorShader.CreateShader(ColorShader.ShaderType.Hillshading);
        }

        public void Dispose()
        {
            this._demReader.Dispose();
        }

        /// <summary>
        /// Returns encoded image bytes, or null when the colour shader produces an image of zero
        /// width.
        /// </summary>
        public async Task<byte[]> GetTile(int x, int y, int zoom, CancellationToken ct, bool fromDemOnly = false)
        {
            LocationArea locationArea1 = (LocationArea)new WebTile(zoom, x, y).ToArea();
            int maxGridCount = 256;
            double gridCountPerTileZ = locationArea1.Height / this._demReader.RowHeight;
            double gridCountPerTileX = locationArea1.Width / this._demReader.ColumnWidth;

            // Both counts are halved together until neither exceeds 256, so their ratio is kept;
            // for example 600 by 400 becomes 300 by 200, then 150 by 100.
            while (gridCountPerTileX > maxGridCount || gridCountPerTileZ > maxGridCount)
            {
                gridCountPerTileX /= 2.0;
                gridCountPerTileZ /= 2.0;
            }

            // Cell size comes from the reduced counts, so each cell may span several DEM columns
            // or rows.
            double cellWidthX = locationArea1.Width / gridCountPerTileX;
            double cellHeightY = locationArea1.Height / gridCountPerTileZ;

            // One extra cell on each side so the shading has neighbours at the tile border
            locationArea1.ExpandDegree(cellWidthX, cellHeightY);
            gridCountPerTileX += 2.0;
            gridCountPerTileZ += 2.0;

            // A leftover fraction above one half adds a cell and widens the area east by one cell
            // width so that area and count still match; for example 102.7 becomes 103.7.
            if (gridCountPerTileX - (int)gridCountPerTileX > 0.5)
            {
                ++gridCountPerTileX;
                locationArea1.East = locationArea1.East + cellWidthX;
            }

            if (gridCountPerTileZ - (int)gridCountPerTileZ > 0.5)
            {
                ++gridCountPerTileZ;
                locationArea1.South = locationArea1.South - cellHeightY;
            }

            float[] demArray = (float[])null;

            if (this._useElevsChache)
            {
                // The cache key is zoom, x and y only, so a hit is used whatever grid size this
                // call computed.
                MapTile mapTile = (MapTile)this._sqlitecache.GetMapTile(zoom, x, y);

                if (mapTile != null)
                {
                    demArray = ((byte[])mapTile.Tile).ToFloatArray();
                }
            }

            if (demArray == null)
            {
                // Areas at level 9 and above are sampled with CalcElevations, and lower levels
                // with CalcElevationsMercator.
                if (locationArea1.Level >= 9)
                {
                    demArray = (float[])DemTools.CalcElevations(locationArea1, gridCountPerTileX, gridCountPerTileZ, this._demReader);
                }
                else
                {
                    demArray = (float[])DemTools.CalcElevationsMercator(locationArea1, gridCountPerTileX, gridCountPerTileZ, this._demReader);
                }

                // Store the freshly read elevation array for later requests
                if (this._useElevsChache)
                {
                    byte[] bytes = demArray.ToByteArray();
                    this._sqlitecache.SaveMapTile(zoom, x, y, bytes);
                }
            }

            PixelImage rf = this._shader.RenderShading(demArray,
                                                      gridCountPerTileX,
                                                      gridCountPerTileZ,
                                                      locationArea1,
                                                      this._demReader.NO_ELEVATION_VALUE,
                                                      this.MapInfo.Vecmapsettings.HillShadeSunAngle,
                                                      this.MapInfo.Vecmapsettings.HillShadeZFactor);

            if (rf.Width == 0)
                return (byte[])null;

            if (this._hillShader != null)
            {
                PixelImage ref2 = this._hillShader.RenderShading(demArray, gridCountPerTileX, gridCountPerTileZ, locationArea1, this._demReader.NO_ELEVATION_VALUE, this.MapInfo.Vecmapsettings.HillShadeSunAngle, this.MapInfo.Vecmapsettings.HillShadeZFactor);

                // The colour image gets alpha 128 before the hillshade image is passed to its
                // CopyParallel.
                rf.SetAlpha(128);
                rf.CopyParallel(ref2);
            }

            // The encoding format is given by a resource string.
            return rf.EncodeToBytes(StringResources.aJl2(136));
        }

        /// <summary>
        /// Only the asynchronous GetTile path is supported; this always throws
        /// NotSupportedException.
        /// </summary>
        public byte[] GetTileBlocking(int x, int y, int zoom, CancellationToken ct, bool fromDemOnly = false)
        {
            throw new NotSupportedException();
        }
    }
}
