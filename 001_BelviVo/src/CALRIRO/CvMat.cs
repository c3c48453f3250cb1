/*
 * Wraps an existing pixel buffer pointer with width, height, stride and a packed type code,
 * without copying. i6s builds one from an image object, looking its format up by colour type in
 * w6N. I6I then copies the rows into a new managed two-dimensional array, so the result no longer
 * depends on the buffer's lifetime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
    public unsafe partial struct CvMat
    {
        private int typeCode;
        public int u6C;       // stride
        private int* auxData;
        private int auxCount;
        public IntPtr l6D;    // pixel data
        public int I6l;       // height
        public int b6Y;       // width

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe CvMat TOa(IntPtr data, int width, int height, int stride, CvMat.uLr format, int bitsPerPixel) {
            // Low three bits hold the format index and bits 3 to 11 hold bitsPerPixel minus one.
            // Format 2 with 8 bits gives 2 + (7 << 3) = 58, which is OR'd into the fixed high
            // bits.
            int code = 0x42424000 | (FormatIndex((int) format) + ((bitsPerPixel - 1) << 3));
            var r = default(CvMat);
            r.l6D = data;
            r.b6Y = width;
            r.I6l = height;
            r.u6C = stride;
            r.typeCode = code;
            r.auxCount = 0;
            r.auxData = null;
            return r;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CvMat.uLr WOk() {
            return (CvMat.uLr) FormatIndex(typeCode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int V6n() {
            // Recovers bitsPerPixel from bits 3 to 11, then shifts it left by a two-bit field of
            // 47696 chosen by the format index. Format 2 selects (47696 >> 4) & 3 = 1, so 8 bits
            // becomes 16.
            return (((typeCode & 0xFF8) >> 3) + 1) << ((47696 >> (FormatIndex(typeCode) * 2)) & 3);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int FormatIndex(int value) {
            return value & 7;
        }
    }

    public static class CvMatExtensions
    {
        static Dictionary<Type, CvMat.uLr> w6N;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CvMat i6s(this object a) {
            var image = (y2m) a;
            // Throws if the argument is not a y2m or its colour type has no entry.
            CvMat.uLr p = w6N[image.ColorInfo.r4H()];
            return CvMat.TOa(image.ImageData, image.Width, image.Height, image.Stride, p, image.ColorInfo.m4i());
        }

        /// <summary>
        /// Produces a managed, packed array.
        /// </summary>
        /// <typeparam name="TColor">The data type.</typeparam>
        /// <remarks>
        /// The original values are wrapped by <see cref="CvMat"/> and then the pixel data is
        /// copied to a packed array.  A copy is made to simplify memory management.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TColor[,] I6I<TColor>(this CvMat a) where TColor : struct, teW {
            var r = new TColor[a.I6l, a.b6Y];
            using (var sr = A2j<TColor>.h6k(r)) {
                // Copies Height rows of the array's stride bytes each, stepping the source by u6C,
                // so each source row must hold at least that many bytes.
                Memory.qOU(a.l6D, sr.ImageData, a.u6C, sr.Stride, sr.Height);
            }
            return r;
        }
    }
}
