/*
 * Shows a single drawing mark as a vector map layer, with the mark's entities taken from its DREs
 * list. Init stores the mark and map control, takes visibility from the mark's Hidden flag, sets
 * the draw order and then calls the base Init. LoadMarksAsync hit-tests a query box against each
 * entity, first its points and then its lines, and reports the first entity hit wrapped with its
 * parent drawing. RenderTilesAsync draws every entity of the current tile into one image with a
 * SkiaRenderer and adds that image to the scene.
 */
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Maps;
using LanraVia.Qmv;
using SylaNor.Maps.Scene;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public class DrawingLayerSkia : VectorMapSource
    {
        public override LocationArea Boundingbox { get => MarkEx.BoundingBox; }
        private bool _visible;
        public override bool Visible { get => _visible; set => _visible = value; }

        public override void Init(IMarkEx mark, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress)
        {
            _mapControl = mapControl;
            _reportProgress = reportProgress;
            MarkEx = mark;
            TilePreparer = new TileBatch();
            // Visibility is read from Hidden only here, and OnDataChanged does not refresh it.
            Visible = !MarkEx.Hidden;
            DrawOrder = 12000;
            base.Init(mark, mapControl, reportProgress);
        }

        public override void OnDataChanged(IMarkEx mark, WhatsChanging whatChanged)
        {
            // Swapping in the new mark makes later hit tests and renders use its updated entities.
            MarkEx = mark;
            base.OnDataChanged(mark, whatChanged);
        }

        public override async Task LoadMarksAsync(object parameter, List<IMarkEx> hits)
        {
            if (parameter is LocationArea box)
            {
                // If the box lies outside the drawing's bounding box, no entity is tested.
                if (!box.IsIntersecting(Boundingbox))
                    return;

                var drawing = MarkEx as DrawingEx;

                foreach (var entity in drawing.DREs)
                {
                    // The point tolerance is half the box width, so a box 10 wide gives a radius
                    // of 5. Line hits below use a fifth of the width, which is 2.
                    var hitIdx = entity.Segment.HitPoint(box.Center, box.Width / 2);

                    if (hitIdx >= 0)
                    {
                        var p = new DrawingEntityEx(entity, drawing);
                        // IdxLast is the index of the last point, so an entity with 4 points gives
                        // 3.
                        p.MouseHit = new MouseHit { PointIdx = hitIdx, IdxLast = p.CountPoints() - 1 };
                        hits.Add(p);
                        // Returning on the first hit means entities later in the list are not
                        // tested, so at most one hit is added.
                        return;
                    }

                    var line = entity.Segment.HitLine(box.Center, box.Width / 5, true);

                    if (line >= 0)
                    {
                        var p = new DrawingEntityEx(entity, drawing);
                        p.MouseHit = new MouseHit { LineIdx = line };
                        hits.Add(p);
                        return;
                    }
                }
            }
            else if (MapSourceExtensions.IsChildOfMark(this, parameter))
            {
                // For a parameter that is not a box, the whole mark is added when the helper
                // reports this source as a child of that parameter.
                hits.Add(MarkEx);
            }
        }

        public override bool Contains(IMarkEx mark)
        {
            if (mark is DrawingEntityEx entity)
            {
                // A single entity belongs to this source when its parent is the same mark.
                return MarkEx.IsSame(entity.Parent);
            }

            return base.Contains(mark);
        }

        protected override async Task RenderTilesAsync(CancellationToken cancellationtoken, IGraphicsRendererImg32 graphics)
        {
            await base.RenderTilesAsync(cancellationtoken, graphics);

            if (cancellationtoken.IsCancellationRequested)
                return;

            var tile = await LoadTileAsync(_tile, _tile.Level, graphics.Width, graphics.Height, cancellationtoken);
            var image = (PixelImage)tile.Image;
            _scene.AddEntity(1, 0f, 0f, image.GetHeight(), image.Width, image, true);
        }

        private async Task<QmvImageTile> LoadTileAsync(LocationArea webtile, int level, int width, int height, CancellationToken cancellationtoken)
        {
            var retval = new QmvImageTile();
            // The north-west and south-east corners are converted to pixels. For example, (100,50)
            // and (356,306) give a renderer view 256 wide and 256 high.
            ToPixel(new Coordinate(webtile.North, webtile.West), out float left, out float top);
            ToPixel(new Coordinate(webtile.South, webtile.East), out float right, out float bottom);

            var r = new SkiaRenderer(left, top, right - left, bottom - top, width, height);
            var vs = new VecmapSettings();
            r.ApplySettings(_tile.Level, vs);

            foreach (var entity in (MarkEx as DrawingEx).DREs)
            {
                float[] vertsx;
                float[] vertsy;

                entity.GetStyles(out SingleStyle style1, out SingleStyle style2);

                ConvertSegmentToPixels(entity.Segment, out vertsx, out vertsy);

                r.AddEntity(1, vertsx, vertsy, style1, style2, entity.EntityType);
            }

            var graphitter = new GraphicsRendererImg32OpenCv(width, height, 8, true);
            // A background is requested only when this source has a bitmap datatype.
            graphitter.NeedBackground = MapSourceExtensions.HasBitmapDatatype(this);

            // The render is given CancellationToken.None, so once it starts it runs to completion
            // regardless of the caller's token.
            await r.RenderImageAsync(graphitter, CancellationToken.None);

            // The tile keeps its pixel bounds together with the rendered image.
            retval.Left = left;
            retval.Top = top;
            retval.Right = right;
            retval.Bottom = bottom;
            retval.Image = (PixelImage)graphitter.Image;
            return retval;
        }
    }
}
