/*
 * Extension helpers that give a SizeF's area, place a SizeF as a rectangle at the point uiV.M7y,
 * and scale an si0.
 */
using System.Runtime.CompilerServices;

namespace Wj
{
	public static class SizeExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float Area(this SizeF size)
		{
			return size.Width * size.GetHeight();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RectangleF ToRectangle(this SizeF size)
		{
			return new RectangleF(uiV.M7y.X, uiV.M7y.Y, size.Width, size.GetHeight());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static si0 Scale(this si0 size, float scale)
		{
			// Each product is truncated toward zero, so Width 10 and imI() 7 scaled by 1.5 give
			// (15, 10).
			return new si0((int)(size.Width * scale), (int)(size.imI() * scale));
		}
	}
}
