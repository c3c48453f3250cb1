/*
 * Declares P/Invoke bindings to the C API of the opencv_world320 library, all using the Cdecl
 * convention. Images travel as raw bKA pointers and matrices as nint handles from cvCreateMat,
 * while fonts, sizes and integers go by reference so native code can write into them. Callers own
 * anything these functions allocate and must pair CloneImage with ReleaseImage and CreateMat with
 * ReleaseMat.
 */
using System;
using System.Runtime.InteropServices;

namespace garveDor
{
    internal static class NativeMethods
    {
        // OpenCV P/Invoke methods
        [DllImport("opencv_world320", EntryPoint = "cvCloneImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe bKA* CloneImage(bKA* p0);

        /// <summary>
        /// Takes the address of the image pointer so the native release can free the image and
        /// clear the caller's pointer.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void ReleaseImage(bKA** p0);

        [DllImport("opencv_world320", EntryPoint = "cvAddWeighted", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void AddWeighted(bKA* p0, double p1, bKA* p2, double p3, double p4, bKA* p5);

        /// <summary>
        /// p1 holds one address per contour, p2 the point count of each contour and p3 the number
        /// of contours; the bool is marshaled as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvPolyLine", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void PolyLine(bKA* p0, [In] nint[] p1, [In] int[] p2, int p3, [MarshalAs(UnmanagedType.Bool)] bool p4, qt6 p5, int p6, KtM p7, int p8);

        [DllImport("opencv_world320", EntryPoint = "cvFillPoly", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void FillPoly(bKA* p0, [In] nint[] p1, [In] int[] p2, int p3, qt6 p4, KtM p5, int p6);

        /// <summary>
        /// If the interpolation argument is left out, Linear is used.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvResize", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void Resize(bKA* p0, bKA* p1, XtD p2 = XtD.Linear);

        [DllImport("opencv_world320", EntryPoint = "cv2DRotationMatrix", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RotationMatrix2D(mb0 p0, double p1, double p2, nint p3);

        [DllImport("opencv_world320", EntryPoint = "cvWarpAffine", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void WarpAffine(bKA* p0, bKA* p1, nint p2, Xtg p3, qt6 p4);

        [DllImport("opencv_world320", EntryPoint = "cvCreateMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern nint CreateMat(int p0, int p1, ntS p2);

        /// <summary>
        /// Passed by reference so the native call can free the matrix and set the handle to zero.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseMat(ref nint p0);

        [DllImport("opencv_world320", EntryPoint = "cvrotate", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void Rotate(bKA* p0, bKA* p1, int p2);

        /// <summary>
        /// OpenCV reads four points from each array and writes a 3x3 matrix into p2.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvGetPerspectiveTransform", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPerspectiveTransform(mb0[] p0, mb0[] p1, nint p2);

        [DllImport("opencv_world320", EntryPoint = "cvWarpPerspective", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void WarpPerspective(bKA* p0, bKA* p1, nint p2, Xtg p3, qt6 p4);

        [DllImport("opencv_world320", EntryPoint = "cvInitFont", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitFont(ref CvFont p0, etj p1, double p2, double p3, double p4, int p5, KtM p6);

        /// <summary>
        /// The text is marshaled as a null-terminated ANSI string, and p2 is the text origin.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvPutText", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void PutText(bKA* p0, [MarshalAs(UnmanagedType.LPStr)] string p1, zH5 p2, ref CvFont p3, qt6 p4);

        [DllImport("opencv_world320", EntryPoint = "cvGetTextSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetTextSize([MarshalAs(UnmanagedType.LPStr)] string p0, ref CvFont p1, ref MbK p2, ref int p3);
    }
}
