/*
 * Extension methods that pass EkA images to native routines on CvNative to rotate, warp, resize,
 * draw polylines and polygons, and draw text. Rotate and WarpPerspective each create a native
 * matrix context, pass it to the native calls, then release it. The drawing methods pin managed
 * point arrays so the native side can read them. DrawPolylines can also blend the result with a
 * copy taken before drawing, so a partial YLB value shows the lines as partly transparent.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace id
{
    public static partial class ImageEngineExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Rotate(this EkA imageEngine1, EkA imageEngine2, double angle)
        {
            nint ctx;
            do
            {
                ctx = CvNative.TSt(2, 3, (b2f)5);
                // The center passed is half of the source's CMM and half of its hME, with a scale
                // of 1.0.
                CvNative.WSM(new vfg(imageEngine1.CMM / 2, imageEngine1.hME / 2), angle, 1.0, ctx);
                u2j scalar = default(u2j);
                CvNative.tSE(&imageEngine1, &imageEngine2, ctx, (n2S)9, scalar);
                CvNative.ReleaseMat(ref ctx);
            }
            while (d4g() != null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void WarpPerspective(this EkA imageEngine1, EkA imageEngine2, object coords1, object coords2)
        {
            nint ctx;
            do
            {
                ctx = CvNative.TSt(3, 3, (b2f)5);
            }
            while (d4g() != null);
            // Both coordinate arguments are cast from object, so anything that is not a vfg[]
            // throws InvalidCastException here.
            CvNative.FSe((vfg[])coords1, (vfg[])coords2, ctx);
            CvNative.KSA(&imageEngine1, &imageEngine2, ctx, (n2S)1, default(u2j));
            CvNative.ReleaseMat(ref ctx);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Resize(this EkA source, EkA destination, K2c interpolation = (K2c)99)
        {
            // The value 99 means no interpolation was given, and one is picked from the two image
            // areas.
            if (interpolation == (K2c)99)
            {
                // For example, a 100 by 100 source into a 200 by 200 destination gives 10000 <
                // 40000, so it chooses 1; equal or shrinking sizes choose 3.
                if (source.CMM * source.hME < destination.CMM * destination.hME)
                {
                    interpolation = (K2c)1;
                    d4g();
                }
                else
                {
                    interpolation = (K2c)3;
                }
            }
            CvNative.hSK(&source, &destination, interpolation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawPolylines(this EkA image, List<IntPoint[]> polylines, IKW<byte> color, int thickness, bool isClosed)
        {
            double imageWeight = 0.0;
            double overlayWeight = 0.0;
            EkA* copy = null;
            // Blending happens only when YLB is strictly between 0 and 255. For example, YLB 51
            // gives an overlay weight of 0.2 and an image weight of 0.8.
            if (color.YLB > 0 && color.YLB < byte.MaxValue)
            {
                copy = CvNative.bSS(&image);
                overlayWeight = (double)color.YLB / (double)byte.MaxValue;
                imageWeight = 1.0 - overlayWeight;
            }
            int[] counts = new int[polylines.Count];
            GCHandle[] handles = new GCHandle[polylines.Count];
            nint[] aryPtrs = new nint[polylines.Count];
            for (int index = 0; index < polylines.Count; ++index)
            {
                // Each array is pinned so the garbage collector cannot move it while the native
                // call reads it through the raw address.
                handles[index] = GCHandle.Alloc(polylines[index], GCHandleType.Pinned);
                aryPtrs[index] = handles[index].AddrOfPinnedObject();
                counts[index] = polylines[index].Length;
            }
            CvNative.eSL(&image, aryPtrs, counts, polylines.Count, isClosed, ColorExtensions.CS9(color), thickness, (B2k)8, 0);
            // Handles are freed only after the native call has returned, because the addresses
            // must stay valid until then.
            for (int index = 0; index < polylines.Count; ++index)
                handles[index].Free();
            // If YLB was 0 or 255, no copy was made and imageWeight is still 0, so the method
            // returns here.
            if (imageWeight <= 0.0)
                return;
            // Mixes the copy taken before drawing with the drawn image, writes the result back
            // into image, then releases the copy.
            CvNative.hSi(copy, imageWeight, &image, overlayWeight, 0.0, &image);
            CvNative.QSl(&copy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void FillPolygons(this EkA image, List<IntPoint[]> polygons, IKW<byte> color)
        {
            int[] counts = new int[polygons.Count];
            GCHandle[] handles = new GCHandle[polygons.Count];
            nint[] aryPtrs = new nint[polygons.Count];
            for (int index = 0; index < polygons.Count; ++index)
            {
                handles[index] = GCHandle.Alloc(polygons[index], GCHandleType.Pinned);
                aryPtrs[index] = handles[index].AddrOfPinnedObject();
                counts[index] = polygons[index].Length;
            }
            CvNative.oSP(&image, aryPtrs, counts, polygons.Count, ColorExtensions.CS9(color), (B2k)8, 0);
            for (int index = 0; index < polygons.Count; ++index)
                handles[index].Free();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawText(this EkA image, object text, CvFont font, IntPoint origin, IKW<byte> color)
        {
            // The text is cast from object, so a value that is not a string throws
            // InvalidCastException.
            CvNative.bS6(&image, (string)text, origin, ref font, ColorExtensions.CS9(color));
        }
    }
}
