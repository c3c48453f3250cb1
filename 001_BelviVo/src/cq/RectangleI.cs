/*
 * Represents an integer rectangle stored as x, y, width and height. Its right and bottom edges are
 * computed when asked, as X + Width and y + height. Intersect, Union, Inflate and Contains work
 * through these edge getters and FromLTRB, which turns edges back into position plus size. Three
 * static converters take a TGB and turn each of its four doubles into an int by ceiling, rounding
 * or truncation. Because this is a struct, the mutating members change only the variable they are
 * called on.
 */
using System;
using System.Runtime.CompilerServices;
using svMm2nfm34ZoK;

namespace cq
{
	public struct RectangleI
	{
		private int x;

		private int y;

		private int width;

		private int height;

		/// <summary>
		/// Default value with all four fields zero. Intersect returns it when two rectangles
		/// neither overlap nor touch.
		/// </summary>
		public static readonly RectangleI Empty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI FromLTRB(int a, int b, int c, int d)
		{
			// Width and height are the differences of the edges, so they are negative when c < a
			// or d < b; no normalisation is done.
			return new RectangleI(a, b, c - a, d - b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI Inflate(RectangleI a, int b, int c)
		{
			// Works on a copy, so the rectangle passed in is left unchanged.
			RectangleI result = new RectangleI(a.Location, a.GetSize());
			result.Inflate(b, c);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Inflate(int a, int b)
		{
			Inflate(new QGw(a, b));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Inflate(QGw a)
		{
			// Grows by a.Width on each horizontal side and by a.Q1m() on each vertical side. For
			// example, (5,5,10,10) inflated by (1,2) becomes (4,3,12,14). Negative amounts shrink
			// it.
			x -= a.Width;
			y -= a.Q1m();
			Width += a.Width * 2;
			SetHeight(GetHeight() + a.Q1m() * 2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI Intersect(RectangleI a, RectangleI b)
		{
			// Uses the inclusive test, so rectangles that only share an edge give a degenerate
			// result rather than Empty. For example, (0,0,10,10) and (10,0,5,5) give
			// FromLTRB(10,0,10,5), which is width 0 and height 5.
			if (!a.TouchesOrIntersects(b))
			{
				return Empty;
			}
			return FromLTRB(Math.Max(a.GetLeft(), b.GetLeft()), Math.Max(a.GetTop(), b.GetTop()), Math.Min(a.GetRight(), b.GetRight()), Math.Min(a.GetBottom(), b.GetBottom()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Intersect(RectangleI a)
		{
			this = Intersect(this, a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IntersectsWith(RectangleI a)
		{
			// Strict test: shared edges do not count as intersecting, unlike TouchesOrIntersects.
			if (GetLeft() >= a.GetRight())
			{
				return false;
			}
			if (GetRight() <= a.GetLeft())
			{
				return false;
			}
			if (GetTop() >= a.GetBottom())
			{
				return false;
			}
			return GetBottom() > a.GetTop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool TouchesOrIntersects(RectangleI a)
		{
			if (GetLeft() > a.GetRight())
			{
				return false;
			}
			if (GetRight() < a.GetLeft())
			{
				return false;
			}
			if (GetTop() > a.GetBottom())
			{
				return false;
			}
			return GetBottom() >= a.GetTop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI Union(RectangleI a, RectangleI b)
		{
			// No special case for Empty, so a union with Empty also stretches to include the
			// origin (0,0).
			return FromLTRB(Math.Min(a.GetLeft(), b.GetLeft()), Math.Min(a.GetTop(), b.GetTop()), Math.Max(a.GetRight(), b.GetRight()), Math.Max(a.GetBottom(), b.GetBottom()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI Ceiling(TGB a)
		{
			double num = Math.Ceiling(a.X);
			// The checked casts throw OverflowException when a ceiled value falls outside the int
			// range.
			int x = checked((int)num);
			double num2 = Math.Ceiling(a.Y);
			int y = checked((int)num2);
			double num3 = Math.Ceiling(a.Width);
			int width = checked((int)num3);
			double num4 = Math.Ceiling((double)a.Q10());
			int height = checked((int)num4);
			return new RectangleI(x, y, width, height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI Round(TGB a)
		{
			// Math.Round with no mode rounds midpoints to even, so 2.5 becomes 2 and 3.5 becomes
			// 4.
			double num = Math.Round(a.X);
			int x = checked((int)num);
			double num2 = Math.Round(a.Y);
			int y = checked((int)num2);
			double num3 = Math.Round(a.Width);
			int width = checked((int)num3);
			double num4 = Math.Round(a.Q10());
			int height = checked((int)num4);
			return new RectangleI(x, y, width, height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleI Truncate(TGB a)
		{
			double x1 = a.X;
			// The cast drops the fraction toward zero, so -1.7 becomes -1.
			int x = checked((int)x1);
			double x2 = a.Y;
			int y = checked((int)x2);
			double x3 = a.Width;
			int width = checked((int)x3);
			double x4 = a.Q10();
			int height = checked((int)x4);
			return new RectangleI(x, y, width, height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(RectangleI a, RectangleI b)
		{
			// Two rectangles are equal when both the location and the size compare equal through
			// their own equality operators.
			if (!(a.Location == b.Location))
			{
				return false;
			}
			return a.GetSize() == b.GetSize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(RectangleI a, RectangleI b)
		{
			if (a.Location != b.Location)
			{
				return true;
			}
			return a.GetSize() != b.GetSize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RectangleI(qOi a, QGw b)
		{
			x = a.X;
			y = a.Y;
			width = b.Width;
			height = b.Q1m();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RectangleI(int a, int b, int c, int d)
		{
			x = a;
			y = b;
			width = c;
			height = d;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			// Only the all-zero rectangle counts as empty. A zero-size rectangle at a nonzero
			// location does not.
			return x == 0 && y == 0 && width == 0 && height == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetLeft()
		{
			return X;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetRight()
		{
			return X + Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetTop()
		{
			return y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetBottom()
		{
			return y + height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetHeight()
		{
			return height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHeight(int a)
		{
			height = a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public QGw GetSize()
		{
			return new QGw(Width, GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSize(QGw a)
		{
			Width = a.Width;
			SetHeight(a.Q1m());
		}

		public qOi Location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new qOi(x, y);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				x = value.X;
				y = value.Y;
			}
		}

		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				width = value;
			}
		}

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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(int a, int b)
		{
			// Uses half-open bounds: the left and top edges are inside, the right and bottom edges
			// are outside. For (0,0,10,10), the point (9,9) is contained but (10,5) is not.
			if (a < GetLeft())
			{
				return false;
			}
			if (a >= GetRight())
			{
				return false;
			}
			if (b < GetTop())
			{
				return false;
			}
			return b < GetBottom();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(qOi a)
		{
			return Contains(a.X, a.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(RectangleI a)
		{
			// A rectangle is contained when clipping it to this one leaves it unchanged.
			return a == Intersect(this, a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(int a, int b)
		{
			x += a;
			y += b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(qOi a)
		{
			x += a.X;
			y += a.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object a)
		{
			if (!(a is RectangleI))
			{
				return false;
			}
			return this == (RectangleI)a;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Because + binds tighter than ^, this computes (height + width) ^ (x + y). For
			// example, (1,2,3,4) hashes to 7 ^ 3 = 4.
			return height + width ^ (x + y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// The format string comes from QCu.rDrO and is filled with x, y, width and height in
			// that order.
			return string.Format((string)QCu.rDrO(19594), new object[4]
			{
				x,
				y,
				width,
				height
			});
		}
	}
}
