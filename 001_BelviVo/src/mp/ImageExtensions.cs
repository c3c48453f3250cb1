/*
 * Wraps OpenCV calls as extension methods on knH images, passing each image to native code by
 * address. Each warp follows the same sequence: allocate a native transform matrix, fill it, apply
 * it, and release it before returning. The drawing methods pin every managed point array, hand
 * native code one address and one length per array, and unpin once the call returns. ApD adds a
 * blend step: it clones the image, draws, then mixes the clone back in according to the color's
 * Iui.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace mp
{
    public static class ImageExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void lpM(this knH source, knH destination, double angle)
        {
            // The 2x3 single-channel float matrix holds the rotation transform and is released
            // after the warp, so it never outlives this call.
            nint mapMatrix = OpenCvNative.CreateMat(2, 3, XDe.Float32C1);
            // The rotation centre is half of j2b and half of f26, and scale 1.0 keeps the size
            // unchanged.
            OpenCvNative.RotationMatrix2D(new xfZ(source.j2b / 2, source.f26 / 2), angle, 1.0, mapMatrix);
            // FillOutliers fills destination pixels that map outside the source with default(dDI).
            OpenCvNative.WarpAffine(&source, &destination, mapMatrix, yDM.Linear | yDM.FillOutliers, default(dDI));
            OpenCvNative.ReleaseMat(ref mapMatrix);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void qpy(this knH source, knH destination, object sourcePoints, object destinationPoints)
        {
            // A perspective transform needs a 3x3 matrix. sourcePoints and destinationPoints must
            // be xfZ[] at runtime, or the casts throw InvalidCastException.
            nint mapMatrix = OpenCvNative.CreateMat(3, 3, XDe.Float32C1);
            OpenCvNative.GetPerspectiveTransform((xfZ[])sourcePoints, (xfZ[])destinationPoints, mapMatrix);
            OpenCvNative.WarpPerspective(&source, &destination, mapMatrix, yDM.Linear, default(dDI));
            OpenCvNative.ReleaseMat(ref mapMatrix);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void UpE(this knH source, knH destination, qDx interpolation = qDx.Auto)
        {
            // Auto compares pixel counts: 100x100 into 200x200 gives 10000 < 40000, so Linear is
            // chosen; equal or shrinking sizes choose Area.
            if (interpolation == qDx.Auto)
            {
                if (source.j2b * source.f26 < destination.j2b * destination.f26)
                {
                    interpolation = qDx.Linear;
                }
                else
                {
                    interpolation = qDx.Area;
                }
            }
            OpenCvNative.Resize(&source, &destination, interpolation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void ApD(this knH image, List<YfX[]> polylines, FFS<byte> color, int thickness, bool closed)
        {
            double sourceWeight = 0.0;
            double overlayWeight = 0.0;
            knH* original = null;
            // Blending happens only when Iui is strictly between 0 and 255; at 0 or 255 the lines
            // are drawn straight onto the image.
            if (color.Iui > 0.0 && color.Iui < 255.0)
            {
                original = OpenCvNative.CloneImage(&image);
                // Example: Iui 64 gives an overlay weight of about 0.251 and a source weight of
                // about 0.749.
                overlayWeight = color.Iui / 255.0;
                sourceWeight = 1.0 - overlayWeight;
            }
            int[] counts = new int[polylines.Count];
            GCHandle[] handles = new GCHandle[polylines.Count];
            nint[] pointers = new nint[polylines.Count];
            for (int i = 0; i < polylines.Count; i++)
            {
                // Pinning stops each array from moving while native code reads through its
                // address; the handles are freed right after PolyLine.
                handles[i] = GCHandle.Alloc(polylines[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                counts[i] = polylines[i].Length;
            }
            OpenCvNative.PolyLine(&image, pointers, counts, polylines.Count, closed, ColorExtensions.ToScalar(color), thickness, VDi.EightConnected, 0);
            for (int i = 0; i < polylines.Count; i++)
            {
                handles[i].Free();
            }
            // sourceWeight is positive only when a clone was made, so original is non-null here.
            // The result, original*sourceWeight + drawn*overlayWeight, is written back into image
            // and then the clone is released.
            if (sourceWeight > 0.0)
            {
                OpenCvNative.AddWeighted(original, sourceWeight, &image, overlayWeight, 0.0, &image);
                OpenCvNative.ReleaseImage(&original);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Tp8(this knH image, List<YfX[]> polygons, FFS<byte> color)
        {
            int[] counts = new int[polygons.Count];
            GCHandle[] handles = new GCHandle[polygons.Count];
            nint[] pointers = new nint[polygons.Count];
            for (int i = 0; i < polygons.Count; i++)
            {
                // Uses the same pinning scheme as ApD, but FillPoly has no blending step.
                handles[i] = GCHandle.Alloc(polygons[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                counts[i] = polygons[i].Length;
            }
            OpenCvNative.FillPoly(&image, pointers, counts, polygons.Count, ColorExtensions.ToScalar(color), VDi.EightConnected, 0);
            for (int i = 0; i < polygons.Count; i++)
            {
                handles[i].Free();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Lpn(this knH image, object text, TextFont font, YfX origin, FFS<byte> color)
        {
            // text must be a string at runtime, or the cast throws.
            OpenCvNative.PutText(&image, (string)text, origin, ref font, ColorExtensions.ToScalar(color));
        }
    }
}
