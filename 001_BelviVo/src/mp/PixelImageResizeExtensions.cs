/*
 * Generic entry points that let the caller choose the output pixel type. Each method forwards
 * directly to ImageResizer.Resize or Scale. The As pair accepts types constrained to c0o<byte>,
 * and the AsColor pair accepts types constrained to V07<byte>. Filter support and size rounding
 * come entirely from ImageResizer.
 */
using System.Runtime.CompilerServices;

namespace mp
{
	public static class PixelImageResizeExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TColor[,] ResizeAs<TColor>(this object that, mfs pxregionSize, NDn filter) where TColor : struct, c0o<byte>
		{
			return ImageResizer.Resize<TColor>(that, pxregionSize, filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TColor[,] ScaleAs<TColor>(this object that, float scale, NDn filter) where TColor : struct, c0o<byte>
		{
			return ImageResizer.Scale<TColor>(that, scale, filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TColor[,] ResizeAsColor<TColor>(this object that, mfs pxregionSize, NDn filter) where TColor : struct, V07<byte>
		{
			return ImageResizer.Resize<TColor>(that, pxregionSize, filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TColor[,] ScaleAsColor<TColor>(this object that, float scale, NDn filter) where TColor : struct, V07<byte>
		{
			return ImageResizer.Scale<TColor>(that, scale, filter);
		}
	}
}
