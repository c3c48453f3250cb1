using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    ///     A point with integer coordinates (similar to System.Drawing.Point)
    /// </summary>
    public struct Point2I
    {
        /// <summary>
        ///     X coordinate
        /// </summary>
        private int x;

        /// <summary>
        ///     Y coordinate
        /// </summary>
        private int y;

        /// <summary>
        ///     A zero-size point
        /// </summary>
        public static readonly Point2I Empty = default(Point2I);

        /// <summary>
        ///     Constructs a point with specified coordinates
        /// </summary>
        /// <param name="x">X coordinate</param>
        /// <param name="y">Y coordinate</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2I(int x, int y)
        {
            vCe.mmEtMz();
            this.x = x;
            this.y = y;
        }

        /// <summary>
        ///     A factory that creates a point by rounding up the specified Size values
        /// </summary>
        /// <param name="size"> Size value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Ceiling(MGf size)
        {
            // checked turns a ceiling outside the int range into an OverflowException instead of a
            // wrapped value; 2.1 becomes 3 and -2.9 becomes -2.
            int px = checked((int)Math.Ceiling(size.X));
            int py = checked((int)Math.Ceiling(size.Y));
            return new Point2I(px, py);
        }

        /// <summary>
        ///     A factory that creates a point by rounding of the specified Size values
        /// </summary>
        /// <param name="size"> Size value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Round(MGf size)
        {
            // Math.Round with no mode rounds halves to even, so 2.5 gives 2 and 3.5 gives 4;
            // values outside int range throw OverflowException under checked.
            int px = checked((int)Math.Round(size.X));
            int py = checked((int)Math.Round(size.Y));
            return new Point2I(px, py);
        }

        /// <summary>
        ///     A factory that creates a point from the specified Size values (truncates)
        /// </summary>
        /// <param name="size">Size value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Truncate(MGf size)
        {
            // The cast drops the fraction toward zero, so 2.9 gives 2 and -2.9 gives -2; checked
            // makes out-of-range values throw instead of wrapping.
            int px = checked((int)size.X);
            int py = checked((int)size.Y);
            return new Point2I(px, py);
        }

        /// <summary>
        ///     Adds specfied size to this point
        /// </summary>
        /// <param name="point"></param>
        /// <param name="extents"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Add(Point2I point, QGw extents)
        {
            // The second component of the size comes from Q1m() rather than a property; the sums
            // are unchecked, so they wrap on int overflow.
            return new Point2I(point.X + extents.Width, point.Y + extents.Q1m());
        }

        /// <summary>
        ///     Adds one point to another
        /// </summary>
        /// <param name="a">Point</param>
        /// <param name="b">Point</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Add(Point2I a, Point2I b)
        {
            // Component-wise sum with no overflow check, so int.MaxValue plus 1 wraps to
            // int.MinValue.
            return new Point2I(a.X + b.X, a.Y + b.Y);
        }

        /// <summary>
        ///     Subtracts specified size from this point
        /// </summary>
        /// <param name="point"> Point</param>
        /// <param name="extents"> Size</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I Subtract(Point2I point, QGw extents)
        {
            // Mirrors Add for sizes: the Width and Q1m() components are subtracted and wrap on
            // overflow.
            return new Point2I(point.X - extents.Width, point.Y - extents.Q1m());
        }

        /// <summary>
        ///     Adds a Size to a Point
        /// </summary>
        /// <param name="a">Point</param>
        /// <param name="b">Size</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I operator +(Point2I a, QGw b)
        {
            return Add(a, b);
        }

        /// <summary>
        ///     Adds a Point to a Point
        /// </summary>
        /// <param name="a">Point</param>
        /// <param name="b">Point</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I operator +(Point2I a, Point2I b)
        {
            return Add(a, b);
        }

        /// <summary>
        ///     Subtracts a Size to a Point
        /// </summary>
        /// <param name="a">Point</param>
        /// <param name="b">Size</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point2I operator -(Point2I a, QGw b)
        {
            // There is no Point2I minus Point2I operator; only a size can be subtracted.
            return Subtract(a, b);
        }

        /// <summary>
        ///     Determines if two points are equal
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(Point2I a, Point2I b)
        {
            // Equal only when both coordinates match; the default point equals Empty.
            if (a.X != b.X)
            {
                return false;
            }

            return a.Y == b.Y;
        }

        /// <summary>
        ///     Determines if two points are not equal
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(Point2I a, Point2I b)
        {
            // Exact negation of ==, kept consistent so a != b is always !(a == b).
            if (a.X != b.X)
            {
                return true;
            }

            return a.Y != b.Y;
        }

        /// <summary>
        ///     Explicit cast of point to size
        /// </summary>
        /// <param name="a"> Point value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator QGw(Point2I a)
        {
            // Copies coordinates unchanged; explicit because a point and a size mean different
            // things.
            return new QGw(a.X, a.Y);
        }

        /// <summary>
        ///     Implicit cast of a Point to PointD
        /// </summary>
        /// <param name="a">Point value</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator MGf(Point2I a)
        {
            // Implicit because every int coordinate converts to MGf without a cast.
            return new MGf(a.X, a.Y);
        }

        /// <summary>
        ///     Creates a point with existing size
        /// </summary>
        /// <param name="size"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point2I(QGw size)
        {
            // Takes the second coordinate from Q1m(), matching how Add and Subtract read a size.
            vCe.mmEtMz();
            x = size.Width;
            y = size.Q1m();
        }

        /// <summary>
        ///     Determines whether this point is zero size
        /// </summary>
        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True only at the origin, so this equals comparing with Empty.
                if (x != 0)
                {
                    return false;
                }

                return y == 0;
            }
        }

        /// <summary>
        ///     X coordinate property
        /// </summary>
        public int X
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

        /// <summary>
        ///     Y coordinate property
        /// </summary>
        public int Y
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

        /// <summary>
        ///     Standard equality test 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // A boxed value of another type, or null, is never equal.
            if (!(obj is Point2I))
            {
                return false;
            }

            return this == (Point2I)obj;
        }

        /// <summary>
        ///     Standard override
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // XOR makes (a,b) and (b,a) collide, and every point with x equal to y hashes to 0;
            // this matches == because equal points hash alike.
            return x ^ y;
        }

        /// <summary>
        ///     Offsets the point
        /// </summary>
        /// <param name="dx"> Spatial width</param>
        /// <param name="dy"> Spatial height</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Offset(int dx, int dy)
        {
            // Changes this instance in place; on a copy held in a readonly field or returned by a
            // property the change is lost.
            x += dx;
            y += dy;
        }

        /// <summary>
        ///     Standard override
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The doubled braces print literal braces, so (3,4) becomes {X=3,Y=4}.
            return $"{{X={x},Y={y}}}";
        }
    }
}
