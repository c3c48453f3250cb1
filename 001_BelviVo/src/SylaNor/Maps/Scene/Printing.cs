/*
 * Turns a mark's segments into pixel coordinates and adds them to a render scene as an outline, an
 * inner line and a label, followed by any value-colored segments. The points of all segments are
 * flattened into one pair of x/y arrays. A contour index array records where each segment starts
 * and ends in them. The inner line is drawn only when no segment colors are given. Colored
 * segments take its z-order instead, each converted and drawn on its own.
 */
using Imaging;
using LanraVia;
using LanraVia.Db;
using LanraVia.Db.Style;
using LanraVia.Geo;
using LanraVia.Qmv;
using SylaNor.Maps.Export;
using System.Collections.Generic;

namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// Renders marks and their colored segments into a render scene.
    /// </summary>
    public class Printing
    {
        /// <summary>
        /// render the segments of a mark as outline, inner line and label, followed by the value-colored segments
        /// </summary>
        /// <param name="m"></param>
        /// <param name="segments"></param>
        /// <param name="c"></param>
        internal static void RenderMarkSegments(IMark m, List<Segment> segments, ISegmentColors c, IRenderScene output, IMapLayer layer, int zorder, object scene, MapExportParameter para)
        {
            // Two entries per segment: the indices of its first and last point in the flattened
            // arrays, e.g. segments of 3 and 4 points give {0, 2, 3, 6}.
            int[] contourPolygons = new int[segments.Count * 2];
            List<float> xs = new List<float>();
            List<float> ys = new List<float>();
            int offset = 0;
            int index = -1;
            foreach (var segment in segments)
            {
                contourPolygons[++index] = offset;
                for (int i = 0; i < segment.Count; i++)
                {
                    float px;
                    float py;
                    layer.ToPixel(segment[i].Coordinate, out px, out py);
                    xs.Add(px);
                    ys.Add(py);
                }
                contourPolygons[++index] = offset + segment.Count - 1;
                offset += segment.Count;
            }
            float[] x = xs.ToArray();
            float[] y = ys.ToArray();
            // With fewer than two points in total, nothing is exported or added to the scene.
            if (x.Length <= 1) return;
            if (segments.Count == 1) contourPolygons = null; // a single segment is no polygon
            output.ExportScene(para);
            SingleStyle outlineStyle;
            if (m.RenderOuterColor() == true)
            {
                outlineStyle = m.ToOutlineLineStyle(1f);
                output.AddEntity(zorder, x, y, outlineStyle, null, contourPolygons, false);
            }
            // Colored segments replace the inner line, so it is drawn only when no colors are
            // given.
            if (c == null && m.RenderInnerColor() == true)
            {
                var innerLineStyle = m.ToInnerLineStyle(1f);
                output.AddEntity(zorder + 1, x, y, innerLineStyle, null, contourPolygons, false);

            }
            // The label is added only when flag 2 is not set in the mark's style flags.
            if (HelperX.IsFlagNotSet((m as IMarkStyle).Flagstyle, 2))
            {
                var labelStyle = m.ToLabelStyleExtra(150001, 1f);
                output.AddEntity(zorder + 2, x, y, labelStyle, m.Name, contourPolygons, false);
            }
            // c.Styles is read at the same index as c.Segments, so each colored segment uses the
            // style at its own position.
            if (c == null) return;
            for (int s = 0; s < c.Segments.Count; s++)
            {
                var colorSegment = c.Segments[s];
                float[] sx = new float[colorSegment.Count];
                float[] sy = new float[colorSegment.Count];
                for (int i = 0; i < colorSegment.Count; i++)
                {
                    layer.ToPixel(colorSegment[i].Coordinate, out sx[i], out sy[i]);
                }
                SingleStyle segmentStyle = c.Styles[s];
                // A colored segment without a style is skipped, though its points were already
                // converted.
                if (segmentStyle == null) continue;
                output.AddEntity(zorder + 1, sx, sy, segmentStyle, null, null, false);
            }
        }
        public Printing()
        {
        }
    }
}
