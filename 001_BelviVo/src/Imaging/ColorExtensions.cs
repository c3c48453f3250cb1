/*
 * Extension-method forms of RgbTriple's byte conversions: each starts a zeroed output struct, lets
 * the static ref-based converter fill it, and returns it, so callers get a value instead of
 * passing a ref target.
 */
using System.Runtime.CompilerServices;

namespace Imaging
{
    public static class ColorExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static GrayPixel<byte> ToGrayscale(this RgbTriple<byte> color)
        {
            GrayPixel<byte> output = default(GrayPixel<byte>);
            RgbTriple<byte>.ToGrayscale(color, ref output);
            return output;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static HsvPixel<byte> ToHsv(this RgbTriple<byte> color)
        {
            HsvPixel<byte> output = default(HsvPixel<byte>);
            RgbTriple<byte>.ToHsv(color, ref output);
            return output;
        }
    }
}
