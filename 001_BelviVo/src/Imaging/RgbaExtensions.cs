/*
 * Packs an RGBA color into an int and compares two colors within a tolerance read from the second
 * color's alpha.
 */
using System;

namespace Imaging
{
    public static class RgbaExtensions
    {
        public static int ToPackedInt(this RgbaColor<byte> color)
        {
            // Red lands in the low byte and Alpha in the high byte, so (1, 2, 3, 255) packs to
            // 0xFF030201, a negative int.
            return 0x00000000 | (color.Alpha & 0xFF) << 24 | (color.Blue & 0xFF) << 16 | (color.Green & 0xFF) << 8 | (color.Red & 0xFF);
        }

        public static bool IsWithinTolerance(this RgbaColor<byte> a, RgbaColor<byte> b)
        {
            // The tolerance is how far b's alpha falls below 255. Zero (opaque) or more than 100
            // (alpha under 155) demands an exact RGB match, while alpha 235 lets each channel
            // differ by up to 20. a's alpha is never compared.
            var fuzz = 255 - b.Alpha;
            if (fuzz <= 0 || fuzz > 100)
            {
                return a.Red == b.Red && a.Green == b.Green && a.Blue == b.Blue;
            }

            if (Math.Abs(a.Blue - b.Blue) > fuzz)
            {
                return false;
            }

            if (Math.Abs(a.Green - b.Green) > fuzz)
            {
                return false;
            }

            if (Math.Abs(a.Red - b.Red) > fuzz)
            {
                return false;
            }

            return true;
        }
    }
}
