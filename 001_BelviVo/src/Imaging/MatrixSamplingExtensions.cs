using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Typed byte-colour entry points; they differ only in the generic constraint on the pixel
    /// type.
    /// </summary>
    public static class MatrixSamplingExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleByteTyped<TPixel>(this object a, IntSize b, ResampleMethod c) where TPixel : struct, IColorModel<byte>
        {
            return a.ResampleByMode<TPixel>(b, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleByteTypedScaled<TPixel>(this object a, float b, ResampleMethod c) where TPixel : struct, IColorModel<byte>
        {
            return a.ResampleByScale<TPixel>(b, c);
        }

        /// <summary>
        /// Same as the size overload above, for four-component byte pixels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleKuWTyped<TPixel>(this object a, IntSize b, ResampleMethod c) where TPixel : struct, IColorQuad<byte>
        {
            return a.ResampleByMode<TPixel>(b, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleKuWTypedScaled<TPixel>(this object a, float b, ResampleMethod c) where TPixel : struct, IColorQuad<byte>
        {
            return a.ResampleByScale<TPixel>(b, c);
        }
    }
}
