/*
 * Extension methods on PinnedBuffer that wrap native OpenCV image operations: rotation,
 * perspective warp, resizing, polyline drawing, polygon filling and text drawing. Each method
 * builds what its native call needs, such as a transform matrix, pinned point arrays or a
 * four-double colour from ToScalarRgba. It then passes pointers to the source and destination
 * buffers and frees what it allocated once the call returns. Destination buffers come from the
 * caller, and every method returns void. Polylines in a partly transparent colour are first drawn
 * opaque and then blended with a saved copy of the image.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Imaging
{
    public static class ImageExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void RotateImage(this PinnedBuffer source, PinnedBuffer destination, double angle)
        {
            // The native affine warp expects a 2x3 matrix. It is unmanaged memory, so it must be
            // released after WarpAffine.
            var matrix = OpenCvNative.CreateMat(2, 3, MatType.CV_32FC1);
            // Rotates about the image centre at unit scale; with Width 640 and Height 480 the centre is
            // (320, 240).
            OpenCvNative.Cv2DRotationMatrix(new FloatPoint(source.Width / 2, source.Height / 2), angle, 1, matrix);
            // Sampling is bilinear. With fill-outliers set, destination pixels that map outside
            // the source get the fill value, which here is a zeroed DoubleRect.
            OpenCvNative.WarpAffine(&source, &destination, matrix, WarpFlags.CV_INTER_LINEAR | WarpFlags.CV_WARP_FILL_OUTLIERS, default(DoubleRect));
            OpenCvNative.ReleaseMat(ref matrix);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void PerspectiveWarp(this PinnedBuffer source, PinnedBuffer destination, object sourcePoints, object destinationPoints)
        {
            // The 3x3 matrix receives the homography that cvGetPerspectiveTransform computes from
            // four points in each array.
            var matrix = OpenCvNative.CreateMat(3, 3, MatType.CV_32F);
            // Both point arguments are typed object and cast here, so anything other than a
            // FloatPoint[] throws InvalidCastException.
            OpenCvNative.GetPerspectiveTransform((FloatPoint[])sourcePoints, (FloatPoint[])destinationPoints, matrix);
            OpenCvNative.WarpPerspective(&source, &destination, matrix, WarpFlags.CV_INTER_LINEAR, default(DoubleRect));
            OpenCvNative.ReleaseMat(ref matrix);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void ResizeImage(this PinnedBuffer source, PinnedBuffer destination, Interpolation interpolation = Interpolation.CV_INTER_UNDEFINED)
        {
            // When no method is given, shrinking or keeping the size uses area averaging and
            // enlarging uses cubic. For example, 640x480 to 320x240 compares 307200 >= 76800 and
            // picks area.
            if (interpolation == Interpolation.CV_INTER_UNDEFINED)
                interpolation = (source.Width * source.Height >= destination.Width * destination.Height) ? Interpolation.CV_INTER_AREA : Interpolation.CV_INTER_CUBIC;

            OpenCvNative.Resize(&source, &destination, interpolation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawPolyLines(this PinnedBuffer image, List<IntPoint[]> polylines, RgbaColor<byte> color, int thickness, bool closed)
        {
            double originalWeight = 0d, overlayWeight = 0d;
            PinnedBuffer *original = null;

            // Only partial alpha needs blending, so alpha 0 and alpha 255 draw straight into the
            // image. For example, alpha 64 gives an overlayWeight of about 0.251 and an
            // originalWeight of about 0.749.
            if (color.Alpha > 0 && color.Alpha < 255)
            {
                original = OpenCvNative.CloneImage(&image);
                overlayWeight = color.Alpha / 255d;
                originalWeight = 1 - overlayWeight;
            }

            var counts = new int[polylines.Count];
            var handles = new GCHandle[polylines.Count];
            var pointers = new IntPtr[polylines.Count];

            // Each point array is pinned so that the addresses handed to native code stay fixed if
            // the GC runs, and counts tells the native side each polyline's length.
            for (int i = 0; i < polylines.Count; i++)
            {
                handles[i] = GCHandle.Alloc(polylines[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                counts[i] = polylines[i].Length;
            }

            OpenCvNative.PolyLine(&image, pointers, counts, polylines.Count, closed, color.ToScalarRgba(), thickness, LineType.LINE_8, 0);
            // Handles are freed only after PolyLine returns, because the native call reads through
            // the pinned addresses.
            for (int i = 0; i < polylines.Count; i++)
                handles[i].Free();

            if (originalWeight > 0)
            {
                // Writes original*originalWeight + drawn*overlayWeight back into image, so the
                // lines show at the colour's opacity. The clone is then released.
                OpenCvNative.AddWeighted(original, originalWeight, &image, overlayWeight, /*gamma*/0, &image);
                OpenCvNative.ReleaseImage(&original);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void FillPolygons(this PinnedBuffer image, List<IntPoint[]> polygons, RgbaColor<byte> color)
        {
            var counts = new int[polygons.Count];
            var handles = new GCHandle[polygons.Count];
            var pointers = new IntPtr[polygons.Count];

            for (int i = 0; i < polygons.Count; i++)
            {
                handles[i] = GCHandle.Alloc(polygons[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                counts[i] = polygons[i].Length;
            }

            // All polygons are filled in one call, without the clone-and-blend step that
            // DrawPolyLines uses.
            OpenCvNative.FillPoly(&image, pointers, counts, polygons.Count, color.ToScalarRgba(), LineType.LINE_8, 0);
            for (int i = 0; i < polygons.Count; i++)
                handles[i].Free();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void PutText(this PinnedBuffer image, object text, TextFont font, IntPoint origin, RgbaColor<byte> color)
        {
            // text must be a string or the cast throws. font goes by ref because the native call
            // takes a pointer to the font struct.
            OpenCvNative.PutText(&image, (string)text, origin, ref font, color.ToScalarRgba());
        }

    }
}
