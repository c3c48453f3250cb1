/*
 * Extension methods that derive new Point2I values from an existing one: negation, clamping into a
 * size or a rectangle, and Euclidean distance to another point. None of them alters its input;
 * each fills a fresh default point and returns it.
 */
using System;
using System.Runtime.CompilerServices;

namespace cq
{
    public static class Point2IExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Negate(this Point2I b)
        {
            Point2I a = default(Point2I);
            a.X = -b.X;
            a.Y = -b.Y;
            return a;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I ClampToSize(this Point2I b, QGw clr)
        {
            Point2I a = default(Point2I);
            // Both bounds are inclusive. With Width 10, X = -3 becomes 0 and X = 15 becomes 10.
            a.X = Math.Min(Math.Max(0, b.X), clr.Width);
            a.Y = Math.Min(Math.Max(0, b.Y), clr.Q1m());
            return a;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I ClampToRect(this Point2I b, dGN fillRect)
        {
            Point2I a = default(Point2I);
            a.X = Math.Min(Math.Max(fillRect.X, b.X), fillRect.r3i());
            a.Y = Math.Min(Math.Max(fillRect.Y, b.Y), fillRect.M3I());
            return a;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double Distance(this Point2I b, Point2I a)
        {
            // Example: from (0,0) to (3,4) gives sqrt(9 + 16) = 5.
            return Math.Sqrt((b.X - a.X) * (b.X - a.X) + (b.Y - a.Y) * (b.Y - a.Y));
        }
    }
}
