/*
 * Central resizing dispatch behind the typed extension classes. OGv routes NearestNeighbor to
 * INK.SGm and Bilinear to lNI.fG3, and any other mode throws NotSupportedException. UGr turns a
 * scale factor into a target size from the source dimensions and then calls OGv.
 */
using System;

namespace cq
{
    internal static class fNR
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static TPixel[,] OGv<TPixel>(this Object source, QGw size, qNS mode)
            where TPixel : struct, BUe
        {
            switch (mode)
            {
                case qNS.NearestNeighbor: return INK.SGm<TPixel>(source, size);
                case qNS.Bilinear: return lNI.fG3<TPixel>(source, size);
                default:
                    throw new System.NotSupportedException();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static TPixel[,] UGr<TPixel>(this Object source, float scale, qNS mode)
            where TPixel : struct, BUe
        {
            // Math.Round with no mode argument rounds halves to even, so a width of 5 at scale 0.5
            // gives 2.5, which becomes 2, while 7 at 0.5 gives 3.5, which becomes 4.
            var size = new QGw()
            {
                Width = (int)Math.Round(BBD.Width<TPixel>(source) * scale)
            };
            // The second dimension is taken from BBD.cF3, scaled and rounded in the same way, and
            // stored through A1f instead of an initializer.
            size.A1f((int)Math.Round(BBD.cF3<TPixel>(source) * scale));
            return OGv<TPixel>(source, size, mode);
        }
    }
}
