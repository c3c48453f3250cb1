/*
 * Value-returning mb0 arithmetic covers scaling by powers, truncation to zH5, clamping into a size
 * or a Wb8 box, negation, addition, subtraction, Euclidean distance and rotation in degrees. Each
 * of these public methods builds a fresh result and leaves its argument untouched. Several
 * delegate to small internal wrappers over Math (bt3, btj, lt2, at8, Ktp) or to Wt7 and Ctz.
 */
using System;
namespace nP {
    public static class PointMath {
        /// <summary>
        /// Read only by VtG, which reports whether it is null.
        /// </summary>
        static internal Object vtJ;
        /// <summary>
        /// Multiplies both coordinates by factor raised to exponent. The defaults double the point,
        /// exponent 3 with factor 2 multiplies by 8, and a negative exponent shrinks the point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 OZx(this mb0 point, int exponent = 1, double factor = 2) {
            var scale = (Single)Math.Pow(factor, exponent);
            var result = default(mb0);
            result.X = point.X * scale;
            result.Y = point.Y * scale;
            return result;
        }
        /// <summary>
        /// Inverse of OZx: the scale is 1 / factor^exponent via bt3, so (8,4) with exponent 2
        /// becomes (2,1).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 JZV(this mb0 point, int exponent = 1, double factor = 2) {
            var scale = (Single)(1d / bt3(factor, exponent));
            var result = default(mb0);
            result.X = point.X * scale;
            result.Y = point.Y * scale;
            return result;
        }
        /// <summary>
        /// The cast truncates toward zero, so -1.7 becomes -1 and 2.9 becomes 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zH5 MZe(this mb0 point) {
            var result = default(zH5);
            result.X = (int)point.X;
            result.Y = (int)point.Y;
            return result;
        }
        /// <summary>
        /// Clamps X into [0, size.Width] and Y into [0, size.KJu()], applying the lower bound
        /// first. If an upper bound is below 0, the result equals that bound.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 CZn(this mb0 point, ibc size) {
            var result = default(mb0);
            result.X = lt2(btj(0f, point.X), size.Width);
            result.Y = lt2(Math.Max(0f, point.Y), size.KJu());
            return result;
        }
        /// <summary>
        /// Clamps from the box's X and Y up to Iox() and uoI(). A point (12,-3) in a box starting
        /// at (0,0) with Iox() 10 and uoI() 5 gives (10,0).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 nZI(this mb0 point, Wb8 bounds) {
            var result = default(mb0);
            result.X = lt2(btj(bounds.X, point.X), bounds.Iox());
            result.Y = lt2(btj(bounds.Y, point.Y), bounds.uoI());
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 bZH(this mb0 point) {
            var result = default(mb0);
            result.X = -point.X;
            result.Y = -point.Y;
            return result;
        }
        /// <summary>
        /// Component-wise sum; JZ0 below is the matching difference and bZH the negation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 KZf(this mb0 point, mb0 other) {
            var result = default(mb0);
            result.X = point.X + other.X;
            result.Y = point.Y + other.Y;
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 JZ0(this mb0 point, mb0 other) {
            var result = default(mb0);
            result.X = point.X - other.X;
            result.Y = point.Y - other.Y;
            return result;
        }
        /// <summary>
        /// The differences are squared in single precision before Math.Sqrt widens the result to
        /// double.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double zZz(this mb0 point, mb0 other) {
            var distance = Math.Sqrt((point.X - other.X) * (point.X - other.X) + (point.Y - other.Y) * (point.Y - other.Y));
            return distance;
        }
        /// <summary>
        /// Rotates about center by angle degrees, with the constant converting to radians, turning
        /// +X toward +Y for positive angles. (1,0) rotated 90 around the origin gives (0,1) up to
        /// rounding in the cosine.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 SME(this mb0 point, double angle, mb0 center) {
            var radians = angle * 0.017453292519943295;
            var cos = at8(radians);
            var sin = Ktp(radians);
            var result = default(mb0);
            result.X = (Single)(cos * (point.X - center.X) - sin * (point.Y - center.Y) + center.X);
            result.Y = (Single)(sin * (point.X - center.X) + cos * (point.Y - center.Y) + center.Y);
            return result;
        }

        /// <summary>
        /// Rotates about the fixed point mb0.lMR, routed through Wt7 to SME.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static mb0 vMD(this mb0 point, double angle) {
            var result = Wt7(point, angle, mb0.lMR);
            return result;
        }
        /// <summary>
        /// Converts through Ctz to zH5.iZb rather than through the truncating cast in MZe.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static zH5 dMX(this mb0 point) {
            var result = Ctz(point);
            return result;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Boolean VtG() =>
            vtJ == null;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Double bt3(Double value, Double power) =>
            Math.Pow(value, power);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Single btj(Single first, Single second) =>
            Math.Max(first, second);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Single lt2(Single first, Single second) =>
            Math.Min(first, second);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Double at8(Double value) =>
            Math.Cos(value);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Double Ktp(Double value) =>
            Math.Sin(value);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static mb0 Wt7(mb0 point, Double angle, mb0 center) =>
            SME(point, angle, center);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static zH5 Ctz(mb0 point) =>
            zH5.iZb(point);
    }
}
