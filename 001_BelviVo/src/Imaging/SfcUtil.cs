/*
 * Two stateless extension classes for float points. PointMath works on single points:
 * power-of-base scaling, truncating or rounding to integer points, clamping to a size or
 * rectangle, negation, addition, subtraction, distance and rotation, with internal helpers
 * forwarding to System.Math. PointCollectionExtensions gives float counterparts of the integer
 * list helpers: even-odd polygon test, bounds, centroid, a rectangle check built on GetBounds, and
 * greedy removal of close points. Most FloatPoint results start as default(FloatPoint) with X and
 * Y set afterwards, so the FloatPoint constructor runs only where new FloatPoint is written, as in
 * IsPointInPolygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Imaging
{
    public static class PointMath
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint ScaleByPower(this FloatPoint point, int exponent = 1, double powerBase = 2d)
        {
            // The factor is powerBase raised to exponent, cast to float; the defaults double the
            // point. Example: (3,4) with exponent 3 gives factor 8 and (24,32), while a negative
            // exponent shrinks instead.
            var factor = (float)Power(powerBase, exponent);
            FloatPoint result = default(FloatPoint);
            result.X = point.X * factor;
            result.Y = point.Y * factor;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint ScaleByInversePower(this FloatPoint point, int exponent = 1, double powerBase = 2d)
        {
            // The reciprocal of the same factor, so exponent 0 returns the point unchanged and the
            // defaults halve it: (3,4) becomes (1.5,2).
            float factor = (float)(1.0 / Power(powerBase, exponent));
            FloatPoint result = default(FloatPoint);
            result.X = point.X * factor;
            result.Y = point.Y * factor;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint TruncateToIntPoint(this FloatPoint point)
        {
            IntPoint result = default(IntPoint);
            // The (int) cast truncates toward zero: (-1.7, 2.9) becomes (-1, 2). ToIntPoint below
            // goes through IntPoint.Round instead.
            result.X = (int)point.X;
            result.Y = (int)point.Y;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint ClampToSize(this FloatPoint point, FloatSize size)
        {
            FloatPoint result = default(FloatPoint);
            // Raises to 0 first, then caps at the size, so (-5, 30) with size 20 by 10 becomes (0,
            // 10); if a size dimension is negative the cap wins and that coordinate equals it.
            result.X = MinOf(MaxOf(0f, point.X), size.Width);
            result.Y = MinOf(MaxOf(0f, point.Y), size.Height());
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint ClampToRect(this FloatPoint point, FloatRect rect)
        {
            FloatPoint result = default(FloatPoint);
            // Same floor-then-cap order against rect.X and Right(), rect.Y and Bottom(); the X
            // line calls Math.Min directly, which does what MinOf does.
            result.X = Math.Min(MaxOf(rect.X, point.X), rect.Right());
            result.Y = MinOf(MaxOf(rect.Y, point.Y), rect.Bottom());
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint Negate(this FloatPoint point)
        {
            FloatPoint result = default(FloatPoint);
            // Subtracting from 0f turns a zero coordinate into +0 rather than the -0 that unary
            // minus would give.
            result.X = 0f - point.X;
            result.Y = 0f - point.Y;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint Add(this FloatPoint point, FloatPoint other)
        {
            FloatPoint result = default(FloatPoint);
            result.X = point.X + other.X;
            result.Y = point.Y + other.Y;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint Subtract(this FloatPoint point, FloatPoint other)
        {
            FloatPoint result = default(FloatPoint);
            result.X = point.X - other.X;
            result.Y = point.Y - other.Y;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DistanceTo(this FloatPoint point, FloatPoint other)
        {
            // Differences and squares are computed in float and only the sum is widened to double
            // for the root, so precision is that of float; (0,0) to (3,4) gives 5.
            return SquareRoot((point.X - other.X) * (point.X - other.X) + (point.Y - other.Y) * (point.Y - other.Y));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint RotateAround(this FloatPoint point, double degrees, FloatPoint center)
        {
            // In the formula below a positive angle turns from the +X axis toward the +Y axis.
            double radians = degrees * (Math.PI / 180.0);
            double cos = Cosine(radians);
            double sin = Sine(radians);
            FloatPoint result = default(FloatPoint);
            // Translates to the center, applies the 2x2 rotation matrix and translates back.
            // Example: (1,0) rotated 90 degrees about the origin gives Y 1 and a tiny nonzero X,
            // about 6e-17, because the cosine of the converted angle isn't exactly 0.
            result.X = (float)(cos * (double)(point.X - center.X) - sin * (double)(point.Y - center.Y) + (double)center.X);
            result.Y = (float)(sin * (double)(point.X - center.X) + cos * (double)(point.Y - center.Y) + (double)center.Y);
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint Rotate(this FloatPoint point, double degrees)
        {
            // Origin is the default (0,0), so this rotates about the coordinate origin.
            return point.RotateAround(degrees, FloatPoint.Origin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntPoint ToIntPoint(this FloatPoint point)
        {
            return IntPoint.Round(point);
        }

        /// <summary>
        /// This helper and the five below each forward directly to the matching System.Math call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Power(double value, double exponent)
        {
            return Math.Pow(value, exponent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float MaxOf(float first, float second)
        {
            return Math.Max(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static float MinOf(float first, float second)
        {
            return Math.Min(first, second);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double SquareRoot(double value)
        {
            return Math.Sqrt(value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Cosine(double radians)
        {
            return Math.Cos(radians);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double Sine(double radians)
        {
            return Math.Sin(radians);
        }
    }
}

namespace Imaging
{
    /// <summary>
    /// Mirrors the IntPointExtensions helpers for float points, with all arithmetic done in float.
    /// </summary>
    public static class PointCollectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsPointInPolygon(this IList<FloatPoint> polygon, float x, float y)
        {
            bool inside = false;
            if (polygon.Count < 3)
            {
                return inside;
            }

            FloatPoint lower;
            FloatPoint upper;
            // Each vertex is copied through the FloatPoint constructor, so Bootstrap.Initialize
            // runs once per vertex plus once for this closing-edge start.
            FloatPoint previous = new FloatPoint(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
            for (int i = 0; i < polygon.Count; i++)
            {
                FloatPoint current = new FloatPoint(polygon[i].X, polygon[i].Y);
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

                // Same half-open crossing rule as IsPointInPolygonInt, evaluated in float with no
                // tolerance, so rounding decides the result for points on or very near an edge.
                if ((current.X < x) == (x <= previous.X) &&
                    (y - lower.Y) * (upper.X - lower.X) <
                    (upper.Y - lower.Y) * (x - lower.X))
                {
                    inside = !inside;
                }

                previous = current;
            }

            return inside;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatRect GetBounds(this IEnumerable<FloatPoint> points)
        {
            // Empty input returns FloatRect.Empty rather than a rect built from the seed extremes.
            if (!points.Any())
            {
                return FloatRect.Empty;
            }

            float minX = float.MaxValue;
            // float.MinValue is the most negative finite float, not the smallest positive one, so
            // any finite coordinate raises maxX and maxY.
            float maxX = float.MinValue;
            float minY = float.MaxValue;
            float maxY = float.MinValue;
            foreach (FloatPoint item in points)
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

            // Example: (1.5,2) and (4,-1) give X 1.5, Y -1, width 2.5, height 3.
            return new FloatRect(minX, minY, maxX - minX, maxY - minY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint GetCentroid(this IEnumerable<FloatPoint> points)
        {
            FloatPoint result = default(FloatPoint);
            int count = 0;
            foreach (FloatPoint item in points)
            {
                result.X += item.X;
                result.Y += item.Y;
                count++;
            }

            // Empty input divides by a zero count, which gives NaN coordinates.
            result.X /= count;
            result.Y /= count;
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRectangle(this IEnumerable<FloatPoint> points)
        {
            // Count() enumerates the whole sequence; GetBounds and the loop below enumerate it
            // again.
            if (points.Count() != 4)
            {
                return false;
            }

            // Corners must equal Top(), Right(), Bottom() and X exactly, so rounding noise in one
            // coordinate fails the check, as does any rectangle not aligned to the axes.
            FloatRect bounds = points.GetBounds();
            bool hasTopLeft = false;
            bool hasTopRight = false;
            bool hasBottomLeft = false;
            bool hasBottomRight = false;
            foreach (FloatPoint item in points)
            {
                if ((double)bounds.Top() == (double)item.Y)
                {
                    if (bounds.X == item.X)
                    {
                        hasTopLeft = true;
                    }

                    if ((double)bounds.Right() == (double)item.X)
                    {
                        hasTopRight = true;
                    }
                }

                if ((double)bounds.Bottom() == (double)item.Y)
                {
                    if (bounds.X == item.X)
                    {
                        hasBottomLeft = true;
                    }

                    if ((double)bounds.Right() == (double)item.X)
                    {
                        hasBottomRight = true;
                    }
                }
            }

            return hasTopLeft & hasTopRight & hasBottomLeft & hasBottomRight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<FloatPoint> RemoveNearby(this IEnumerable<FloatPoint> points, float minDistance)
        {
            float minDistanceSquared = minDistance * minDistance;
            List<FloatPoint> list = new List<FloatPoint>();
            foreach (FloatPoint item in points)
            {
                bool keep = true;
                foreach (FloatPoint kept in list)
                {
                    float dx = item.X - kept.X;
                    float dy = item.Y - kept.Y;
                    // Strict comparison of squared float distances: a point exactly minDistance
                    // away is kept, minDistance 0 keeps duplicates, and since each point is tested
                    // only against those already kept, the result depends on input order.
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
