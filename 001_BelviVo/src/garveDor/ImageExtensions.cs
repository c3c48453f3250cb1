/*
 * Wraps OpenCV drawing and geometric calls as extension methods on bKA, passing each image's
 * address to NativeMethods. The transforms allocate a temporary native matrix, fill it, warp from
 * the first image into the second, and then release the matrix. Polygon drawing pins each managed
 * point array so native code can read it through an array of addresses, and frees the pins after
 * the call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace garveDor
{
    public static class ImageExtensions
    {
        public static unsafe void Rotate(this bKA a, bKA b, double c)
        {
            // A 2x3 float matrix that receives the rotation; it is released after the warp.
            nint d = NativeMethods.CreateMat((int)2, (int)3, ntS.CV_32FC1);
            // Rotates about the point at half of a.MQl and half of a.mQ5 with scale 1, and c is
            // the angle passed to cv2DRotationMatrix.
            NativeMethods.RotationMatrix2D(new mb0(a.MQl / 2, a.mQ5 / 2), c, 1, d);
            qt6 e = default(qt6);
            NativeMethods.WarpAffine(&a, &b, d, Xtg.LinearFillOutliers, e);
            NativeMethods.ReleaseMat(ref d);
        }

        public static unsafe void WarpPerspective(this bKA a, bKA b, object c, object d)
        {
            nint g = NativeMethods.CreateMat((int)3, (int)3, ntS.CV_32FC1);
            NativeMethods.GetPerspectiveTransform((mb0[])c, (mb0[])d, g);
            NativeMethods.WarpPerspective(&a, &b, g, Xtg.Linear, default(qt6));
            NativeMethods.ReleaseMat(ref g);
        }

        public static unsafe void ResizeTo(this bKA a, bKA b, XtD c = XtD.Auto)
        {
            // Auto picks Cubic when the source's product of MQl and mQ5 is smaller than the
            // destination's, and Area otherwise; for example 100x100 into 200x200 gives 10000 <
            // 40000, so Cubic.
            if (c == XtD.Auto)
            {
                if (a.MQl * a.mQ5 < b.MQl * b.mQ5) { c = XtD.Cubic; }
                else c = XtD.Area;
            }
            NativeMethods.Resize(&a, &b, c);
        }
        public static unsafe void DrawPolyLines(this bKA a, List<zH5[]> p, S7H<byte> c, int fillType, bool closed)
        {
            double weight = 0, weight2 = 0;
            bKA* taskMask = default;
            // An alpha strictly between 0 and 255 clones the image before drawing so the lines can
            // be blended back in; 0 and 255 draw straight onto the image.
            if (c.vvK > 0 && c.vvK < 0xff)
            {
                taskMask = NativeMethods.CloneImage(&a);
                // For vvK 128, weight2 is about 0.502 and weight is about 0.498.
                weight2 = c.vvK * 1.0 / 255;
                weight = 1 - weight2;
            }
            int[] npts = new int[p.Count];
            System.Runtime.InteropServices.GCHandle[] gch = new System.Runtime.InteropServices.GCHandle[p.Count];
            nint[] pts = new nint[p.Count];
            for (int i = 0; i < p.Count; i++)
            {
                // Pinning keeps the garbage collector from moving each array while native code
                // reads through its address.
                gch[i] = System.Runtime.InteropServices.GCHandle.Alloc(p[i], System.Runtime.InteropServices.GCHandleType.Pinned);
                pts[i] = gch[i].AddrOfPinnedObject();
                npts[i] = p[i].Length;
            }

            NativeMethods.PolyLine(&a, pts, npts, p.Count, closed, c.ToScalar(), fillType, KtM.Link8, (int)0);

            for (int i = 0; i < p.Count; i++)
            {
                gch[i].Free();
            }
            if (weight > 0)
            {
                // The result is the pre-drawing copy times weight plus the drawn image times
                // weight2, written back into a; the clone is then released.
                NativeMethods.AddWeighted(taskMask, weight, &a, weight2, 0, &a);
                NativeMethods.ReleaseImage(&taskMask);
            }
        }

        public static unsafe void FillPolygons(this bKA a, List<zH5[]> p, S7H<byte> c)
        {
            int[] npts = new int[p.Count];
            System.Runtime.InteropServices.GCHandle[] gch = new System.Runtime.InteropServices.GCHandle[p.Count];
            nint[] pts = new nint[p.Count];
            for (int i = 0; i < p.Count; i++)
            {
                gch[i] = System.Runtime.InteropServices.GCHandle.Alloc(p[i], System.Runtime.InteropServices.GCHandleType.Pinned);
                pts[i] = gch[i].AddrOfPinnedObject();
                npts[i] = p[i].Length;
            }
            NativeMethods.FillPoly(&a, pts, npts, p.Count, c.ToScalar(), KtM.Link8, (int)0);
            for (int i = 0; i < p.Count; i++)
            {
                gch[i].Free();
            }
        }

        public static unsafe void PutText(this bKA a, object p, CvFont font, zH5 org, S7H<byte> c)
        {
            NativeMethods.PutText(&a, (string)p, org, ref font, c.ToScalar());
        }
    }
}
