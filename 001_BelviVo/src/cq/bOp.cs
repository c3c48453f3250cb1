using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    /// Distances between points with integer coordinates.
    /// </summary>
    public static class bOp
    {
        /// <summary>Straight-line distance from a to b</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double w4C(Point2I a, Point2I b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            return Math.Sqrt(dx * dx + dy * dy);
        }
    }
}
