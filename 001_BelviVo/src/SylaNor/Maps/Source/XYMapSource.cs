/*
 * Draws a graph of a mark's segments into a render scene, acting as its own map layer so that
 * ToPixel turns point coordinates into graph pixels. ApplyStyleAndRender stores the graph size and
 * offsets in fields, builds per-segment colors, then calls DrawElevation. DrawElevation flattens
 * all points into pixel arrays and adds fill, outline, label and line entities. ToPixel reads the
 * stored fields, so it gives meaningful results only after ApplyStyleAndRender has set them. Most
 * of the remaining IMapLayer members return empty or neutral values.
 */
using Eto.Drawing;
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using SylaNor.Maps.Scene;
using SylaNor.Maps.World;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SylaNor.Maps.Source
{
    public partial class XYMapSource : IMapLayer, IDisposable
    {
        /// <summary>
        /// Graph geometry written by ApplyStyleAndRender and read by ToPixel and DrawElevation.
        /// </summary>
        int _widthY, _heightGraph;
        float _offsetX;
        bool _fillElev;

        /// <summary>
        /// Kept across calls and passed by ref so SegmentColors.Create can fill or replace it.
        /// </summary>
        ISegmentColors _segmentColors;
        public void ApplyStyleAndRender(IMark mark, Segments segments, IRenderScene renderScene, int heightGraph, float offsetX, int widthY, bool fillElev)
        {
            (this._heightGraph, this._offsetX, this._widthY, this._fillElev) = (heightGraph, offsetX, widthY, fillElev);

            SegmentColors.Create(mark, segments, false, ref _segmentColors);
            // Passes this instance as the layer, so DrawElevation projects points through this
            // class's ToPixel; the null area skips clipping.
            DrawElevation(mark, segments, _segmentColors, renderScene, this, 2, null);

            return;
        }

        public void ToPixel(Coordinate c, out float x, out float y)
        {
            // Latitude is measured upward from the graph's bottom edge, and longitude is shifted
            // right by both offsets. With heightGraph 200, offsetX 10, widthY 40 and a coordinate
            // of (50, 30), the pixel is x 80, y 150.
            y = (float)(_heightGraph - c.Latitude);
            x = (float)(_offsetX + _widthY + c.Longitude);
        }

        void DrawElevation(IMark mark, Segments segments, ISegmentColors segmentColors, IRenderScene renderScene, IMapLayer layer, int drawOrder, LocationArea area)
        {
            Segments segs;
            // Clipping is applied only to long inputs (over 100 points) when an area is given; the
            // area is enlarged by 1.3 first.
            if (area != null && segments.CountPoints > 100)
            {
                segs = Clipping.ClipSegmentsAtTile(segments, area.Scale(1.3, false));
                if (segs.Count == 0)
                    return;
            }
            else
                segs = segments;

            // Holds a start and end index into the flattened point arrays for each segment.
            // Segments of 3 and 4 points give [0, 2, 3, 6].
            int[] startEnd = new int[segs.Count * 2];
            var xs = new List<float>();
            var ys = new List<float>();
            int offset = 0;
            int idx = -1;
            foreach (Segment segment in segs)
            {
                startEnd[++idx] = offset;
                for (int p = 0; p < segment.Count; p++)
                {
                    layer.ToPixel(segment[p].Coordinate, out float x, out float y);
                    xs.Add(x);
                    ys.Add(y);
                }
                startEnd[++idx] = offset + segment.Count - 1;
                offset += segment.Count;
            }
            float[] xArr = xs.ToArray();
            float[] yArr = ys.ToArray();
            // A single segment needs no index pairs, so null is passed to the scene instead.
            if (segs.Count == 1)
                startEnd = null;

            if (_fillElev && xs.Count > 0)
            {
                // Closes the line down to the graph's bottom edge to make a fill polygon. Points
                // (0,50),(10,40) with heightGraph 200 gain (10,200),(0,200),(0,50).
                var fillX = new List<float>(xs);
                var fillY = new List<float>(ys);
                fillX.Add(xs.Last());
                fillX.Add(xs.First());
                fillX.Add(xs.First());
                fillY.Add(_heightGraph);
                fillY.Add(_heightGraph);
                fillY.Add(ys.First());
                var fillStyle = new SingleStyle { Color = HelperX.Rgb2Color(213, 234, 182), Flagstyle = 1, Draworder = 9 };
                renderScene.AddEntity(drawOrder, fillX.ToArray(), fillY.ToArray(), fillStyle, (string)null, (int[])null, true);
            }

            // Draw orders stack as outline at drawOrder, inner or colored line at +1, label at +2.
            if (mark.RenderOuterColor())
                renderScene.AddEntity(drawOrder, xArr, yArr, StyleExtensions.ToOutlineLineStyle(mark, 1f), (string)null, startEnd, false);

            // Flag bit 2 in the mark's style suppresses the named label line.
            if (HelperX.IsFlagNotSet((mark as IMarkStyle).Flagstyle, 2))
                renderScene.AddEntity(drawOrder + 2, xArr, yArr, StyleExtensions.ToLineLabelStyle(mark, 1f), mark.Name, startEnd, false);

            // Without per-segment colors the whole line is drawn in the mark's inner style.
            if (segmentColors == null && mark.RenderInnerColor())
            {
                renderScene.AddEntity(drawOrder + 1, xArr, yArr, StyleExtensions.ToInnerLineStyle(mark, 1f), (string)null, startEnd, false);
                return;
            }

            if (segmentColors == null)
                return;

            int pos = 0;
            for (int s = 0; s < segmentColors.Segments.Count; s++)
            {
                Segment colorSegment = segmentColors.Segments[s];
                float[] segX = new float[colorSegment.Count];
                float[] segY = new float[colorSegment.Count];
                for (int p = 0; p < colorSegment.Count; p++)
                {
                    segX[p] = xArr[pos];
                    segY[p] = yArr[pos];
                    pos++;
                }
                // Steps back one point so the next color segment starts on the last point of this
                // one. Color segments of 3 and 2 points read indices 0,1,2 and then 2,3.
                pos--;
                SingleStyle style = segmentColors.Styles[s];
                // Color segments with no style are skipped and leave a gap in the colored line.
                if (style != null)
                    renderScene.AddEntity(drawOrder + 1, segX, segY, style, (string)null, (int[])null, false);
            }
        }

        public event EventHandler Disposed;
        public IRenderObject RenderObjectScreen { get; set; }
        public List<IRenderObject> RenderObjectsWorld { get; set; }
        /// <summary>
        /// Reports false through v.
        /// </summary>
        public void CheckReady(out bool v) { v = false; }
        public virtual void Reset() { }
        public virtual void ClearTiles() { } 

        // The graph is drawn straight into a scene (ApplyStyleAndRender), so as a map layer it
        // has no tiles, marks or projection of its own.
        public IJobQueue TilePreparer => null;
        /// <summary>
        /// Stores the mark so Contains can match it later.
        /// </summary>
        public void Init(IMarkEx markEx, IMapControlQvx1 mapControl, ReportProgressDelegate reportProgress) { MarkEx = markEx; }
        public void Refresh() { }
        public void OnDataChanged(IMarkEx markEx, WhatsChanging whatChanged) { }
        public Task LoadMarksAsync(object sender, List<IMarkEx> marks) => Task.CompletedTask;
        public string RenderStatistic => string.Empty;
        /// <summary>
        /// Returns false until Init has stored a mark.
        /// </summary>
        public bool Contains(IMarkEx markEx) => MarkEx != null && DbExtensions.IsSame(MarkEx, markEx);
        public Task<bool> RenderAreaAsync(LocationArea area, IGraphicsRendererImg32 renderer, IMapLayer layer, CancellationToken cancellationToken) => Task.FromResult(false);
        public string MetaInfo => string.Empty;
        public string Copyright => string.Empty;
        public List<string> ModuleIds => new List<string>();
        public Coordinate ProjectCoordinate(Coordinate coordinate) => coordinate;
        public LanraVia.Maps.Projection.IMapProjection ProjectionMap { get; set; }
        public Rectangle BitmapSizePixel { get; set; }
        public bool Visible { get; set; } = true;
        public int DrawOrder { get; set; }
        public int MinLevel => 0;
        public int MaxLevel => 0;
        public IMarkEx MarkEx { get; private set; }
        public LocationArea Boundingbox { get; set; }
        public List<LocationArea> GetAreas() => new List<LocationArea>();
        /// <summary>
        /// Treats the requested area as a single tile.
        /// </summary>
        public List<LocationArea> GetTileAreasFor(LocationArea area) => new List<LocationArea> { area };
        public Size OriginalTilePixelSize => Size.Empty;
        public void Dispose()
        {
            // Copies the handler first so it can't change between the null check and the call;
            // with no subscribers nothing is raised.
            var eh = Disposed;
            if (eh == null)
                return;
            eh(this, null);
        }
    }
}
