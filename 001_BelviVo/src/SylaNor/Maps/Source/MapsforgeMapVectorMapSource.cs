/*
 * Renders a Mapsforge vector map file as raster tiles and places them, plus optional
 * point-of-interest marks, into the scene. Init must run first: it opens the map file, creates the
 * caches, loads the render theme and sets up the projection. OnDataChanged refreshes the settings,
 * and only for style changes does it clear the caches and reload the theme. RenderTilesAsync walks
 * the tiles of the current area and builds each uncached one through RenderTile. RenderTile turns
 * every way into styled entities via ToListLatLon and RenderWay, then rasterizes them;
 * RenderTilesAsync then draws the cached images and POIs. The way counters are shared fields that
 * RenderWay updates on every call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto;
using Eto.Drawing;
using MapsforgeSharp.Core.Datastore;
using MapsforgeSharp.Core.Model;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps.Projection;
using LanraVia.Qmv;
using LanraVia.Tiles;
using BelviVo.Renderthemes;
using SylaNor.Maps.Export;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using QvxMapsforge;

namespace SylaNor.Maps.Source
{
    /// <summary>
    /// The vector map source based on Mapsforge.
    /// </summary>
    public class MapsforgeMapVectorMapSource : VectorMapSource
    {
        private MapItem _mapItem;
        private MapsforgeMap _mapsforgeMap;
        private RenderThemeEx _renderThemeEx;
        private ObjectCache<int, bool> _poiCache;
        /// <summary>
        /// Keys combine the render theme name with the tile's text form, so images rendered with
        /// another theme are never reused.
        /// </summary>
        private ObjectCache<string, MfImageTile> _tileCache;
        private MapmarksRendererWorld _poisRenderer;

        /// <summary>
        /// Init the layer and other resources.
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="map"></param>
        /// <param name="progress"></param>
        public override void Init(IMarkEx mark, IMapControlQvx1 map, ReportProgressDelegate progress)
        {
            base.Init(mark, map, progress);
            // The POI renderer is registered in the world render objects so its marks are drawn
            // alongside the tile images.
            _poisRenderer = new MapmarksRendererWorld(_mapControl, mark.Mark.Name);
            RenderObjectTools.AddUnique(RenderObjectsWorld, _poisRenderer);
            _mapItem = (MapItem)mark.Mark;
            _vmapSettings = _mapItem.Vecmapsettings;
            _tileCache = new ObjectCache<string, MfImageTile>(1000, _mapItem.Name);
            _poiCache = new ObjectCache<int, bool>(10000, _mapItem.Name);
            // The stream goes to MapsforgeMap and is not closed here; Dispose releases the map.
            var file = File.OpenRead(_mapItem.Url);
            _mapsforgeMap = new MapsforgeMap(file);
            _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
            InitializeProjection();
            ProjectionMap.Id = ToString();//at least set ID from MapSource because name is not available at this point
        }

        /// <summary>
        /// Applies changes of the map item.
        /// </summary>
        /// <param name="mark"></param>
        /// <param name="changeable"></param>
        public override void OnDataChanged(IMarkEx mark, WhatsChanging changeable)
        {
            base.OnDataChanged(mark, changeable);
            _mapItem = (MapItem)mark.Mark;
            _vmapSettings = _mapItem.Vecmapsettings;

            // Other kinds of change only refresh the settings above, which the next render picks
            // up; only a style change makes the cached images and POI entries stale.
            if (changeable != WhatsChanging.Style)
                return;

            _tileCache.Clear();
            _poiCache.Clear();
            _poisRenderer.ClearMarks();

            //load style
            var renderTheme = _renderThemeEx;
            var renderThemeName = renderTheme?.Name;
            // The theme is reloaded only when its name differs from the configured one; with no
            // theme loaded the name is null and a reload happens unless the setting is null too.
            if (renderThemeName != _mapItem.Vecmapsettings.RenderTheme) 
                _renderThemeEx = RenderThemeFactory.GetMapItemRenderTheme(_mapItem);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _mapsforgeMap?.Dispose();
        }

        ////////////////////////////////////////////////////////////////////////
        #region Statistic
        ////////////////////////////////////////////////////////////////////////
        
        private int _waysSeen, _waysDrawn;
        private int _lowZoomPoints, _waysSkipped;

        /// <summary>
        /// Clears the render statistic.
        /// </summary>
        public override void Reset()
        {
            RenderStatistic = string.Empty;
        }

        /// <summary>
        /// Updates the render statistic.
        /// </summary>
        public override void ClearTiles()
        {
            // Placeholder {2} is the drawn-ways count, {0} the POI cache count and {1} the tile
            // cache count, so 1200 drawn ways, 30 POI entries and 4 tiles give "Rendering: 1200/30
            // ways, 4" before number formatting.
            RenderStatistic = string.Format("Rendering: {2}/{0} ways, {1}",
                Units.FormatInt1000(_poiCache.Count), Units.FormatInt1000(_tileCache.Count), Units.FormatInt1000(_waysDrawn));
        }
        
        ////////////////////////////////////////////////////////////////////////
        #endregion
        ////////////////////////////////////////////////////////////////////////

        ////////////////////////////////////////////////////////////////////////
        #region Render scene background
        ////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Clears the poi cache and the rendered marks.
        /// </summary>
        private void ResetPois()
        {
            _poiCache.Clear();
            _poisRenderer.ClearMarks();
        }

        /// <inheritdoc />
        protected override void ResetTileCache()
        {
            base.ResetTileCache();
            ResetPois();
        }

        /// <summary>
        /// Renders all tiles of the current area.
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <param name="graphics"></param>
        /// <returns></returns>
        protected override async Task RenderTilesAsync(CancellationToken cancellationToken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationToken, graphics);

            foreach (var webTile in WebTiles.TileListArea(_tile, _tile.Level, 0, 1000))
            {
                // Returning here leaves already drawn tiles in the scene; the tiles not yet
                // rendered are simply skipped.
                if (cancellationToken.IsCancellationRequested)
                    return;

                var tileKey = _renderThemeEx.Name + webTile;
                if (!_tileCache.ContainsKey(tileKey))
                {
                    var tilePixelWidth = _mainLayer.OriginalTilePixelSize.Width;
                    var tilePixelHeight = _mainLayer.OriginalTilePixelSize.Height;
                    // RenderTile returns null on cancellation, so nothing is cached; the lookup
                    // below then fails and the tile is skipped.
                    var newTile = RenderTile(webTile, _tile.Level, tilePixelWidth, tilePixelHeight, cancellationToken);
                    if (newTile != null)
                        _tileCache.AddItem(tileKey, newTile);
                }

                if (!_tileCache.TryGetValue(tileKey, out var tile))
                {
                    continue;
                }
                DrawTile(tile);

                // POIs come from the cached tile data, so they are drawn even for tiles that were
                // not rendered during this pass.
                if (!_vmapSettings.RenderMapsforgeInternalPois)
                    continue;

                foreach (var poi in tile.Pois)
                    MapsforgeHelpers.RenderPoi(poi, _tile.Level, 1f, 1f, _poiCache, _renderThemeEx, _mapControl, _poisRenderer, "");
            }

            // When printing, the collected marks are exported with the scene as well.
            if (graphics.IsPrinting)
                _poisRenderer.ExportMarks(_scene, _tile, graphics.ExportParameter);
        }

        /// <summary>
        /// Adds a rendered tile to the scene.
        /// </summary>
        /// <param name="tile"></param>
        private void DrawTile(MfImageTile tile)
        {
            // In overlay mode only POIs are shown; the tile images are not added.
            if (_isOverlay)
                return;
            _scene.AddEntity(1, tile.Left, tile.Top, tile.Bottom, tile.Right, tile.Image, false);
        }

        /// <summary>
        /// Renders the ways of a single tile into an image.
        /// </summary>
        /// <returns>The tile, or null if cancelled.</returns>
        private MfImageTile RenderTile(WebTile webTile, int level, int tilePixelWidth, int tilePixelHeight, CancellationToken cancellationToken)
        {
            // The bounds are recalculated so that North, West, South and East match X, Y and level
            // before they are converted.
            webTile.RecalcBounds();

            float tileLeft, tileTop, tileRight, tileBottom;

            // The north-west corner gives the left and top pixel, the south-east corner the right
            // and bottom, and the renderer maps this rectangle onto tilePixelWidth by
            // tilePixelHeight pixels.
            ToPixel(new Coordinate(webTile.North, webTile.West), out tileLeft, out tileTop);
            ToPixel(new Coordinate(webTile.South, webTile.East), out tileRight, out tileBottom);

            var skiaRenderer = new SkiaRenderer(tileLeft, tileTop, tileRight - tileLeft, tileBottom - tileTop,
                tilePixelWidth, tilePixelHeight);
            skiaRenderer.ApplySettings(_tile.Level, _vmapSettings);
            var mapData = _mapsforgeMap.GetTileData(webTile.X, webTile.Y, level);
            float zoom = level;

            // Only ways are rendered into the image; the tile's POIs are kept in the result and
            // drawn later as marks.
            foreach (var way in mapData.Ways)
            {
                if (cancellationToken.IsCancellationRequested)
                    return null;
                RenderWay(way, zoom, skiaRenderer);
            }

            var img = new GraphicsRendererImg32OpenCv(tilePixelWidth, tilePixelHeight, 8, true);
            // Rasterization runs synchronously and ignores cancellation, so once every way has
            // been added the image is always completed.
            skiaRenderer.RenderImageAsync(img, CancellationToken.None).GetAwaiter().GetResult();

            MfImageTile tile = new MfImageTile
            {
                Left = tileLeft,
                Top = tileTop,
                Right = tileRight,
                Bottom = tileBottom,
                Image = img.Image,
                Pois = mapData.PointOfInterests
            };
            return tile;
        }

        /// <summary>
        /// Converts the rings of a way into a coordinate list.
        /// </summary>
        private ListLatLon ToListLatLon(LatLong[][] latLongs)
        {
            var result = new ListLatLon();
            // A single ring becomes a plain point list, and OuterInnerIdx is left unset.
            if (latLongs.Length == 1)
            {
                var ring = latLongs[0];
                for (int i = 0; i < ring.Length; i++)
                    result.Add(new LatLon { Lat = (float)ring[i].Latitude, Lon = (float)ring[i].Longitude });
                return result;
            }

            // With several rings, OuterInnerIdx holds the start index of each ring plus a closing
            // end index. For rings of 4 and 3 points it becomes [0, 4, 7].
            int last = -1;
            var outerInnerIdx = new List<int>();
            for (int i = 0; i < latLongs.Length; i++)
            {
                outerInnerIdx.Add(last + 1);
                var ring = latLongs[i];
                for (int j = 0; j < ring.Length; j++)
                {
                    last++;
                    result.Add(new LatLon { Lat = (float)ring[j].Latitude, Lon = (float)ring[j].Longitude });
                }
            }
            outerInnerIdx.Add(last + 1);
            result.OuterInnerIdx = outerInnerIdx.ToArray();
            return result;
        }

        /// <summary>
        /// Adds a single way with its styles to the scene.
        /// </summary>
        private void RenderWay(Way way, float zoom, IRenderScene scene)
        {
            _waysSeen++;
            var ll = ToListLatLon(way.LatLongs);
            // Below zoom 12, a way is skipped when its bounding box is smaller than 0.4 of two
            // pixel widths. With _degPerPixel 0.001, a size of 0.0005 gives 0.25 and the way is
            // dropped.
            if (zoom < 12f)
            {
                _lowZoomPoints += ll.Count;
                if (ll.Boundingbox.Size / (_degPerPixel + _degPerPixel) < 0.4)
                {
                    _waysSkipped++;
                    return;
                }
            }

            _waysDrawn++;
            // The style is looked up by a string of the way's tag key-values, joined with ", ",
            // keeping only the tags whose keys the theme uses.
            var styleSet = _renderThemeEx.MapsforgeGetStyle(
                string.Join(", ",
                    way.Tags.Where(t => _renderThemeEx.MapsforgeAllKeys.Contains(t.Key)).Select(t => t.KeyValue)),
                "renderManyWays");
            if (styleSet?.Styles == null)
                return;

            // Pixel coordinates are computed once and shared by all styles of the way.
            ConvertLatLonsToPixels(ll, out var x, out var y);

            foreach (var style in styleSet.Styles)
            {
                // In overlay mode, filled areas are not added.
                if (_isOverlay && style.IsFilledArea)
                    continue;
                if (!HelperX.IsBetween(zoom, style.MinZoom, style.MaxZoom))
                    continue;

                if (style.IsLine)
                {
                    // Layer 0 adds no offset; any other layer shifts the order by (layer - 5) *
                    // 50, so layer 7 adds 100 and layer 3 subtracts 100. The extra 1 gives a line
                    // one higher order than an area with the same draw order.
                    var layeroffset = way.Layer == 0 ? 0 : (way.Layer - 5) * 50;
                    scene.AddEntity(style.Draworder + layeroffset + 1, x, y, style, string.Empty, ll.OuterInnerIdx, false);
                    continue;
                }

                if (style.IsArea)
                {
                    // An unfilled area outline gets one higher order than a fill with the same
                    // draw order.
                    var order = style.IsFilledArea ? style.Draworder : style.Draworder + 1;
                    scene.AddEntity(order, x, y, style, string.Empty, ll.OuterInnerIdx, false);
                    continue;
                }

                if (style.IsPolylineText)
                {
                    // Text along the line is taken from the tag named by style.K, and no ring
                    // indices are passed; a way without that tag adds nothing.
                    var text = way.Tags.FirstOrDefault(t => t.Key == style.K)?.Value;
                    if (!string.IsNullOrEmpty(text))
                        scene.AddEntity(style.Draworder, x, y, style, text, null, false);
                    continue;
                }

                if (!style.IsLabel)
                    continue;

                var label = way.Tags.FirstOrDefault(t => t.Key == style.K)?.Value;
                if (string.IsNullOrEmpty(label))
                    continue;
                // Labels whose key is "text" are not placed as point labels.
                if (style.K == "text")
                    continue;

                // The label position is computed from the coordinate list, taking into account
                // whether the style set has areas, and is then projected to a single pixel point.
                var labelPoint = ll.LabelPoint(styleSet.HasAreas);
                ToPixel(new Coordinate(labelPoint.Latitude, labelPoint.Longitude), out var labelX, out var labelY);
                scene.AddEntity(style.Draworder, new[] { labelX }, new[] { labelY }, style, label, null, false);
            }
        }

        ////////////////////////////////////////////////////////////////////////
        #endregion
        ////////////////////////////////////////////////////////////////////////
    }
}
