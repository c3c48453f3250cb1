/*
 * Holds a mutable point with two float coordinates, with arithmetic against float and integer
 * sizes, exact equality, hashing and culture-aware text. The + and - operators pass through the
 * internal Offset, Inset, OffsetByDimensions and InsetByDimensions helpers into the public
 * AddSize, SubtractSize, AddDimensions and SubtractDimensions methods, so editing those four
 * methods changes the operators too. Equality runs the other way: Equals calls ValuesEqual, which
 * calls ==. Only the two-argument constructor calls Bootstrap.Initialize; default(FloatPoint), new
 * FloatPoint() and Origin never run it.
 */
using System;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace Imaging
{
    public struct FloatPoint
    {
        private float x;

        private float y;

        /// <summary>
        /// Never assigned, so it holds the default (0, 0); PointMath.Rotate uses it as its pivot.
        /// </summary>
        public static readonly FloatPoint Origin;

        public float X
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return x;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                x = value;
            }
        }

        public float Y
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return y;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                y = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsZero()
        {
            // The float is widened to double before comparing, so both +0 and -0 count as zero,
            // and NaN never does.
            if (x == 0.0)
            {
                return y == 0.0;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint AddSize(FloatPoint point, FloatSize size)
        {
            return new FloatPoint(point.X + size.Width, point.Y + size.Height());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint SubtractSize(FloatPoint point, FloatSize size)
        {
            return new FloatPoint(point.X - size.Width, point.Y - size.Height());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint AddDimensions(FloatPoint point, IntSize size)
        {
            return new FloatPoint(point.X + size.Width, point.Y + size.GetHeight());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint SubtractDimensions(FloatPoint point, IntSize size)
        {
            return new FloatPoint(point.X - size.Width, point.Y - size.GetHeight());
        }

        /// <summary>
        /// Chain is + → Offset → AddSize; the other three operators follow the same two-step
        /// pattern through their own helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint operator +(FloatPoint point, FloatSize size)
        {
            return Offset(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint operator -(FloatPoint point, FloatSize size)
        {
            return Inset(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint operator +(FloatPoint point, IntSize size)
        {
            return OffsetByDimensions(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FloatPoint operator -(FloatPoint point, IntSize size)
        {
            return InsetByDimensions(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(FloatPoint left, FloatPoint right)
        {
            // Exact float comparison: values that differ only by rounding error are unequal, and a
            // NaN coordinate makes a point unequal even to itself.
            if (left.X == right.X)
            {
                return left.Y == right.Y;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(FloatPoint left, FloatPoint right)
        {
            // Written as the exact negation of ==, so for every pair, NaN coordinates included,
            // exactly one of == and != is true.
            if (left.X == right.X)
            {
                return !(left.Y == right.Y);
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FloatPoint(float x, float y)
        {
            // Runs on every call of this constructor, including the per-vertex copies in
            // IsPointInPolygon, but not for the default(FloatPoint) results that the extension
            // methods fill in field by field.
            Bootstrap.Initialize();
            this.x = x;
            this.y = y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (obj is FloatPoint)
            {
                // Only a boxed FloatPoint is unboxed; any other type, or null, is unequal.
                return ValuesEqual(this, (FloatPoint)obj);
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Each coordinate is truncated toward zero before the XOR, so (1.2, 3.9) and (1.7,
            // 3.1) both hash to 1 ^ 3 = 2, and (x, y) collides with (y, x). Equal points always
            // share a hash because == compares the same fields.
            return (int)x ^ (int)y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The format text is fetched from StringResources by id, and each coordinate is
            // formatted first with the current culture, so its decimal separator follows that
            // culture; x fills the first argument and y the second.
            return (string)FormatString(StringResources.Lookup(9478), x.ToString((IFormatProvider)CurrentCulture()), y.ToString((IFormatProvider)CurrentCulture()));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FloatPoint Offset(FloatPoint point, FloatSize size)
        {
            return AddSize(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FloatPoint Inset(FloatPoint point, FloatSize size)
        {
            return SubtractSize(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FloatPoint OffsetByDimensions(FloatPoint point, IntSize size)
        {
            return AddDimensions(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static FloatPoint InsetByDimensions(FloatPoint point, IntSize size)
        {
            return SubtractDimensions(point, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ValuesEqual(FloatPoint left, FloatPoint right)
        {
            // Deferring to == keeps Equals and the operator from ever disagreeing.
            return left == right;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CurrentCulture()
        {
            return CultureInfo.CurrentCulture;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatString(object format, object first, object second)
        {
            return string.Format((string)format, first, second);
        }
    }
}
