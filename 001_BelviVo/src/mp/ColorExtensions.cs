/*
 * Converts the two color types into the four-field dDI value that the native drawing calls take,
 * copying the channels across one by one in matching order.
 */
using System.Runtime.CompilerServices;

namespace mp
{
    internal static class ColorExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dDI ToScalar(this OFH<byte> color)
        {
            // OFH has only three channels, so epc is fixed at 255.0.
            return new dDI
            {
                lpw = color.Pu2,
                pp7 = color.cuW,
                Tp3 = color.suh,
                epc = 255.0
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dDI ToScalar(this FFS<byte> color)
        {
            // Iui is copied unchanged, so Iui 128 gives epc 128.0; ImageExtensions.ApD also reads
            // Iui as a blend weight.
            return new dDI
            {
                lpw = color.cuA,
                pp7 = color.cus,
                Tp3 = color.Dur,
                epc = color.Iui
            };
        }
    }
}
