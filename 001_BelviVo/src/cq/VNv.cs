/*
 * Resizes an object's image into a new pixel array, either to a given size or by a scale factor,
 * for pixel types constrained by FUY<byte> or FUL<byte>. Each method only fixes the pixel type and
 * forwards to fNR. Sized calls go to OGv, which selects the interpolation from mode, and scaled
 * calls go to UGr, which first derives the size.
 */
using System;
using System.Runtime.CompilerServices;
using cq;

namespace cq
{
    public static class VNv
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RGB3[,] QGd<RGB3>(this Object source, QGw size, qNS mode)
            where RGB3 : struct, FUY<byte>
        {
            return fNR.OGv<RGB3>(source, size, mode);
        }

        /// <summary>
        /// The scale multiplies both source dimensions and each product is rounded, so 0.5 on a
        /// 640-wide source gives 320.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RGB3[,] OG9<RGB3>(this Object source, float scale, qNS mode)
            where RGB3 : struct, FUY<byte>
        {
            return fNR.UGr<RGB3>(source, scale, mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RGB4[,] rG6<RGB4>(this Object source, QGw size, qNS mode)
            where RGB4 : struct, FUL<byte>
        {
            return fNR.OGv<RGB4>(source, size, mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RGB4[,] JGu<RGB4>(this Object source, float scale, qNS mode)
            where RGB4 : struct, FUL<byte>
        {
            return fNR.UGr<RGB4>(source, scale, mode);
        }
    }
}
