/*
 * Wraps the uj4<byte> per-pixel converters r4u and I4y so a single colour converts without a grid;
 * each starts from a default result, so any field the converter doesn't write stays zero.
 */
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public static class ColorExtensions {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static @ref<byte> UQ3(this uj4<byte> color)
            { @ref<byte> result = default(@ref<byte>); uj4<byte>.r4u(color, ref result); return result; }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveInlining)]
        public static HsvPixel<byte> tQC(this uj4<byte> color)
            { HsvPixel<byte> result = default(HsvPixel<byte>); uj4<byte>.I4y(color, ref result); return result; }
    }
}
