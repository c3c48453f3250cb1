/*
 * Collects map scene elements in tile or pixel coordinates and renders them with SkiaSharp onto a
 * surface built over the pixel array of a PixelImage. Callers set the size factors through
 * ApplySettings or ExportScene, add elements through the AddEntity overloads, and then call
 * RenderImageAsync. The AddEntity overloads convert points with the ToTilePoint delegate that the
 * constructor chose. Rendering sorts the elements, draws shapes, images, lines and areas, hands
 * polyline texts and labels to SkiaLabelRenderer, and last places POI icons that pass an R-tree
 * overlap test. Paints and line-symbol bitmaps sit in static caches keyed by the style key and
 * shared by every instance, and static helpers render text into standalone images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Geo.RTree;
using LanraVia.Qmv;
using BelviVo;
using BelviVo.Skia;
using SylaNor.Maps.Export;
using SkiaSharp;

namespace SylaNor.Maps.Scene {

    public class SkiaRenderer : IRenderScene {

        /// <summary>
        /// Every added element in insertion order; RenderImageAsync sorts this list in place and
        /// only Clear empties it, so elements stay for later renders.
        /// </summary>
        List<SceneElementSK> _elements = new List<SceneElementSK>();

        /// <summary>
        /// Replaced with a fresh instance at each render, so POI overlap is only checked against
        /// POIs placed in the same render.
        /// </summary>
        RTreeOverlap _rtreeOverlap { get; set; }
        /// <summary>
        /// Passed on to each SkiaLabelRenderer created during rendering.
        /// </summary>
        public bool DontUseTree { get; set; } = false;

        /// <summary>
        /// Multipliers for stroke width, text size and icon size; they stay at 1 until
        /// ApplySettings or ExportScene sets them.
        /// </summary>
        float _lineSizeFactor = 1;
        float _textSizeFactor = 1;
        float _iconSizeFactor = 1;
        /// <summary>
        /// Ratio of the output width to a 512 pixel tile, set by the tile constructor;
        /// ApplySettings multiplies it in and DrawPoi divides it back out of the icon factor.
        /// </summary>
        float _tileScaleFactor = 1;

        /// <summary>
        /// Maps an input x and y to a canvas point; when the flag is true the values are only
        /// truncated to whole pixels.
        /// </summary>
        Func<float, float, bool, SkiaSharp.SKPoint> ToTilePoint;

        /// <summary>
        /// Filled into the image before drawing when the graphics renderer asks for a background;
        /// RemoveEntity replaces it.
        /// </summary>
        RgbaColor<byte> _backColor = new RgbaColor<byte>(220, 245, 245, 255);

        /// <summary>
        /// Line-symbol bitmaps keyed by style key, shared by all instances and guarded by
        /// BitmapCacheLock; entries are never removed, so a key keeps the bitmap loaded at the
        /// scale of its first use.
        /// </summary>
        static Dictionary<string, SkiaSharp.SKBitmap> BitmapCache;
        static readonly object BitmapCacheLock = new object();
        /// <summary>
        /// SKPaint objects keyed by style key and shared by all instances; callers receive the
        /// cached object itself, so anything they set on it is seen by the next caller with the
        /// same key.
        /// </summary>
        static Dictionary<string, SkiaSharp.SKPaint> PaintCache;
        static SkiaSharp.SKTypeface ArialTypeface;
        /// <summary>
        /// Fallback style for the text rendering helpers when they are given no style.
        /// </summary>
        static SingleStyle _defaultStyle = new SingleStyle() { Color = HelperX.Rgb2Color(0, 0, 0), Size = 20, Flagstyle = 5 };

        /// <summary>
        /// Create a renderer for a tile, points are converted from tile coordinates into pixels of the later image
        /// </summary>
        /// <param name="tileL">left of the tile</param>
        /// <param name="tileT">top of the tile</param>
        /// <param name="tileW">width of the tile</param>
        /// <param name="tileH">height of the tile</param>
        /// <param name="sizeW">width of the image in pixels, scales from 512px tile to dynamic tile size</param>
        /// <param name="sizeH">height of the image in pixels</param>
        public SkiaRenderer(double tileL, double tileT, double tileW, double tileH, int sizeW, int sizeH)
        {
            // For a 1024 pixel wide image the factor is 1024 / 512 = 2.
            _tileScaleFactor = (float)sizeW / 512f; // TileSize has 1024 for retina
            ToTilePoint = (x, y, dont_convert_points) => {
                if (dont_convert_points) return new SKPoint((int)x, (int)y);

                // Maps the offset inside the tile linearly onto the image and truncates; tileL 0,
                // tileW 100, sizeW 512 and x 25 give 25 / 100 * 512 = 128.
                int xs = (int)((x - tileL) / tileW * sizeW);
                int ys = (int)((y - tileT) / tileH * sizeH);

                return new SKPoint(xs, ys);
            };
        }

        /// <summary>
        /// Create a renderer to use with e.g. Skiaview
        /// </summary>
        public SkiaRenderer() {
            // Without tile bounds, points are treated as pixels already and are truncated to whole
            // values, whatever the flag says.
            ToTilePoint = (x, y, dont_convert_points) => new SKPoint((int)x, (int)y);
        }

        /// <summary>
        /// A value of zero gives a transparent background; any other value is read as a packed
        /// color.
        /// </summary>
        public void RemoveEntity(int backcolor) {
            if (backcolor == 0) _backColor = RgbaColor<byte>.Transparent; // Transparent
            else _backColor = RgbaColor<byte>.FromPackedInt(backcolor);
        }

        /// <summary>
        /// Removes the elements only; size factors, background color and the static caches stay.
        /// </summary>
        public void Clear() {
            _elements.Clear();
        }

        /// <summary>
        /// Draws a polygon or polyline with fixed style
        /// </summary>
        /// <param name="drawingorder"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="style"></param>
        /// <param name="style2">use this style as second border style</param>
        /// <param name="entityType"></param>
        public void AddEntity(int drawingorder, float[] x, float[] y, SingleStyle style, SingleStyle style2, DrawingEntityType entityType) {
            // define Path        
            SKPoint[] sk_points = new SKPoint[x.Length];
            // Every point is converted, because this overload has no option to pass pixels through
            // unchanged.
            for (int i = 0; i < x.Length; i++) {
                sk_points[i] = ToTilePoint(x[i], y[i], false);// convert the points
            }
            // Kept as a SceneElementDrawing so that pass one of RenderImageAsync sends it to
            // DrawShape, whatever its style.
            SceneElementDrawing e = new SceneElementDrawing() { Draworder = drawingorder, Style = style, Style2 = style2, EntityType = entityType };
            e.Points = new List<SKPoint[]>();
            e.Points.Add(sk_points);
            _elements.Add(e); // add to the points
        }

        /// <summary>
        /// Draws an image between two positions
        /// </summary>
        /// <param name="drawingorder"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="labelx"></param>
        /// <param name="labely"></param>
        /// <param name="image"></param>
        /// <param name="dont_convert_points"></param>
        public void AddEntity(int drawingorder, float x, float y, float labelx, float labely, PixelImage image, bool dont_convert_points = false) {
            // define Line        
            SKPoint point = ToTilePoint(x, y, dont_convert_points);
            SKPoint label = ToTilePoint(labely, labelx, dont_convert_points);

            // No style is set, so pass three skips this element and pass one draws it through its
            // Image.
            SceneElementSK element = new SceneElementSK();
            element.Draworder = drawingorder;
            // The two points span the rectangle that DrawElementImage scales the image into: the
            // first is the top-left corner and the second the opposite corner.
            element.Points = new List<SKPoint[]> { new SKPoint[] { point, label } };
            element.Image = image;
            _elements.Add(element); // add to the points
        }

        public void AddEntity(int drawingorder, float x, float y, SingleStyle style, string label) {
            // A single point with the pixel flag set, so x and y are used as canvas coordinates
            // without tile conversion.
            AddEntity(drawingorder, new float[] { x }, new float[] { y }, style, label, null, true);
        }

        public void AddEntity(int drawingorder, float[] x, float[] y, SingleStyle style, string label, int[] idx, bool dont_convert_points = false) {
            // Texts and labels with no label string are dropped before an element is created.
            if (style.IsPolylineText || style.IsLabel) {
                if (string.IsNullOrEmpty(label)) return; // nothing to write
            }
            SceneElementSK element = new SceneElementSK();
            element.Draworder = drawingorder;
            element.Style = style;
            element.Label = label;

            // Line-like styles and areas keep all their points in Points, while labels and POIs
            // keep one anchor in Point1.
            if (style.IsLine || style.IsFilledArea || style.IsOutlinedArea || style.IsPolylineText) {
                element.Points = new List<SKPoint[]>();
                // create from idxarray, polygon for each ring and not for subpolygon
                if (idx != null) {
                    // Consecutive idx entries bound each ring: idx 0, 4, 9 gives one ring from
                    // points 0 to 3 and one from 4 to 8, and no ring runs past the last entry.
                    for (int i = 1; i < idx.Length; i++) {
                        List<SKPoint> temp = new List<SKPoint>();
                        for (int start = idx[i - 1]; start < idx[i]; start++) {
                            temp.Add(ToTilePoint(x[start], y[start], dont_convert_points));
                        }
                        // areas need at least 3 points
                        if ((style.IsFilledArea || style.IsOutlinedArea) && temp.Count <= 2) continue;
                        element.Points.Add(temp.ToArray());
                    }
                }
                else {
                    // Without idx the whole array becomes one ring or polyline.
                    SKPoint[] sk_points = new SKPoint[x.Length];
                    for (int i = 0; i < sk_points.Length; i++) {
                        sk_points[i] = ToTilePoint(x[i], y[i], dont_convert_points);// convert the points                 
                    }
                    element.Points.Add(sk_points);
                }
            }
            else if (style.IsLabel) {
                float cx, cy;
                // With the center flag false, a closed line gets its bounding box center and an
                // open one its middle vertex.
                GetLabelPoint(x, y, false, out cx, out cy);
                element.Point1 = ToTilePoint(cx, cy, dont_convert_points);
            }
            else if (style.IsPoi) {
                // Point1 is only set when the style carries an image or image data.
                if (style.Image != null || style.ImageData != null) {
                    element.Point1 = ToTilePoint(x[0], y[0], dont_convert_points);
                }
            }
            // Added even when no geometry was assigned here, so both pass one and pass three still
            // see it.
            _elements.Add(element);
        }

        /// <summary>
        /// This is the master function to produce MAP image.
        /// </summary>
        /// <param name="graphicrenderer"></param>
        /// <param name="cancellationtoken"></param>
        /// <returns></returns>
        public async Task RenderImageAsync(IGraphicsRendererImg32 graphicrenderer, CancellationToken cancellationtoken) {
            // Nothing is drawn without a target image; with no elements only the background fill
            // happens.
            if (graphicrenderer.Image == null) return;
            if (graphicrenderer.NeedBackground) graphicrenderer.Image.FillWith(_backColor);
            if (_elements.Count <= 0) return;

            // A new overlap tree per render, so icons from an earlier render never block this one.
            _rtreeOverlap = new RTreeOverlap();
            // Sorted in place with ElementComparer before drawing, so all three passes follow its
            // order.
            _elements.Sort(new ElementComparer());

            // The surface is created over the wrapped pixel array of the target image, with rows
            // of width times 4 bytes; the byte order of a pixel is chosen per platform.
            using (ArrayBox<RgbaColor<byte>> image = ImageFactory.Wrap<RgbaColor<byte>>(graphicrenderer.Image.GetPixels())) {
                SKColorType colorType = PlatformDependant.OS_Platform == PlatformDependant.OS.Android ? SKColorType.Rgba8888 : SKColorType.Bgra8888;
                using (SKSurface surface = SKSurface.Create(new SKImageInfo(graphicrenderer.Width, graphicrenderer.Height,
                    colorType, SKAlphaType.Premul), image.ImageData, graphicrenderer.Width * 4)) {
                    // If the surface cannot be created, nothing but the background is drawn.
                    if (surface == null) return;
                    SKRect rect = new SKRect(0, 0, graphicrenderer.Width, graphicrenderer.Height);
                    SKCanvas canvas = surface.Canvas;
                    List<SceneElementSK> textOnPolylineElements = new List<SceneElementSK>();
                    List<SceneElementSK> textOnPoiElements = new List<SceneElementSK>();

                    // Pass 1: shapes, images, lines and areas, texts are collected
                    foreach (var element in _elements) {
                        // A cancelled render returns at once, leaving NeedBackground unchanged and
                        // the image only partly drawn.
                        if (cancellationtoken.IsCancellationRequested) return;
                        if (element is SceneElementDrawing) {
                            DrawShape(canvas, element as SceneElementDrawing);
                            continue;
                        }
                        // Image elements are drawn through PixelImage rather than through the
                        // canvas.
                        if (element.Image != null) {
                            DrawElementImage(graphicrenderer.Image, element);
                            continue;
                        }
                        // Outlined areas go through DrawLine, which closes each ring instead of
                        // filling it.
                        if (element.Style.IsLine || element.Style.IsOutlinedArea) {
                            DrawLine(canvas, element);
                        }
                        else if (element.Style.IsFilledArea) {
                            DrawArea(canvas, element);
                        }
                        else if (element.Style.IsPolylineText) {
                            // cache all polyline texts until all lines are drawn
                            textOnPolylineElements.Add(element);
                        }
                        else if (element.Style.IsLabel) {
                            textOnPoiElements.Add(element);
                        }
                    }

                    // Pass 2: draw labels before any images appear !
                    if (textOnPolylineElements.Count > 0) {
                        // Polyline texts are rendered as one batch before the point labels, each
                        // batch with its own label renderer.
                        new SkiaLabelRenderer(DontUseTree).Render(canvas, rect, textOnPolylineElements, _textSizeFactor);
                    }
                    if (textOnPoiElements.Count > 0) {
                        new SkiaLabelRenderer(DontUseTree).Render(canvas, rect, textOnPoiElements, _textSizeFactor);
                    }
                }

                // Pass 3: draw poi images which do not overlap
                foreach (var element in _elements) {
                    if (cancellationtoken.IsCancellationRequested) return;
                    // Drawing elements and image elements may have no style and are skipped.
                    if (element.Style == null) continue;
                    if (element.Style.IsPoi) DrawPoi(graphicrenderer.Image, element);
                }
                // Only a render that reaches the end clears the flag, so the next render skips the
                // background fill.
                graphicrenderer.NeedBackground = false;
            }
        }

        /// <summary>
        /// Each case draws Style2 before Style, so a wider Style2 shows as a border around the
        /// Style stroke; either style may be null, and a null style is skipped.
        /// </summary>
        private void DrawShape(SKCanvas canvas, SceneElementDrawing element)
        {
            DrawingEntityType entity = element.EntityType;
            switch (entity) {
                case DrawingEntityType.ePolygon:
                case DrawingEntityType.ePolyline:
                case DrawingEntityType.eLine:
                    {
                        var path = new SKPath();
                        try {
                            foreach (SKPoint[] p in element.Points) {
                                // Each ring is closed only for polygons; polylines and lines stay
                                // open.
                                path.AddPoly(p, element.EntityType == DrawingEntityType.ePolygon);
                            }
                            // how to do a line with 2 different styles
                            if (element.Style2 != null) {
                                SKPaint paint2 = GetCachedPaint(element.Style2, _lineSizeFactor, _iconSizeFactor);
                                canvas.DrawPath(path, paint2);
                            }
                            if (element.Style != null) {
                                SKPaint paint = GetCachedPaint(element.Style, _lineSizeFactor, _iconSizeFactor);
                                canvas.DrawPath(path, paint);
                            }
                        }
                        finally {
                            if (path != null) path.Dispose();
                        }
                        break;
                    }
                case DrawingEntityType.eRectangle:
                    {
                        SKPoint[] p1 = element.Points.FirstOrDefault();
                        // Rectangles, circles and ellipses need exactly two points, otherwise
                        // nothing is drawn.
                        if (p1.Length != 2) return;
                        // The two points are opposite corners, taken as left, top, right and
                        // bottom.
                        SKRect myRect = new SKRect(p1[0].X, p1[0].Y, p1[1].X, p1[1].Y);
                        if (element.Style2 != null) {
                            SKPaint paint2 = GetCachedPaint(element.Style2, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawRect(myRect, paint2);
                        }
                        if (element.Style != null) {
                            SKPaint paint = GetCachedPaint(element.Style, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawRect(myRect, paint);
                        }
                        break;
                    }
                case DrawingEntityType.eCircle:
                    {
                        SKPoint[] p1 = element.Points.FirstOrDefault();
                        if (p1.Length != 2) return;
                        // The radius is the distance from the center point to the second point, so
                        // (0,0) and (3,4) give 5.
                        float radius = (p1[0] - p1[1]).Length;
                        if (element.Style2 != null) {
                            SKPaint paint2 = GetCachedPaint(element.Style2, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawCircle(p1[0], radius, paint2);
                        }
                        if (element.Style != null) {
                            SKPaint paint = GetCachedPaint(element.Style, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawCircle(p1[0], radius, paint);
                        }
                        break;
                    }
                case DrawingEntityType.eEllipse:
                    {
                        SKPoint[] p1 = element.Points.FirstOrDefault();
                        if (p1.Length != 2) return;
                        // The ellipse is inscribed in the rectangle spanned by the two points.
                        SKRect myRect = new SKRect(p1[0].X, p1[0].Y, p1[1].X, p1[1].Y);
                        if (element.Style2 != null) {
                            SKPaint paint2 = GetCachedPaint(element.Style2, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawOval(myRect, paint2);
                        }
                        if (element.Style != null) {
                            SKPaint paint = GetCachedPaint(element.Style, _lineSizeFactor, _iconSizeFactor);
                            canvas.DrawOval(myRect, paint);
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws the image of the element scaled into the rectangle of its two points
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="se"></param>
        private void DrawElementImage(PixelImage gr, SceneElementSK se) {
            // The first point is the top-left corner and the second the opposite corner; width and
            // height are their differences.
            float x = se.Points[0][0].X;
            float y = se.Points[0][0].Y;
            float w = se.Points[0][1].X - x;
            float h = se.Points[0][1].Y - y;
            // Images one pixel or less in width or height are skipped, and so are images whose
            // points come in reverse order.
            if (w > 1f && h > 1f) {
                gr.DrawScaled(se.Image, new RectangleF(x, y, w, h));
            }
        }

        /// <summary>
        /// this does a simple rtree overlap, a poi is only drawn if it does not overlap
        /// </summary>
        /// <param name="gr"></param>
        /// <param name="se"></param>
        private bool DrawPoi(PixelImage gr, SceneElementSK se) {
            SingleStyle style = se.Style;
            PixelImage poi;
            // Without prepared image data the icon is loaded at the icon factor divided by the
            // tile scale, so the tile scale cancels out: icon factor 1 and render scale 1 on a
            // 1024 pixel tile give 2 / 2 = 1.
            if (style.ImageData == null) poi = CvCache.LoadImage(style, _iconSizeFactor / _tileScaleFactor);
            else poi = style.ImageData as PixelImage;
            if (poi == null) return false;

            // The image source goes to the overlap test together with the icon size; an
            // overlapping icon is not drawn and the method returns false.
            string key = style.ImageSrc;
            if (_rtreeOverlap.IsOverlapping(se.Point1.X, se.Point1.Y, poi.Width, poi.GetHeight(), key, RTreeOverlap.eCheckMode.None, true, true)) {
                return false;
            }
            gr.DrawCentered(poi, (int)se.Point1.X, (int)se.Point1.Y, true);
            return true;
        }

        /// <summary>
        /// Draws a line, or repeats the style image along the line
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="element"></param>
        private void DrawLine(SKCanvas canvas, SceneElementSK element) {
            // A style with an image source is drawn as repeated symbols instead of a stroke.
            if (!string.IsNullOrEmpty(element.Style.ImageSrc)) {
                DrawLineSymbols(canvas, element);
                return;
            }
            SKPath path = null;
            try {
                path = new SKPath();
                foreach (SKPoint[] p in element.Points) {
                    // Rings are closed only for outlined areas, so plain lines stay open.
                    path.AddPoly(p, element.Style.IsOutlinedArea);
                }
                SKPaint paint = GetCachedPaint(element.Style, _lineSizeFactor, _iconSizeFactor);
                canvas.DrawPath(path, paint);
            }
            finally { if (path != null) path.Dispose(); }
        }

        /// <summary>
        /// Draws the style image rotated on each segment which is long enough,
        /// else once on the longest segment
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="element"></param>
        private void DrawLineSymbols(SKCanvas canvas, SceneElementSK element) {
            SKBitmap bitmap;
            // Loading and inserting happen under the lock so that parallel renders do not add the
            // same key twice.
            lock (BitmapCacheLock) {
            if (BitmapCache == null) BitmapCache = new Dictionary<string, SKBitmap>();
            if (!BitmapCache.TryGetValue(element.Style.Key, out bitmap)) {
                // Symbols are scaled by half the line factor but never below 1: a line factor of
                // 5.2 gives 2.6 and a line factor of 1.3 gives 1.
                bitmap = LoadBitmap(element.Style, Math.Max(1f, _lineSizeFactor / 2f));
                // If loading fails the line is not drawn and nothing is cached, so the next call
                // tries again.
                if (bitmap == null) return;
                BitmapCache.Add(element.Style.Key, bitmap);
            }
            }
            // A segment needs more than twice the symbol's width plus height to get its own
            // symbol, so a 16 by 16 bitmap needs more than 64 pixels.
            int minLength = (bitmap.Width + bitmap.Height) * 2;
            bool drawn = false;
            SKPoint longestStart = SKPoint.Empty;
            SKPoint longestEnd = SKPoint.Empty;
            SKPoint longestDelta = SKPoint.Empty;
            float longestLength = 0f;

            // Places the bitmap centered on the segment midpoint and rotated by the course angle
            // between the segment's ends; the canvas state is restored after each symbol.
            Action<SKPoint, SKPoint, SKPoint> drawBitmap = (p1, p2, pm) => {
                SKPoint center = p1 + new SKPoint(pm.X / 2f, pm.Y / 2f);
                double angle = Calculations.CalAngleCourse(p1.X, p1.Y, p2.X, p2.Y);
                using (new SKAutoCanvasRestore(canvas)) {
                    canvas.RotateDegrees((float)angle, center.X, center.Y);
                    canvas.DrawBitmap(bitmap, center.X - bitmap.Width / 2, center.Y - bitmap.Height / 2, null);
                }
            };

            foreach (SKPoint[] points in element.Points) {
                for (int i = 0; i < points.Length - 1; i++) {
                    SKPoint start = points[i];
                    SKPoint end = points[i + 1];
                    SKPoint delta = end - start;
                    float length = delta.Length;
                    if (length > minLength) {
                        drawn = true;
                        drawBitmap(start, end, delta);
                    }
                    else if (!drawn && length > longestLength) {
                        longestLength = length;
                        longestStart = start;
                        longestEnd = end;
                        longestDelta = delta;
                    }
                }
            }
            // If no segment was long enough, a single symbol goes on the longest segment, and only
            // if that segment is longer than the bitmap is wide.
            if (!drawn && longestLength > bitmap.Width) {
                drawBitmap(longestStart, longestEnd, longestDelta);
            }
        }

        /// <summary>
        /// Draws a filled area with colors or image.
        /// </summary> 
        /// <param name="canvas"></param>
        /// <param name="se"></param>
        private void DrawArea(SKCanvas canvas, SceneElementSK se) {
            SKPath path = new SKPath();
            try {
                foreach (SKPoint[] p in se.Points) {
                    path.AddPoly(p, true); // add polygon to path
                }
                // The icon factor is passed both as the stroke factor and as the pattern image
                // scale.
                SKPaint paint = GetCachedPaint(se.Style, _iconSizeFactor, _iconSizeFactor);
                // Even-odd filling makes inner rings cut holes into the outer ring.
                path.FillType = SKPathFillType.EvenOdd; // complex
                canvas.DrawPath(path, paint);
            }
            finally {
                if (path != null) path.Dispose();
            }
        }

        private static SKColor ToPaintColor(int color) {
            // The int is reinterpreted bit for bit as a 32 bit ARGB value, so a negative int keeps
            // its high alpha byte.
            return new SKColor((uint)color);
        }

        /// <summary>
        /// Gets the label position, the center of closed lines or the middle point of open lines
        /// </summary>
        private static void GetLabelPoint(float[] x, float[] y, bool center, out float px, out float py) {
            // A line whose first and last points are equal counts as closed; such a line, and any
            // call with center true, gets the middle of the bounding box.
            float firstX = x[0];
            float lastX = x[x.Length - 1];
            float firstY = y[0];
            float lastY = y[y.Length - 1];
            if (center || (firstX == lastX && firstY == lastY)) {
                px = (x.Min() + x.Max()) / 2f;
                py = (y.Min() + y.Max()) / 2f;
                return;
            }
            // Open lines use the vertex at half the count, for example index 2 of 5 points, which
            // is a vertex and not the midpoint along the line's length.
            int middle = x.Length / 2;
            px = x[middle];
            py = y[middle];
        }

        internal static SKBitmap LoadBitmap(SingleStyle style, float scale) {
            SKBitmap bitmap = null;
            try {
                // SVG sources are decoded and scaled in one step by the Skia conversion helper.
                if (LanraVia.Extensions.IsSvgFile(style.ImageSrc)) {
                    bitmap = (SKBitmap)SkiaConversions.DecodeScaledBitmap(style.Image, style.Size, scale);
                    return bitmap;
                }
                bitmap = SKBitmap.Decode(style.Image);
                // The target width is the style size, or the bitmap width if the size is at most
                // 1, times scale: size 0, width 32 and scale 2 give 64.
                float size = (style.Size > 1f ? style.Size : bitmap.Width) * scale;
                // An equal truncated width means no scaling is needed.
                if ((int)size == bitmap.Width) return bitmap;
                float factor = size / bitmap.Width;
                // The height uses the same factor, so the aspect ratio is kept.
                SKBitmap scaled = new SKBitmap((int)(bitmap.Width * factor), (int)(bitmap.Height * factor), bitmap.ColorType, bitmap.AlphaType);
                // If scaling fails, the unscaled bitmap is returned.
                if (bitmap.ScalePixels(scaled, SKFilterQuality.Low)) bitmap = scaled;
            }
            catch (Exception) {
            }
            // After any exception the method returns whatever bitmap was reached so far, which may
            // be null.
            return bitmap;
        }

        internal static SKPaint GetCachedPaint(SingleStyle style, float lineFactor, float imageScale) {
            // Created lazily on first use.
            if (PaintCache == null) PaintCache = new Dictionary<string, SKPaint>();
            SKPaint result;
            lock (PaintCache) {
                // A paint is built once per style key; later calls reuse it even when other values
                // of the style have changed.
                if (!PaintCache.ContainsKey(style.Key)) {
                    var paint = new SKPaint() { IsAntialias = true, FilterQuality = SKFilterQuality.High };
                    // Filled areas with an image get a repeating bitmap pattern scaled by the line
                    // factor; all other styles get a solid color, a line cap, a bevel join and
                    // fill or stroke mode.
                    if (style.IsFilledArea && style.Image != null) {
                        SKBitmap bitmap = LoadBitmap(style, imageScale);
                        SKMatrix scaleShader = SKMatrix.CreateScale(lineFactor, lineFactor);
                        paint.Shader = SKShader.CreateBitmap(bitmap, SKShaderTileMode.Repeat, SKShaderTileMode.Repeat, scaleShader);
                    }
                    else {
                        paint.Color = ToPaintColor(style.Color);
                        paint.StrokeCap = (SKStrokeCap)style.Linecap;
                        paint.StrokeJoin = SKStrokeJoin.Bevel;
                        paint.Style = style.IsFilledArea ? SKPaintStyle.Fill : SKPaintStyle.Stroke;
                    }
                    if (style.IsPolylineText || style.IsLabel) {
                        // The typeface is loaded once from a file path taken from string resources
                        // and is then shared by all text paints.
                        if (ArialTypeface == null) {
                            ArialTypeface = SKTypeface.FromFile(StringResources.Get(50338), 0);
                            paint.TextSize = 10f;
                            paint.MeasureText(StringResources.Get(50376));
                        }
                        // Bold styles get a bold variant built from the shared typeface.
                        if (style.Bold) paint.Typeface = SKTypeface.FromTypeface(ArialTypeface, SKTypefaceStyle.Bold);
                        else paint.Typeface = ArialTypeface;
                        if (style.IsPolylineText) paint.HintingLevel = SKPaintHinting.Full;
                    }
                    PaintCache.Add(style.Key, paint);
                }
                SKPaint cached = PaintCache[style.Key];
                // A zero line factor, as the text helpers pass, leaves the cached stroke width and
                // dash pattern as they were.
                if (lineFactor != 0f) {
                    // Stroke width and dashes are reset on every call with a factor, since one
                    // paint serves every scale: size 2 at factor 5.2 gives a width of 10.4.
                    cached.StrokeWidth = style.Size * lineFactor;
                    // Dash lengths are scaled by the same factor and use a phase of 20.
                    cached.PathEffect = style.Dashes != null ? SKPathEffect.CreateDash(style.DashesFloat(lineFactor), 20f) : null;
                }
                result = cached;
            }
            return result;
        }

        /// <summary>
        /// Renders a text with several lines into an image
        /// </summary>
        internal static PixelImage RenderMultilineText(string text, float size, SingleStyle style) {
            // Empty text yields null, not an empty image.
            if (string.IsNullOrEmpty(text)) return null;
            if (style == null) style = _defaultStyle;
            // Splitting on both newline characters and dropping empty entries means a CR LF pair
            // gives no blank line.
            string[] lines = text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
            // A single line is passed on to RenderText with the original text.
            if (lines.Length == 1) return RenderText(text, size, style);

            SKPaint paint = GetCachedPaint(style, 0f, 0f);
            // The text size is the given size times 4/3, so 12 gives 16 with a line height of 16 +
            // 5 = 21 pixels, and three lines need 63.
            paint.TextSize = size * 1.3333334f;
            int lineHeight = (int)paint.TextSize + 5;
            SKFontMetrics metrics = paint.FontMetrics;
            float descent = metrics.Descent + 3f;
            // The width is that of the widest measured line, truncated.
            int width = lines.Max(line => (int)paint.MeasureText(line));
            int height = lineHeight * lines.Length;
            PixelImage result = new PixelImage(width, height);
            using (ArrayBox<RgbaColor<byte>> image = ImageFactory.Wrap<RgbaColor<byte>>(result.GetPixels())) {
                SKColorType colorType = PlatformDependant.OS_Platform == PlatformDependant.OS.Android ? SKColorType.Rgba8888 : SKColorType.Bgra8888;
                // As in RenderImageAsync, the surface is created over the wrapped pixels of the
                // new image.
                using (SKSurface surface = SKSurface.Create(new SKImageInfo(width, height, colorType, SKAlphaType.Premul), image.ImageData, width * 4)) {
                    // Each baseline sits at the bottom of its line slot, raised by the font
                    // descent plus 3 pixels.
                    int y = lineHeight;
                    foreach (string line in lines) {
                        SKPoint point = new SKPoint(0f, y - descent);
                        // The halo is a 4 pixel stroke in the second color, drawn before the fill
                        // so the fill lies on top.
                        if (style.Color2.HasValue) { // halo
                            paint.StrokeWidth = 4f;
                            paint.Style = SKPaintStyle.Stroke;
                            paint.Color = ToPaintColor(style.Color2.Value);
                            surface.Canvas.DrawText(line, point, paint);
                        }
                        // The style is reset to fill for each line because the halo switched the
                        // shared paint to stroke.
                        paint.Style = SKPaintStyle.Fill;
                        paint.Color = ToPaintColor(style.Color);
                        surface.Canvas.DrawText(line, point, paint);
                        y = y + lineHeight;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Renders a single line text into an image
        /// </summary>
        internal static PixelImage RenderText(string text, float size, SingleStyle style) {
            if (string.IsNullOrEmpty(text)) return null;
            if (style == null) style = _defaultStyle;

            // Size, style and color are changed on the cached paint here, and these changes stay
            // on it for later users of the same key.
            SKPaint paint = GetCachedPaint(style, 0f, 0f);
            paint.TextSize = size * 1.3333334f;
            int width = (int)paint.MeasureText(text);
            // The height is the text size plus 5, so size 12 gives 16 + 5 = 21.
            int height = (int)paint.TextSize + 5;
            SKFontMetrics metrics = paint.FontMetrics;
            float descent = metrics.Descent + 3f;
            PixelImage result = new PixelImage(width, height);
            using (ArrayBox<RgbaColor<byte>> image = ImageFactory.Wrap<RgbaColor<byte>>(result.GetPixels())) {
                SKColorType colorType = PlatformDependant.OS_Platform == PlatformDependant.OS.Android ? SKColorType.Rgba8888 : SKColorType.Bgra8888;
                using (SKSurface surface = SKSurface.Create(new SKImageInfo(width, height, colorType, SKAlphaType.Premul), image.ImageData, width * 4)) {
                    SKPoint point = new SKPoint(0f, height - descent);
                    if (style.Color2.HasValue) { // halo
                        paint.StrokeWidth = 4f;
                        paint.Style = SKPaintStyle.Stroke;
                        paint.Color = ToPaintColor(style.Color2.Value);
                        surface.Canvas.DrawText(text, point, paint);
                    }
                    paint.Style = SKPaintStyle.Fill;
                    paint.Color = ToPaintColor(style.Color);
                    surface.Canvas.DrawText(text, point, paint);
                }
            }
            return result;
        }

        /// <summary>
        /// Specific handling for labels
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="se"></param>
        /// <param name="textFactor"></param>
        internal static void DrawLabel(SKCanvas canvas, SceneElementSK se, float textFactor) {
            // Zero factors leave the stroke width from earlier calls, and only the text settings
            // are changed here.
            SKPaint paint = GetCachedPaint(se.Style, 0f, 0f);
            paint.TextSize = se.Style.Size * textFactor * 1.3333334f;
            float width = paint.MeasureText(se.Label);
            float textSize = paint.TextSize;
            // The vertical offset is the style's Dy plus 40 percent of the text size, which moves
            // the baseline below the anchor.
            float dy = se.Style.Dy + textSize / 2.5f;
            float dx;
            // Alignment moves the start left by nothing, the full width or half the width measured
            // for the whole label; a width of 40 centered gives dx 20.
            if (se.Style.TextAlign == TextAlign.Left) dx = 0f;
            else if (se.Style.TextAlign == TextAlign.Right) dx = width;
            else if (se.Style.TextAlign == TextAlign.Center) dx = width / 2f;
            else dx = 0f;
            SKPoint point = new SKPoint(se.Point1.X - dx + se.Style.Dx, se.Point1.Y + dy);

            string[] lines;
            // Labels are split into lines on a separator from string resources or on newlines, and
            // every line uses the same start x.
            if (se.Label.Contains(StringResources.Get(1378))) {
                lines = se.Label.Split(new string[] { StringResources.Get(1378), Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            }
            else {
                lines = new string[] { se.Label };
            }
            foreach (string line in lines) {
                if (se.Style.Color2.HasValue) { // halo
                    paint.StrokeWidth = 4f;
                    paint.Style = SKPaintStyle.Stroke;
                    paint.Color = ToPaintColor(se.Style.Color2.Value);
                    canvas.DrawText(line, point, paint);
                }
                paint.Style = SKPaintStyle.Fill;
                paint.Color = ToPaintColor(se.Style.Color);
                canvas.DrawText(line, point, paint);
                // Each further line is placed 1.1 text sizes lower.
                point.Y += textSize * 1.1f;
            }
        }

        /// <summary>
        /// Combines the user factors, the zoom and the scale into the three size factors used by
        /// later drawing.
        /// </summary>
        public void ApplySettings(float zoom, VecmapSettings settings) {
            float baseFactor = 1.3f;
            // The app-wide render scale is multiplied by the tile scale, so a 1024 pixel tile
            // doubles every factor.
            float scale = QvxApp.Settings.Maps.RenderScaleFactor * _tileScaleFactor;
            if (settings == null) settings = new VecmapSettings();

            float lineZoom = 1f;
            // Line width doubles for each zoom step from 16 to 20 and stays at 32 above that;
            // zooms below 16, and fractional zooms below 20 that match no step, get 1.
            if (zoom == 16f) lineZoom = 2f;
            else if (zoom == 17f) lineZoom = 4f;
            else if (zoom == 18f) lineZoom = 8f;
            else if (zoom == 19f) lineZoom = 16f;
            else if (zoom >= 20f) lineZoom = 32f;
            // With line factor 1, zoom 17 and scale 1 this is 1 * 4 * 1 * 1.3 = 5.2.
            _lineSizeFactor = settings.LineFactor //customer setting
                    * lineZoom * scale * baseFactor;

            // Text grows more slowly, with 1.2 up to zoom 16 and then 1.7, 2.1, and 2.6 from zoom
            // 19; font factor 1 at zoom 18 and scale 1 gives 1 * 2.1 * 1.3 = 2.73.
            float textZoom = 1.2f;
            if (zoom == 17f) textZoom = 1.7f;
            else if (zoom == 18f) textZoom = 2.1f;
            else if (zoom >= 19f) textZoom = 2.6f;
            _textSizeFactor = settings.FontFactor * textZoom * scale * baseFactor;

            // Icons ignore the zoom and the base factor and scale only with the settings and the
            // scale.
            _iconSizeFactor = settings.IconFactor * scale;
        }

        /// <summary>
        /// The parameters are percentages, so a line factor of 150 gives 1.5.
        /// </summary>
        public void ExportScene(MapExportParameter parameter) {
            _lineSizeFactor = (float)parameter.LineFactor / 100;
            _textSizeFactor = (float)parameter.LabelFactor / 100;
            _iconSizeFactor = (float)parameter.PoiFactor / 100;
            _tileScaleFactor = 1.0f; // Not needed as for exports we have already correct size !
        }
    }
}
