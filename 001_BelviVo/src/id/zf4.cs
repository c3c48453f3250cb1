using System;
using System.Runtime.CompilerServices;

namespace id
{
	/// <summary>
	/// Overlap measures of float rectangles.
	/// </summary>
	public static class zf4
	{
		/// <summary>
		/// The area the two rectangles share, as a part of the smaller one's area: 1 when one lies
		/// inside the other, 0 when they do not meet.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static float K6B(XfP a, XfP b)
		{
			XfP overlap = a;
			overlap.b6h(b);
			float smaller = Math.Min(a.Width * a.BnM(), b.Width * b.BnM());
			return overlap.Width * overlap.BnM() / smaller;
		}
	}
}
