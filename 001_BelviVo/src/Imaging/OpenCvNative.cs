/*
 * Platform-invoke declarations for functions of the OpenCV C API in the opencv_world320 library,
 * all using the cdecl calling convention. PinnedBuffer pointers are handed to native code as image
 * headers. DoubleRect is passed wherever the native signature takes its four-double scalar for a
 * colour or fill value. Matrices are opaque IntPtr handles from CreateMat, and each one must go
 * back through ReleaseMat.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Imaging
{
    static class OpenCvNative
    {
        /// <summary>
        /// Returns a new image allocated on the native side, which the caller must free with
        /// ReleaseImage.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvCloneImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe PinnedBuffer* CloneImage(PinnedBuffer* image);

        /// <summary>
        /// Takes the address of the caller's pointer so the native side can free the image and
        /// clear that pointer.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void ReleaseImage(PinnedBuffer** image);

        /// <summary>
        /// Computes destination = first*alpha + second*beta + gamma for each element. The
        /// destination may be the same buffer as an input, as in DrawPolyLines.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvAddWeighted", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void AddWeighted(PinnedBuffer* first, double alpha, PinnedBuffer* second, double beta, double gamma, PinnedBuffer* destination);

        /// <summary>
        /// points holds one address per contour, each to a pinned array of pointCounts[i] points.
        /// isClosed is marshalled as a 4-byte BOOL, and shift is the number of fractional bits in
        /// the coordinates, 0 for whole pixels.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvPolyLine", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void PolyLine(PinnedBuffer* image, [In] IntPtr[] points, [In] int[] pointCounts, int contours, [MarshalAs(UnmanagedType.Bool)] bool isClosed, DoubleRect color, int thickness, LineType lineType, int shift);

        [DllImport("opencv_world320", EntryPoint = "cvFillPoly", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void FillPoly(PinnedBuffer* image, [In] IntPtr[] points, [In] int[] pointCounts, int contours, DoubleRect color, LineType lineType, int shift);

        /// <summary>
        /// The linear default applies only when a caller omits the argument, and ResizeImage always
        /// passes one.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvResize", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void Resize(PinnedBuffer* source, PinnedBuffer* destination, Interpolation interpolation = Interpolation.CV_INTER_LINEAR);

        /// <summary>
        /// Writes the 2x3 affine map into a matrix from CreateMat. angle is in degrees, and a
        /// positive angle turns counter-clockwise.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cv2DRotationMatrix", CallingConvention = CallingConvention.Cdecl)]
        public static extern void Cv2DRotationMatrix(FloatPoint center, double angle, double scale, IntPtr mapMatrix);

        [DllImport("opencv_world320", EntryPoint = "cvWarpAffine", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void WarpAffine(PinnedBuffer* source, PinnedBuffer* destination, IntPtr mapMatrix, WarpFlags flags, DoubleRect fillValue);

        /// <summary>
        /// Returns an opaque handle to an unmanaged matrix, so every call needs a matching
        /// ReleaseMat.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvCreateMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateMat(int rows, int cols, MatType type);

        /// <summary>
        /// Passing by ref lets the native side clear the handle after freeing it.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseMat(ref IntPtr mapMatrix);

        [DllImport("opencv_world320", EntryPoint = "cvrotate", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void Cvrotate(PinnedBuffer* source, PinnedBuffer* destination, int angle);

        [DllImport("opencv_world320", EntryPoint = "cvGetPerspectiveTransform", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPerspectiveTransform(FloatPoint[] sourcePoints, FloatPoint[] destinationPoints, IntPtr mapMatrix);

        [DllImport("opencv_world320", EntryPoint = "cvWarpPerspective", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void WarpPerspective(PinnedBuffer* source, PinnedBuffer* destination, IntPtr mapMatrix, WarpFlags flags, DoubleRect fillValue);

        /// <summary>
        /// Fills the font struct in place, so TextFont's field layout must match what the native
        /// side writes.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvInitFont", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitFont(ref TextFont font, FontFace face, double hscale, double vscale, double shear, int thickness, LineType lineType);

        /// <summary>
        /// LPStr sends the text as a null-terminated ANSI string, so characters outside the ANSI
        /// code page may not survive.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvPutText", CallingConvention = CallingConvention.Cdecl)]
        public static extern unsafe void PutText(PinnedBuffer* image, [MarshalAs(UnmanagedType.LPStr)]string text, IntPoint origin, ref TextFont font, DoubleRect color);

        /// <summary>
        /// Writes the text's width and height into size and the baseline offset into baseline,
        /// without drawing anything.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvGetTextSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetTextSize([MarshalAs(UnmanagedType.LPStr)]string text, ref TextFont font, ref IntSize size, ref int baseline);
    }
}
