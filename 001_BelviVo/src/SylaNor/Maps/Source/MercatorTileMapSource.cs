/*
 * Serves a Web Mercator raster map as square web tiles fetched through a tile loader supplied with
 * SetTileLoader. It can also collect and download sets of those tiles for offline use. Init fixes
 * the zoom range, the tile edge and the full-size bitmap before calling base Init, then registers
 * one whole-world area. UpdateCalibration builds the Mercator projection over that bitmap.
 * RenderAreaAsync turns a requested area into a tile column and row and either loads that one tile
 * or stitches every covering tile into one image. CollectTiles gathers tiles around loaded marks
 * or the current view, and DownloadTilesAsync fetches them in order.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using Eto.Forms;
using Eto.Drawing;
using System.Linq;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Maps.Projection;
using LanraVia.Localization;
using LanraVia.Tiles;
using LanraVia.Maps;
using static LanraVia.Db.EnumsConsts;
using System.Threading;
using BelviVo.UI;
using SylaNor.Maps.Scene;
using Imaging;

namespace SylaNor.Maps.Source
{
    public class MercatorTileMapSource : RasterMapSource
    {
        /// <summary>
        /// Name and Url come from string resources, and Info is left empty.
        /// </summary>
        public LanraVia.Db.MapItem BuildMapItem() =>
            new LanraVia.Db.MapItem() {
                Name = StringResources.aJl2(151582),
                Url = StringResources.aJl2(151616),
                Info = ""
            };
        
        /// <summary>
        /// Dispose casts the loader to IDisposable, so any loader passed to SetTileLoader is
        /// expected to implement it. RenderAreaAsync only fetches tiles once a loader is set.
        /// </summary>
        private LanraVia.Tiles.ITileLoader _tileLoader;
        
        public void SetTileLoader(ITileLoader value)
        {
            _tileLoader = value;
        }

        /// <summary>
        /// The single-area list built at the end of Init and returned by GetAreas. It is null until
        /// Init has run.
        /// </summary>
        private List<LanraVia.Geo.LocationArea> _globe;
        
        public override void Init(LanraVia.Db.IMarkEx markEx, IMapControlQvx1 mapForm, LanraVia.ReportProgressDelegate progress)
        {
            MapItem mapItem = (MapItem)markEx.Mark;

            MinLevel = 0;
            // Zoom levels run from 0 to at most 18. A stored maximum below 0 or above 18 becomes
            // 18, so 20 gives 18 and -1 also gives 18.
            MaxLevel = mapItem.MaxZoomLevel;
            if (MaxLevel < MinLevel || MaxLevel > 18)
                MaxLevel = 18;

            // Tiles are 512 pixels square only when Params contains the resource marker, and 256
            // otherwise (including null or empty Params).
            OriginalTilePixelSize = (!string.IsNullOrEmpty(mapItem.Params) && mapItem.Params.Contains(StringResources.aJl2(151718))) ? new Size(512, 512) : new Size(256, 256);
            // The pixel size of the whole world at MaxLevel for the chosen tile edge. It is
            // assigned before base.Init, so any use during base initialisation, such as
            // UpdateCalibration reading BitmapSizePixel, sees the final value.
            BitmapSizePixel = new Rectangle(0, 0,
                LanraVia.Tiles.WebTiles.GetPixelSize(MaxLevel, OriginalTilePixelSize.Width), LanraVia.Tiles.WebTiles.GetPixelSize(MaxLevel, OriginalTilePixelSize.Height));

            base.Init(markEx, mapForm, progress);

            Boundingbox = LanraVia.Geo.LocationArea.World;
            // ProjectionMap is dereferenced here, so it must already be non-null once base.Init
            // returns.
            ProjectionMap.ValidGeoArea = LanraVia.Maps.Projection.WebMercator.World;

            // The whole bitmap as one level-0 area in local tile pixels, with North at the bitmap
            // height and South at 0; GetAreas returns this list.
            LocationArea locationArea = new LocationArea(BitmapSizePixel.Height, 0, 0, BitmapSizePixel.Width);
            locationArea.Level = 0;
            locationArea.Unit = LanraVia.Geo.Units.eUnits.eUnitLocalTilePixel;
            _globe = new List<LocationArea>() { locationArea };
        }

        /// <summary>
        /// Rebuilds the projection as a Mercator calibration spanning the full bitmap, plus a point
        /// interpolator tagged with the mark's name. It relies on BitmapSizePixel and MarkEx
        /// already being set.
        /// </summary>
        protected override void UpdateCalibration()
        {
            Rectangle bitmapSizePixel = BitmapSizePixel;

            CalibrationInfo calibrationInfo = CalibrationInfo.CreateMercator(bitmapSizePixel.Width, bitmapSizePixel.Height);
            ProjectionMap = new Proj4(calibrationInfo, 0.0);
            _calPointInterpolator = new CalibrationPointInterpolation(calibrationInfo, ProjectionMap, MarkEx.Mark.Name);
        }

        public override List<LanraVia.Geo.LocationArea> GetAreas()
        {
            return _globe;
        }

        public override void Dispose()
        {
            // Base resources are released first, then the loader this source holds.
            base.Dispose();

            if (_tileLoader != null)
                ((IDisposable)_tileLoader).Dispose();
        }
        
        /// <summary>
        /// Returns false when base rendering fails, when the covering tile list is empty or reaches
        /// 1000 tiles, or when cancellation is seen while stitching. Otherwise it returns true,
        /// even when no loader is set and nothing more is drawn.
        /// </summary>
        public override async Task<bool> RenderAreaAsync(LanraVia.Geo.LocationArea tile, IGraphicsRendererImg32 graphics, IMapLayer mainlayer, CancellationToken cancellationtoken) 
        {
            if (!await base.RenderAreaAsync(tile, graphics, mainlayer, cancellationtoken))
                return false;

            if (_tileLoader == null)
                return true;

            // Columns count from the west edge. Rows count from the top, so North, which is
            // measured up from the bitmap bottom, is flipped. With a bitmap height of 1024 and
            // 256-pixel areas, West 512 gives column 2 and North 1024 gives row 0.
            int tileX = (int)(tile.West / tile.Width);
            int tileY = (int)((BitmapSizePixel.Height - tile.North) / tile.Height);
            tile.WebTile = new WebTile(tile.Level, tileX, tileY);

            // Example: with tile.Level three below MaxLevel the shift is 3, so Factor is 1/8.
            int levelWidth = BitmapSizePixel.Width >> (MaxLevel - tile.Level);
            // Factor is 1 at MaxLevel and halves with each level below it.
            tile.Factor = (double)levelWidth / BitmapSizePixel.Width;

            // Reprojection path: every web tile covering the area is drawn into one stitched
            // image, which is then drawn into the target with _sourceRect.
            if (_needReproject)
            {
                RectangleF sourceRect = new RectangleF((PointF)_sourceRect.Location, (SizeF)_sourceRect.Size);

                LocationArea tileareanew;
                // Areas in local tile pixels have their corners converted to latitude and
                // longitude by the main layer. Any other unit is used as it is, as geographic
                // bounds.
                if (tile.Unit == eUnits.eUnitLocalTilePixel)
                {
                    // Local tile pixel to WGS84
                    LocationArea tile2 = new LocationArea(tile.North, tile.West, tile.South, tile.East);
                    tile2.Unit = eUnits.eUnitLocalTilePixel;
                    Coordinate cnw = (Coordinate)_mainLayer.ProjectCoordinate(tile2.Northwest);
                    Coordinate cse = (Coordinate)_mainLayer.ProjectCoordinate(tile2.Southeast);
                    tileareanew = new LocationArea(cnw.Latitude, cnw.Longitude, cse.Latitude, cse.Longitude);
                }
                else
                {
                    tileareanew = tile;
                }

                Size tileSize = OriginalTilePixelSize;
                // WebTiles holds the tile size as shared static state. Each return in this branch
                // puts it back to 256 so that later callers see the default.
                WebTiles.SetTileSize(tileSize.Width, tileSize.Height);

                List<WebTile> tiles = WebTiles.TileListArea(tileareanew, tile.Level, 0, 1000);
                // Nothing is drawn when no tile covers the area or when the 1000-tile cap is
                // reached.
                if (tiles.Count < 1 || tiles.Count >= 1000)
                {
                    WebTiles.SetTileSize(256, 256);
                    return false;
                }

                WebTiles.Point topLeftPixel = WebTiles.FromLatLngToPixel(tileareanew.North, tileareanew.West, tile.Level);
                WebTiles.Point bottomRightPixel = WebTiles.FromLatLngToPixel(tileareanew.South, tileareanew.East, tile.Level);
                // The corner pixels are inclusive, so a top-left X of 100 and a bottom-right X of
                // 355 give a width of 256.
                Point size = new Point(bottomRightPixel.X - topLeftPixel.X + 1, bottomRightPixel.Y - topLeftPixel.Y + 1);

                if (size.X > 0 && size.Y > 0)
                {
                    Rectangle targetRect = new Rectangle(0, 0, size.X, size.Y);
                    PixelImage tileSet = new PixelImage(size.X, size.Y);

                    foreach (WebTile webTile in tiles)
                    {
                        if (cancellationtoken.IsCancellationRequested)
                        {
                            WebTiles.SetTileSize(256, 256);
                            return false;
                        }

                        // Tile position relative to the stitched image. With tile X 3, a 256-pixel
                        // edge and top-left X 700, the tile starts at x = 68.
                        Rectangle tileRect = new Rectangle(webTile.X * tileSize.Width - topLeftPixel.X, webTile.Y * tileSize.Height - topLeftPixel.Y, tileSize.Width, tileSize.Height);
                        if (!targetRect.Intersects(tileRect))
                            continue;

                        byte[] result = await _tileLoader.GetTile(webTile.X, webTile.Y, tile.Level, cancellationtoken, false);

                        // A missing tile is replaced by a placeholder labelled with its column,
                        // row and level, so gaps stay visible.
                        PixelImage tileImage = result != null
                            ? new PixelImage(result, System.Drawing.Rectangle.Empty)
                            : (PixelImage)EmptyBitmap.CreateLabeledBitmap(webTile.X, webTile.Y, tile.Level);

                        tileSet.DrawScaled(tileImage, tileRect);
                    }

                    DrawTileWithTransparency(tile, graphics, sourceRect, tileSet);
                }

                WebTiles.SetTileSize(256, 256);
            }
            else
            {
                // Direct path: exactly one tile at the area's own column, row and level is loaded.
                // If the loader returns nothing, a blank square of the tile edge is shown.
                byte[] result = await _tileLoader.GetTile(tile.WebTile.X, tile.WebTile.Y, tile.WebTile.Z, cancellationtoken, false).ConfigureAwait(false);

                if (result == null)
                    graphics.Image = EmptyBitmap.CreateBlankBitmap(OriginalTilePixelSize.Width);
                else
                    graphics.SetImageData(result);
            }

            // Debug rectangles for the loader's last tile are drawn after both paths.
            DebugInfoLayer.DrawDebugRects(OriginalTilePixelSize.Width, _tileLoader.LastTileInfo, graphics.Image);

            return true;
        }

        /// <summary>
        /// Fetches the tiles one at a time with the last loader flag set to true, unlike rendering.
        /// No token can stop it; it ends early only when the progress control declines an update or
        /// the loader reports an error. An empty list skips the loop and reports completion with a
        /// count of 0.
        /// </summary>
        public async Task DownloadTilesAsync(List<LanraVia.Tiles.WebTile> tiles, ReportProgressControl progress)
        {
            progress.Restart();

            int numTiles = tiles.Count;

            int numCompleted = 0;

            CancellationToken cancellationToken = CancellationToken.None;
            
            foreach (WebTile tile in tiles)
            {
                // The counter is raised before the fetch, so progress is 1-based. The third of 8
                // tiles reports 3 * 100 / 8 = 37 percent.
                numCompleted++;

                byte[] result = await _tileLoader.GetTile(tile.X, tile.Y, tile.Z, cancellationToken, true);

                string progressMessage = string.Concat(StringResources.aJl2(228706), numCompleted.ToString(), StringResources.aJl2(14998), numTiles.ToString());
                int progressInt = numCompleted * 100 / numTiles;

                if (!progress.ReportProgress(progressMessage, eReportStatus.Busy, progressInt))
                {
                    progress.ReportProgress(AppResources.TextCancelled, eReportStatus.Finished, 0);
                    // Cancellation requested
                    return;
                }

                // The first loader error ends the whole download with a warning, and the remaining
                // tiles are not fetched.
                if (!string.IsNullOrEmpty(_tileLoader.LastError))
                {
                    progress.ReportProgress(_tileLoader.LastError, eReportStatus.Warn, 0);
                    return;
                }

                if (result != null)
                {
                    // Each tile that returns data blocks the calling thread for 10 ms before the
                    // next request.
                    Thread.Sleep(10);
                }
            }

            progress.ReportProgress(string.Concat(AppResources.DialogOk, StringResources.aJl2(8468), numCompleted.ToString(), StringResources.aJl2(228734)), eReportStatus.Finished, 0);
        }

        /// <summary>
        /// printAreaType 2 uses visible waypoints, tracks and routes; 3 uses every waypoint, hidden
        /// ones included, plus route points; any other value uses the current map view. Tile lists
        /// are concatenated, so the same tile can appear more than once.
        /// </summary>
        public List<LanraVia.Tiles.WebTile> CollectTiles(int minLevel, int maxLevel, int width, int printAreaType, ReportProgressControl progress, out bool exceededLimit, int tileLimit = 10000)
        {
            int estimatedTileCount = 0;

            progress.Restart();
            progress.ReportProgress(StringResources.aJl2(151728), eReportStatus.Busy, 0);

            List<WebTile> printTiles = new List<WebTile>();

            if (printAreaType == 2)
            {
                Segment pointsOfInterest = new Segment();
                foreach (IMarkEx markEx in _mapControl.GetLoadedMarks(eDatatypes.eDatatypeWaypoint))
                {
                    if (!markEx.Hidden)
                    {
                        pointsOfInterest.Add((IMarkPoint)(markEx.Mark as Waypoint));
                    }
                }
                if (pointsOfInterest.Count > 0)
                {
                    for (int level = minLevel; level <= maxLevel; level++)
                    {
                        double wMT = WebTiles.GetTileWidthMeter(level, pointsOfInterest[0].Lat);
                        // width is divided by the tile width in metres at the first point's
                        // latitude and truncated. For example, 1000 / 400 = 2.5 gives 2.
                        int pixelSize = (int)(width / wMT);

                        printTiles.AddRange(WebTiles.TileListPoints(pointsOfInterest, level, pixelSize, int.MaxValue));

                        // This break ends only the level loop for points. Tracks and routes are
                        // still added below.
                        if (printTiles.Count > tileLimit)
                        {
                            break; // The limit was exceeded.
                        }
                    }
                }

                Segments tracksAndRoutes = new Segments();
                foreach (IMarkEx markEx in _mapControl.GetLoadedMarks(eDatatypes.eDatatypeTrack))
                {
                    if (!markEx.Hidden)
                    {
                        tracksAndRoutes.AddRange((markEx as TrackEx).Track);
                    }
                }
                foreach (IMarkEx markEx in _mapControl.GetLoadedMarks(eDatatypes.eDatatypeRoute))
                {
                    if (!markEx.Hidden)
                    {
                        tracksAndRoutes.AddRange((markEx as RouteEx).Track);
                    }
                }
                foreach (Segment segment in tracksAndRoutes)
                {
                    for (int level = minLevel; level <= maxLevel; level++)
                    {
                        if (segment.Count > 0)
                        {
                            double wMT = WebTiles.GetTileWidthMeter(level, segment[0].Lat);
                            int pixelSize = (int)(width / wMT);

                            // Each polyline call receives only the budget left under tileLimit,
                            // and a break ends only the level loop of the current segment.
                            printTiles.AddRange(WebTiles.TileListPolyline(segment, level, pixelSize, tileLimit - printTiles.Count));

                            if (printTiles.Count > tileLimit)
                            {
                                break; // The limit was exceeded.
                            }
                        }
                    }
                }
            }
            else if (printAreaType == 3)
            {
                Segment POIs_Route_RWPs = new Segment();
                foreach (IMarkEx markEx in _mapControl.GetLoadedMarks(eDatatypes.eDatatypeWaypoint))
                {
                    // Unlike type 2, hidden marks are included here.
                    POIs_Route_RWPs.Add((IMarkPoint)(markEx.Mark as Waypoint));
                }
                foreach (IMarkEx markEx in _mapControl.GetLoadedMarks(eDatatypes.eDatatypeRoute))
                {
                    POIs_Route_RWPs.AddRange((markEx as RouteEx).RWPs);
                }
                if (POIs_Route_RWPs.Count > 0)
                {
                    for (int level = minLevel; level <= maxLevel; level++)
                    {
                        double wMT = WebTiles.GetTileWidthMeter(level, POIs_Route_RWPs[0].Lat);
                        int pixelSize = (int)(width / wMT);

                        printTiles.AddRange(WebTiles.TileListPoints(POIs_Route_RWPs, level, pixelSize, int.MaxValue));

                        if (printTiles.Count > tileLimit)
                        {
                            break; // The limit was exceeded.
                        }
                    }
                }
            }
            else
            {
                LocationArea extent = _mapControl.CurrentMapDetail;

                // Each level is counted before it is added, so an area mode never adds a level
                // that would overflow the limit.
                for (int level = minLevel; level <= maxLevel && printTiles.Count <= tileLimit; level++)
                {
                    estimatedTileCount = WebTiles.TileListAreaCount(extent, level, 0);
                    if (printTiles.Count + estimatedTileCount > tileLimit)
                    {
                        break; // We're going to exceed the limit, halt.
                    }

                    // We're good to add this list of tiles and move on.
                    estimatedTileCount = 0;
                    printTiles.AddRange(WebTiles.TileListArea(extent, level, 0, tileLimit));
                }
                // When a level was refused, its estimate stays in the total. With a limit of
                // 10000, 6000 tiles collected and a next-level estimate of 5000, the total becomes
                // 11000 and exceededLimit is true.
                estimatedTileCount = printTiles.Count + estimatedTileCount;
            }
            
            // For types 2 and 3 the estimate stays 0, so there the collected count tells; a track
            // list cut off at the limit holds exactly tileLimit tiles.
            exceededLimit = estimatedTileCount >= tileLimit || printTiles.Count >= tileLimit;
            return printTiles;
        }
    }
}
