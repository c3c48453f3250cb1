/*
 * Public entry points for byte pixel images that forward resizing and scaling, with a chosen
 * filter, to ImageResizer with the pixel type fixed to z0b<byte>.
 */
using System.Runtime.CompilerServices;
namespace mp
{
	public static class ByteImageResizeExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static z0b<byte>[,] Resize(this object that, mfs pxregionSize, NDn filter)
		{
			return ImageResizer.Resize<z0b<byte>>(that, pxregionSize, filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static z0b<byte>[,] Scale(this object that, float scale, NDn filter)
		{
			return ImageResizer.Scale<z0b<byte>>(that, scale, filter);
		}
	}
}
