/*
 * An integer 2D point with value semantics. It can be built from two ints, from one int whose low
 * and high 16-bit halves hold the coordinates, from an mfs, or by rounding a PointF in three ways.
 * Arithmetic with mfs uses Width for X and LjH() for Y, the same as PointF does, and equality,
 * hashing and formatting work on the raw x and y fields.
 */
using System;

namespace mp
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1066:ImplementIEquatableCorrectly", Justification = "<Pending>")]
    public struct Point
    {
        private int x;
        private int y;


        public static readonly Point Empty = default(Point);


        /// <summary>
        /// The checked casts throw OverflowException when a rounded coordinate is NaN or outside
        /// the int range; for example Ceiling(1.2, -1.7) gives (2, -1).
        /// </summary>
        public static Point Ceiling(PointF point)
        {
            int x = checked((int)Math.Ceiling(point.X));
            int y = checked((int)Math.Ceiling(point.Y));
            return new Point(x, y);
        }

        public static Point Round(PointF point)
        {
            // Math.Round sends midpoints to the even neighbour, so 2.5 becomes 2 and 3.5 becomes
            // 4.
            int x = checked((int)Math.Round(point.X));
            int y = checked((int)Math.Round(point.Y));
            return new Point(x, y);
        }

        public static Point Truncate(PointF point)
        {
            // The cast drops the fraction toward zero, so -1.7 becomes -1, where Ceiling also
            // gives -1 but Round gives -2.
            int x = checked((int)point.X);
            int y = checked((int)point.Y);
            return new Point(x, y);
        }


        public static Point Add(Point point, mfs size)
        {
            return new Point(point.X + size.Width, point.Y + size.LjH());
        }

        public static Point Add(Point pt1, Point pt2)
        {
            return new Point(pt1.X + pt2.X, pt1.Y + pt2.Y);
        }

        public static Point Subtract(Point point, mfs size)
        {
            return new Point(point.X - size.Width, point.Y - size.LjH());
        }


        public static Point operator +(Point pt, mfs sz)
        {
            return Point.Add(pt, sz);
        }

        public static Point operator +(Point pt1, Point pt2)
        {
            return Point.Add(pt1, pt2);
        }
        public static Point operator -(Point pt, mfs sz)
        {
            return Point.Subtract(pt, sz);
        }

        public static bool operator ==(Point left, Point right)
        {
            return left.X == right.X && left.Y == right.Y;
        }

        public static bool operator !=(Point left, Point right)
        {
            return !(left == right);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static explicit operator mfs(Point p)
        {
            return new mfs(p.X, p.Y);
        }

        /// <summary>
        /// Every int converts to float, but a magnitude above 16777216 may lose its low bits.
        /// </summary>
        public static implicit operator PointF(Point p)
        {
            return new PointF(p.X, p.Y);
        }

        public Point(int dw)
        {
            // The low word is sign-extended, so X ranges -32768..32767 like Y.
            x = unchecked((short)(dw & 0xffff));

            // The shift is arithmetic, so the high word keeps its sign as well: dw = 0x0001FFFF
            // gives X = -1 and Y = 1.
            this.y = dw >> 16;
        }

        public Point(mfs mf)
        {
            x = mf.Width;
            this.y = mf.LjH();
        }

        public Point(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public bool IsEmpty
        {
            get
            {
                // Matches Empty, which is default(Point) with both coordinates zero.
                return x == 0 && y == 0;
            }
        }

        public int X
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
        public int Y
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


        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "<Pending>")]
        public override bool Equals(object obj)
        {
            return obj is Point && this == (Point)obj;
        }


        public override int GetHashCode()
        {
            // Points such as (1, 2) and (2, 1) collide, and any (v, v) hashes to 0.
            return x ^ y;
        }

        /// <summary>
        /// Changes this value in place, so calling it on a copy, such as a property result, leaves
        /// the original unchanged.
        /// </summary>
        public void Offset(int dx, int dy)
        {
            x += dx;
            y += dy;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "format", Justification = "string is C-appendix and unstable")]
        public override string ToString()
        {
            return string.Format(B6X.rmQz(41766), x, y);
        }
    }
}
