using System;

namespace Imaging
{
	/// <summary>
	/// Represents a point (x, y) in a two-dimensional cartesian system.
	/// </summary>
	public struct IntPoint
	{
		public static IntPoint Ceiling (FloatPoint point)
        {
            // The checked cast throws OverflowException when the value is outside the int range or
            // is NaN.
            int x = checked((int)Math.Ceiling(point.X));
            int y = checked((int)Math.Ceiling(point.Y));
            return new IntPoint(x, y);
        }
		public static IntPoint Round (FloatPoint point)
        {
            // Math.Round rounds halves to even, so 2.5 becomes 2 and 3.5 becomes 4.
            int x = checked((int)Math.Round(point.X));
            int y = checked((int)Math.Round((double)point.Y));
            return new IntPoint(x, y);
        }
		public static IntPoint Truncate (FloatPoint point)
        {
            // Casting truncates toward zero, so −1.7 becomes −1, not −2.
            int x = checked((int)point.X);
            int y = checked((int)point.Y);
            return new IntPoint(x, y);
        }
		/// <summary>
		/// Offset.
		/// </summary>
		public static IntPoint Add (IntPoint point, IntSize size)
        {
            // This sum is unchecked, so it wraps on overflow.
            return new IntPoint(point.X + size.Width, point.Y + size.GetHeight());
        }
		/// <summary>
		/// Add two points together.
		/// </summary>
		public static IntPoint Add (IntPoint a, IntPoint b)
        {
            return new IntPoint(a.X + b.X, a.Y + b.Y);
        }
		/// <summary>
		/// Offset by the negative of a size.
		/// </summary>
		public static IntPoint Subtract (IntPoint point, IntSize size)
        {
            return new IntPoint(point.X - size.Width, point.Y - size.GetHeight());
        }
		/// <summary>
		/// Offset.
		/// </summary>
		public static IntPoint operator + (IntPoint point, IntSize size)
        {
            return Add(point, size);
        }
		/// <summary>
		/// Add two points together.
		/// </summary>
		public static IntPoint operator + (IntPoint a, IntPoint b)
        {
            return Add(a, b);
        }
		/// <summary>
		/// Offset by the negative of a size.
		/// </summary>
		public static IntPoint operator - (IntPoint point, IntSize size)
        {
            return Subtract(point, size);
        }
		/// <summary>
		/// Two points are equal only when both coordinates are equal.
		/// </summary>
		public static bool operator == (IntPoint a, IntPoint b)
        {
            if (a.X != b.X)
            {
                return false;
            }
            return a.Y == b.Y;
        }
		public static bool operator != (IntPoint a, IntPoint b)
        {
            if (a.X == b.X)
            {
                return a.Y != b.Y;
            }
            return true;
        }
		/// <summary>
		/// Convert to a size.
		/// </summary>
		public static explicit operator IntSize (IntPoint point)
        {
            return new IntSize(point.X, point.Y);
        }
		/// <summary>
		/// Convert to a floating point position.
		/// </summary>
		public static implicit operator FloatPoint (IntPoint point)
        {
            return new FloatPoint(point.X, point.Y);
        }
		/// <summary>
		/// Takes X from the low 16 bits and Y from the high 16 bits, both with their sign:
		/// 0xFFFF0001 gives X = 1 and Y = −1, 0x0001FFFF gives X = −1 and Y = 1.
		/// </summary>
		public IntPoint (int packed)
        {
            Bootstrap.Initialize();
            x = unchecked((short)(packed & 65535));
            y = packed >> 16;
        }
		public IntPoint (IntSize size)
        {
            Bootstrap.Initialize();
            x = size.Width;
            y = size.GetHeight();
        }
		public IntPoint (int x, int y)
        {
            Bootstrap.Initialize();
            this.x = x;
            this.y = y;
        }
		/// <summary>
		/// Checks for (0,0), which is also what the default Empty holds.
		/// </summary>
		public bool IsEmpty ()
        {
            if (x != 0)
            {
                return false;
            }
            return y == 0;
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
		public override bool Equals (object obj)
        {
            if (!(obj is IntPoint))
            {
                return false;
            }
            return this == (IntPoint)obj;
        }
		public override int GetHashCode ()
        {
            // This XOR makes (a,b) and (b,a) share a hash, and every point on the diagonal hashes
            // to zero.
            return x ^ y;
        }
		/// <summary>
		/// Changes this value in place; on a copy, such as a point read from a property, the change
		/// is lost.
		/// </summary>
		public void Offset (int dx, int dy)
        {
            x += dx;
            y += dy;
        }
		public override string ToString ()
        {
            return string.Format(StringResources.Lookup(9478), x, y);
        }
		/// <summary>
		/// Value of the x.
		/// </summary>
		private int x;
		/// <summary>
		/// Value of the y.
		/// </summary>
		private int y;
		/// <summary>
		/// The empty point.
		/// </summary>
		public static readonly IntPoint Empty;
	}
}
