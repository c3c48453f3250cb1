/*
 * Chooses a resampling routine for the requested method and turns a scale factor into a target
 * size. ResampleByMode sends Nearest to ScalerRegistry and Bilinear to ConversionRegistry and
 * throws for any other method. ResampleByScale only computes the size and then calls
 * ResampleByMode.
 */
using System;
using System.Runtime.CompilerServices;

namespace Imaging
{
    internal static class SamplerDispatch
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TPixel[,] ResampleByMode<TPixel>(this object image, IntSize size, ResampleMethod method) where TPixel : struct, IPixelValue
        {
            return method switch
            {
                ResampleMethod.Nearest => ScalerRegistry.ScaleToArray<TPixel>(image, size),
                ResampleMethod.Bilinear => ConversionRegistry.ResampleFromSource<TPixel>(image, size),
                _ => throw new NotSupportedException(),
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TPixel[,] ResampleByScale<TPixel>(this object image, float scale, ResampleMethod method) where TPixel : struct, IPixelValue
        {
            IntSize size = default;
            // Math.Round rounds halves to even, so a width of 101 scaled by 0.5 gives 50, not 51.
            size.Width = (int)Math.Round(ImageFactory.Width<TPixel>(image) * scale);
            size.SetHeight((int)Math.Round(ImageFactory.Height<TPixel>(image) * scale));
            return image.ResampleByMode<TPixel>(size, method);
        }
    }
}
