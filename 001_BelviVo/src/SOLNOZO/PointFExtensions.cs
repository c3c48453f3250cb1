/*
 * Derives new PointF values from a single point: scaling by a power of a factor, clamping into a
 * size or a rectangle, negation, pointwise sums and differences, Euclidean distance, and rotation
 * about a center or the origin. Each method returns a new point and leaves its input unchanged.
 */
using System;
using System.Linq;

namespace SOLNOZO
{
    public static class PointFExtensions
    {
        public static PointF ScaleUp(this PointF point, int steps = 1, double factor = 2d)
        {
            // The scale is factor raised to steps, so the defaults double the point, and steps 3
            // gives 8, turning (10, 5) into (80, 40); a negative steps shrinks the point instead.
            float scale = (float)Math.Pow(factor, steps);
            return new PointF(point.X * scale, point.Y * scale);
        }

        public static PointF ScaleDown(this PointF point, int steps = 1, double factor = 2d)
        {
            // Uses the reciprocal of factor^steps, so the defaults halve the point: (10, 5)
            // becomes (5, 2.5).
            float scale = (float)(1.0 / Math.Pow(factor, steps));
            return new PointF(point.X * scale, point.Y * scale);
        }

        public static Point ToPoint(this PointF point)
        {
            // The casts truncate toward zero, so (2.7, -2.7) becomes (2, -2).
            return new Point((int)point.X, (int)point.Y);
        }

        public static PointF ClampTo(this PointF point, SizeF size)
        {
            // Each axis is first raised to 0 and then capped at the size, so (-3, 12) inside a 10
            // by 10 size becomes (0, 10).
            return new PointF(Math.Min(Math.Max(0f, point.X), size.Width), Math.Min((float)Math.Max(0f, point.Y), size.GetHeight()));
        }

        public static PointF ClampTo(this PointF point, RectangleF bounds)
        {
            return new PointF(Math.Min(Math.Max(bounds.X, point.X), bounds.GetRight()), Math.Min((float)Math.Max(bounds.Y, point.Y), bounds.GetBottom()));
        }

        public static PointF Negate(this PointF point)
        {
            return new PointF(-point.X, -point.Y);
        }

        public static PointF Plus(this PointF point, PointF other)
        {
            return new PointF(point.X + other.X, point.Y + other.Y);
        }

        public static PointF Minus(this PointF point, PointF other)
        {
            return new PointF(point.X - other.X, point.Y - other.Y);
        }

        public static double DistanceTo(this PointF point, PointF other)
        {
            // The squared differences are summed in float, and Math.Sqrt then widens that sum to
            // double; (0, 0) to (3, 4) gives 5.
            return Math.Sqrt((point.X - other.X) * (point.X - other.X) + (point.Y - other.Y) * (point.Y - other.Y));
        }

        public static PointF RotateAround(this PointF point, double degrees, PointF center)
        {
            // The constant is pi / 180. The offset from center is put through the standard 2D
            // rotation matrix and center is added back, so rotating (2, 1) by 90 degrees about (1,
            // 1) gives about (1, 2).
            double radians = degrees * 0.017453292519943295;
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            return new PointF((float)(cos * (point.X - center.X) - sin * (point.Y - center.Y) + center.X), (float)(sin * (point.X - center.X) + cos * (point.Y - center.Y) + center.Y));
        }

        public static PointF Rotate(this PointF point, double degrees)
        {
            return point.RotateAround(degrees, PointF.Empty);
        }

        public static Point AsPoint(this PointF point)
        {
            return Point.FromPointF(point);
        }
    }
}
