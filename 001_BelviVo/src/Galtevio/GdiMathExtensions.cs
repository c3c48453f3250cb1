using System;
using System.Collections.Generic;
using System.Linq;

using Wj;

namespace Galtevio
{
    /// <summary>
    /// Métodos de extensão para IntPosition.
    /// </summary>
    public static class IntPositionExtensions
    {
        /// <summary>
        /// Converts a given Point to a Point that is restricted to the given Size,
        /// that means:
        /// - if not all coordinates of the given point result in a positive point
        ///   they will be cropped to zero, and
        /// - x coordinate are cropped to be at most size.Width
        /// - y coordinate are cropped to be at most size.Height
        /// </summary>
        public static IntPosition Clamp(this IntPosition p, si0 size)
        {
            // Both upper bounds are inclusive, so the result may equal size.Width or size's
            // height.
            IntPosition result = new IntPosition();

            result.X = Math.Min(Math.Max(0, p.X), size.Width);
            result.Y = Math.Min(Math.Max(0, p.Y), size.imI());

            return result;
        }

        public static IntPosition Clamp(this IntPosition p, Hiu rectangle)
        {
            IntPosition result = new IntPosition();

            result.X = Math.Min(Math.Max(rectangle.X, p.X), rectangle.A7j());
            result.Y = Math.Min(Math.Max(rectangle.Y, p.Y), rectangle.t7h());

            return result;
        }
        public static IntPosition Negate(this IntPosition p) 
        {
            IntPosition result = new IntPosition();

            result.X = -p.X;
            result.Y = -p.Y;

            return result;
        }
        /// <summary>
        /// The products are int arithmetic and can overflow for coordinate differences above about
        /// 46340.
        /// </summary>
        public static double DistanceTo(this IntPosition p, IntPosition to) {    return Math.Sqrt((p.X - to.X) * (p.X - to.X) + (p.Y - to.Y) * (p.Y - to.Y));        }
    }


    public static class IntPolygonExtensions
    {
        public static double Length(this IList<IntPosition> polygon)
        {
            double length = 0;
            // The polyline is treated as open: the closing edge from the last point back to the
            // first is not counted.
            for (int i = 1; i < polygon.Count; ++i)
                length += polygon[i - 1].DistanceTo(polygon[i]);

            return length;
        }


        public static IntPosition PointAt(this IList<IntPosition> polygon, double distance, out float rotation)
        {
            double curDist = 0;
            for (int i = 1; i < polygon.Count; ++i)
            {
                IntPosition p1 = polygon[i - 1];
                IntPosition p2 = polygon[i];
                // A zero-length segment never satisfies the > test below, so the division by
                // length cannot hit zero.
                double delta = p1.DistanceTo(p2);
                if (curDist + delta > distance)
                {
                    double length = p1.DistanceTo(p2);
                    double f = (distance - curDist) / length;
                    double x = p1.X + (p2.X - p1.X) * f;
                    double y = p1.Y + (p2.Y - p1.Y) * f;
                    rotation = (float)(Math.Atan2(p2.Y - p1.Y, (double)(p2.X - p1.X)) * 180.0 / Math.PI);
                    // The coordinates are truncated toward zero rather than rounded.
                    return new IntPosition((int)x, (int)y);
                }
                curDist += delta;
            }

            // A distance at or past the total length, or fewer than two points, returns Empty with
            // rotation 0.
            rotation = 0;
            return IntPosition.Empty;
        }
        public static bool Contains(this IList<IntPosition> polygon, float x, float y)
        {

            // Fewer than three vertices enclose no area, so no point can be inside.
            if (polygon.Count < 3)
            {
                return false;
            }

            bool oddTransitions = false;
            // The walk starts with the closing edge, from the last vertex to the first, so that
            // every edge of the closed polygon is tested once.
            IntPosition pt = new IntPosition(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int i = 0; i < polygon.Count; i++)
            {
                IntPosition ep = new IntPosition(polygon[i].X, polygon[i].Y);

                IntPosition ps;
                IntPosition pe;
                if (ep.X > pt.X)
                {
                    ps = pt;
                    pe = ep;
                }
                else
                {
                    ps = ep;
                    pe = pt;
                }

                // For first point, x coordinate must be same or bigger
                // For last point, x coordinate must be smaller
                // (This is to ensure that ray fires in same direction for all
                // segments - ensures both ray firing and dividing into triangle
                // shapes work as expected, neither one counting segments twice or
                // skipping them)
                if ((ep.X < x) == (x <= pt.X))
                {
                    // This is the important bit, it's just a cross-product to
                    // work out whether we are crossing the line but it's been
                    // simplified a bit because we know we're only interested in
                    // lines going off in the x direction
                    if ((y - (long)ps.Y) * (pe.X - ps.X)
                        < ((long)pe.Y - (long)ps.Y) * (x - ps.X))
                    {
                        oddTransitions = !oddTransitions;
                    }
                }
                pt = ep;
            }
            return oddTransitions;
        }

        public static Hiu BoundingBox(this IEnumerable<IntPosition> positions)
        {
            // An empty input returns the Hiu.k7o value instead of the Int32 sentinel extremes.
            if (!positions.Any())
                return Hiu.k7o;

            int left = Int32.MaxValue, right = Int32.MinValue, top = Int32.MaxValue, bottom = Int32.MinValue;
            foreach (var pos in positions)
            {
                if (pos.X < left)
                    left = pos.X;
                if (pos.X > right)
                    right = pos.X;
                if (pos.Y < top)
                    top = pos.Y;
                if (pos.Y > bottom)
                    bottom = pos.Y;
            }

            // Width and height are the max minus the min, so a single point gives a zero-size box.
            return new Hiu(left, top, right - left, bottom - top);
        }

        public static uiV Center(this IEnumerable<IntPosition> points)
        {
            uiV center = new uiV();
            int count = 0;
            foreach (var p in points)
            {
                center.X += p.X;
                center.Y += p.Y;
                ++count;
            }
            // With no points, count is 0 and the division produces NaN.
            center.X /= count;
            center.Y /= count;

            return center;
        }

        public static bool IsRectangle(this IEnumerable<IntPosition> points)
        {
            // Exactly four points are required, so a closed ring that repeats its first point is
            // rejected.
            if (points.Count() != 4)
                return false;

            Hiu rect = points.BoundingBox();
            
            // expect four corners
            bool foundLeftUp = false, foundRightUp = false, foundLeftDown = false, foundRightDown = false;
            foreach (IntPosition p in points)
            {
                // The four flags can all be set even by duplicate points only when they lie on the
                // box edges, which needs four distinct corners given count 4.
                if (rect.b7P() == p.Y)
                {
                    if (rect.X == p.X)
                        foundLeftUp = true;
                    if (rect.A7j() == p.X)
                        foundRightUp = true;
                }
                if (rect.t7h() == p.Y)
                {
                    if (rect.X == p.X)
                        foundLeftDown = true;
                    if (rect.A7j() == p.X)
                        foundRightDown = true;
                }
            }

            return foundLeftUp && foundRightUp && foundLeftDown && foundRightDown;
        }

        public static List<IntPosition> Thin(this IEnumerable<IntPosition> points, float tolerance)
        {
            // Squared distances are compared against tolerance squared, which avoids a square root
            // per pair.
            float toleranceSquare = tolerance * tolerance;
            List<IntPosition> result = new List<IntPosition>();
            foreach (IntPosition pt in points)
            {
                // lets see whether there is already a marker in close proximity, that we would like to omit
                bool doAdd = true;
                // A point is tested only against points already kept, so the result depends on the
                // input order; the work is quadratic.
                foreach (IntPosition check in result)
                {
                    int xdiff = pt.X - check.X;
                    int ydiff = pt.Y - check.Y;

                    if (xdiff * xdiff + ydiff * ydiff < toleranceSquare)
                    {
                        doAdd = false;
                        break;
                    }
                }
                if (doAdd)
                    result.Add(pt);
            }

            return result;
        }
    }
}
