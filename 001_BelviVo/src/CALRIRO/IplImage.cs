/*
 * Lays out a sequential, marshallable image header that can be passed to native code. The
 * constructor fills it from a y2m image, zeroing the pointer fields and taking dimensions, stride,
 * bit depth and the pixel pointer. A type callback supplies the image type. r64 reads such a
 * header back from a native pointer.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CALRIRO
{
    /// <summary>
    /// Image data descriptor that is POD and can be marshalled to native code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe partial struct IplImage {
        public int f6Q;          // struct size
        public int G6E;
        public int M6O;          // bits per pixel
        public int J66;
        public lLS p6R;          // image type
        public fixed byte U6P[4];
        public fixed byte W6f[4];
        public ALO t6J;
        public LLK Y68;
        public int O6S;          // row alignment
        public int s6L;          // width
        public int Y6h;          // height
        public IntPtr b62;
        public IntPtr r6A;
        public IntPtr n6M;
        public IntPtr P6g;
        public int q6d;          // data size in bytes
        public IntPtr r6i;       // pixel data
        public int w6t;          // stride
        public fixed int l67[4];
        public fixed int t6K[4];
        public IntPtr F6j;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IplImage(y2m image, Func<Type, lLS> typeInfo) {
            // Records the struct's own byte size, fixed buffers included.
            this.f6Q = sizeof(IplImage);
            this.G6E = 0;
            this.O6S = 4;
            this.J66 = 0;
            this.t6J = default(ALO);
            this.Y68 = default(LLK);
            this.b62 = System.IntPtr.Zero;
            this.r6A = System.IntPtr.Zero;
            this.n6M = System.IntPtr.Zero;
            this.P6g = System.IntPtr.Zero;
            this.F6j = System.IntPtr.Zero;
            var ps = image.ColorInfo;
            // Picks the largest of 8 or 4 that divides the stride, else 0. A stride of 12 gives 4.
            this.O6S = image.Stride % 8 == 0 ? 8 : (image.Stride % 4 == 0 ? 4 : 0);
            p6R = typeInfo(ps.J4M());
            M6O = ps.m4i();
            this.s6L = image.Width;
            Y6h = image.Height;
            w6t = image.Stride;
            // Counts row padding, so stride 640 with 480 rows gives 307200 bytes.
            this.q6d = image.Stride * image.Height;
            r6i = image.ImageData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IplImage r64(IntPtr pointer) {
            // A zero pointer yields an all-zero header, size field included, instead of a
            // marshalling call.
            return pointer.Equals(System.IntPtr.Zero) ? 
                default(IplImage) : 
                (IplImage) System.Runtime.InteropServices.Marshal.PtrToStructure(pointer, typeof(IplImage));
        }
    }
}
