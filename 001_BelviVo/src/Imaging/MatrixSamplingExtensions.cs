/*
 * Public typed entry points that resample into a caller-chosen pixel struct with byte channels.
 * The two pairs differ only in the constraint on TPixel, IColorModel<byte> or IColorQuad<byte>. In
 * each pair, one method takes a target size and the other a uniform scale factor, and all four
 * forward unchanged to SamplerDispatch.
 */
using System.Runtime.CompilerServices;

namespace Imaging
{
    public static class MatrixSamplingExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleByteTyped<TPixel>(this object image, IntSize size, ResampleMethod method) where TPixel : struct, IColorModel<byte>
        {
            return image.ResampleByMode<TPixel>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleByteTypedScaled<TPixel>(this object image, float scale, ResampleMethod method) where TPixel : struct, IColorModel<byte>
        {
            return image.ResampleByScale<TPixel>(scale, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleQuadTyped<TPixel>(this object image, IntSize size, ResampleMethod method) where TPixel : struct, IColorQuad<byte>
        {
            return image.ResampleByMode<TPixel>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleQuadTypedScaled<TPixel>(this object image, float scale, ResampleMethod method) where TPixel : struct, IColorQuad<byte>
        {
            return image.ResampleByScale<TPixel>(scale, method);
        }
    }
}
