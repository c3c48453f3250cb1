/*
 * Turns the two byte colour types into IpI pixels by copying their fields across; qv1 has three
 * fields and gets a fixed 255 for vHF, while Hvt also supplies its own QmD.
 */
using System.Runtime.CompilerServices;

namespace SOLNOZO
{
    internal static unsafe class PixelConversions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IpI ToPixel(this qv1<byte> color)
        {
            return new IpI()
            {
                kHS = color.km7,
                gHo = color.Fmq,
                THw = color.jmH,
                vHF = 255,

            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IpI ToPixel(this Hvt<byte> color)
        {
            return new IpI()
            {
                kHS = color.fm9,
                gHo = color.nmB,
                THw = color.UmZ,
                vHF = color.QmD,

            };
        }
    }
}
