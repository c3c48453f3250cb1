/*
 * Integer-point counterparts of the PointF list helpers, plus measurement along a polyline.
 * GetLength sums the segment lengths, and GetPointAtDistance walks the same segments to find the
 * point and heading at a given distance along the path. The polygon test, bounds, vertex mean,
 * rectangle check and near-duplicate filter follow the same steps as their PointF versions, using
 * integer arithmetic where the coordinates allow it. GetCentroid still returns a PointF so the
 * mean keeps its fractional part.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SOLNOZO
{
    public static class PointListExtensions
    {
        public static double GetLength(this IList<Point> points)
        {
            double length = 0.0;
            // Lengths come from DistanceTo between consecutive points, so fewer than two points
            // leave the length at 0.
            for (int i = 1; i < points.Count; i++)
            {
                length += points[i - 1].DistanceTo(points[i]);
            }

            return length;
        }

        public static Point GetPointAtDistance(this IList<Point> points, double distance, out float angle)
        {
            double travelled = 0.0;
            for (int i = 1; i < points.Count; i++)
            {
                double segmentLength = points[i - 1].DistanceTo(points[i]);
                // The first segment whose far end lies beyond distance holds the target. A
                // distance at or past the total length never matches, so the loop falls through to
                // Point.Empty with an angle of 0.
                if (travelled + segmentLength > distance)
                {
                    double segmentLength2 = points[i - 1].DistanceTo(points[i]);
                    // fraction is the share of this segment still to cover. For (0,0), (10,0),
                    // (10,10), whose segments measure 10 each, a distance of 15 gives fraction 0.5
                    // on the second segment, the point (10, 5) and an angle of 90 degrees.
                    double fraction = (distance - travelled) / segmentLength2;
                    double x = (double)(int)points[i - 1].X + (double)(int)(points[i].X - points[i - 1].X) * fraction;
                    double y = (double)(int)points[i - 1].Y + (double)(int)(points[i].Y - points[i - 1].Y) * fraction;
                    // Atan2 of the segment's direction, converted to degrees, gives a heading from
                    // the positive X axis in the range -180 to 180.
                    angle = (float)(Math.Atan2(points[i].Y - points[i - 1].Y, points[i].X - points[i - 1].X) * 180.0 / Math.PI);
                    // The interpolated coordinates are truncated toward zero into the integer
                    // result.
                    return new Point((int)x, (int)y);
                }

                travelled += segmentLength;
            }

            angle = 0f;
            return Point.Empty;
        }

        public static bool ContainsPoint(this IList<Point> polygon, float x, float y)
        {
            Point left;
            Point right;
            bool result = false;
            if (polygon.Count < 3)
            {
                return false;
            }

            // Same even-odd crossing test as the PointF version, again starting from the closing
            // edge between the last and first vertices.
            Point previous = new Point(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int index = 0; index < polygon.Count; index++)
            {
                Point current = new Point(polygon[index].X, polygon[index].Y);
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

                // Subtracting right.Y - left.Y in long keeps that difference from overflowing int.
                // Because x and y are float, both products are still evaluated in float.
                if (current.X < x == (x <= previous.X) && (y - (long)left.Y) * (right.X - left.X) < ((long)right.Y - (long)left.Y) * (x - left.X))
                {
                    result = !result;
                }

                previous = current;
            }

            return result;
        }

        public static Rectangle GetBounds(this IEnumerable<Point> points)
        {
            if (!points.Any())
            {
                return Rectangle.Empty;
            }

            int minX = int.MaxValue;
            int maxX = int.MinValue;
            int minY = int.MaxValue;
            int maxY = int.MinValue;
            foreach (Point item in points)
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

            // Width and height are max minus min, so a single point yields a zero-size rectangle
            // at that point.
            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        public static PointF GetCentroid(this IEnumerable<Point> points)
        {
            PointF result = default(PointF);
            int count = 0;
            foreach (Point item in points)
            {
                result.X += item.X;
                result.Y += item.Y;
                count++;
            }

            // With no points, dividing by a zero count leaves NaN in both coordinates.
            result.X /= count;
            result.Y /= count;
            return result;
        }

        public static bool IsAxisAlignedRectangle(this IEnumerable<Point> points)
        {
            if (points.Count() != 4)
            {
                return false;
            }

            // Each corner flag is set only by exact integer equality with the edges of the bounds.
            Rectangle bounds = points.GetBounds();
            bool hasTopLeft = false;
            bool hasTopRight = false;
            bool hasBottomLeft = false;
            bool hasBottomRight = false;
            foreach (Point item in points)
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

        public static List<Point> RemoveNearDuplicates(this IEnumerable<Point> points, float minDistance)
        {
            float minDistanceSquared = minDistance * minDistance;
            List<Point> list = new List<Point>();
            foreach (Point item in points)
            {
                bool isFarEnough = true;
                foreach (Point kept in list)
                {
                    // The differences and squares are computed in int, and only their sum is
                    // converted to float for the comparison with the squared threshold. A point
                    // exactly minDistance away is kept.
                    int dx = item.X - kept.X;
                    int dy = item.Y - kept.Y;
                    if ((float)(dx * dx + dy * dy) < minDistanceSquared)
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
