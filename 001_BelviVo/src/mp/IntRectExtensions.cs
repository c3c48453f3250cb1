using gfc;
using System;
using System.Collections.Generic;

namespace mp
{
	/// <summary>
	/// Some geometry extensions to the integer rectangle structure.
	/// </summary>
	public static class IntRectExtensions
	{
		/// <summary>
		/// Determines how much two rectangles overlap.
		/// </summary>
		/// <param name="a">One rectangle.</param>
		/// <param name="b">The other rectangle.</param>
		/// <returns>The area of the intersection divided by the smaller of the two areas.</returns>
		public static float Vee(this hfW a, hfW b) => OverlapRatio(ToRectF(a), ToRectF(b));
		/// <summary>
		/// A grow method for rectangles. Pass a distance to grow in each direction and optional bounds to clip the result to.
		/// </summary>
		/// <param name="a">Rect to grow.</param>
		/// <param name="b">Horizontal extra border width.</param>
		/// <param name="c">Vertical extra border height.</param>
		/// <param name="d">The size of the bounds to clip to; not used when empty.</param>
		/// <returns>A resulting grown rectangle.</returns>
		public static hfW aej(this hfW a, int b, int c, mfs d = default)
		{
			// Grows by b on both left and right, so the width gains 2*b. For example (5,5,10,10)
			// grown by 2 and 2 becomes (3,3,14,14).
			hfW r = default;
			r.X = a.X - b;
			r.Y = a.Y - c;
			r.Width = a.Width + 2 * b;
			r.vem(a.Weo() + 2 * c);
			hfW z = r;
			// Bounds of empty size mean no clipping, so the default argument returns the grown
			// rectangle unclipped.
			if (d.CjR()) return z;
			// The clip bounds start at the origin, so a result grown past the top-left loses the
			// part with negative coordinates.
			z.vVt(new hfW(default(YfX), d));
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
		public static hfW ueL(this hfW a, double b, double c, mfs d = default)
		{
			hfW r = default;
			// The factor is the total extra size, and half of it goes on each side to keep the
			// center. For example width 100 with b = 0.5 moves X left by 25 and gives width 150.
			r.X = (int)(a.X - a.Width * b / 2.0);
			r.Y = (int)(a.Y - a.Weo() * c / 2.0);
			// Each int cast truncates on its own, so the result can be a unit off from exactly
			// centered.
			r.Width = (int)(a.Width + a.Width * b);
			r.vem((int)(a.Weo() + a.Weo() * c));
			hfW z = r;
			if (d.CjR()) return z;
			z.vVt(new hfW(default(YfX), d));
			return z;
		}
		/// <summary>
		/// Calculate the area of this rectangle.
		/// </summary>
		/// <param name="a">The rectangle.</param>
		/// <returns>The area.</returns>
		public static int Lew(this hfW a) => a.Width * a.Weo();
		/// <summary>
		/// Calculate the center using the points expressing this rectangle.
		/// </summary>
		/// <param name="a">The half size of a rectangle is added to the rectangles upper left corner to get the center point.</param>
		/// <returns>The center point.</returns>
		public static YfX ye7(this hfW a) => new YfX(a.X + a.Width / 2, a.Y + a.Weo() / 2);
		/// <summary>
		/// Get the corners of a rectangle.
		/// </summary>
		/// <param name="a">The rectangle, the corners of which are required.</param>
		/// <returns>An array of 4 points, clock-wise starting at the left top.</returns>
		public static YfX[] re3(this hfW a) => new YfX[]
		{
			new YfX(a.X, a.Y),
			new YfX(a.tVi(), a.Y),
			new YfX(a.tVi(), a.dVO()),
			new YfX(a.X, a.dVO())
		};
		/// <summary>
		/// Determine if this rectangle is empty.
		/// It's empty if the with or height are 0.
		/// </summary>
		/// <param name="a">the size of a rectangle, if 0 it's empty.</param>
		/// <returns>if it is empty true, otherwise false.</returns>
		public static bool Nec(this hfW a)
		{
			if (a.Width == 0)
				return true;
			return a.Weo() == 0;
		}
		/// <summary>
		/// A Fit routine for rectangles. Clips the rectangle to the destination and optionally restores its aspect ratio.
		/// </summary>
		/// <param name="a">The rectangle to be corrected.</param>
		/// <param name="b">The destination rectangle to clip to.</param>
		/// <param name="c"><see langword="true"/> to shrink the clipped rectangle back to the aspect ratio of <paramref name="a"/>.</param>
		/// <returns>A rectangle adapted to fit the other.</returns>
		public static hfW teN(this hfW a, hfW b, bool c = false)
		{
			hfW d = a;
			d.vVt(b);
			if (!c) return d;
			// The ratio is taken from the rectangle before clipping, so c restores the caller's
			// shape rather than the clipped one.
			float e = (float)a.Width / (float)a.Weo();
			hfW result = d;
			// A positive excess width means the clipped rectangle is too wide for the ratio, so
			// only the width shrinks. Otherwise the height is trimmed.
			float f = d.Width - d.Weo() * e;
			if (f > 0f)
			{
				result.Width -= (int)Math.Round((double)f);
				return result;
			}
			// For example a 400x200 rectangle (ratio 2) clipped to 300x200 gives f = -100, so g =
			// 200 - 300/2 = 50 and the result is 300x150.
			float g = d.Weo() - d.Width * (1f / e);
			result.vem(result.Weo() - (int)Round(g));
			return result;
		}
		/// <summary>
		/// Fits this rectangle into bounds of the given size, located at the origin.
		/// </summary>
		/// <param name="a">The rectangle to fit.</param>
		/// <param name="b">The size of the bounds.</param>
		/// <param name="c"><see langword="true"/> to keep the aspect ratio of <paramref name="a"/>.</param>
		/// <returns>The fitted rectangle.</returns>
		public static hfW EeJ(this hfW a, mfs b, bool c = false) => a.teN(new hfW(0, 0, b.Width, b.LjH()), c);
		/// <summary>
		/// Moves this rectangle so that it lies within bounds of the given size, located at the origin.
		/// </summary>
		/// <param name="a">The rectangle to move.</param>
		/// <param name="b">The size of the bounds.</param>
		/// <param name="c">The resulting, moved rect.</param>
		/// <returns>True if the moved rectangle lies fully within the bounds, otherwise false.</returns>
		public static bool IeR(this hfW a, mfs b, out hfW c)
		{
			int d;
			int e;
			// The first pass pushes the rectangle right and down until its left and top edges are
			// at 0.
			if (a.X < 0)
				d = -a.X;
			else
				d = 0;
			if (a.Y < 0)
				e = -a.Y;
			else
				e = 0;
			a.X += d;
			a.Y += e;
			int f, h;
			// The second pass pulls it back left and up when it sticks out past the far edges.
			// This pass wins, so a rectangle larger than the bounds ends with a negative X or Y.
			if (a.tVi() > b.Width)
				f = b.Width - a.tVi();
			else
				f = 0;
			if (a.dVO() > b.LjH())
				h = b.LjH() - a.dVO();
			else
				h = 0;
			a.X += f;
			a.Y += h;
			c = a;
			// The out value is always the moved rectangle, even when false is returned. For
			// example width 120 in bounds of width 100 ends at X = -20 and returns false.
			if (a.X < 0) return false;
			if (a.Y < 0) return false;
			if (a.tVi() > b.Width) return false;
			if (a.dVO() > b.LjH()) return false;
			return true;
		}
		/// <summary>
		/// Returns a rect that is the extents of all rects in the given
		/// enumerator.
		/// </summary>
		/// <param name="a">A range of rectangles.</param>
		/// <returns>The rectangle enclosing all the rectangles in the list.</returns>
		public static hfW DeP(this IEnumerable<hfW> a)
		{
			// The seeds are the Int16 limits, so edges beyond that range never replace them. Empty
			// input passes the untouched seeds, left above right, to UVX.
			int b = 32767;
			int c = 32767;
			int d = -32768;
			int e = -32768;
			foreach (hfW f in a)
			{
				if (f.QVs() < b)
					b = f.QVs();
				if (f.rVl() < c)
					c = f.rVl();
				if (f.tVi() > d)
					d = f.tVi();
				if (f.dVO() > e)
					e = f.dVO();
			}
			return hfW.UVX(b, c, d, e);
		}
		internal static LfQ ToRectF(hfW a) => (LfQ)a;
		internal static float OverlapRatio(LfQ a, LfQ b) => FloatRectExtensions.me4(a, b);
		internal static double Round(double a) => Math.Round(a);
	}
}
