/*
 * Geometry helpers for collections of PointF: an even-odd point-in-polygon test, the axis-aligned
 * bounding box, the mean of the vertices, a check that four points sit exactly on the corners of
 * their bounding box, and greedy removal of points closer than a threshold. IsAxisAlignedRectangle
 * relies on GetBounds, and the other methods stand alone. Several of the IEnumerable methods
 * enumerate their input more than once, so a sequence that yields different items on each pass
 * gives inconsistent results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLNOZO
{
    public static class PointFListExtensions
    {
        public static bool ContainsPoint(this IList<PointF> polygon, float x, float y)
        {
            PointF left;
            PointF right;
            bool result = false;
            // Fewer than three vertices cannot enclose an area and always count as outside.
            if (polygon.Count < 3)
            {
                return false;
            }

            // Starting with the last vertex as previous makes the loop also test the closing edge
            // from the last vertex back to the first.
            PointF previous = new PointF(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int index = 0; index < polygon.Count; index++)
            {
                PointF current = new PointF(polygon[index].X, polygon[index].Y);
                if (current.X > previous.X)
                {
                    left = previous;
                    right = current;
                }
                else
                {
                    left = current;
                    right = previous;
                }

                // The first test holds only when the edge straddles the vertical line through x.
                // It is half-open, so a vertex lying exactly at x counts for only one of its two
                // edges, and it guarantees that left.X is strictly less than right.X. The
                // cross-product test is then true when y lies below the edge's height at x. Each
                // such edge flips the result, so an odd count means inside: for the square (0,0),
                // (10,0), (10,10), (0,10) and the point (5,5), only the edge at y = 10 flips it,
                // which gives true.
                if (current.X < x == (x <= previous.X) && (y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (x - left.X))
                {
                    result = !result;
                }

                previous = current;
            }

            return result;
        }

        public static RectangleF GetBounds(this IEnumerable<PointF> points)
        {
            // An empty sequence returns RectangleF.Empty instead of the inverted extremes the loop
            // would leave.
            if (!points.Any())
            {
                return RectangleF.Empty;
            }

            float minX = float.MaxValue;
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (PointF item in points)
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

            // Width and height are spans from min to max, so a single point gives a zero-size
            // rectangle at that point.
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }

        public static PointF GetCentroid(this IEnumerable<PointF> points)
        {
            PointF result = default(PointF);
            int count = 0;
            foreach (PointF item in points)
            {
                result.X += item.X;
                result.Y += item.Y;
                count++;
            }

            // The result is the mean of the vertices, not the area centroid: (0,0), (4,0), (4,2)
            // give about (2.667, 0.667). With no points, 0 divided by 0 leaves both coordinates
            // NaN.
            result.X /= count;
            result.Y /= count;
            return result;
        }

        public static bool IsAxisAlignedRectangle(this IEnumerable<PointF> points)
        {
            if (points.Count() != 4)
            {
                return false;
            }

            // Each corner of the bounds must be matched by a point with exactly equal coordinates,
            // with no tolerance.
            RectangleF bounds = points.GetBounds();
            bool hasTopLeft = false;
            bool hasTopRight = false;
            bool hasBottomLeft = false;
            bool hasBottomRight = false;
            foreach (PointF item in points)
            {
                if (bounds.GetTop() == item.Y)
                {
                    if (bounds.X == item.X)
                    {
                        hasTopLeft = true;
                    }

                    if (bounds.GetRight() == item.X)
                    {
                        hasTopRight = true;
                    }
                }

                if (bounds.GetBottom() == item.Y)
                {
                    if (bounds.X == item.X)
                    {
                        hasBottomLeft = true;
                    }

                    if (bounds.GetRight() == item.X)
                    {
                        hasBottomRight = true;
                    }
                }
            }

            return hasTopLeft && hasTopRight && hasBottomLeft && hasBottomRight;
        }

        public static List<PointF> RemoveNearDuplicates(this IEnumerable<PointF> points, float minDistance)
        {
            float minDistanceSquared = minDistance * minDistance;
            List<PointF> list = new List<PointF>();
            foreach (PointF item in points)
            {
                bool isFarEnough = true;
                // Each point is compared only with points already kept, so the earliest point in a
                // cluster wins: (0,0), (0.5,0), (3,0) with minDistance 1 keeps (0,0) and (3,0).
                foreach (PointF kept in list)
                {
                    float dx = item.X - kept.X;
                    float dy = item.Y - kept.Y;
                    // Comparing squared distances avoids a square root. A point exactly
                    // minDistance from a kept point is still kept, and with minDistance 0 even
                    // exact duplicates stay.
                    if (dx * dx + dy * dy < minDistanceSquared)
                    {
                        isFarEnough = false;
                        break;
                    }
                }

                if (isFarEnough)
                {
                    list.Add(item);
                }
            }

            return list;
        }
    }
}
