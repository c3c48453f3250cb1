/*
 * Resizes an image to a target size by choosing an algorithm from the filter value. Scale turns a
 * factor into a target size and then goes through Resize, so both paths support the same filters.
 */
using System;
using System.Runtime.CompilerServices;
namespace mp
{
	internal static class ImageResizer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static TColor[,] Resize<TColor>(this object that, mfs pxregionSize, NDn filter) where TColor : struct, L0v
		{
			switch (filter)
			{
			case NDn.Nearest:
				return sDV.KxH<TColor>(that, pxregionSize);
			case NDn.Linear:
				return IDq.nxN<TColor>(that, pxregionSize);
			// Any filter value other than Nearest or Linear throws NotSupportedException.
			default:
				throw new NotSupportedException();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static TColor[,] Scale<TColor>(this object that, float scale, NDn filter) where TColor : struct, L0v
		{
			mfs pxregionSize = default(mfs);
			// Each dimension is rounded to the nearest integer with Math.Round's default to-even
			// rule. For example, 101 × 0.5 = 50.5 rounds to 50.
			pxregionSize.Width = (int)Math.Round((double)(gbd.Width<TColor>(that) * scale));
			pxregionSize.yj5((int)Math.Round((double)(gbd.L9N<TColor>(that) * scale)));
			return Resize<TColor>(that, pxregionSize, filter);
		}
	}
}
