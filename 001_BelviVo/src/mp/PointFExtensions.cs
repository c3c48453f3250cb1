/*
 * Geometry helpers over sequences of PointF. They provide an even-odd point-in-polygon test, a
 * min/max bounding box returned as an LfQ, the mean point, a test built on GetBounds that checks
 * four points against the edges of their bounds, and a greedy thinning that keeps points at least
 * a given distance apart.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using LanraVia;

namespace mp
{
    public static class PointFExtensions
    {
        /// <summary>
        /// Even-odd ray test. The last point closes the polygon, and each edge whose X span holds x
        /// flips the result when the edge's Y at x is greater than y. For the square
        /// (0,0),(2,0),(2,2),(0,2) and the point (1,1), only the top edge flips, giving true.
        /// </summary>
        public static bool PolygonContains(this IList<PointF> points, float x, float y)
        {
            bool inside = false;
            if (points.Count < 3)
                return inside;
            var oldPoint = new PointF(points[points.Count - 1].X, points[points.Count - 1].Y);
            for (var i = 0; i < points.Count; i++)
            {
                var newPoint = new PointF(points[i].X, points[i].Y);
                PointF pt1;
                PointF pt2;
                if (newPoint.X > oldPoint.X)
                {
                    pt1 = oldPoint;
                    pt2 = newPoint;
                }
                else
                {
                    pt1 = newPoint;
                    pt2 = oldPoint;
                }
                // This is true only when x lies in (min X, max X] of the edge, so a shared vertex
                // counts once and vertical edges never count. Here pt2.X > pt1.X, so the
                // cross-multiplication keeps the sign of the test.
                if (newPoint.X < x == x <= oldPoint.X // edge "open" at one end
                   && (y - pt1.Y) * (pt2.X - pt1.X)
                      < (pt2.Y - pt1.Y) * (x - pt1.X))
                {
                    inside = !inside;
                }
                oldPoint = newPoint;
            }

            return inside;
        }


        public static LfQ GetBounds(this IEnumerable<PointF> points)
        {
            // Empty input returns LfQ.sjw. Otherwise the result holds min X, min Y and the X and Y
            // extents, so (1,5),(4,2) gives (1, 2, 3, 3). The sequence is enumerated twice.
            if (points.Any() == false) return LfQ.sjw;
            float x0 = float.MaxValue;
            float x1 = float.MinValue;
            float y0 = float.MaxValue;
            float y1 = float.MinValue;

            foreach (var p in points)
            {
                if (p.X < x0) x0 = p.X;
                if (p.X > x1) x1 = p.X;

                if (p.Y < y0) y0 = p.Y;
                if (p.Y > y1) y1 = p.Y;
            }
            return new LfQ(x0, y0, x1 - x0, y1 - y0);
        }

        public static PointF Centroid(this IEnumerable<PointF> points)
        {
            PointF p = default;
            int count = 0;
            foreach (var xy in points)
            {
                p.X += xy.X;
                p.Y += xy.Y;
                count++;
            }
            // On an empty sequence count is 0, so both coordinates become NaN.
            p.X /= count;
            p.Y /= count;
            return p;
        }

        public static bool IsAxisAlignedRectangle(this IEnumerable<PointF> points)
        {
            if ((points.Count() == 4) == false)
                return false;
            var space = points.GetBounds();
            bool pt1_at_ul = false;
            bool pt1_at_ur = false;
            bool pt2_at_ul = false;
            bool pt2_at_ur = false;
            // Equality here is exact float equality. Each flag needs some point whose Y equals
            // ljo() or lja() and whose X equals space.X or feO(); a point matching none of these
            // sets no flag.
            foreach (var point in points)
            {
                if (space.ljo() == point.Y)
                {
                    if (space.X == point.X)
                        pt1_at_ul = true;
                    if (space.feO() == point.X)
                        pt1_at_ur = true;
                }
                if (space.lja() == point.Y)
                {
                    if (space.X == point.X)
                        pt2_at_ul = true;
                    if (space.feO() == point.X)
                        pt2_at_ur = true;
                }
            }
            return pt1_at_ul && pt1_at_ur && pt2_at_ul && pt2_at_ur;
        }


        public static List<PointF> ThinOut(this IEnumerable<PointF> points, float distance)
        {
            float d2 = distance * distance;
            List<PointF> sel = new List<PointF>();

            // The selection is greedy and depends on order: the first point is always kept, and a
            // later one only if its squared distance to every kept point is at least distance
            // squared. With distance 1, the points (0,0),(0.5,0),(1,0) keep (0,0) and (1,0).
            foreach (var pj in points)
            {
                bool cont = true;
                foreach (var pi in sel)
                {
                    float dx = pj.X - pi.X;
                    float dy = pj.Y - pi.Y;
                    float delta = dx * dx + dy * dy;

                    if (delta < d2)
                    {
                        cont = false;
                        break;
                    }
                }
                if (cont)
                    sel.Add(pj);
            }
            return sel;
        }

    }
}
