/*
 * Small geometry value types and helpers. Ellipse can be built from the three distinct entries of
 * a 2x2 covariance matrix: its eigenvalues set the axis lengths and its eigenvector sets the
 * rotation. Pair holds two struct values with value equality. IntPoint stores integer coordinates
 * and is made from VMo points by ceiling, rounding or truncation; it also supports arithmetic with
 * UMB sizes and other IntPoints. PointExtensions adds clamping, negation and Euclidean distance on
 * top of IntPoint.
 */
using SkiaSharp;
using System;
using System.Linq;

namespace SOLNOZO
{
    public struct Ellipse
    {
        /// <summary>
        /// Centre of the ellipse; Fit copies its center argument here unchanged.
        /// </summary>
        public VMo HoQ;

        /// <summary>
        /// Axis sizes; Fit puts the major-axis length in Width and passes the minor-axis length to
        /// AGj.
        /// </summary>
        public bMh doR;

        /// <summary>
        /// Rotation in degrees; Fit converts its radian angle before storing it here.
        /// </summary>
        public float loy;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Ellipse(VMo center, bMh size, float angle = 0f)
        {
            g3U.X6TCvz();
            HoQ = center;
            doR = size;
            loy = angle;
        }

        /// <summary>
        /// Field-by-field copy (HoQ to qS2, doR to NSn, loy to TSz), so a round trip through BMF
        /// keeps all three values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static explicit operator Ellipse(BMF ellipse) => new Ellipse
        {
            HoQ = ellipse.qS2,
            doR = ellipse.NSn,
            loy = ellipse.TSz
        };

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static explicit operator BMF(Ellipse ellipse) => new BMF
        {
            qS2 = ellipse.HoQ,
            NSn = ellipse.doR,
            TSz = ellipse.loy
        };

        /// <summary>
        /// Only entries [0,0], [0,1] and [1,1] are read, so [1,0] has no effect and the matrix is
        /// treated as symmetric. Any shape other than 2x2 throws ArgumentException before anything
        /// is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Ellipse Fit(double[,] covMatrix, VMo center = default(VMo))
        {
            if (covMatrix.GetLength(0) != 2)
            {
                throw new System.ArgumentException("The array must be a 2x2 matrix. Different dimensions not supported.");
            }
            if (covMatrix.GetLength(1) != 2)
            {
                throw new System.ArgumentException("The array must be a 2x2 matrix. Different dimensions not supported.");
            }
            return Fit(covMatrix[0, 0], covMatrix[0, 1], covMatrix[1, 1], center);
        }

        /// <summary>
        /// Closed-form eigen decomposition of [[varianceX, covariance], [covariance, varianceY]].
        /// Example: 4, 0, 1 gives difference 3, sum 5, root 3, eigenvalues 4 and 1, and angle
        /// atan2(0, 6) = 0. The result is width 2*4 = 8, minor 1*4 = 4, angle 0 and success true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Ellipse Fit(double varianceX, double covariance, double varianceY, VMo center, out bool success)
        {
            Ellipse result = default(Ellipse);
            result.HoQ = center;

            double difference = varianceX - varianceY;
            double sum = varianceX + varianceY;
            // root is at least |difference|, so majorEigenvalue is never below minorEigenvalue.
            double root = System.Math.Sqrt(difference * difference + 4.0 * covariance * covariance);
            double majorEigenvalue = (sum + root) / 2.0;
            double minorEigenvalue = (sum - root) / 2.0;
            // When covariance is 0 and varianceY is larger, difference + root is 0 and Atan2(0, 0)
            // would give 0. The explicit PI/2 turns the major axis vertical instead: inputs 1, 0,
            // 4 give 90 degrees.
            double angle = (covariance == 0.0 && difference < 0.0) ? System.Math.PI / 2.0 : System.Math.Atan2(2.0 * covariance, difference + root);
            bMh value = default(bMh);
            // Each axis is four times the square root of its eigenvalue, which is two standard
            // deviations on each side of the centre.
            value.Width = (float)System.Math.Sqrt(majorEigenvalue) * 4f;
            value.AGj((float)System.Math.Sqrt(minorEigenvalue) * 4f);
            result.doR = value;
            result.loy = (float)(angle * 180.0 / System.Math.PI);
            // success is false when either eigenvalue is zero or negative. A negative
            // minorEigenvalue makes the Sqrt above NaN, so callers should check this flag before
            // using the size.
            success = majorEigenvalue > 0.0 && minorEigenvalue > 0.0;
            return result;
        }

        /// <summary>
        /// Same fit as the overload above, with the success flag thrown away.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Ellipse Fit(double varianceX, double covariance, double varianceY, VMo center = default(VMo))
        {
            return Fit(varianceX, covariance, varianceY, center, out bool _);
        }
    }

    public struct Pair<GML> where GML : struct
    {
        public GML yo4;

        public GML eod;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Pair(GML first, GML second)
        {
            g3U.X6TCvz();
            yo4 = first;
            eod = second;
        }

        /// <summary>
        /// Equal only when obj is a Pair of the same GML type and both components are equal in
        /// order, so (a,b) does not equal (b,a).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) => obj is Pair<GML> && yo4.Equals(((Pair<GML>)obj).yo4) && eod.Equals(((Pair<GML>)obj).eod);

        /// <summary>
        /// XOR of the component hashes gives (a,b) and (b,a) the same hash, and any pair with two
        /// equal components hashes to 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode() => yo4.GetHashCode() ^ eod.GetHashCode();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString() => $"({yo4},{eod})";
    }

    public struct IntPoint
    {
        private int x;

        private int y;

        public int X {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => x;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => x = value;
        }

        public int Y {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => y;
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set => y = value;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) => obj is IntPoint && this == (IntPoint)obj;

        /// <summary>
        /// XOR hash: (1,2) and (2,1) collide, and every point with x == y hashes to 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode() => x ^ y;

        /// <summary>
        /// Rounds each coordinate up, so 1.2 becomes 2 and -1.7 becomes -1. The checked cast throws
        /// OverflowException for values outside the int range.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint uoO(VMo point)
        {
            int c = checked((int)System.Math.Ceiling(point.X));
            int b = checked((int)System.Math.Ceiling(point.Y));
            return new IntPoint(c, b);
        }

        /// <summary>
        /// Math.Round without a mode rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint Wog(VMo point)
        {
            int c = checked((int)System.Math.Round(point.X));
            int b = checked((int)System.Math.Round(point.Y));
            return new IntPoint(c, b);
        }

        /// <summary>
        /// The plain cast truncates toward zero, so -1.7 becomes -1 and 1.7 becomes 1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint ooY(VMo point)
        {
            int c = checked((int)point.X);
            int b = checked((int)point.Y);
            return new IntPoint(c, b);
        }

        /// <summary>
        /// Adds Width to X and iG5() to Y. Mo0 below subtracts the same two values.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint Qoa(IntPoint point, UMB size) => new IntPoint(point.X + size.Width, point.Y + size.iG5());

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint xoN(IntPoint left, IntPoint right) => new IntPoint(left.X + right.X, left.Y + right.Y);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint Mo0(IntPoint point, UMB size) => new IntPoint(point.X - size.Width, point.Y - size.iG5());

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint operator +(IntPoint point, UMB size) => Qoa(point, size);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint operator +(IntPoint left, IntPoint right) => xoN(left, right);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint operator -(IntPoint point, UMB size) => Mo0(point, size);

        /// <summary>
        /// Compares X first and returns early; Equals goes through this operator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool operator ==(IntPoint left, IntPoint right)
        {
            if (left.X != right.X)
            {
                return false;
            }
            return left.Y == right.Y;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool operator !=(IntPoint left, IntPoint right)
        {
            if (left.X != right.X)
            {
                return true;
            }
            return left.Y != right.Y;
        }

        /// <summary>
        /// Copies X and Y into the two UMB constructor arguments in that order.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static explicit operator UMB(IntPoint point) => new UMB(point.X, point.Y);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static implicit operator VMo(IntPoint point) => new VMo(point.X, point.Y);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IntPoint(UMB size)
        {
            g3U.X6TCvz();
            x = size.Width;
            y = size.iG5();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IntPoint(int x, int y)
        {
            g3U.X6TCvz();
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// True only when both coordinates are 0, the same state as default(IntPoint) and RoB.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public bool ooL()
        {
            if (x == 0)
            {
                return y == 0;
            }
            return false;
        }

        /// <summary>
        /// Changes this instance in place. Because IntPoint is a struct, calling it on a copy, such
        /// as a value read from a property, leaves the source unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void dot(int dx, int dy)
        {
            x += dx;
            y += dy;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString() => $"({x},{y})";

        /// <summary>
        /// Never assigned in this struct, so it keeps the default value (0,0).
        /// </summary>
        public static readonly IntPoint RoB;
    }

    public static class PointExtensions
    {
        /// <summary>
        /// Clamps each coordinate to the inclusive range 0 to Width or 0 to iG5(). For example,
        /// (-5, 300) with size (200, 100) gives (0, 100). If a bound is negative, Min wins and the
        /// result takes that negative bound.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint DoZ(this IntPoint point, UMB size)
        {
            IntPoint result = default(IntPoint);
            result.X = System.Math.Min(System.Math.Max(0, point.X), size.Width);
            result.Y = System.Math.Min(System.Math.Max(0, point.Y), size.iG5());
            return result;
        }

        /// <summary>
        /// Clamps X to bounds.X..bounds.iwZ() and Y to bounds.Y..bounds.rwr(), both ends inclusive.
        /// Max is applied before Min, so when a lower bound exceeds its upper bound the upper bound
        /// is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint GoD(this IntPoint point, PixelRect bounds)
        {
            IntPoint result = default(IntPoint);
            result.X = System.Math.Min(System.Math.Max(bounds.X, point.X), bounds.iwZ());
            result.Y = System.Math.Min(System.Math.Max(bounds.Y, point.Y), bounds.rwr());
            return result;
        }

        /// <summary>
        /// Returns a new point with both coordinates negated; the input point is not changed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IntPoint Aox(this IntPoint point)
        {
            IntPoint result = default(IntPoint);
            result.X = -point.X;
            result.Y = -point.Y;
            return result;
        }

        /// <summary>
        /// Euclidean distance, for example (0,0) to (3,4) gives sqrt(25) = 5. The squared
        /// differences are summed as int and converted to double only for Sqrt.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static double joJ(this IntPoint point, IntPoint other) => System.Math.Sqrt((point.X - other.X) * (point.X - other.X) + (point.Y - other.Y) * (point.Y - other.Y));
    }
}
