/*
 * Turns lat/lon line geometry into world-space vertex arrays and draws them with mark-style
 * settings. CreateSegments splits a Line into Segments of LatLonPoint. Each Build method then
 * projects every point with the map's ToWorldPosition plus Offset and fills a VertexBuffer. It
 * pairs that buffer with an index list for a particular primitive mode and tags the result with
 * the shader type meant to draw it. ApplyPointStyle and ApplyLineStyle take such an already built
 * array, set shader uniforms from an IMarkStyle and the render scale settings, and render it once
 * per colour pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LanraVia;
using LanraVia.Db;
using LanraVia.Geo;
using LanraVia.Qmv;
using LanraVia.Db.Style;
using BelviVo;
using BelviVo.Settings;
using SylaNor.Maps.World.Shape;

namespace SylaNor.Maps.OTK.VboGeometries
{
    /// <summary>
    /// Polylines optimised for static lists being drawn often
    /// </summary>
    public class Polylines
    {
        #region Structures
        /// <summary>
        /// Construct Segments from Qv Line
        /// </summary>
        /// <param name="line">Line</param>
        /// <returns>Segments</returns>
        private static Segments CreateSegments(Line line)
        {
            // The point list carries its own part boundaries in OuterInnerIdx; when it is null the
            // whole list is treated as a single part.
            var latLons = line.LatLons;
            var cps = latLons.OuterInnerIdx;

            // Create Segments
            var segs = new Segments();
            Segment seg;
            // Without boundaries every point goes, in order, into one segment.
            if (cps == null)
            {
                seg = new Segment();
                segs.Add(seg);
                foreach (var cp in latLons)
                    seg.Add(new LatLonPoint() { Lat = cp.Lat, Lon = cp.Lon });
            }
            else
            {
                // Each adjacent pair of boundary values delimits one segment, from cps[li-1]
                // inclusive to cps[li] exclusive. For example cps = {0, 3, 5} yields segments of
                // points 0..2 and 3..4. Points before the first or from the last boundary on are
                // not copied, and an array with fewer than two entries yields no segments.
                for (var li = 1; li < cps.Length; li++)
                {
                    seg = new Segment();
                    segs.Add(seg);
                    // The range is half-open, so a boundary value equal to the previous one
                    // produces an empty segment.
                    for (var inn = cps[li - 1]; inn < cps[li]; inn++)
                        seg.Add(new LatLonPoint() { Lat = latLons[inn].Lat, Lon = latLons[inn].Lon });
                }
            }
            // Only Lat and Lon are filled in each point; the other IMarkPoint members keep their
            // defaults.
            return segs;
        }
        #endregion

        #region Polyline
        /// <summary>
        /// Create a buffer for a polyline from Qv Line
        /// </summary>
        /// <param name="line">Line</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildPointArray(Line line, IWorldShape m)
        {
            // Splits the line into segments first so the vertex builder can treat every part the
            // same way.
            return BuildLineVertices(CreateSegments(line), m);
        }

        /// <summary>
        /// Create a buffer for a polyline from Qv Segments;
        /// </summary>
        /// <param name="segments">Segments</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildLineVertices(Segments segments, IWorldShape m)
        {
            var vb = new VertexBuffer<UniVertex>(UniVertex.Size, segments.CountPoints, 4);
            var i = new List<uint>();

            // k is the running vertex number across all segments, so indices stay valid after the
            // first segment; it starts at -1 because it is incremented before use.
            int k = -1;
            foreach (var seg in segments)
            {
                var countPoints = seg.Count;
                for (int j = 0; j < countPoints; j++)
                {
                    // Every builder in this class positions vertices the same way: project the
                    // coordinate, then add the map offset.
                    var v = m.ToWorldPosition(seg[j].Coordinate) + m.Offset;
                    vb.Add(new UniVertex(v));
                    k++;

                    i.Add((uint)k);
                    // Each point adds its own index and, except for the last two points of a
                    // segment, the index of the next point. The result is start/end pairs for
                    // Lines. For four points 0..3 the list is 0,1,1,2,2,3, giving three lines; for
                    // two points it is 0,1.
                    if (j < countPoints - 2) i.Add((uint)k + 1);
                }
            }

            // Lines mode consumes indices two at a time, so the list above must stay paired.
            vb.Create(i.ToArray(), BeginMode.Lines);

            return new VertexArray<UniVertex>(
                vb,
                new VertexAttribute(ShaderProgram.VertexPosition, 3, VertexAttribPointerType.Float, UniVertex.Size, 0)
            )
            { IShaderType = typeof(ShaderSimpleColorWorld) };
        }
        #endregion

        #region PolylineR
        /// <summary>
        /// Create a buffer for a polyline from Qv Line
        /// </summary>
        /// <param name="line">Line</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildReducedArray(Line line, IWorldShape m)
        {
            // Same split as BuildPointArray, but the result is the simplified adjacency strip.
            return BuildReducedStrip(CreateSegments(line), m);
        }

        /// <summary>
        /// Create a buffer for a polyline from Qv Segments
        /// </summary>
        /// <param name="segments">Segments</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildReducedStrip(Segments segments, IWorldShape m)
        {
            // The vertex buffer is sized from the unsimplified point count, which is at least as
            // large as what is added after simplification.
            var countPoints = segments.CountPoints;
            var vb = new VertexBuffer<UniVertex>(UniVertex.Size, countPoints, 4);
            var i = new List<uint>();

            int k = -1;
            // Points are thinned with a tolerance of 2 metres converted to degrees before any
            // vertex is added. Later indexing therefore refers to the reduced segments, not the
            // input.
            var segsReduced = segments.ReducedSimple(Calculations.MeterToDegree(2), out var countPointsReduced);
            foreach (var seg in segsReduced)
            {
                var countSegPoints = seg.Count;
                for (int j = 0; j < countSegPoints; j++)
                {
                    var v = m.ToWorldPosition(seg[j].Coordinate) + m.Offset;
                    vb.Add(new UniVertex(v));

                    // Each line piece becomes one LinesAdjacency primitive of four indices:
                    // previous, start, end, next. At step j, k is the global number of point j-1,
                    // so the current point is k+1. Pieces are emitted from j = 1, and at the ends
                    // the missing neighbour is replaced by the mirrored point. For a four-point
                    // segment at 0..3 this yields 1,0,1,2 then 0,1,2,3 then 1,2,3,2. The two-point
                    // case is tested before the general j == 1 case because there point 1 is also
                    // the last point.
                    if (countSegPoints == 1) i.AddRange(new List<uint>() { 0, 0, 0, 0 });
                    else if (j == 1 && countSegPoints == 2) i.AddRange(new List<uint>() { (uint)(k + 1), (uint)k, (uint)(k + 1), (uint)k });
                    else if (j == 1) i.AddRange(new List<uint>() { (uint)(k + 1), (uint)k, (uint)(k + 1), (uint)(k + 2) });
                    else if (j == countSegPoints - 1) i.AddRange(new List<uint>() { (uint)(k - 1), (uint)k, (uint)(k + 1), (uint)k });
                    else if (j > 1) i.AddRange(new List<uint>() { (uint)(k - 1), (uint)k, (uint)(k + 1), (uint)(k + 2) });

                    // k is incremented after the indices are built, because the expressions above
                    // rely on k being the previous point's number.
                    k++;
                }
            }

            // LinesAdjacency reads four indices per primitive, so every branch above must add
            // exactly four.
            vb.Create(i.ToArray(), BeginMode.LinesAdjacency);

            return new VertexArray<UniVertex>(
                vb,
                new VertexAttribute(ShaderProgram.VertexPosition, 3, VertexAttribPointerType.Float, UniVertex.Size, 0)
            )
            { IShaderType = typeof(ShaderPolylinesUni) };
        }
        #endregion

        #region Polyline (Alternative Version for Wind)
        /// <summary>
        /// Create a buffer for a polyline from Qv Segments (Alternative version for wind)
        /// </summary>
        /// <param name="segments">Segments</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildPointsOrLoop(Segments segments, IWorldShape m, bool begin0end1)
        {
            var vb = new VertexBuffer<UniVertex>(UniVertex.Size, segments.CountPoints, 4);
            var i = new List<uint>();

            int k = -1;
            foreach (var seg in segments)
            {
                var countPoints = seg.Count;
                for (int j = 0; j < countPoints; j++)
                {
                    var v = m.ToWorldPosition(seg[j].Coordinate) + m.Offset;
                    vb.Add(new UniVertex(v));
                    k++;
                    i.Add((uint)k);
                }
            }

            // The flag picks the primitive: true draws each point on its own, false joins all
            // points in list order as one strip.
            vb.Create(i.ToArray(), begin0end1 ? BeginMode.Points : BeginMode.LineStrip);

            return new VertexArray<UniVertex>(
                vb,
                new VertexAttribute(ShaderProgram.VertexPosition, 3, VertexAttribPointerType.Float, UniVertex.Size, 0)
            )
            { IShaderType = typeof(ShaderPointsLinesPlain) };
        }
        #endregion

        #region Polyline Colours
        /// <summary>
        /// Create a buffer for a polyline from Qv Segments (with a colour for each point)
        /// </summary>
        /// <param name="segments">Segments</param>
        /// <param name="m">Map</param>
        /// <param name="mn">Segment Colours</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<ColouredVertex> BuildColouredLines(Segments segments, IWorldShape m, ISegmentColors mn)
        {
            // Same index scheme as BuildReducedStrip, but without simplification and with a colour
            // per vertex.
            var countPoints = segments.CountPoints;
            var vb = new VertexBuffer<ColouredVertex>(ColouredVertex.Size, countPoints, 4);
            var i = new List<uint>();

            int k = -1;
            foreach (var seg in segments)
            {
                var countSegPoints = seg.Count;
                for (int j = 0; j < countSegPoints; j++)
                {
                    var v = m.ToWorldPosition(seg[j].Coordinate) + m.Offset;
                    // k+1 is the global number of the point being added, so colours are looked up
                    // by position across all segments, not per segment.
                    Color4 rgba = HelperOGL.ColorFromArgb(mn.GetColor1(k + 1));
                    vb.Add(new ColouredVertex(v, rgba));

                    // Same four-index previous/start/end/next layout as in BuildReducedStrip, with
                    // the ends mirrored.
                    if (countSegPoints == 1) i.AddRange(new List<uint>() { 0, 0, 0, 0 });
                    else if (j == 1 && countSegPoints == 2) i.AddRange(new List<uint>() { (uint)(k + 1), (uint)k, (uint)(k + 1), (uint)k });
                    else if (j == 1) i.AddRange(new List<uint>() { (uint)(k + 1), (uint)k, (uint)(k + 1), (uint)(k + 2) });
                    else if (j == countSegPoints - 1) i.AddRange(new List<uint>() { (uint)(k - 1), (uint)k, (uint)(k + 1), (uint)k });
                    else if (j > 1) i.AddRange(new List<uint>() { (uint)(k - 1), (uint)k, (uint)(k + 1), (uint)(k + 2) });

                    k++;
                }
            }

            vb.Create(i.ToArray(), BeginMode.LinesAdjacency);

            // The colour attribute starts at byte 12, right after the three float position
            // components.
            return new VertexArray<ColouredVertex>(
                vb,
                new VertexAttribute(ShaderProgram.VertexPosition, 3, VertexAttribPointerType.Float, ColouredVertex.Size, 0),
                new VertexAttribute(ShaderProgram.VertexColour, 4, VertexAttribPointerType.Float, ColouredVertex.Size, 12)
            )
            { IShaderType = typeof(ShaderPolylinesColors) };
        }
        #endregion

        #region Polyline Raw
        /// <summary>
        /// Create a buffer for a polyline from pairs of coordinates (Raw version for applying extrusion later)
        /// </summary>
        /// <param name="lp">Coordinate pairs</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildSegmentPairLines(List<Tuple<Coordinate, Coordinate>> lp, IWorldShape m)
        {
            // Each coordinate pair becomes two vertices and one line, so the buffer is sized at
            // twice the pair count.
            var vb = new VertexBuffer<UniVertex>(UniVertex.Size, lp.Count * 2, 2);
            var i = new List<ushort>();
            // Indices are 16-bit, so the counter wraps once it passes 65535, which is after 32768
            // pairs.
            ushort k = 0;

            foreach (var p in lp)
            {
                Vector3 v = m.ToWorldPosition(p.Item1) + m.Offset;
                vb.Add(new UniVertex(v));
                v = m.ToWorldPosition(p.Item2) + m.Offset;
                vb.Add(new UniVertex(v));

                i.Add(k);
                i.Add((ushort)(k + 1));
                // Advances by two because each pair added two vertices; the index list is
                // 0,1,2,3,… in pair order.
                k += 2;
            }

            vb.Create(i.ToArray(), BeginMode.Lines);

            return new VertexArray<UniVertex>(
                vb,
                new VertexAttribute(ShaderProgram.VertexPosition, 3, VertexAttribPointerType.Float, UniVertex.Size, 0)
            )
            { IShaderType = typeof(ShaderPolylineArrows) };
        }

        /// <summary>
        /// Create a buffer for a polyline from Qv Segments (Raw version for applying extrusion later)
        /// </summary>
        /// <param name="segments">Segments</param>
        /// <param name="m">Map</param>
        /// <returns>Polyline</returns>
        internal static VertexArray<UniVertex> BuildPointCloud(Segments segments, IWorldShape m)
        {
            // Every point of every segment becomes one vertex with its own index, and segment
            // boundaries are not kept.
            var vb = new VertexBuffer<UniVertex>(UniVertex.Size, segments.CountPoints, 2);
            var i = new List<ushort>();
            // As in BuildSegmentPairLines, the 16-bit counter limits this to 65536 points before
            // wrapping.
            ushort k = 0;

            foreach (var se in segments)
                foreach (var p in se)
                {
                    var v = m.ToWorldPosition(p.Coordinate) + m.Offset;
                    vb.Add(new UniVertex(v));

                    i.Add(k);
                    k++;
                }

            vb.Create(i.ToArray(), BeginMode.Points);

            return new VertexArray<UniVertex>(
                vb,
                new VertexAttribute(ShaderProgram.VertexPosition, 3, VertexAttribPointerType.Float, UniVertex.Size, 0)
            )
            { IShaderType = typeof(ShaderPolylineDots) };
        }
        #endregion

        #region Polyline Extrude
        /// <summary>
        /// Render a wide extruded selected polyline
        /// </summary>
        /// <param name="p">Shader Program</param>
        /// <param name="vaw">Polyline (Raw)</param>
        /// <param name="ms">Mark Style</param>
        /// <param name="quality">Map Quality (1 = Good, 2 = Better, 3 = Best)</param>
        /// <param name="widthFactor">Additional width of the outer polyline</param>
        internal static void ApplyPointStyle(ShaderProgram p, IVertexArray vaw, IMarkStyle ms, float quality, float widthFactor)
        {
            // Width in pixels is the style size scaled by the render scale factor and the quality.
            // With a size of 2 pixels, a factor of 1 and a quality of 3, the width is 6.
            float lineWidth = ms.Size1.StyleSizeToLinePixel() * QvxApp.Settings.Maps.RenderScaleFactor * quality;
            // A zero width returns before CreateBuffers, so the matching UpdateBuffers call below
            // is skipped too.
            if (lineWidth == 0) return;

            // Buffers are created before any render call, and both passes draw from the same
            // buffers.
            vaw.CreateBuffers();
            p.SetUniform("lineWidth", lineWidth);

            // Draw coloured outer polyline
            if (ms.RenderOuterColor())
            {
                var colour = HelperOGL.ToVector4(HelperOGL.ColorFromArgb(ms.Color2));
                // The outer pass is drawn first with extra width width0, so the inner pass below,
                // drawn with width0 of 0, lands on top and leaves only a border of Color2.
                p.SetUniform("width0", widthFactor * QvxApp.Settings.Maps.RenderScaleFactor * quality);
                p.SetUniform("Color", colour);
                vaw.Render();
            }

            // Draw coloured inner polyline if it has one
            if (ms.RenderInnerColor())
            {
                // The inner pass resets width0 to 0, so it is drawn at the base lineWidth in
                // Color1.
                var colour = HelperOGL.ToVector4(HelperOGL.ColorFromArgb(ms.Color1));
                p.SetUniform("width0", 0f);
                p.SetUniform("Color", colour);
                vaw.Render();
            }

            // Runs after both passes, whichever of them were drawn.
            vaw.UpdateBuffers();
        }

        /// <summary>
        /// Render a polyline with the line style of its mark style
        /// </summary>
        /// <param name="p">Shader Program</param>
        /// <param name="va">Polyline</param>
        /// <param name="ms">Mark Style</param>
        /// <param name="quality">Map Quality (1 = Good, 2 = Better, 3 = Best)</param>
        /// <param name="viewport">Viewport size</param>
        internal static void ApplyLineStyle(ShaderProgram p, IVertexArray va, IMarkStyle ms, float quality, Vector2 viewport)
        {
            // Same width formula as ApplyPointStyle; a zero width skips drawing entirely.
            float lineWidth = ms.Size1.StyleSizeToLinePixel() * QvxApp.Settings.Maps.RenderScaleFactor * quality;
            if (lineWidth == 0) return;

            var colour = HelperOGL.ToVector4(HelperOGL.ColorFromArgb(ms.Color1));
            // The GL line width is only changed for a colour with non-zero alpha, but the array is
            // rendered in either case.
            if (colour.W > 0) GL.LineWidth(lineWidth);

            p.SetUniform("viewport", viewport);
            // pattern and mode are passed to the shader as fixed values.
            p.SetUniform("pattern", 5);
            p.SetUniform("mode", 3);
            p.SetUniform("Color", colour);
            va.Render();
        }
        #endregion

        #region LatLonPoint
        /// <summary>
        /// Only Lat and Lon carry data. The other members exist to satisfy IMarkPoint (and its IMark).
        /// </summary>
        private class LatLonPoint : IMarkPoint
        {
            /// <summary>
            /// Lat and Lon are the only members with backing fields that the rest of this class
            /// reads; Coordinate is derived from them.
            /// </summary>
            double _lat, _lon;
            public double Lat { get { return _lat; } set { _lat = value; } }
            public double Lon { get { return _lon; } set { _lon = value; } }
            #region Unused properties
            public int Pos { get; set; }
            public int Id { get; set; }
            public int IdParent { get; set; }
            public double Alt { get; set; }
            public double Depth { get; set; }
            public double Course { get; set; }
            public double Speed { get; set; }
            public double TotalMeters { get; set; }
            public double TotalSeconds { get; set; }
            public DateTime Datetime { get; set; }
            /// <summary>
            /// Coordinate builds a new value from Lat and Lon on every read and ignores writes, so
            /// changing position means setting Lat and Lon.
            /// </summary>
            public Coordinate Coordinate { get { return new Coordinate(Lat, Lon); } set { } }
            public int IdCat { get; set; }
            public bool Deleted { get; set; }
            public string Name { get; set; }
            public string Info { get; set; }
            public bool Visible { get; set; }
            public bool Selected { get; set; }
            public string Summary { get; set; }
            public string Source { get; set; }
            public int Flags { get; set; }
            public int Rating { get; set; }
            public int Layer { get; set; }
            public DateTime Created { get; set; }
            public DateTime Modified { get; set; }
            public DateTime DatetimeLocal => Datetime;
            /// <summary>
            /// MemberwiseClone makes a shallow copy, so reference members such as Links are shared
            /// with the clone.
            /// </summary>
            public IMark Clone => (IMark)MemberwiseClone();
            public Links Links { get; set; }
            public string LinksXml { get; set; }
            #endregion
        }
        #endregion
    }
}
