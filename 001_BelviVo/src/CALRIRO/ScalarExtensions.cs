/*
 * Converts byte color structs to um6: the three-field source gets 255 for LIN, and the four-field
 * source copies all four fields.
 */
using System.Runtime.CompilerServices;

namespace CALRIRO
{
    internal static class ScalarExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static um6 VIM(this uj4<byte> color) => new um6 { aIY = color.L4z, BIs = color.NQn, fII = color.WQo, LIN = 255 };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static um6 uIg(this wem<byte> color) => new um6 { aIY = color.XQc, BIs = color.XQp, fII = color.UQG, LIN = color.VQ9 };
    }
}
