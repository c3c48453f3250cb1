using gfc;
using mfv;
using System;
using System.Collections.Generic;
using System.Linq;

namespace mp
{
	/// <summary>
	/// Some geometry extensions to the floating point rectangle structure.
	/// </summary>
	public static class FloatRectExtensions
	{
		/// <summary>
		/// Moves this rectangle so that it lies within bounds of the given size, located at the origin.
		/// </summary>
		/// <param name="a">The rectangle to be moved.</param>
		/// <param name="b">The size of the bounds.</param>
		/// <param name="c">Product is the resulting moved rectangle.</param>
		/// <returns>True if the moved rectangle lies fully within the bounds, otherwise false.</returns>
		public static bool GeS(this LfQ a, FloatSize b, out LfQ c)
		{
			float d;
			float e;
			if (a.X < 0f)
				d = -a.X;
			else
				d = 0;
			if (a.Y < 0f)
				e = -a.Y;
			else
				e = 0f;
			a.X += d;
			a.Y += e;
			float f;
			// This follows the integer version: first shift in at the top-left, then at the far
			// edges. The far edges win, so oversized rectangles end with a negative position and
			// false.
			if (a.feO() > b.Width)
				f = b.Width - a.feO();
			else
				f = 0f;
			float g;
			if (a.lja() > b.qjd())
				g = b.qjd() - a.lja();
			else
				g = 0f;
			a.X += f;
			a.Y += g;
			// c is set whether or not the rectangle fits.
			c = a;
			if (a.X < 0f) return false;
			if (a.Y < 0f) return false;
			if (a.feO() > b.Width) return false;
			if (a.lja() > b.qjd()) return false;
			return true;
		}
		/// <summary>
		/// Returns how much this rect overlaps another.
		/// </summary>
		/// <param name="a">This rectangle.</param>
		/// <param name="b">Another rectangle.</param>
		/// <returns>The area of the intersection divided by the smaller of the two areas.</returns>
		public static float me4(this LfQ a, LfQ b)
		{
			// The result is relative to the smaller area, so a small rectangle lying fully inside
			// a large one gives 1. A zero area divides by zero in float, giving NaN or infinity
			// rather than an exception.
			float g = a.Width * a.YjI();
			float d = b.Width * b.YjI();
			LfQ e = Intersect(a, b);
			float h = e.Width * e.YjI();
			return h / Math.Min(g, d);
		}
		/// <summary>
		/// Calculate the area of this rectangle.
		/// </summary>
		/// <param name="a">The rectangle.</param>
		/// <returns>The area.</returns>
		public static float FeH(this LfQ a) => a.Width * a.YjI();
		/// <summary>
		/// Calculate the center using the points expressing this rectangle.
		/// </summary>
		/// <param name="a">The half size of a rectangle is added to the rectangles upper left corner to get the center point.</param>
		/// <returns>The center point.</returns>
		public static xfZ ae5(this LfQ a) => new xfZ(a.X + a.Width / 2f, a.Y + a.YjI() / 2f);
		/// <summary>
		/// Get the corners of a rectangle.
		/// </summary>
		/// <param name="a">The rectangle, the corners of which are required.</param>
		/// <returns>An array of points, the corners clock-wise starting at the left top.</returns>
		public static xfZ[] neU(this LfQ a) => new xfZ[]
		{
			new xfZ(a.X, a.Y),
			new xfZ(a.feO(), a.Y),
			new xfZ(a.feO(), a.lja()),
			new xfZ(a.X, a.lja())
		};
		/// <summary>
		/// Determine if this rectangle is empty.
		/// </summary>
		/// <param name="a">the size of a rectangle.</param>
		/// <returns>True if the width or the height is 0.</returns>
		public static bool TeX(this LfQ a)
		{
			if (a.Width == 0f)
				return true;
			return a.YjI() == 0f;
		}
		/// <summary>
		/// Returns a new rectangle with position and size multiplied by an integer power of a number.
		/// </summary>
		/// <param name="a">The rectangle that is to be scaled.</param>
		/// <param name="b">The power, usually 1.</param>
		/// <param name="c">Base number, usually 2.</param>
		/// <returns>A resulting rectangle which is scaled accordingly.</returns>
		public static LfQ MeG(this LfQ a, int b = 1, float c = 2f)
		{
			// The factor is c raised to b. For example b = 3 and c = 2 gives 8, and a negative b
			// shrinks the rectangle.
			var d = (float)Power(c, b);
			LfQ z = default;
			z.X = a.X * d;
			z.Y = a.Y * d;
			z.Width = a.Width * d;
			z.kj9(a.YjI() * d);
			return z;
		}
		/// <summary>
		/// Returns a new rectangle with position and size divided by an integer power of a number.
		/// </summary>
		/// <param name="a">The rectangle that is to be scaled.</param>
		/// <param name="b">The power [:1:]</param>
		/// <param name="c">Base number [:2:]</param>
		/// <returns>A resulting rectangle which is scaled accordingly.</returns>
		public static LfQ ieb(this LfQ a, int b = 1, float c = 2f)
		{
			// This is the inverse of MeG with the same arguments. For example b = 3 and c = 2
			// divides everything by 8.
			var d = 1f / (float)Power(c, b);
			LfQ z = default;
			z.X = a.X * d;
			z.Y = a.Y * d;
			z.Width = a.Width * d;
			z.kj9(a.YjI() * d);
			return z;
		}
		/// <summary>
		/// Create a new rectangle by growing an existing one by a particular factor in each direction, keeping it centered.
		/// </summary>
		/// <param name="a">Rect to grow.</param>
		/// <param name="b">The factor by which the width grows.</param>
		/// <param name="c">The factor by which the height grows.</param>
		/// <param name="d">The size of the bounds to clip to; not used when empty.</param>
		/// <returns>A new Rect, a grown zone of the parameter.</returns>
		public static LfQ Fe6(this LfQ a, double b, double c, FloatSize d = default)
		{
			LfQ r = default;
			// As in the integer version, the factor is the total growth, split in half to each
			// side.
			r.X = (float)(a.X - a.Width * b / 2.0);
			r.Y = (float)(a.Y - a.YjI() * c / 2.0);
			r.Width = (float)(a.Width + a.Width * b);
			r.kj9((float)(a.YjI() + a.YjI() * c));
			LfQ z = r;
			// A size for which PjD is true disables the clip to the origin-based bounds.
			if (d.PjD()) return z;
			z.Oe8(new LfQ(default(xfZ), d));
			return z;
		}
		/// <summary>
		/// Creates a new rectangle scaling it by a proportional factor.
		/// </summary>
		/// <param name="rect">The rectangle that is about to be scaled.</param>
		/// <param name="scaleFactor">The proportional factor to use.</param>
		/// <returns>A new rectangle that has been scaled.</returns>
		public static LfQ Scale(this LfQ rect, float scaleFactor)
		{
			LfQ z = default;
			z.X = rect.X * scaleFactor;
			z.Y = rect.Y * scaleFactor;
			z.Width = rect.Width * scaleFactor;
			z.kj9(rect.YjI() * scaleFactor);
			return z;
		}
		/// <summary>
		/// Create a new rectangle with the aspect ratio of the given size.
		/// </summary>
		/// <param name="a">Rect to adapt.</param>
		/// <param name="b">The size whose aspect ratio is used.</param>
		/// <param name="c">Not used; the adapted rectangle is always centered.</param>
		/// <returns>New Rectangle.</returns>
		public static LfQ Ief(this LfQ a, FloatSize b, bool c = true) => a.Het(b.Width / b.qjd());
		/// <summary>
		/// Adapts a rectangle to the given aspect ratio by changing either its width or its height.
		/// </summary>
		/// <param name="a">Rect to adapt.</param>
		/// <param name="b">The aspect ratio, width divided by height.</param>
		/// <param name="c">True to keep the adapted rectangle centered on the original one.</param>
		/// <returns>New Rectangle.</returns>
		public static LfQ Het(this LfQ a, float b, bool c = true)
		{
			var d = b;
			// e is the width that would match ratio d at the current height, and f is the height
			// that would match it at the current width.
			var e = a.YjI() * d;
			var f = a.Width * (1f / d);
			// g and h measure how far the current width and height are from e and f. The dimension
			// with the larger mismatch is kept, and the other one is recomputed.
			var g = Area(a) / (e * a.YjI()) - 1f;
			var h = Area(a) / (f * a.Width) - 1f;
			float i;
			// i and j are half the change in height and width, which moves the rectangle so its
			// center stays put.
			if (c) i = -(f - a.YjI()) / 2f;
			else i = 0f;
			float j;
			if (c) j = -(e - a.Width) / 2f;
			else j = 0f;
			// For example 200x100 with ratio 1 gives e = 100, f = 200, g = 1 and h = -0.5. The
			// width is kept, the height becomes 200, and Y moves up by 50.
			if (Abs(g) >= Abs(h))
				return new LfQ(a.X, a.Y + i, a.Width, f);
			return new LfQ(a.X + j, a.Y, e, a.YjI());
		}
		/// <summary>
		/// Returns a rectangle that is the extents of all rectangles in the given enumerator.
		/// </summary>
		/// <param name="a">The rectangles that are to be unionized.</param>
		/// <returns>A rectangle enclosing all of them.</returns>
		public static hfW OeC(this IEnumerable<hfW> a)
		{
			// This has the same Int16 seeds as DeP. Coordinates outside that range are lost, and
			// empty input hands the inverted seeds to UVX.
			int b = 32767;
			int c = 32767;
			int d = -32768;
			int e = -32768;
			foreach (hfW f in a)
			{
				if (f.QVs() < b) b = f.QVs();
				if (f.rVl() < c) c = f.rVl();
				if (f.tVi() > d) d = f.tVi();
				if (f.dVO() > e) e = f.dVO();
			}
			return hfW.UVX(b, c, d, e);
		}
		internal static LfQ Intersect(LfQ a, LfQ b) => LfQ.eeD(a, b);
		internal static double Power(double a, double b) => Math.Pow(a, b);
		internal static float Area(LfQ a) => a.FeH();
		internal static float Abs(float a) => Math.Abs(a);
	}
}
