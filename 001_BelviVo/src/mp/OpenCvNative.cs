/*
 * Declares the entry points into OpenCV's C API that the image and font helpers call, all using
 * the cdecl convention and without capturing the last platform error. Images travel as knH
 * pointers. Transform matrices travel as nint handles created by CreateMat and freed by
 * ReleaseMat. Fonts go by reference, so native code can fill or read a TextFont in place. The
 * static constructor runs A6T.UDGQfz before any member is first used.
 */
using System;
using System.Runtime.InteropServices;

namespace mp
{
    internal static class OpenCvNative
    {
        /// <summary>
        /// Returns a new native copy that the caller owns and must free with ReleaseImage, as
        /// ImageExtensions.ApD does.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvCloneImage", SetLastError = false)]
        public static extern unsafe knH* CloneImage(knH* image);

        /// <summary>
        /// Takes the address of the pointer so the native side can release the image and clear the
        /// caller's pointer.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvReleaseImage", SetLastError = false)]
        public static extern unsafe void ReleaseImage(knH** image);

        /// <summary>
        /// Computes destination = first*alpha + second*beta + gamma for each pixel; ApD passes the
        /// same image as second and destination.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvAddWeighted", SetLastError = false)]
        public static extern unsafe void AddWeighted(knH* first, double alpha, knH* second, double beta, double gamma, knH* destination);

        /// <summary>
        /// points holds one address per pinned point array and counts holds their lengths, each
        /// with contours entries; closed is marshalled as a 4-byte BOOL.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvPolyLine", SetLastError = false)]
        public static extern unsafe void PolyLine(knH* image, [In] nint[] points, [In] int[] counts, int contours, [MarshalAs(UnmanagedType.Bool)] bool closed, dDI color, int thickness, VDi lineType, int shift);

        /// <summary>
        /// Uses the same point layout as PolyLine, but fills the area enclosed by each contour
        /// instead of tracing it.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvFillPoly", SetLastError = false)]
        public static extern unsafe void FillPoly(knH* image, [In] nint[] points, [In] int[] counts, int contours, dDI color, VDi lineType, int shift);

        /// <summary>
        /// The Linear default applies only when a caller omits interpolation; ImageExtensions.UpE
        /// always passes a value.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvResize", SetLastError = false)]
        public static extern unsafe void Resize(knH* source, knH* destination, qDx interpolation = qDx.Linear);

        /// <summary>
        /// Writes into an existing 2x3 matrix, so the caller must create mapMatrix first.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cv2DRotationMatrix", SetLastError = false)]
        public static extern void RotationMatrix2D(xfZ center, double angle, double scale, nint mapMatrix);

        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvWarpAffine", SetLastError = false)]
        public static extern unsafe void WarpAffine(knH* source, knH* destination, nint mapMatrix, yDM flags, dDI fillValue);

        /// <summary>
        /// Returns an unmanaged matrix handle that must later be passed to ReleaseMat.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvCreateMat", SetLastError = false)]
        public static extern nint CreateMat(int rows, int cols, XDe type);

        /// <summary>
        /// ref lets the native side release the matrix and clear the caller's handle.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvReleaseMat", SetLastError = false)]
        public static extern void ReleaseMat(ref nint mapMatrix);

        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvrotate", SetLastError = false)]
        public static extern unsafe void Rotate(knH* source, knH* destination, int rotateCode);

        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvGetPerspectiveTransform", SetLastError = false)]
        public static extern void GetPerspectiveTransform(xfZ[] sourcePoints, xfZ[] destinationPoints, nint mapMatrix);

        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvWarpPerspective", SetLastError = false)]
        public static extern unsafe void WarpPerspective(knH* source, knH* destination, nint mapMatrix, yDM flags, dDI fillValue);

        /// <summary>
        /// Fills font in place from the face, scales, shear, thickness and line type.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvInitFont", SetLastError = false)]
        public static extern void InitFont(ref TextFont font, pDv fontFace, double horizontalScale, double verticalScale, double shear, int thickness, VDi lineType);

        /// <summary>
        /// LPStr marshals text as a null-terminated narrow string; font is read by reference.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvPutText", SetLastError = false)]
        public static extern unsafe void PutText(knH* image, [MarshalAs(UnmanagedType.LPStr)] string text, YfX origin, ref TextFont font, dDI color);

        /// <summary>
        /// Native code writes the text's extent into size and its baseline offset into baseline,
        /// both through the references.
        /// </summary>
        [DllImport("opencv_world320", CallingConvention = CallingConvention.Cdecl, EntryPoint = "cvGetTextSize", SetLastError = false)]
        public static extern void GetTextSize([MarshalAs(UnmanagedType.LPStr)] string text, ref TextFont font, ref mfs size, ref int baseline);

        /// <summary>
        /// The runtime runs this once, so A6T.UDGQfz executes before any P/Invoke member here is
        /// first called.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static OpenCvNative()
        {
            InitializeModule();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeModule()
        {
            A6T.UDGQfz();
        }
    }
}
