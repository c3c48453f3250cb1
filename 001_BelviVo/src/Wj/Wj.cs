/*
 * Wraps the OpenCV C API for rotating, perspective-warping, resizing, drawing polylines, filling
 * polygons and writing text on Apo images, exposed as extension methods. CvNative holds the raw
 * cdecl P/Invoke entry points, ColorExtensions turns the colour structs into the IFG value those
 * entry points take, and ImageOps ties them together. Each ImageOps method passes the addresses of
 * its Apo arguments to native code. Transform matrices are created with CreateMat and released
 * with ReleaseMat in the same call, and managed point arrays are pinned only for the length of one
 * native call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Wj
{
    /// <summary>
    /// P/Invoke declarations bound by EntryPoint to the C functions in opencv_world320, all using
    /// the Cdecl convention; the C# names differ from the native ones.
    /// </summary>
    internal static class CvNative
    {
        [DllImport("opencv_world320", EntryPoint = "cvCloneImage", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern Apo* CloneImage(Apo* image);
        /// <summary>
        /// Takes a pointer to the image pointer, as the native release function expects.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseImage", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void ReleaseImage(Apo** image);

        [DllImport("opencv_world320", EntryPoint = "cvAddWeighted", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void AddWeighted(Apo* src1, double alpha, Apo* src2, double beta, double gamma, Apo* dst);

        [DllImport("opencv_world320", EntryPoint = "cvPolyLine", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void PolyLine(Apo* image, [In] IntPtr[] points, [In] int[] pointCounts, int contours, [MarshalAs(UnmanagedType.Bool)] bool isClosed, IFG color, int thickness, CFP lineType, int shift);

        [DllImport("opencv_world320", EntryPoint = "cvFillPoly", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void FillPoly(Apo* image, [In] IntPtr[] points, [In] int[] pointCounts, int contours, IFG color, CFP lineType, int shift);

        [DllImport("opencv_world320", EntryPoint = "cvResize", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void Resize(Apo* src, Apo* dst, mFx interpolation = mFx.Linear);

        [DllImport("opencv_world320", EntryPoint = "cv2DRotationMatrix", CallingConvention = CallingConvention.Cdecl)]
        public static extern void RotationMatrix2D(uiV center, double angle, double scale, IntPtr mapMatrix);

        [DllImport("opencv_world320", EntryPoint = "cvWarpAffine", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void WarpAffine(Apo* src, Apo* dst, IntPtr mapMatrix, fFv flags, IFG fillValue);

        [DllImport("opencv_world320", EntryPoint = "cvCreateMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CreateMat(int rows, int cols, nFw type);
        /// <summary>
        /// The matrix handle is passed by ref so the native release function can reach the caller's
        /// handle itself.
        /// </summary>
        [DllImport("opencv_world320", EntryPoint = "cvReleaseMat", CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseMat(ref IntPtr mat);

        [DllImport("opencv_world320", EntryPoint = "cvGetPerspectiveTransform", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetPerspectiveTransform(uiV[] src, uiV[] dst, IntPtr mapMatrix);

        [DllImport("opencv_world320", EntryPoint = "cvWarpPerspective", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void WarpPerspective(Apo* src, Apo* dst, IntPtr mapMatrix, fFv flags, IFG fillValue);

        [DllImport("opencv_world320", EntryPoint = "cvInitFont", CallingConvention = CallingConvention.Cdecl)]
        public static extern void InitFont(ref jFd font, JFh fontFace, double horizontalScale, double verticalScale, double shear, int thickness, CFP lineType);
        [DllImport("opencv_world320", EntryPoint = "cvPutText", CallingConvention = CallingConvention.Cdecl)]
        public unsafe static extern void PutText(Apo* image, [MarshalAs(UnmanagedType.LPStr)] string text, viE origin, ref jFd font, IFG color);

        [DllImport("opencv_world320", EntryPoint = "cvGetTextSize", CallingConvention = CallingConvention.Cdecl)]
        public static extern void GetTextSize([MarshalAs(UnmanagedType.LPStr)] string text, ref jFd font, ref si0 textSize, ref int baseline);
    }

    internal static class ColorExtensions
    {
        /// <summary>
        /// Copies three channels in order and forces the fourth (EqX) to 255, so the source's own
        /// fourth value, if any, is never used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IFG ToOpaqueScalar(this D4b<byte> a) => new IFG
        {
            XqF = a.gQW,
            zql = a.SQm,
            GqA = a.kQs,
            EqX = 255.0,
        };

        /// <summary>
        /// Copies all four channels, so the fourth channel MnN comes through as EqX.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IFG ToScalar(this L40<byte> a) => new IFG
        {
            XqF = a.dQx,
            zql = a.XQZ,
            GqA = a.KQz,
            EqX = a.MnN,
        };
    }

    public static class ImageOps
    {
        /// <summary>
        /// To Rotate IplImage
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void Rotate(this Apo src, Apo dest, double degree)
        {
            // The centre is half of Ub1 and TbE, using integer division before conversion, so an
            // odd size of 101 gives 50.
            var ppCenter = new uiV(src.Ub1 / 2, src.TbE / 2);

            // A scale of 1.0 rotates without enlarging or shrinking the content.
            var scaleFactor = 1.0;

            // Rotation Matrix
            IntPtr map = CvNative.CreateMat(2, 3, nFw.CV_32FC1);

            // Matrix is calculated for Rotating the image at center point
            CvNative.RotationMatrix2D(ppCenter, degree, scaleFactor, map);

            // Warp the Image using Rotated matrix
            CvNative.WarpAffine(&src, &dest, map, fFv.Linear | fFv.FillOutliers, default(IFG));
            // The 2x3 matrix is freed only after WarpAffine has used it.
            CvNative.ReleaseMat(ref map);
        }

        /// <summary>
        /// Both corner arguments are cast to uiV[], so passing any other type throws
        /// InvalidCastException before a matrix is created.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void PerspectiveTransform(this Apo src, Apo dest, object srcCorners, object dstCorners)
        {
            // A 3x3 single-channel float matrix receives the perspective mapping computed from the
            // corner pairs.
            IntPtr map = CvNative.CreateMat(3, 3, nFw.CV_32FC1); // get mat 3x3
            CvNative.GetPerspectiveTransform((uiV[])srcCorners, (uiV[])dstCorners, map);
            CvNative.WarpPerspective(&src, &dest, map, fFv.Linear, default(IFG));
            CvNative.ReleaseMat(ref map);
        }

        /// <summary>
        /// Script to Resize image
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void Resize(this Apo src, Apo dest, mFx fitType = mFx.Auto)
        {
            // Auto picks the interpolation by comparing the pixel counts Ub1 * TbE of source and
            // destination.
            if (fitType == mFx.Auto)
            {
                // Growing 100x100 into 200x200 gives 10000 < 40000, so Linear is used; equal or
                // shrinking sizes fall to Area.
                if (src.Ub1 * src.TbE < dest.Ub1 * dest.TbE)
                { fitType = mFx.Linear; }
                else
                { fitType = mFx.Area; }
            }
            CvNative.Resize(&src, &dest, fitType);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void DrawPolyLines(this Apo src, List<viE[]> polyLineArrays, L40<byte> penColor, int thickness, bool isClosed)
        {
            // Both weights stay 0 unless the fourth channel lies strictly between 0 and 255, so
            // fully opaque or zero values draw directly with no blending.
            var hBlurOpacity = 0d;
            var halfOpacity = 0d;
            Apo* dest2 = null;
            if (penColor.MnN > 0 && penColor.MnN < 255)
            {
                // The image is cloned before drawing so the undrawn pixels can be blended back in
                // afterwards.
                dest2 = CvNative.CloneImage(&src);
                // For MnN = 128, halfOpacity is about 0.502 and hBlurOpacity about 0.498.
                halfOpacity = penColor.MnN / 255d;
                hBlurOpacity = 1 - halfOpacity;
            }
            int[] numberOfPoints = new int[polyLineArrays.Count];
            // Each point array is pinned so the garbage collector cannot move it while native code
            // reads it through the raw addresses.
            GCHandle[] pinnedHandles = new GCHandle[polyLineArrays.Count];
            IntPtr[] handles = new IntPtr[polyLineArrays.Count];
            for (int i = 0; i < polyLineArrays.Count; i++)
            {
                pinnedHandles[i] = GCHandle.Alloc(polyLineArrays[i], GCHandleType.Pinned);
                handles[i] = pinnedHandles[i].AddrOfPinnedObject();
                numberOfPoints[i] = polyLineArrays[i].Length;
            }
            // The colour still carries MnN as its fourth component; transparency comes from the
            // later blend, not from this call.
            CvNative.PolyLine(&src, handles, numberOfPoints, polyLineArrays.Count, isClosed, ColorExtensions.ToScalar(penColor), thickness, CFP.Link8, 0);

            // Handles are released only after the native call returns, so the arrays stay fixed
            // for its whole length.
            for (int i = 0; i < polyLineArrays.Count; i++)
                pinnedHandles[i].Free();

            // Mixes clone * hBlurOpacity + drawn * halfOpacity back into src, so the lines appear
            // partly see-through; the clone is then released.
            if (hBlurOpacity > 0)
            {
                CvNative.AddWeighted(dest2, hBlurOpacity, &src, halfOpacity, 0, &src);
                CvNative.ReleaseImage(&dest2);
            }
        }

        /// <summary>
        /// Uses the same pinning steps as DrawPolyLines, but draws in a single pass with no
        /// transparency blend.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void FillPolygons(this Apo src, List<viE[]> polyLineArrays, L40<byte> penColor)
        {
            int[] numberOfPoints = new int[polyLineArrays.Count];
            GCHandle[] pinnedHandles = new GCHandle[polyLineArrays.Count];
            IntPtr[] handles = new IntPtr[polyLineArrays.Count];
            for (int i = 0; i < polyLineArrays.Count; i++)
            {
                pinnedHandles[i] = GCHandle.Alloc(polyLineArrays[i], GCHandleType.Pinned);
                handles[i] = pinnedHandles[i].AddrOfPinnedObject();
                numberOfPoints[i] = polyLineArrays[i].Length;
            }
            // All arrays are passed in one call as separate contours, each with its own point
            // count.
            CvNative.FillPoly(&src, handles, numberOfPoints, polyLineArrays.Count, ColorExtensions.ToScalar(penColor), CFP.Link8, 0);

            for (int i = 0; i < polyLineArrays.Count; i++)
                pinnedHandles[i].Free();
        }

        /// <summary>
        /// Write text to image
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe static void DrawText(this Apo src, object caption, jFd font, viE point, L40<byte> color)
        {
            // The caption is cast to string, and font is passed by ref to the method's own copy,
            // so native changes to it never reach the caller.
            CvNative.PutText(&src, (string)caption, point, ref font, ColorExtensions.ToScalar(color));
        }
    }
}
