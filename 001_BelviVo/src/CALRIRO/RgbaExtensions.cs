/*
 * Packs a wem<byte> into an int and compares two of them with a tolerance taken from the second
 * one's VQ9.
 */
using System;
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public static class RgbaExtensions {
        /// <summary>
        /// VQ9 fills the top byte, then UQG, XQp and XQc; a VQ9 of 128 or more makes the int
        /// negative.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int WQU(this wem<byte> color)
            { return 0 | ((color.VQ9 & 0xFF) << 24) | ((color.UQG & 0xFF) << 16) | ((color.XQp & 0xFF) << 8) | (color.XQc & 0xFF); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool VQF(this wem<byte> color, wem<byte> other) {
            // At 255 or below 155, the three other components must match exactly; e.g. 235 lets
            // each differ by up to 20; color.VQ9 is never compared.
            int tolerance = 0xFF - other.VQ9;
            if (tolerance <= 0 || tolerance > 100)
                { return color.XQc == other.XQc && color.XQp == other.XQp && color.UQG == other.UQG; }
            if (Math.Abs(color.UQG - other.UQG) > tolerance) { return false; }
            if (Math.Abs(color.XQp - other.XQp) > tolerance) { return false; }
            if (Math.Abs(color.XQc - other.XQc) > tolerance) { return false; }
            return true;
        }
    }
}
