/*
 * Stores an integer rectangle as left, top, width and height, and derives right and bottom edges
 * by adding size to position. Geometry operations (FromLTRB, Inflate, Intersect, Union, Contains)
 * work through these edge getters and rebuild results with FromLTRB, which always goes through the
 * four-argument constructor. Conversions from NJF apply ceiling, rounding or truncation to each of
 * its four values under checked casts. Equality compares the IntPoint location and the FJQ size
 * built from the fields, so both of those types' == and != operators decide the outcome. Nothing
 * keeps width or height non-negative.
 */
using System;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
	/// <summary>
	/// Mutable value type: Inflate, Intersect(IntRect), Offset and the setters alter only the copy
	/// they are called on.
	/// </summary>
	public struct IntRect
	{
		private int x;
		private int y;
		private int width;
		private int height;
		/// <summary>
		/// All four fields are zero, so IsEmpty() is true and it sits at the origin; Intersect
		/// returns this value when rectangles do not meet.
		/// </summary>
		public static readonly IntRect Empty = default(IntRect);

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntRect(int x, int y, int width, int height)
		{
			// This constructor calls WwX.uelS4z directly, and the other one reaches it through
			// InitializeRuntime. default(IntRect) and Empty never pass through here.
			WwX.uelS4z();
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntRect(IntPoint location, FJQ size)
		{
			// Reaches the same WwX.uelS4z call as the four-argument constructor.
			InitializeRuntime();
			this.x = location.X;
			this.y = location.Y;
			this.width = size.Width;
			// FJQ supplies the height through jLP(), as it does everywhere else in this struct.
			this.height = size.jLP();
		}

		public IntPoint Location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				IntPoint result = default(IntPoint);
				// Builds a fresh IntPoint on each read; the setter copies X and Y in and leaves
				// width and height unchanged.
				result = new IntPoint(this.x, this.y);
				return result;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.x = value.X;
				this.y = value.Y;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FJQ GetSize()
		{
			FJQ result = default(FJQ);
			result = new FJQ(this.Width, this.GetHeight());
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSize(FJQ value)
		{
			this.Width = value.Width;
			this.SetHeight(value.jLP());
		}

		public int Width
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.width;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.width = value;
			}
		}

		public int X
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.x;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.x = value;
			}
		}

		public int Y
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.y;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.y = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			return this.x == 0 && this.y == 0 && this.width == 0 && this.height == 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetLeft()
		{
			return this.X;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetRight()
		{
			// Right and bottom are exclusive edges: a rect at X = 2 with Width = 8 has right edge
			// 10, which Contains treats as outside.
			return this.X + this.Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetTop()
		{
			return this.y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetBottom()
		{
			return this.y + this.height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetHeight()
		{
			return this.height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHeight(int value)
		{
			this.height = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect FromLTRB(int left, int top, int right, int bottom)
		{
			IntRect result = default(IntRect);
			// Converts edges to a size: FromLTRB(2, 3, 10, 8) gives X = 2, Y = 3, width 8, height
			// 5. A right below left yields a negative width with no check.
			result = new IntRect(left, top, right - left, bottom - top);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect Inflate(IntRect rect, int x, int y)
		{
			IntRect result = default(IntRect);
			// Works on a copy and returns it, leaving the argument untouched.
			result = new IntRect(rect.Location, rect.GetSize());
			result.Inflate(x, y);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Inflate(int width, int height)
		{
			this.Inflate(new FJQ(width, height));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Inflate(FJQ size)
		{
			// Grows outward on every side by the given amount: (10, 10, 20, 20) inflated by (5, 3)
			// becomes (5, 7, 30, 26). Negative amounts shrink the rect the same way.
			this.x -= size.Width;
			this.y -= size.jLP();
			this.Width += size.Width * 2;
			this.SetHeight(this.GetHeight() + size.jLP() * 2);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect Intersect(IntRect a, IntRect b)
		{
			// The inclusive test lets rects that only share an edge produce a zero-width or
			// zero-height result rather than Empty: (0, 0, 10, 10) and (10, 0, 5, 10) give (10, 0,
			// 0, 10).
			if (a.IntersectsWithInclusive(b))
			{
				return CreateFromEdges(Math.Max(a.GetLeft(), b.GetLeft()), MaxValue(a.GetTop(), b.GetTop()), MinValue(a.GetRight(), b.GetRight()), Math.Min(a.GetBottom(), b.GetBottom()));
			}
			return Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Intersect(IntRect rect)
		{
			// Replaces this whole struct, so a rect that does not meet the argument becomes Empty.
			this = Intersect(this, rect);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IntersectsWith(IntRect rect)
		{
			// Strict comparisons, unlike the test Intersect uses: the edge-sharing pair (0, 0, 10,
			// 10) and (10, 0, 5, 10) returns false here.
			return this.GetLeft() < rect.GetRight() && this.GetRight() > rect.GetLeft() && this.GetTop() < rect.GetBottom() && this.GetBottom() > rect.GetTop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IntersectsWithInclusive(IntRect rect)
		{
			return this.GetLeft() <= rect.GetRight() && this.GetRight() >= rect.GetLeft() && this.GetTop() <= rect.GetBottom() && this.GetBottom() >= rect.GetTop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect Union(IntRect a, IntRect b)
		{
			IntRect result = default(IntRect);
			// The bounding box of both inputs, with no special case for Empty: Union((5, 5, 2, 2),
			// Empty) stretches to the origin and gives (0, 0, 7, 7).
			result = CreateFromEdges(Math.Min(a.GetLeft(), b.GetLeft()), Math.Min(a.GetTop(), b.GetTop()), MaxValue(a.GetRight(), b.GetRight()), MaxValue(a.GetBottom(), b.GetBottom()));
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect Ceiling(NJF value)
		{
			// Checked casts throw OverflowException when a rounded value falls outside the int
			// range, and also for NaN.
			int num = checked((int)CeilingValue(value.X));
			int num2 = checked((int)CeilingValue(value.Y));
			// Calls Math.Ceiling directly rather than CeilingValue; both give the same value.
			// Ceiling moves up toward positive infinity, so 1.2 becomes 2 and -1.7 becomes -1.
			int num3 = checked((int)Math.Ceiling((double)value.Width));
			int num4 = checked((int)CeilingValue(value.bSe()));
			IntRect result = default(IntRect);
			result = new IntRect(num, num2, num3, num4);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect Round(NJF value)
		{
			// Math.Round with no mode rounds halves to the even neighbour: 2.5 becomes 2 and 3.5
			// becomes 4.
			int num = checked((int)RoundValue(value.X));
			int num2 = checked((int)RoundValue(value.Y));
			int num3 = checked((int)RoundValue(value.Width));
			int num4 = checked((int)RoundValue(value.bSe()));
			IntRect result = default(IntRect);
			result = new IntRect(num, num2, num3, num4);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntRect Truncate(NJF value)
		{
			// Plain casts truncate toward zero: 1.7 becomes 1 and -1.7 becomes -1.
			int num = checked((int)value.X);
			int num2 = checked((int)value.Y);
			int num3 = checked((int)value.Width);
			int num4 = checked((int)value.bSe());
			IntRect result = default(IntRect);
			result = new IntRect(num, num2, num3, num4);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(IntRect a, IntRect b)
		{
			if (!LocationsEqual(a.Location, b.Location))
			{
				return false;
			}
			return SizesEqual(a.GetSize(), b.GetSize());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(IntRect a, IntRect b)
		{
			if (LocationsDiffer(a.Location, b.Location))
			{
				return true;
			}
			return SizesDiffer(a.GetSize(), b.GetSize());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(int x, int y)
		{
			// Half-open test: (0, 0, 10, 10) contains (9, 9) but not (10, 5) or (5, 10).
			return x >= this.GetLeft() && x < this.GetRight() && y >= this.GetTop() && y < this.GetBottom();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(IntPoint point)
		{
			return this.Contains(point.X, point.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(IntRect rect)
		{
			// True when intersecting leaves the argument unchanged. Because Intersect treats
			// shared edges as overlap, a zero-width rect lying on the right edge counts as
			// contained, and Empty is contained by any rect, since a miss also returns Empty.
			return rect == IntersectRects(this, rect);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(int x, int y)
		{
			// Moves the rect and keeps its size.
			this.x += x;
			this.y += y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(IntPoint point)
		{
			this.x += point.X;
			this.y += point.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (!(obj is IntRect))
			{
				return false;
			}
			return this == (IntRect)obj;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Addition binds tighter than XOR, so this is (height + width) ^ (x + y): (1, 2, 3, 4)
			// hashes to 7 ^ 3 = 4, as does (2, 1, 3, 4).
			return this.height + this.width ^ this.x + this.y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// The text returned for 41754 serves as the format string, with x, y, width and height
			// boxed as arguments in that order.
			return (string)FormatText(swa.Ko63(41754), new object[]
			{
				this.x,
				this.y,
				this.width,
				this.height
			});
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int MaxValue(int a, int b)
		{
			int result = default(int);
			result = Math.Max(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int MinValue(int a, int b)
		{
			int result = default(int);
			result = Math.Min(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IntRect CreateFromEdges(int left, int top, int right, int bottom)
		{
			IntRect result = default(IntRect);
			result = FromLTRB(left, top, right, bottom);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double CeilingValue(double value)
		{
			double result = default(double);
			result = Math.Ceiling(value);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double RoundValue(double value)
		{
			double result = default(double);
			result = Math.Round(value);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool LocationsEqual(IntPoint a, IntPoint b)
		{
			bool result = default(bool);
			// Delegates to IntPoint's == operator, the same path operator == uses for locations.
			result = (a == b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool SizesEqual(FJQ a, FJQ b)
		{
			bool result = default(bool);
			result = (a == b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool LocationsDiffer(IntPoint a, IntPoint b)
		{
			bool result = default(bool);
			result = (a != b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool SizesDiffer(FJQ a, FJQ b)
		{
			bool result = default(bool);
			result = (a != b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			WwX.uelS4z();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IntRect IntersectRects(IntRect a, IntRect b)
		{
			IntRect result = default(IntRect);
			// Used by Contains(IntRect), so it follows Intersect's inclusive edge rule.
			result = Intersect(a, b);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object FormatText(object format, object args)
		{
			object result = default(object);
			// The object parameters are cast back, so callers must pass a string and an object
			// array.
			result = string.Format((string)format, (object[])args);
			return result;
		}
	}
}
