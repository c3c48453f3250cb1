/*
 * Public entry points for byte grayscale. Each passes the image and either a target size or a
 * uniform scale factor to the generic SamplerDispatch routines, with the pixel type fixed to
 * GrayPixel<byte>.
 */
using System.Runtime.CompilerServices;

namespace Imaging
{
    public static class ByteSamplingExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<byte>[,] ResampleBytes(this object image, IntSize size, ResampleMethod method)
        {
            return image.ResampleByMode<GrayPixel<byte>>(size, method);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<byte>[,] ResampleBytesByScale(this object image, float scale, ResampleMethod method)
        {
            return image.ResampleByScale<GrayPixel<byte>>(scale, method);
        }
    }
}
