/*
 * Renders map tiles for a MapItem opened through RepositoryLoader, using the GeoBase Map to draw a
 * System.Drawing bitmap and turning it into a PixelImage. Init and OnDataChanged set _map from the
 * mark. Both render methods read its Url and Vecmapsettings, so Init must run before any
 * rendering. RenderAreaAsync first defers to the base class, then projects the tile corners
 * through _mainLayer and picks a display scale from FontFactor. It renders one bitmap the size of
 * the graphics target and either reprojects it with transparency or copies it straight into the
 * graphics image. RenderTileAsync renders a three-by-three block of tiles in one call and cuts it
 * into tile-sized images.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Eto.Forms;
using Eto.Drawing;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SylaNor.Maps.Scene;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Db;
using LanraVia.Qmv;
using LanraVia;
using Telogis.GeoBase;
using System.Drawing.Imaging;
using System.Drawing;
using System.Threading.Tasks;
using Imaging;

namespace SylaNor.Maps.Source
{
    public class TelogisMapReader : MercatorTileMapSource
    {
        
        /// <summary>
        /// Set by Init and replaced by OnDataChanged; the as-casts leave it null when the mark does
        /// not hold a MapItem.
        /// </summary>
        LanraVia.Db.MapItem _map;
        
        /// <summary>
        /// Builds a MapItem only when the file opens as a repository, otherwise returns null; the
        /// crs out value is not used.
        /// </summary>
        public LanraVia.Db.MapItem Import(String mapfile) {
            
            String crs;
            
            if (RepositoryLoader.TryOpenRepository(mapfile, out crs)) {
                return (LanraVia.Db.MapItem)RepositoryLoader.CreateMapItem(mapfile);
            }
            
            return null;
        }
        
        public override void Init(IMarkEx mark, IMapControlQvx1 mapcontrol, LanraVia.ReportProgressDelegate cb) {
            
            _map = mark.Mark as LanraVia.Db.MapItem;
            
            String crs;
            
            // The repository is opened before base initialisation; the result and crs are ignored,
            // and _map must already be non-null here.
            RepositoryLoader.TryOpenRepository(_map.Url, out crs);

            base.Init(mark, mapcontrol, cb);
            
            // Tiles are 512 pixels square when FontFactor exceeds 1, otherwise 300; for example
            // FontFactor 1.2 gives 512x512 and 1.0 gives 300x300.
            OriginalTilePixelSize = new Eto.Drawing.Size((_map.Vecmapsettings.FontFactor > 1 ? 512 : 300), 
                (_map.Vecmapsettings.FontFactor > 1 ? 512 : 300));
        }

        public override void OnDataChanged(IMarkEx mark, WhatsChanging whatsnew)
        {
            // Refreshed so that later renders pick up the new Url and Vecmapsettings.
            _map = mark.Mark as LanraVia.Db.MapItem;

            base.OnDataChanged(mark, whatsnew);
        }
        
        
        public async Task RenderTileAsync(LanraVia.Geo.LocationArea tile, IGraphicsRendererImg32 graphics, 
                                                                    IMapLayer mainlayer, System.Threading.CancellationToken cancellationtoken) {
            
            if (cancellationtoken.IsCancellationRequested) {
                return;
            }

            VecmapSettings conf = _map.Vecmapsettings;
            
            // The tile bounds are copied with the unit set to decimal degrees so that projection
            // treats them as degrees.
            LocationArea lctn = new LocationArea(tile.North, tile.West, tile.South, tile.East)
                                                        {Unit = LanraVia.Geo.Units.eUnits.DecimalDegrees};
            
            // Projected with this source's own ProjectCoordinate, whereas RenderAreaAsync uses
            // _mainLayer.
            LanraVia.Geo.Coordinate topleft = (LanraVia.Geo.Coordinate)ProjectCoordinate(lctn.Northwest);
            LanraVia.Geo.Coordinate lowerright = (LanraVia.Geo.Coordinate)ProjectCoordinate(lctn.Southeast);

            global::Telogis.GeoBase.BoundingBox bounds = new global::Telogis.GeoBase.BoundingBox(
                                                             new global::Telogis.GeoBase.LatLon(topleft.Latitude, topleft.Longitude),
                                                             new global::Telogis.GeoBase.LatLon(lowerright.Latitude, lowerright.Longitude));

            // POIs appear from zoom level 16 plus ZoomOffsetPois; with an offset of 2, only levels
            // 18 and above get the PoiRenderer.
            Boolean showpois = tile.Level >= 16 + conf.ZoomOffsetPois;

            int size;
            // FontFactor up to 1 gives scale 2, exactly 1.1, 1.2 or 1.3 give 3, 4 or 5, and any
            // other value, such as 1.15, gives 6.
            if (conf.FontFactor <= 1f) {
                size = 2;
            } else if (conf.FontFactor == 1.1f) {
                size = 3;
            } else if (conf.FontFactor == 1.2f) {
                size = 4;
            } else if (conf.FontFactor == 1.3f) {
                size = 5;
            } else {
                size = 6;
            }
            
            // Tiles are treated as square, sized by the graphics width.
            int tilesize = graphics.Width;
            
            String url;
            RepositoryLoader.TryOpenRepository(_map.Url, out url);

            global::Telogis.GeoBase.Map map = new global::Telogis.GeoBase.Map {
                Projected  = false,
                Size = new global::System.Drawing.Size(tilesize, tilesize),
                DisplayScale = size,
                Renderer = showpois ? new RendererList(new global::Telogis.GeoBase.PoiRenderer()) : null,
                PaddingSize = 0,
                MapQuality = MapQuality.LabelsAvoidOverlapping,
                RenderLabels = false,
            };
            
            // After fitting the tile, Zoom is multiplied by 3 and the output grows to three tiles
            // per side, so one GetMap call covers the block the loop below slices.
            map.ZoomToBoundingBox(bounds, 0);
            map.Zoom *= 3;
            map.Size = new global::System.Drawing.Size(tilesize * 3, tilesize * 3);
            
            global::System.Drawing.Bitmap source = map.GetMap() as global::System.Drawing.Bitmap;

            // The pixels are wrapped through Scan0, so CoerceToRgbaArray must finish before
            // UnlockBits and Dispose release that memory.
            global::System.Drawing.Imaging.BitmapData data = source.LockBits(
                new global::System.Drawing.Rectangle(0, 0, source.Width, source.Height),
                global::System.Drawing.Imaging.ImageLockMode.ReadOnly,
                source.PixelFormat);
            
            PixelImage bigimg = new PixelImage(ArrayConversions.CoerceToRgbaArray(
                new ArrayBox<RgbaColor<byte>>(data.Scan0, source.Width, source.Height, data.Stride, null, null)));

            source.UnlockBits(data);
            source.Dispose();
            map.Dispose();
            
            bigimg.Noop("");
            
            const int max = 2;
            
            // Each of the nine cells shifts the big image by whole tiles; with tilesize 300, x=1
            // and y=2 draw at offset (-300, -600).
            for (Int32 x = 0; x <= max; ++x) {
                for (Int32 y = 0; y <= max; ++y) {
                    PixelImage img = new PixelImage(tilesize, tilesize);
                    img.DrawCentered(bigimg, -x*tilesize, -y*tilesize, false);
                    img.Noop(x+StringResources.aJl2(158)+y+StringResources.aJl2(158));
                }
            }
        }
        
        public override async Task<bool> RenderAreaAsync(LanraVia.Geo.LocationArea tile, IGraphicsRendererImg32 graphics, 
                                                                      IMapLayer mainlayer, System.Threading.CancellationToken cancellationtoken) {
            
            // Nothing is drawn when the base class declines the area.
            if (!await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken)) {
                return false;
            }
            
            if (cancellationtoken.IsCancellationRequested) {
                return false;
            }

            VecmapSettings conf = _map.Vecmapsettings;
            
            LocationArea lctn = new LocationArea(tile.North, tile.West, tile.South, tile.East)
                                                        {Unit = LanraVia.Geo.Units.eUnits.DecimalDegrees};
            
            // Corners go through _mainLayer's projection before they become GeoBase bounds.
            LanraVia.Geo.Coordinate topleft = (LanraVia.Geo.Coordinate)_mainLayer.ProjectCoordinate(lctn.Northwest);
            LanraVia.Geo.Coordinate lowerright = (LanraVia.Geo.Coordinate)_mainLayer.ProjectCoordinate(lctn.Southeast);

            global::Telogis.GeoBase.BoundingBox bounds = new global::Telogis.GeoBase.BoundingBox(
                                                             new global::Telogis.GeoBase.LatLon(topleft.Latitude, topleft.Longitude),
                                                             new global::Telogis.GeoBase.LatLon(lowerright.Latitude, lowerright.Longitude));

            Boolean showpois = tile.Level >= 16 + conf.ZoomOffsetPois;

            int size;
            // This ladder runs one step below RenderTileAsync's: 1 through 5 for the same
            // FontFactor values.
            if (conf.FontFactor <= 1f) {
                size = 1;
            } else if (conf.FontFactor == 1.1f) {
                size = 2;
            } else if (conf.FontFactor == 1.2f) {
                size = 3;
            } else if (conf.FontFactor == 1.3f) {
                size = 4;
            } else {
                size = 5;
            }
            
            int tilesize = graphics.Width;
            
            // Tiles wider than 300 pixels, such as the 512-pixel ones, never use scale 1; a
            // FontFactor of 1 on a 512-pixel tile renders at scale 2.
            if (tilesize > 300 && size == 1) {
                size = 2;
            }
            
            String url;
            RepositoryLoader.TryOpenRepository(_map.Url, out url);

            global::Telogis.GeoBase.Map map = new global::Telogis.GeoBase.Map {
                Projected  = false,
                Size = new global::System.Drawing.Size(tilesize, tilesize),
                DisplayScale = size,
                Renderer = showpois ? new RendererList(new global::Telogis.GeoBase.PoiRenderer()) : null,
                PaddingSize = 0,
                MapQuality = MapQuality.LabelsAvoidOverlapping,
            };
            
            //setup style
            global::Telogis.GeoBase.MapStyle map_style = map.Style;
            // The style parameter carries _isOverlay and has to be set before GetMap renders the
            // bitmap.
            map_style.SetParameter(StringResources.aJl2(227802),_isOverlay);
            map.ZoomToBoundingBox(bounds, 0);
            global::System.Drawing.Bitmap source = map.GetMap() as global::System.Drawing.Bitmap;

            global::System.Drawing.Imaging.BitmapData data = source.LockBits(
                new global::System.Drawing.Rectangle(0, 0, source.Width, source.Height),
                global::System.Drawing.Imaging.ImageLockMode.ReadOnly,
                source.PixelFormat);
            
            PixelImage img = new PixelImage(ArrayConversions.CoerceToRgbaArray(
                new ArrayBox<RgbaColor<byte>>(data.Scan0, source.Width, source.Height, data.Stride, null, null)));

            source.UnlockBits(data);
            source.Dispose();
            map.Dispose();

            // When reprojection is needed, the image is drawn through _sourceRect with
            // transparency. Otherwise it is copied directly and the background is switched off.
            if (_needReproject) {
                DrawTileWithTransparency(tile, graphics, _sourceRect, img);
            } else {
                graphics.NeedBackground = false;
                graphics.Image.CopyTo(img);
            }
            
            return true;
        }
        
    }
}
