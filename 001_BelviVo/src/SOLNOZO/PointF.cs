/*
 * A mutable point with float coordinates. It can be offset by a SizeF or Size through static
 * methods or the matching + and - operators, compared by exact coordinates and formatted with the
 * current culture. Equality, hashing and emptiness all read the same two backing fields, so a
 * default-constructed point equals Empty.
 */
using System.Globalization;

namespace SOLNOZO
{
    public struct PointF
    {
        private float x;
        private float y;
        /// <summary>
        /// Because it is default(PointF), Empty is (0, 0), and IsEmpty holds for any point at the
        /// origin, not just for this field.
        /// </summary>
        public static readonly PointF Empty = default(PointF);
        public float X
        {
            get
            {
                return x;
            }
            set
            {
                x = value;
            }
        }

        public float Y
        {
            get
            {
                return y;
            }
            set
            {
                y = value;
            }
        }

        public static PointF Add(PointF point, SizeF size)
        {
            // Each axis is offset separately: (1, 2) plus a size of width 3 and height 4 gives (4,
            // 6), and the point passed in keeps its own value because structs are passed by value.
            return new PointF(point.X + size.Width, point.Y + size.GetHeight());
        }

        public static PointF Subtract(PointF point, SizeF size)
        {
            return new PointF(point.X - size.Width, point.Y - size.GetHeight());
        }

        public static PointF Add(PointF point, Size size)
        {
            return new PointF(point.X + size.Width, point.Y + size.GetHeight());
        }

        public static PointF Subtract(PointF point, Size size)
        {
            return new PointF(point.X - size.Width, point.Y - size.GetHeight());
        }

        public static PointF operator +(PointF point, SizeF size)
        {
            return Add(point, size);
        }

        public static PointF operator -(PointF point, SizeF size)
        {
            return Subtract(point, size);
        }

        public static PointF operator +(PointF point, Size size)
        {
            return Add(point, size);
        }

        public static PointF operator -(PointF point, Size size)
        {
            return Subtract(point, size);
        }

        public static bool operator ==(PointF left, PointF right)
        {
            if (left.X == right.X)
            {
                return left.Y == right.Y;
            }

            return false;
        }

        /// <summary>
        /// Computes the negation of == without calling it: a differing X answers true at once,
        /// otherwise the result depends only on Y.
        /// </summary>
        public static bool operator !=(PointF left, PointF right)
        {
            if (left.X == right.X)
            {
                return left.Y != right.Y;
            }

            return true;
        }

        public PointF(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public bool IsEmpty()
        {
            if (x == 0.0)
            {
                return y == 0.0;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is PointF)
            {
                return this == (PointF)obj;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Each coordinate is truncated toward zero before the XOR, so (1.2, 3.9) and (1.8,
            // 3.1) both hash to 1 ^ 3 = 2, while points that compare equal always share a hash.
            return (int)x ^ (int)y;
        }

        public override string ToString()
        {
            // The format string is looked up in StringTable and receives X and Y, each already
            // formatted with the current culture, as its arguments.
            return string.Format(StringTable.Get(36846), x.ToString(CultureInfo.CurrentCulture), y.ToString(CultureInfo.CurrentCulture));
        }
    }
}
