/*
 * Holds a rectangle as a float origin plus width and height, and derives its left, top, right and
 * bottom edges from those four fields each time they are asked for. Intersect and Union combine
 * edges with Min and Max and rebuild a rectangle through FromLTRB. The instance overloads of
 * Inflate, Intersect and Offset rewrite the struct in place, while the static ones return new
 * values. Equality compares all four fields exactly, and Contains(RectangleF) is built on
 * Intersect plus that equality.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace Wj
{
	public struct RectangleF
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleF FromLTRB(float left, float top, float right, float bottom)
		{
			// Width and height are differences of the edges, and no ordering is enforced:
			// FromLTRB(10, 20, 30, 50) gives (10, 20, 20, 30), and a right edge below the left
			// edge gives a negative width.
			return new RectangleF(left, top, right - left, bottom - top);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleF Inflate(RectangleF rect, float x, float y)
		{
			RectangleF result = new RectangleF(rect.X, rect.Y, rect.Width, rect.GetHeight());
			result.Inflate(x, y);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Inflate(float x, float y)
		{
			this.Inflate(new SizeF(x, y));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Inflate(SizeF size)
		{
			// Grows the rectangle by the same amount on every side, so the origin moves back once
			// and each dimension gains twice the amount: (10, 20, 20, 30) inflated by (2, 3)
			// becomes (8, 17, 24, 36). Negative amounts shrink it.
			this.x -= size.Width;
			this.y -= size.GetHeight();
			this.width += size.Width * 2f;
			this.height += size.GetHeight() * 2f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleF Intersect(RectangleF a, RectangleF b)
		{
			// The inclusive test lets rectangles that only share an edge still intersect, giving a
			// zero-width or zero-height result: (0, 0, 10, 10) with (10, 0, 5, 5) yields (10, 0,
			// 0, 5), although IntersectsWith returns false for that pair.
			if (a.IntersectsWithInclusive(b))
			{
				// The overlap runs from the larger left and top to the smaller right and bottom,
				// so (0, 0, 10, 10) with (5, 5, 10, 10) gives edges 5, 5, 10, 10, which is (5, 5,
				// 5, 5).
				return RectangleF.FromLTRB(RectangleF.Max(a.GetLeft(), b.GetLeft()), RectangleF.Max(a.GetTop(), b.GetTop()), Math.Min(a.GetRight(), b.GetRight()), RectangleF.Min(a.GetBottom(), b.GetBottom()));
			}
			return RectangleF.Empty;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Intersect(RectangleF rect)
		{
			this = RectangleF.GetIntersection(this, rect);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IntersectsWith(RectangleF rect)
		{
			// Strict comparisons, so rectangles that only touch along an edge do not count as
			// intersecting here.
			return this.GetLeft() < rect.GetRight() && this.GetRight() > rect.GetLeft() && this.GetTop() < rect.GetBottom() && this.GetBottom() > rect.GetTop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IntersectsWithInclusive(RectangleF rect)
		{
			return this.GetLeft() <= rect.GetRight() && this.GetRight() >= rect.GetLeft() && this.GetTop() <= rect.GetBottom() && this.GetBottom() >= rect.GetTop();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleF Union(RectangleF a, RectangleF b)
		{
			// Empty inputs are not skipped, so a union of (5, 5, 2, 2) with Empty stretches to the
			// origin and gives (0, 0, 7, 7).
			return RectangleF.CreateFromEdges(RectangleF.Min(a.GetLeft(), b.GetLeft()), RectangleF.Min(a.GetTop(), b.GetTop()), RectangleF.Max(a.GetRight(), b.GetRight()), Math.Max(a.GetBottom(), b.GetBottom()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator ==(RectangleF a, RectangleF b)
		{
			return a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.GetHeight() == b.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool operator !=(RectangleF a, RectangleF b)
		{
			return a.X != b.X || a.Y != b.Y || a.Width != b.Width || a.GetHeight() != b.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator RectangleF(Hiu a)
		{
			return new RectangleF((float)a.X, (float)a.Y, (float)a.Width, (float)a.f7l());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RectangleF(float x, float y, float width, float height)
		{
			RectangleF.InitializeRuntime();
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			// Any non-positive dimension counts as empty, so a rectangle with a negative width
			// from FromLTRB is empty even though its fields are nonzero.
			return this.width <= 0f || this.height <= 0f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetLeft()
		{
			return this.X;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetRight()
		{
			return this.X + this.Width;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetTop()
		{
			return this.Y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetBottom()
		{
			return this.Y + this.GetHeight();
		}

		public uiV Location
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return new uiV(this.x, this.y);
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.x = value.X;
				this.y = value.Y;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SizeF GetSize()
		{
			return new SizeF(this.width, this.height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetSize(SizeF size)
		{
			this.width = size.Width;
			this.height = size.GetHeight();
		}

		public float Width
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public float GetHeight()
		{
			return this.height;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetHeight(float value)
		{
			this.height = value;
		}

		public float X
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

		public float Y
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
		public bool Contains(float x, float y)
		{
			// The test is half-open: the left and top edges are inside and the right and bottom
			// edges are not, so (0, 0, 10, 10) contains (0, 0) but not (10, 5).
			return x >= this.GetLeft() && x < this.GetRight() && y >= this.GetTop() && y < this.GetBottom();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(uiV point)
		{
			return this.Contains(point.X, point.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(RectangleF rect)
		{
			// A rectangle is contained when clipping it to this one leaves it unchanged; (0, 0,
			// 10, 10) contains (2, 2, 3, 3) because their intersection is exactly (2, 2, 3, 3).
			return RectangleF.AreEqual(rect, RectangleF.GetIntersection(this, rect));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(float x, float y)
		{
			this.X += x;
			this.Y += y;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Offset(uiV point)
		{
			this.Offset(point.X, point.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			if (!(obj is RectangleF))
			{
				return false;
			}
			return RectangleF.AreEqual(this, (RectangleF)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			// Sums the four fields and truncates toward zero, so (1.5, 2.5, 3, 4) hashes to 11,
			// and any rectangles with the same sum share a hash.
			return (int)(this.x + this.y + this.width + this.height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// Each number is formatted with the invariant culture, so the decimal separator does
			// not depend on the locale. The format string is fetched by id through GetString.
			string result = (string)RectangleF.Format(RectangleF.GetString(35500), new object[]
			{
				this.x.ToString((IFormatProvider)RectangleF.GetInvariantCulture()),
				this.y.ToString(CultureInfo.InvariantCulture),
				this.width.ToString((IFormatProvider)RectangleF.GetInvariantCulture()),
				this.height.ToString((IFormatProvider)RectangleF.GetInvariantCulture())
			});
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float Max(float a, float b)
		{
			return Math.Max(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static float Min(float a, float b)
		{
			return Math.Min(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RectangleF GetIntersection(RectangleF a, RectangleF b)
		{
			return RectangleF.Intersect(a, b);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RectangleF CreateFromEdges(float left, float top, float right, float bottom)
		{
			return RectangleF.FromLTRB(left, top, right, bottom);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void InitializeRuntime()
		{
			DHI.j5WKhz();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool AreEqual(RectangleF a, RectangleF b)
		{
			return a == b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetString(int id)
		{
			return hHR.fIHj(id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetInvariantCulture()
		{
			return CultureInfo.InvariantCulture;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object Format(object format, object args)
		{
			return string.Format((string)format, (object[])args);
		}

		private float x;

		private float y;

		private float width;

		private float height;

		/// <summary>
		/// This field is never assigned, so it holds the all-zero default and IsEmpty returns true
		/// for it.
		/// </summary>
		public static readonly RectangleF Empty;
	}
}
