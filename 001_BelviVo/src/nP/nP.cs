using System;
using System.Runtime.CompilerServices;

namespace nP
{
    /// <summary>
    /// Represents a circle
    /// </summary>
    public struct Circle
    {
        /// <summary>
        /// The x-coordinate of the center
        /// </summary>
        public float CenterX;

        /// <summary>
        /// The y-coordinate of the center
        /// </summary>
        public float CenterY;

        /// <summary>
        /// The radius
        /// </summary>
        public float Radius;

        /// <summary>
        /// Gets or sets the center as vector
        /// </summary>
        public mb0 Center
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new mb0(CenterX, CenterY);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                CenterX = value.X;
                CenterY = value.Y;
            }
        }

        /// <summary>
        /// Initialize a new circle
        /// </summary>
        /// <param name="x">The x-coordinate of the center</param>
        /// <param name="y">The y-coordinate of the center</param>
        /// <param name="radius">The radius</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Circle(float x, float y, float radius)
        {
            CenterX = x;
            CenterY = y;
            Radius = radius;
        }

        /// <summary>
        /// Gets the area of this object
        /// </summary>
        public double Area
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Radius * Radius is multiplied in float before widening to double for the
                // multiplication by PI.
                return Radius * Radius * Math.PI;
            }
        }

        /// <summary>
        /// Gets the circumference (perimeter) of this object
        /// </summary>
        public double Circumference
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // 2f * Radius is formed in float and only then widened to double.
                return 2f * Radius * Math.PI;
            }
        }

        /// <summary>
        /// Gets the diameter of this object
        /// </summary>
        public float Diameter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return 2f * Radius;
            }
        }

        /// <summary>
        /// Initialize a new circle through three points
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Circle(mb0 first, mb0 second, mb0 third)
        {
            // The three-point form needs first/second and second/third to differ in X (finite
            // slopes), slopeFirst to be non-zero and the two slopes to differ (non-collinear
            // points); otherwise the divisions below give infinite or NaN coordinates.
            double slopeFirst = (second.Y - first.Y) / (second.X - first.X);
            double slopeSecond = (third.Y - second.Y) / (third.X - second.X);
            // X of the intersection of the perpendicular bisectors of the chords first-second and
            // second-third.
            double centerX = (slopeFirst * slopeSecond * (first.Y - third.Y) + slopeSecond * (first.X + second.X) - slopeFirst * (second.X + third.X)) / (2.0 * (slopeSecond - slopeFirst));
            // Y is taken on the bisector of first-second, which has slope -1/slopeFirst and passes
            // through that chord's midpoint, or on that of second-third when slopeFirst is zero.
            double centerY = slopeFirst != 0.0
                ? -(centerX - (first.X + second.X) / 2.0) / slopeFirst + (first.Y + second.Y) / 2.0
                : -(centerX - (second.X + third.X) / 2.0) / slopeSecond + (second.Y + third.Y) / 2.0;
            CenterX = (float)centerX;
            CenterY = (float)centerY;
            // The radius is measured from the rounded float center, so all three points lie on the
            // circle only to float precision.
            Radius = (float)Math.Sqrt((double)((CenterX - first.X) * (CenterX - first.X) + (CenterY - first.Y) * (CenterY - first.Y)));
        }

        /// <summary>
        /// Gets the shortest way to the circle
        /// </summary>
        /// <returns>the absolute distance to the circle line</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public double DistanceTo(mb0 point)
        {
            // A point inside the circle gets the same positive value as one equally far outside,
            // and the center gives Radius.
            return Math.Abs(PointMath.zZz(Center, point) - Radius);
        }
    }

    /// <summary>
    /// Represents a rotated and centered elliptic area
    /// </summary>
    public partial struct EllipseArea
    {
        /// <summary>
        /// The center
        /// </summary>
        public mb0 Center;

        /// <summary>
        /// The radius of the area
        /// </summary>
        public ibc Radius;

        /// <summary>
        /// The rotation
        /// </summary>
        public float Rotation;

        /// <summary>
        /// Initialize a new, empty ellipse area
        /// </summary>
        /// <param name="center">The center</param>
        /// <param name="radius">The radius</param>
        /// <param name="rotation">The rotation in degrees</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EllipseArea(mb0 center, ibc radius, float rotation = 0f)
        {
            Center = center;
            Radius = radius;
            Rotation = rotation;
        }

        /// <summary>
        /// Conversion operator from cov
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator EllipseArea(RotatedRect cov)
        {
            EllipseArea result = default(EllipseArea);
            result.Center = cov.XOz;
            result.Radius = cov.zZE;
            result.Rotation = cov.RZD;
            return result;
        }

        /// <summary>
        /// Conversion operator to cov
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator RotatedRect(EllipseArea pos)
        {
            RotatedRect result = default(RotatedRect);
            result.XOz = pos.Center;
            result.zZE = pos.Radius;
            result.RZD = pos.Rotation;
            return result;
        }

        /// <summary>
        /// Generates an area from the specified covariance matrix
        /// </summary>
        /// <param name="covMatrix">The covariance matrix</param>
        /// <param name="center">The origin</param>
        /// <returns>An ellipse with the given properties</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EllipseArea Fit(double[,] covMatrix, mb0 center = default(mb0))
        {
            // Only a 2x2 matrix is accepted; element [1,0] is never read, so the matrix is taken
            // as symmetric with [0,1] as the shared off-diagonal.
            if (covMatrix.GetLength(0) != 2 || covMatrix.GetLength(1) != 2)
            {
                throw new ArgumentException(GqN.tDvw(19408));
            }
            return Fit(Ytt(covMatrix, 0, 0), covMatrix[0, 1], covMatrix[1, 1], center);
        }

        /// <summary>
        /// Generates an area from the specified covariance matrix elements without checking the matrix
        /// </summary>
        /// <param name="a">The (0,0)-element of the covariance matrix</param>
        /// <param name="b">The (0,1)-element of the covariance matrix</param>
        /// <param name="c">The (1,1)-element of the covariance matrix</param>
        /// <param name="center">The origin</param>
        /// <param name="success">True if there is a valid result</param>
        /// <returns>An ellipse with the given properties</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EllipseArea Fit(double a, double b, double c, mb0 center, out bool success)
        {
            // The eigenvalues of the symmetric matrix [[a,b],[b,c]] are (a+c ± sqrt((a-c)^2 +
            // 4b^2)) / 2; major is always >= minor.
            double difference = a - c;
            double sum = a + c;
            double root = Math.Sqrt(difference * difference + 4.0 * b * b);
            double major = (sum + root) / 2.0;
            double minor = (sum - root) / 2.0;
            // Direction of the major eigenvector, in radians. Example: a=4, b=0, c=1 gives root 3,
            // major 4, minor 1, angle 0, so the width is 8 and the other radius 4.
            double angle = (b == 0.0 && difference < 0.0) ? Math.PI / 2.0 : Math.Atan2(2.0 * b, difference + root);
            // A matrix that is not positive definite gives a zero or negative eigenvalue and
            // success false; Math.Sqrt of a negative value gives NaN, so the radius is then NaN.
            success = major > 0.0 && minor > 0.0;
            EllipseArea result = default(EllipseArea);
            result.Center = center;
            ibc radius = default(ibc);
            // Each radius is four times the square root of its eigenvalue (four standard
            // deviations along that axis).
            radius.Width = (float)Math.Sqrt(major) * 4f;
            radius.bJt((float)Math.Sqrt(minor) * 4f);
            result.Radius = radius;
            // Rotation is stored in degrees, matching the constructor's rotation parameter.
            result.Rotation = (float)(angle * 180.0 / Math.PI);
            return result;
        }

        /// <summary>
        /// Generates an area from the specified covariance matrix elements
        /// </summary>
        /// <param name="a">The (0,0)-element of the covariance matrix</param>
        /// <param name="b">The (0,1)-element of the covariance matrix</param>
        /// <param name="c">The (1,1)-element of the covariance matrix</param>
        /// <param name="center">The origin</param>
        /// <returns>An ellipse with the given properties</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static EllipseArea Fit(double a, double b, double c, mb0 center = default(mb0))
        {
            // The success flag is discarded, so invalid input returns an ellipse whose radius may
            // be NaN or zero.
            return Fit(a, b, c, center, out _);
        }
    }

    /// <summary>
    /// Describes a pair of minimum and maximum corners
    /// </summary>
    /// <typeparam name="T">the corner type</typeparam>
    public struct Bounds<T> where T : struct
    {
        /// <summary>
        /// The min-x and min-y corners
        /// </summary>
        public T Min;

        /// <summary>
        /// The max-x and max-y corners
        /// </summary>
        public T Max;

        /// <summary>
        /// Initialize a new pair of corners
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bounds(T min, T max)
        {
            Min = min;
            Max = max;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is Bounds<T>))
            {
                return false;
            }
            Bounds<T> other = (Bounds<T>)obj;
            // Each corner is compared with its own Equals, so equality follows T's Equals.
            if (!Min.Equals(other.Min))
            {
                return false;
            }
            return Max.Equals(other.Max);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // XOR makes a pair with Min equal to Max hash to 0, and swapping Min and Max keeps the
            // hash the same.
            return Min.GetHashCode() ^ Max.GetHashCode();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(GqN.tDvw(19580), (object)Min, (object)Max);
        }
    }

    /// <summary>
    /// This struct represents an integer vector.
    /// </summary>
    public struct IntVector
    {
        private int x;

        private int y;

        /// <summary>
        /// A (0,0) vector
        /// </summary>
        public static readonly IntVector Zero;

        /// <summary>
        /// Gets or sets the X component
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
        /// Gets or sets the Y component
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
        /// Is this object empty?
        /// </summary>
        public bool IsEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uses the non-short-circuit &; the result is the same as with &&. Only (0,0), the
                // same value as Zero, is empty.
                return (x == 0) & (y == 0);
            }
        }

        /// <summary>
        /// Creates a new vector from a size
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntVector(MbK size)
        {
            x = size.Width;
            y = size.cJ6();
        }

        /// <summary>
        /// Creates a new vector given its components
        /// </summary>
        /// <param name="x">The X component</param>
        /// <param name="y">The Y component</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IntVector(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        /// <summary>
        /// Converts from float to int by rounding up
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Ceiling(mb0 value)
        {
            // Math.Ceiling rounds toward positive infinity, so -1.5 becomes -1; the checked cast
            // throws OverflowException for NaN or values outside the int range.
            int num = checked((int)Math.Ceiling(value.X));
            int num2 = checked((int)Math.Ceiling(value.Y));
            return new IntVector(num, num2);
        }

        /// <summary>
        /// Converts from float to int by rounding
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Round(mb0 value)
        {
            // Math.Round without a mode rounds halves to even: 2.5 becomes 2 and 3.5 becomes 4.
            int x = checked((int)Math.Round((double)value.X));
            int y = checked((int)Math.Round((double)value.Y));
            return new IntVector(x, y);
        }

        /// <summary>
        /// Converts from float to int by truncating
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Truncate(mb0 value)
        {
            // The cast truncates toward zero, so -1.7 becomes -1; checked throws for NaN or
            // out-of-range values.
            int x = checked((int)value.X);
            int y = checked((int)value.Y);
            return new IntVector(x, y);
        }

        /// <summary>
        /// Translates this object by a given size
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Add(IntVector value, MbK size)
        {
            return new IntVector(value.X + size.Width, value.Y + size.cJ6());
        }

        /// <summary>
        /// Translates this object by a given vector
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Add(IntVector left, IntVector right)
        {
            return new IntVector(left.X + right.X, left.Y + right.Y);
        }

        /// <summary>
        /// Translates this object backwards by a given size
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector Subtract(IntVector value, MbK size)
        {
            return new IntVector(value.X - size.Width, value.Y - size.cJ6());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector operator +(IntVector value, MbK size)
        {
            return Add(value, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector operator +(IntVector left, IntVector right)
        {
            return Add(left, right);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IntVector operator -(IntVector value, MbK size)
        {
            return Subtract(value, size);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator ==(IntVector left, IntVector right)
        {
            // Equal when both components match; Equals and GetHashCode rely on this.
            return left.X == right.X && left.Y == right.Y;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool operator !=(IntVector left, IntVector right)
        {
            // Kept as the exact negation of ==.
            return left.X != right.X || left.Y != right.Y;
        }

        /// <summary>
        /// Converts this vector into a size
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static explicit operator MbK(IntVector value)
        {
            return new MbK(value.X, value.Y);
        }

        /// <summary>
        /// Converts this vector into a floating-point vector
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static implicit operator mb0(IntVector value)
        {
            // Implicit because every int component converts to float, although values beyond 2^24
            // lose precision.
            return new mb0(value.X, value.Y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            if (!(obj is IntVector))
            {
                return false;
            }
            // Boxed objects of any other type, and null, are never equal.
            return this == (IntVector)obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // Equal vectors always hash alike, but (1,2) and (2,1) collide, and every (n,n) hashes
            // to 0.
            return x ^ y;
        }

        /// <summary>
        /// Translates this object by a given amount
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Offset(int dx, int dy)
        {
            // Mutates this instance; on a copy (such as a value read through a property) the
            // change is lost.
            x += dx;
            y += dy;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return string.Format(GqN.tDvw(19580), (object)x, (object)y);
        }
    }
}
