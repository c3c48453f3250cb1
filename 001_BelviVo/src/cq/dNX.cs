/*
 * Both methods fix the pixel type to GrayPixel<byte> and forward to fNR: RG7 passes an explicit
 * target size, and iGF passes a factor applied to both source dimensions.
 */
using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    /// Resizing entry points for GrayPixel&lt;byte&gt; pixels.
    /// </summary>
    public static class dNX
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<byte>[,] RG7(this Object source, QGw size, qNS mode)
        {
            return fNR.OGv<GrayPixel<byte>>(source, size, mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<byte>[,] iGF(this Object source, float scale, qNS mode)
        {
            return fNR.UGr<GrayPixel<byte>>(source, scale, mode);
        }
    }
}
