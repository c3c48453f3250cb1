/*
 * A single-precision 2D point shaped like Point. It can be offset by a FloatSize, using Width and
 * qjd() for the Y part, or by an mfs, using Width and LjH(). Equality compares exact coordinate
 * values, while hashing truncates them to ints. Text output formats each coordinate with the
 * current culture before both go into the shared format string.
 */
using System;
using System.Globalization;

namespace mp
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1066:ImplementIEquatableCorrectly", Justification = "Point is a struct")]
    public partial struct PointF
    {
        float x;
        float y;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static PointF Add(PointF point, FloatSize s)
        {
            // Plain float addition, so precision is lost when the operands differ greatly in
            // magnitude.
            return new PointF(point.X + s.Width, point.Y + s.qjd());
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static PointF Subtract(PointF point, FloatSize s)
        {
            return new PointF(point.X - s.Width, point.Y - s.qjd());
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static PointF Add(PointF point, mfs size)
        {
            // The mfs components are widened to float before the addition.
            return new PointF(point.X + size.Width, point.Y + size.LjH());
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2225:OperatorOverloadsHaveNamedAlternates", Justification = "<Pending>")]
        public static PointF Subtract(PointF point, mfs size)
        {
            return new PointF(point.X - size.Width, point.Y - size.LjH());
        }


        public static PointF operator +(PointF pt, FloatSize sz)
        {
            return PointF.Add(pt, sz);
        }
        public static PointF operator -(PointF pt, FloatSize sz)
        {
            return PointF.Subtract(pt, sz);
        }
        public static PointF operator +(PointF pt, mfs sz)
        {
            return PointF.Add(pt, sz);
        }
        public static PointF operator -(PointF pt, mfs sz)
        {
            return PointF.Subtract(pt, sz);
        }
        public static bool operator ==(PointF left, PointF right)
        {
            // Widening to double is exact, so this gives the same result as a float comparison; a
            // NaN coordinate makes a point unequal even to itself.
            return (double)left.X == right.X && (double)left.Y == right.Y;
        }

        public static bool operator !=(PointF left, PointF right)
        {
            return !(left == right);
        }

        public bool IsEmpty
        {
            get
            {
                // Negative zero also compares equal to 0.0, so (-0, 0) counts as empty.
                return x == 0.0 && y == 0.0;
            }
        }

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

        /// <summary>
        /// default(PointF), so Empty is (0, 0) and IsEmpty is true for it.
        /// </summary>
        public static readonly PointF Empty = default(PointF);

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1", Justification = "<Pending>")]
        public override bool Equals(Object obj)
        {
            return obj is PointF && this == (PointF)obj;
        }

        public override int GetHashCode()
        {
            // The casts truncate, so (0.3, 0.7) and (0, 0) both hash to 0; equal points always
            // truncate alike and so share a hash.
            return (int)x ^ (int)y;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "format", Justification = "string is C-appendix and unstable")]
        public override string ToString()
        {
            // Each coordinate is converted with CurrentCulture first, so the decimal separator
            // follows the thread's culture, and 1.5 may print as 1,5.
            return string.Format(B6X.rmQz(41766), x.ToString(System.Globalization.CultureInfo.CurrentCulture), y.ToString(CultureInfo.CurrentCulture));
        }
    }
}
