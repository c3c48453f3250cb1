/*
 * Wraps native OpenCV C functions for cloning and releasing images, blending, polygon drawing,
 * resizing, affine and perspective warps, matrix creation and text rendering. CvFont mirrors the
 * native font structure so it can be passed by reference: its constructor fills it through
 * cvInitFont, and its measuring methods pass it to cvGetTextSize. ColorExtensions turn the byte
 * pixel types cKo<byte> and IKW<byte> into the u2j colour value that the drawing calls take.
 */
using System;
using System.Runtime.InteropServices;

namespace id
{
    public struct CvFont
    {
        public static CvFont UYz;
        public static CvFont USm;
        public static CvFont wSp;
        private static object X44;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CvFont()
        {
            q4D();
            // The three preset fonts share face I2K.YiF, horizontal scale 1.0 and thickness 1, and
            // differ only in vertical scale: 2.0, 0.5 and 0.25.
            UYz = new CvFont(I2K.YiF, 1.0, 2.0, 1);
            USm = new CvFont(I2K.YiF, 1.0, 0.5, 1);
            wSp = new CvFont(I2K.YiF, 1.0, 0.25, 1);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CvFont(I2K fontFace, double hscale, double vscale, int thickness = 1)
        {
            Wcb.uYc92z();
            // Assigning default first gives every field a value, which lets the constructor pass
            // this by ref; cvInitFont then overwrites the fields, using shear 0 and line type
            // B2k.CfF.
            this = default(CvFont);
            CvNative.dSx(ref this, fontFace, hscale, vscale, 0d, thickness, B2k.CfF);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public EfW zYq(string text, ref int baseLine)
        {
            EfW size = default(EfW);
            // baseLine goes in with the caller's value and comes back with the native result,
            // while the measured size is written into the local.
            CvNative.WSn(text, ref this, ref size, ref baseLine);
            return size;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void GYh(string text, out int width, out int height, out int baseLine)
        {
            EfW size = default(EfW);
            // baseLine is an out parameter, so it must be assigned before it can be passed by ref;
            // the height is then read from AnV().
            baseLine = 0;
            CvNative.WSn(text, ref this, ref size, ref baseLine);
            width = size.Width;
            height = size.AnV();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool p4V()
        {
            // Reports whether X44 is unset; N47 returns the field itself.
            return X44 == null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object N47()
        {
            return X44;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void q4D()
        {
            Wcb.uYc92z();
        }

        /// <summary>
        /// Struct instance fields are laid out sequentially in declaration order by default, and
        /// the native calls read and write them through ref, so changing their order or types
        /// changes what the native side sees; the static fields above take no space in this layout.
        /// </summary>
        private IntPtr fontName;
        private u2j color;
        public I2K dY8;
        private IntPtr asciiGlyphs;
        private IntPtr greekGlyphs;
        private IntPtr cyrillicGlyphs;
        public float bYG;
        public float HY0;
        public float bYk;
        public int iYj;
        private float spacing;
        private B2k lineType;
    }

    internal static class CvNative
    {
        /// <summary>
        /// Each entry is a Cdecl call into the opencv_world320 library; EkA* arguments are raw
        /// unmanaged image pointers that must stay valid for the duration of the call.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvCloneImage", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern EkA* bSS(EkA* p0);
        /// <summary>
        /// Takes a pointer to the caller's image pointer, so the native release can clear that
        /// pointer as well as free the image.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void QSl(EkA** p0);
        [DllImport("opencv_world320", EntryPoint = "cvAddWeighted", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void hSi(EkA* src1, double alpha, EkA* src2, double beta, double gamma, EkA* dst);
        /// <summary>
        /// pts holds one pointer per contour to that contour's points, npts the point count of each
        /// contour, and contours the number of entries used.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvPolyLine", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void eSL(EkA* img, [In] IntPtr[] pts, [In] int[] npts, int contours, [MarshalAs(UnmanagedType.Bool)] bool is_closed, u2j color, int thickness, B2k line_type, int shift);
        [DllImport("opencv_world320", EntryPoint = "cvFillPoly", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void oSP(EkA* img, [In] IntPtr[] pts, [In] int[] npts, int contours, u2j color, B2k line_type, int shift);
        [DllImport("opencv_world320", EntryPoint = "cvResize", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void hSK(EkA* src, EkA* dst, K2c interpolation = K2c.OGc);
        [DllImport("opencv_world320", EntryPoint = "cv2DRotationMatrix", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WSM(vfg mapMatrix, double cx, double cy, IntPtr angle);
        [DllImport("opencv_world320", EntryPoint = "cvWarpAffine", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void tSE(EkA* src, EkA* dst, IntPtr map_matrix, n2S flags, u2j fillval);
        /// <summary>
        /// A matrix created here is released with ReleaseMat, which takes the handle by ref so that
        /// the native side can reset it.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvCreateMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr TSt(int rows, int cols, b2f type);
        [DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseMat(ref IntPtr mat);
        /// <summary>
        /// src and dst hold the four corresponding point pairs, and the 3x3 transform is written
        /// into map_matrix.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvGetPerspectiveTransform", CallingConvention = CallingConvention.Cdecl)]
        public static extern void FSe(vfg[] src, vfg[] dst, IntPtr map_matrix);
        [DllImport("opencv_world320", EntryPoint = "cvWarpPerspective", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void KSA(EkA* src, EkA* dst, IntPtr map_matrix, n2S flags, u2j fillval);
        [DllImport("opencv_world320", EntryPoint = "cvInitFont", CallingConvention = CallingConvention.Cdecl)]
        public static extern void dSx(ref CvFont font, I2K fontFace, double hscale, double vscale, double shear, int thickness, B2k line_type);
        /// <summary>
        /// Strings are marshalled as null-terminated ANSI text (LPStr).
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvPutText", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void bS6(EkA* img, [MarshalAs(UnmanagedType.LPStr)] string text, IntPoint org, ref CvFont font, u2j color);
        [DllImport("opencv_world320", EntryPoint = "cvGetTextSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void WSn([MarshalAs(UnmanagedType.LPStr)] string text, ref CvFont font, ref EfW size, ref int base_line);

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CvNative()
        {
            Q4y();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Q4y()
        {
            Wcb.uYc92z();
        }
    }

    internal static class ColorExtensions
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static u2j BSN(this cKo<byte> a)
        {
            return new u2j() { GS4 = a.Ki8, tSD = a.YiU, RSr = a.Qio, MSY = 255d };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static u2j CS9(this IKW<byte> a)
        {
            return new u2j() { GS4 = a.vL1, tSD = a.kLa, RSr = a.iLw, MSY = a.YLB };
        }
    }
}
