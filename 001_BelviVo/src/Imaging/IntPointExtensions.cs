/*
 * Geometry helpers over integer points: polyline length and position along a polyline, an even-odd
 * point-in-polygon test, bounding rectangle, centroid, an axis-aligned rectangle check and greedy
 * thinning of close points. The path methods measure each segment with PointExtensions.DistanceTo,
 * and IsIntRectangle builds on GetIntBounds. No state is kept between calls. GetIntBounds and
 * IsIntRectangle enumerate their input more than once, so a lazy sequence is evaluated each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imaging
{
    public static class IntPointExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double GetPathLength(this IList<IntPoint> path)
        {
            // A path with zero or one point skips the loop and returns 0.0.
            double length = 0.0;
            for (int i = 1; i < path.Count; i++)
            {
                length += PointExtensions.DistanceTo(path[i - 1], path[i]);
            }

            return length;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint GetPointAtDistance(this IList<IntPoint> path, double distance, out float angle)
        {
            double travelled = 0.0;
            for (int i = 1; i < path.Count; i++)
            {
                IntPoint start = path[i - 1];
                IntPoint end = path[i];
                double segmentLength = PointExtensions.DistanceTo(start, end);
                // The comparison is strict, so a distance landing exactly on a vertex is placed on
                // the next segment at fraction 0, and a distance equal to the full length matches
                // no segment.
                if (travelled + segmentLength > distance)
                {
                    double length = PointExtensions.DistanceTo(start, end);
                    // Example: first segment (0,0) to (10,0) of length 10 and distance 4 give
                    // fraction 0.4, point (4, 0) and angle 0.
                    double fraction = (distance - travelled) / length;
                    double x = (double)start.X + (double)(end.X - start.X) * fraction;
                    double y = (double)start.Y + (double)(end.Y - start.Y) * fraction;
                    // Atan2 of the segment's dy and dx, converted to degrees from the +X axis in
                    // the range -180 to 180; a segment from (0,0) to (0,5) gives 90.
                    angle = (float)(Math.Atan2(end.Y - start.Y, end.X - start.X) * 180.0 / Math.PI);
                    // The (int) casts truncate toward zero, so 3.9 becomes 3 and -3.9 becomes -3.
                    return new IntPoint((int)x, (int)y);
                }

                travelled += segmentLength;
            }

            // A distance beyond the total length, a negative distance where no segment matches, or
            // a path with fewer than two points returns IntPoint.Empty with an angle of 0.
            angle = 0f;
            return IntPoint.Empty;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsPointInPolygonInt(this IList<IntPoint> polygon, float x, float y)
        {
            bool inside = false;
            // Fewer than three vertices enclose no area, so the result is false.
            if (polygon.Count < 3)
            {
                return inside;
            }

            IntPoint lower;
            IntPoint upper;
            // Starting from the last vertex makes the first edge the closing one, so the polygon
            // need not repeat its first point.
            IntPoint previous = new IntPoint(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int i = 0; i < polygon.Count; i++)
            {
                IntPoint current = new IntPoint(polygon[i].X, polygon[i].Y);
                // Ordering the edge ends by X keeps upper.X - lower.X non-negative, so the
                // cross-multiplied comparison below keeps its direction.
                if (current.X > previous.X)
                {
                    lower = previous;
                    upper = current;
                }
                else
                {
                    lower = current;
                    upper = previous;
                }

                // First part: true only when x lies in the half-open X span of the edge, so
                // vertical edges never count and a vertex shared by two edges counts once. Second
                // part: the point lies below the edge's line at x, both sides multiplied by the
                // positive span instead of dividing; the products are evaluated in float. Example:
                // square (0,0),(10,0),(10,10),(0,10) and point (5,5): only the edge at y = 10
                // passes both, so inside flips once to true.
                if ((current.X < x) == (x <= previous.X) &&
                    (y - (long)lower.Y) * (upper.X - lower.X) <
                    ((long)upper.Y - (long)lower.Y) * (x - lower.X))
                {
                    inside = !inside;
                }

                previous = current;
            }

            return inside;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntRect GetIntBounds(this IEnumerable<IntPoint> points)
        {
            // An empty sequence returns IntRect.Empty instead of a rect built from the int
            // extremes.
            if (!points.Any())
            {
                return IntRect.Empty;
            }

            // Seeding with the int extremes lets the first point replace all four values.
            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            foreach (IntPoint item in points)
            {
                if (item.X < minX)
                {
                    minX = item.X;
                }

                if (item.X > maxX)
                {
                    maxX = item.X;
                }

                if (item.Y < minY)
                {
                    minY = item.Y;
                }

                if (item.Y > maxY)
                {
                    maxY = item.Y;
                }
            }

            // Width and height are max minus min, so a single point yields a zero-size rect at
            // that point, and (2,3) with (7,1) yields X 2, Y 1, width 5, height 2.
            return new IntRect(minX, minY, maxX - minX, maxY - minY);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static FloatPoint GetCentroidOfPoints(this IEnumerable<IntPoint> points)
        {
            // Sums accumulate in float, so very many or very large coordinates lose precision.
            FloatPoint result = default(FloatPoint);
            int count = 0;
            foreach (IntPoint item in points)
            {
                result.X += item.X;
                result.Y += item.Y;
                count++;
            }

            // An empty sequence leaves count at 0, and 0f / 0 gives NaN for both coordinates
            // rather than throwing.
            result.X /= count;
            result.Y /= count;
            return result;
        }

        /// <summary>
        /// True only for four points lying on the corners of their integer bounds; exact int
        /// comparison, with TopEdge, RightEdge and BottomEdge used as the edge values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsIntRectangle(this IEnumerable<IntPoint> points)
        {
            if (points.Count() != 4)
            {
                return false;
            }

            IntRect bounds = points.GetIntBounds();
            bool hasTopLeft = false;
            bool hasTopRight = false;
            bool hasBottomLeft = false;
            bool hasBottomRight = false;
            // Each flag is set on its own, so the four points may come in any order.
            foreach (IntPoint item in points)
            {
                if (bounds.TopEdge() == item.Y)
                {
                    if (bounds.X == item.X)
                    {
                        hasTopLeft = true;
                    }

                    if (bounds.RightEdge() == item.X)
                    {
                        hasTopRight = true;
                    }
                }

                if (bounds.BottomEdge() == item.Y)
                {
                    if (bounds.X == item.X)
                    {
                        hasBottomLeft = true;
                    }

                    if (bounds.RightEdge() == item.X)
                    {
                        hasBottomRight = true;
                    }
                }
            }

            return hasTopLeft & hasTopRight & hasBottomLeft & hasBottomRight;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static List<IntPoint> RemoveNearbyInt(this IEnumerable<IntPoint> points, float minDistance)
        {
            // Comparing squared distances avoids a square root; a negative minDistance squares to
            // the same threshold as its absolute value.
            float minDistanceSquared = minDistance * minDistance;
            List<IntPoint> list = new List<IntPoint>();
            foreach (IntPoint item in points)
            {
                bool keep = true;
                // Greedy and order-dependent: each point is checked only against points already
                // kept, so a dropped point never suppresses later ones.
                foreach (IntPoint kept in list)
                {
                    int dx = item.X - kept.X;
                    int dy = item.Y - kept.Y;
                    // The comparison is strict, so a point exactly minDistance away is kept and
                    // minDistance 0 keeps everything, duplicates included. Example: minDistance 2
                    // gives threshold 4; from (0,0),(1,1),(3,0), (1,1) at squared distance 2 is
                    // dropped and (3,0) at 9 is kept.
                    if (dx * dx + dy * dy < minDistanceSquared)
                    {
                        keep = false;
                        break;
                    }
                }

                if (keep)
                {
                    list.Add(item);
                }
            }

            return list;
        }
    }
}
