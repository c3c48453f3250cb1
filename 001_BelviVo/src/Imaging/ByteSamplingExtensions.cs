using System.Runtime.CompilerServices;

namespace Imaging
{
    /// <summary>
    /// Gray 8-bit entry points that forward to the shared dispatcher.
    /// </summary>
    public static class ByteSamplingExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<byte>[,] ResampleBytes(this object a, IntSize b, ResampleMethod c)
        {
            // Nearest goes to the registered scaler; bilinear goes to the conversion registry.
            return a.ResampleByMode<GrayPixel<byte>>(b, c);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<byte>[,] ResampleBytesByScale(this object a, float b, ResampleMethod c)
        {
            return a.ResampleByScale<GrayPixel<byte>>(b, c);
        }
    }
}
