/*
 * Turns a map export request into per-page grids of basemap tiles and then renders those tiles.
 * ExportMapAsync runs either the preparation pass or the rendering pass, and rendering depends on
 * the Pages, Tiles, Rows and Columns that preparation stores in parameter.Prepare. Preparation
 * chooses a tile level by walking the basemap quadtree. It then derives pixel factors and page
 * offsets from one rendered tile, builds a preview image and adds page outlines to the preview
 * drawing. Rendering draws every tile row by row, hands each image to ProcessTileAction, reports
 * progress and stops if the user cancels.
 */
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Tiles;
using BelviVo;
using SylaNor.Maps.Scene;
using SylaNor.Maps.Source;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SylaNor.Maps.Export
{
    class ExportWorld
    {
        IMapControlQvx1 _mapControl;

        public ExportWorld(IMapControlQvx1 mapControl)
        {
            _mapControl = mapControl;
        }


        public async Task ExportMapAsync(MapExportParameter parameter, bool prepare)
        {
            _ = parameter.AreaWgs;
            if (prepare)
            {
                await PreparePagesAsync(parameter);
            }
            else
            {
                await Export(parameter);
            }
        }


        /// <summary>
        /// Returns early without a basemap or without pages, leaving Status at Preparing and the
        /// pages without tiles.
        /// </summary>
        private async Task PreparePagesAsync(MapExportParameter parameter)
        {
            parameter.Status = ExportStatus.Preparing;
            LocationArea centerTile = null;

            IMapLayer baselayer = (IMapLayer)_mapControl.Layer.Basemap;
            if (baselayer == null)
            {
                return;
            }

            parameter.BuildPagesFromDrawings(baselayer);
            Preparation prepare = parameter.Prepare;
            if (prepare.Pages.Count == 0)
            {
                return;
            }

            int maxtiles = prepare.Limits.MaxTiles;
            int sameSizeLevel = baselayer.MinLevel;
            int bestLevel = baselayer.MinLevel;
            int exportlevel;
            // The level whose tile count for the first page is closest to 30 becomes bestLevel.
            // Because the test is <=, ties go to the deeper level: 20 tiles at level 3 and 40 at
            // level 4 both give distance 10, so level 4 wins.
            int bestDistance = 100;
            int targetTileCount = 30;

            Preparation.Page firstPage = prepare.Pages.First();
            List<LocationArea> rootTiles = baselayer.GetAreas();

            // Only the first page is measured here. The loop stops at the first level whose tile
            // count exceeds the limit.
            for (int level = parameter.QmzMinLevel; level <= parameter.ExportLevel; level++)
            {
                List<LocationArea> tiles = new List<LocationArea>();
                foreach (LocationArea tile in rootTiles)
                {
                    CollectAreas(tile, firstPage.areapixel, level, ref tiles, maxtiles);
                }
                if (tiles.Count > maxtiles)
                {
                    break;
                }
                if (tiles.Count > 0)
                {
                    var tileSize = baselayer.OriginalTilePixelSize;
                    // sameSizeLevel ends up as the last level examined whose first tile has the
                    // layer's original tile pixel size.
                    if (tiles[0].IsSameSize(tileSize.Width, tileSize.Height))
                    {
                        sameSizeLevel = level;
                    }
                    int distance = Math.Abs(tiles.Count - targetTileCount);
                    if (distance <= bestDistance)
                    {
                        bestDistance = distance;
                        bestLevel = level;
                    }
                }
            }

            if (parameter.Format == MapExportFormat.Printer)
            {
                exportlevel = bestLevel;
                parameter.PrintResolutionFactor = 1.0;
            }
            else if (MapSourceExtensions.IsVectorOrMercatorSource(baselayer))
            {
                exportlevel = parameter.ExportLevel;
            }
            else
            {
                exportlevel = sameSizeLevel;
                // out_exportscale is set only for this raster case; the other branches keep
                // whatever value Prepare already holds.
                prepare.out_exportscale = parameter.ExportScalePercent / 100.0f;
            }

            double factor = 0.0;
            foreach (Preparation.Page page in prepare.Pages)
            {
                List<LocationArea> pageTiles = new List<LocationArea>();
                foreach (LocationArea tile in baselayer.GetAreas())
                {
                    CollectAreas(tile, page.areapixel, exportlevel, ref pageTiles, maxtiles);
                }
                if (pageTiles.Count > maxtiles)
                {
                    throw new Exception(LanraVia.Localization.AppResources.PrintErrorTooMuch);
                }

                // OrderByDescending is applied last, so it is the primary key. Because LINQ
                // ordering is stable, tiles with equal North keep their West order, which gives a
                // row-major order starting at the top-left tile.
                page.Tiles = pageTiles.OrderBy(t => t.West).OrderByDescending(t => t.North).ToList();

                // Columns counts the tiles in the top row and Rows counts those in the left
                // column. Export indexes tiles as r * Columns + c, so this only works if the tiles
                // form a full rectangle.
                List<LocationArea> column = page.Tiles.Where(t => t.West == page.Tiles[0].West).ToList();
                List<LocationArea> row = page.Tiles.Where(t => t.North == page.Tiles[0].North).ToList();
                page.Columns = row.Count;
                page.Rows = column.Count;

                // The factor is measured once, by rendering the first tile of the first page with
                // the true flag. It is reused for all later pages, and a Factor of 0 falls back to
                // 1.
                if (factor == 0.0)
                {
                    LocationArea firstTile = page.Tiles[0];
                    await new GlobeTile(firstTile, BelviVo.QvxApp.Settings.Maps.TileSegmentCount, _mapControl).CreateExportImageAsync(parameter, true);
                    factor = firstTile.Factor;
                    prepare.level = firstTile.Level;
                    if (factor == 0.0)
                    {
                        factor = 1.0;
                    }
                    prepare.TileWidth = (int)(firstTile.Width * factor);
                    prepare.TileHeight = (int)(firstTile.Height * factor);
                }

                // Gives the page area's position and size inside its tile grid in output pixels.
                // For example, with areapixel.West 300, first tile West 256, factor 2 and scale 1,
                // out_offset_x is 88.
                page.out_offset_x = (page.areapixel.West - page.Tiles[0].West) * factor * prepare.out_exportscale;
                page.out_offset_y = (page.Tiles[0].North - page.areapixel.North) * factor * prepare.out_exportscale;
                page.out_pixel_w = page.areapixel.Width * factor * prepare.out_exportscale;
                page.out_pixel_h = page.areapixel.Height * factor * prepare.out_exportscale;

                if (centerTile == null)
                {
                    float cursorX;
                    float cursorY;
                    baselayer.ToPixel((Coordinate)_mapControl.GeoCursor, out cursorX, out cursorY);
                    // The cursor's y is flipped against the bitmap height before the hit test. The
                    // search runs page by page only until some page contains the cursor.
                    centerTile = page.Tiles.FirstOrDefault(t => t.IsPointIn(baselayer.BitmapSizePixel.Height - cursorY, cursorX, 0.0));
                }

                if (!prepare.CheckLimits())
                {
                    break;
                }
            }

            // Without a cursor hit, the preview falls back to a tile from the first page. With 3
            // rows and 4 columns the index is 12/2 - 4/2 = 4, the first tile of the second row.
            Preparation.Page first = prepare.Pages[0];
            LocationArea previewTile;
            if (centerTile == null)
            {
                previewTile = first.Tiles[first.Rows * first.Columns / 2 - first.Columns / 2];
            }
            else
            {
                previewTile = centerTile;
            }

            var img = await new GlobeTile(previewTile, BelviVo.QvxApp.Settings.Maps.TileSegmentCount, _mapControl).CreateExportImageAsync(parameter, false);
            // The preview is scaled by the same export scale used for the page offsets.
            parameter.Prepare.TestImage = img.Image.Scale(prepare.out_exportscale, true);

            parameter.ComputePrintingScaleFactor();
            parameter.PreviewDrawing.ClearPoints();
            for (int i = 0; i < prepare.Pages.Count; i++)
            {
                // Each page outline is labelled as page i+1 of the total. The layer holding the
                // preview drawing is then told that the drawing changed.
                LocationArea bounds = (LocationArea)MapSourceExtensions.ComputeBounds(baselayer, prepare.Pages[i].areapixel);
                parameter.PreviewDrawing.AddEntity(DrawingEntity.CreatePrintPage(bounds, string.Format(LanraVia.Localization.AppResources.PrintCurPage, i + 1, prepare.Pages.Count)));
            }

            IMapLayer drawingLayer = _mapControl.Layer.FindLayerContaining(parameter.PreviewDrawing);
            if (drawingLayer != null)
            {
                drawingLayer.OnDataChanged(parameter.PreviewDrawing, WhatsChanging.All);
            }
        }



        private async Task Export(MapExportParameter parameter)
        {
            parameter.Status = ExportStatus.BeginExporting;
            parameter.ReportProgress("", eReportStatus.Active, 1);
            // Dividing by 1.2 times the tile count leaves headroom: with 50 tiles each step is
            // about 1.67, so the last tile reports about 83.
            float delta = 100.0f / (parameter.Prepare.Pages.Sum(t => t.Tiles.Count) * 1.2f);

            float done = 0.0f;

            Preparation.Page p = null;
            int x;
            for (int i = 0; i < parameter.Prepare.Pages.Count; i++)
            {
                p = parameter.Prepare.Pages[i];
                for (int r = 0; r < p.Rows; r++)
                {
                    for (int c = 0; c < p.Columns; c++)
                    {
                        // Row-major index matching the North-then-West order set during
                        // preparation.
                        x = r * p.Columns + c;

                        var img = await new GlobeTile(p.Tiles[x], BelviVo.QvxApp.Settings.Maps.TileSegmentCount, _mapControl).CreateExportImageAsync(parameter, false);

                        // A missing web tile index is derived from the first tile's Z, X and Y,
                        // offset by the column and row.
                        if (p.Tiles[0].WebTile != null && p.Tiles[x].WebTile == null)
                        {
                            p.Tiles[x].WebTile = new WebTile(p.Tiles[0].WebTile.Z, ((WebTile)(p.Tiles[0].WebTile)).X + c, ((WebTile)(p.Tiles[0].WebTile)).Y + r);
                        }

                        parameter.Prepare.ProcessTileAction(img.Image, c, r, i, p.Tiles[x].WebTile);
                        done += delta;
                        // Keeps the reported value from falling below the initial 1 that was sent
                        // before the loop.
                        if (done < 1.0f)
                        {
                            done = 1.0f;
                        }
                        // A false result from ReportProgress ends the export as Cancelled, and the
                        // remaining tiles are not processed.
                        if (parameter.ReportProgress("", eReportStatus.Active, (int)done) == false)
                        {
                            parameter.ReportProgress(LanraVia.Localization.AppResources.TextCancelled, eReportStatus.Done, 0);
                            parameter.Status = ExportStatus.Cancelled;
                            return;
                        }
                    }

                }
            }
            parameter.Status = ExportStatus.Success;
        }


        /// <summary>
        /// Depth-first descent through the quadtree that keeps only areas intersecting bounds and
        /// only at exactly the requested level. Areas deeper than that level are ignored. The count
        /// is checked before each add, so result can reach maxCount + 1, and callers detect the
        /// overflow with a &gt; test.
        /// </summary>
        private void CollectAreas(LocationArea area, LocationArea bounds, int level, ref List<LocationArea> result, int maxCount)
        {
            if (result == null)
            {
                return;
            }
            if (result.Count > maxCount)
            {
                return;
            }
            if (!area.IsIntersecting(bounds))
            {
                return;
            }
            if (area.Level == level)
            {
                result.Add(area);
                return;
            }
            if (area.Level < level)
            {
                foreach (LocationArea quad in area.Quads)
                {
                    CollectAreas(quad, bounds, level, ref result, maxCount);
                }
            }
        }
    }
}
