/*
 * Holds a mutable axis-aligned rectangle as an origin plus a width and height, and works out its
 * edges on demand: left is X, top is Y, right is X + Width and bottom is Y + height. Intersection,
 * union, overlap and containment all read the four edge getters and rebuild their results from
 * edges through y62. In-place operations such as inflating, offsetting or intersecting change the
 * struct itself, while the static variants work on a by-value copy so the caller's rectangle is
 * left alone. Equality compares the four stored floats exactly, and Equals and g6d reach it
 * through AreEqual.
 */
using System;
namespace id {
	public struct FloatRect {
		private float x;
		private float y;
		private float width;
		private float height;
		/// <summary>
		/// Returned by P6q when two rectangles do not touch; no assignment to it appears in this
		/// struct.
		/// </summary>
		public static readonly FloatRect lnv;
		/// <summary>
		/// Converts edge coordinates to origin and size, e.g. left 2, top 3, right 7, bottom 9
		/// gives (2, 3, 5, 6); if right &lt; left the width comes out negative rather than the
		/// edges being swapped.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static FloatRect y62(float left, float top, float right, float bottom) { return new FloatRect(left, top, right - left, bottom - top); }
		
		/// <summary>
		/// Works on a copy built from the argument's fields, so the caller's rectangle is not
		/// inflated, only the returned one.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static FloatRect b6f(FloatRect rect, float dx, float dy) {
			FloatRect result = new FloatRect(rect.X, rect.Y, rect.Width, rect.BnM());
			result.l6T(dx, dy);
			return result;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void l6T(float dx, float dy) { V65(new PfL(dx, dy)); }
		
		/// <summary>
		/// Grows the rectangle by size on every side, so the width gains twice size.Width, e.g.
		/// (10, 10, 20, 20) inflated by (5, 5) becomes (5, 5, 30, 30); negative amounts shrink it
		/// and can leave a negative width or height.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void V65(PfL size) {
			x -= size.Width;
			y -= size.Nn8();
			width += size.Width * 2F;
			height += size.Nn8() * 2F;
		}
		/// <summary>
		/// Keeps the larger left and top and the smaller right and bottom, e.g. (0, 0, 10, 10) and
		/// (5, 5, 10, 10) give (5, 5, 5, 5).
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static FloatRect P6q(FloatRect first, FloatRect second) {
			// The check is inclusive, so rectangles that only share an edge, such as (0, 0, 10,
			// 10) and (10, 0, 5, 5), pass it and yield a zero-width rectangle at x 10 instead of
			// lnv.
			if (!(first.IntersectsWithInclusive(second))) return lnv;
			return FloatRect.FromEdges(FloatRect.Max(first.b6F(), second.b6F()), FloatRect.Max(first.Rnp(), second.Rnp()), FloatRect.Min(first.O6z(), second.O6z()), FloatRect.Min(first.UnD(), second.UnD()));
		}
		/// <summary>
		/// Replaces this value with the intersection; when they do not touch it becomes lnv.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void b6h(FloatRect other) { this = FloatRect.IntersectOf(this, other); }
		/// <summary>
		/// Uses strict comparisons, so unlike the test inside P6q, rectangles that merely touch
		/// along an edge do not count as overlapping.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool P6Q(FloatRect other) { return (((O6z() > other.b6F()) && (b6F() < other.O6z())) && (Rnp() < other.UnD())) && (UnD() > other.Rnp()); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool IntersectsWithInclusive(FloatRect other) { return (((O6z() >= other.b6F()) && (b6F() <= other.O6z())) && (Rnp() <= other.UnD())) && (UnD() >= other.Rnp()); }
		/// <summary>
		/// Builds the smallest rectangle enclosing both, e.g. (0, 0, 5, 5) and (10, 10, 5, 5) give
		/// (0, 0, 15, 15), including the gap between them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static FloatRect m68(FloatRect first, FloatRect second) { return FloatRect.FromEdges(FloatRect.Min(first.b6F(), second.b6F()), FloatRect.Min(first.Rnp(), second.Rnp()), FloatRect.Max(first.O6z(), second.O6z()), Math.Max(first.UnD(), second.UnD())); }
		/// <summary>
		/// Exact float comparison, so a NaN field makes a rectangle unequal even to itself; != is
		/// written as the field-wise negation so the two always agree.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool operator == (FloatRect left, FloatRect right) {
			return (((left.X == right.X) && (left.Y == right.Y)) && (left.Width == right.Width)) && (left.BnM() == right.BnM());
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static bool operator != (FloatRect left, FloatRect right) {
			return (((left.X != right.X) || (left.Y != right.Y)) || (left.Width != right.Width)) || (left.BnM() != right.BnM());
		}
		/// <summary>
		/// Each of the four components is cast to float on the way in.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static implicit operator FloatRect(efT rect) { return new FloatRect((float)(rect.X), (float)(rect.Y), (float)(rect.Width), (float)(rect.K6p())); }
		/// <summary>
		/// Calls Wcb.uYc92z before assigning any field, as the other constructor does through
		/// EnsureInitialized.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FloatRect(vfg location, PfL size) {
			Wcb.uYc92z();
			x = location.X;
			y = location.Y;
			width = size.Width;
			height = size.Nn8();
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FloatRect(float x, float y, float width, float height) {
			EnsureInitialized();
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		/// <summary>
		/// True when either dimension is zero or negative, which covers the zero-width results P6q
		/// gives for touching rectangles.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool w6k() { return (width <= 0) || (height <= 0); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public float b6F() { return X; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public float O6z() { return X + Width; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public float Rnp() { return Y; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public float UnD() { return Y + BnM(); }
		/// <summary>
		/// Setting the location moves the origin and keeps the width and height unchanged; tni
		/// below does the reverse.
		/// </summary>
		public vfg Location {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return new vfg(x, y); }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set {
				x = value.X;
				y = value.Y;
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public PfL cnl() { return new PfL(width, height); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void tni(PfL size) {
			width = size.Width;
			height = size.Nn8();
		}
		public float Width {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return width; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { width = value; }
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public float BnM() { return height; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void enE(float value) { height = value; }
		public float X {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return x; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { x = value; }
		}
		public float Y {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return y; }
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { y = value; }
		}
		/// <summary>
		/// Half-open test: the left and top edges are inside, the right and bottom are not, so for
		/// (0, 0, 10, 10) the point (0, 5) is inside and (10, 5) is not.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool x6U(float pointX, float pointY) { return ((pointX >= b6F()) && (pointX < O6z())) && ((pointY >= Rnp()) && (pointY < UnD())); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool t6o(vfg point) { return x6U(point.X, point.Y); }
		/// <summary>
		/// A rectangle counts as contained when intersecting it with this one leaves it unchanged;
		/// an edge-touching rectangle of zero width on the border therefore counts as contained.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public bool g6d(FloatRect rect) { return AreEqual(rect, FloatRect.IntersectOf(this, rect)); }
		/// <summary>
		/// Moves the rectangle without changing its size; because this is a struct, calling it on a
		/// copy returned by a property leaves the original where it was.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void S6G(float dx, float dy) {
			X += dx;
			Y += dy;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void S60(vfg offset) { S6G(offset.X, offset.Y); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool Equals(object obj) { return (obj is FloatRect) && (AreEqual(this, (FloatRect)obj)); }
		/// <summary>
		/// Sums the fields and truncates to int, so equal rectangles hash alike but many different
		/// ones collide, e.g. (1.5, 0.5, 0, 0) and (2, 0, 0, 0) both give 2.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override int GetHashCode() { return (int)(x + y + width + height); }
		/// <summary>
		/// Formats the four stored fields with the invariant culture so the decimal separator does
		/// not follow the machine's locale; the format string is fetched through GetString with a
		/// fixed id.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override string ToString() { return (string)Format(GetString(35084), new object[] { x.ToString(System.Globalization.CultureInfo.InvariantCulture), y.ToString((IFormatProvider)InvariantCulture()), width.ToString(System.Globalization.CultureInfo.InvariantCulture), height.ToString((IFormatProvider)InvariantCulture()) }); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static float Max(float first, float second) { return Math.Max(first, second); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static float Min(float first, float second) { return Math.Min(first, second); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static FloatRect FromEdges(float left, float top, float right, float bottom) { return FloatRect.y62(left, top, right, bottom); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void EnsureInitialized() { Wcb.uYc92z(); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static FloatRect IntersectOf(FloatRect first, FloatRect second) { return FloatRect.P6q(first, second); }
		/// <summary>
		/// Shared equality path for Equals and g6d, so all of them follow the exact field
		/// comparison of the == operator.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static bool AreEqual(FloatRect left, FloatRect right) { return (left == right); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetString(int id) { return Kc9.XpSl(id); }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object InvariantCulture() { return System.Globalization.CultureInfo.InvariantCulture; }
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object Format(object format, object args) { return String.Format((System.String)(format), (System.Object[])(args)); }
	}
}
