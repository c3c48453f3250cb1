using System;
using System.Runtime.CompilerServices;

namespace nP
{
    /// <summary>
    /// Implements static methods on vector
    /// </summary>
    public static class IntVectorExtensions
    {
        /// <summary>
        /// Clips this object to a given boundary
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Clip(this IntVector value, MbK size)
        {
            IntVector result = default(IntVector);
            // Max is applied before Min, so when size.Width is negative the result is size.Width.
            // Example: X=-5 with width 10 gives 0, X=15 gives 10; the upper bound is inclusive.
            result.X = Math.Min(Math.Max(0, value.X), size.Width);
            result.Y = Math.Min(Math.Max(0, value.Y), size.cJ6());
            return result;
        }

        /// <summary>
        /// Clips this object to a given boundary
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Clip(this IntVector value, Tbt bounds)
        {
            IntVector result = default(IntVector);
            // Lower bound bounds.X is applied first and the upper limit last, so the upper limit
            // wins if the two cross.
            result.X = Math.Min(Math.Max(bounds.X, value.X), bounds.SMK());
            result.Y = Math.Min(Math.Max(bounds.Y, value.Y), bounds.SMx());
            return result;
        }

        /// <summary>
        /// Negates the values of this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Negate(this IntVector value)
        {
            IntVector result = default(IntVector);
            result.X = -value.X;
            result.Y = -value.Y;
            return result;
        }

        /// <summary>
        /// Calculates the distance between two points
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DistanceTo(this IntVector first, IntVector second)
        {
            // Differences and squares are computed in int before the conversion to double, so the
            // result holds only while the sum of squares fits in an int.
            return Math.Sqrt((double)((first.X - second.X) * (first.X - second.X) + (first.Y - second.Y) * (first.Y - second.Y)));
        }
    }
}
