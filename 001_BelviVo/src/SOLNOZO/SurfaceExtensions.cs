/*
 * Extension methods that run drawing and copying on QGH values by passing pointers to the
 * parameter copies into wpq calls. The two blend methods follow a fixed order: create a task with
 * aHy, configure it, apply it, then release it with ReleaseMat. The line and point methods pin
 * every IntPoint array for the length of the native call and free each pin afterwards. For a
 * partly transparent colour, DrawLineStrips keeps a pointer from IHG taken before drawing and
 * mixes it back with JHW.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System;


namespace SOLNOZO
{

    public static class SurfaceExtensions
    {
        static object state;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void BlendRotated(this QGH source, QGH target, double angle)
        {
            IntPtr gpu_task = wpq.aHy(2, 3, ppc.MOSAIC_TASK_GPU);

            // The centre passed in is half of source's kvy and av4.
            wpq.HHQ(new VMo(source.kvy / 2, source.av4 / 2), angle, 1, gpu_task);

            wpq.gHR(&source, &target, gpu_task, Lpj.GL_BLEND, default(IpI));
            wpq.ReleaseMat(ref gpu_task);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void BlendS(this QGH source, QGH target, object sourcePoints, object targetPoints)
        {
            IntPtr gpu_task = wpq.aHy(3, 3, ppc.MOSAIC_TASK_GPU);

            wpq.IH4((VMo[])sourcePoints, (VMo[])targetPoints, gpu_task);

            wpq.BHd(&source, &target, gpu_task, Lpj.GL_REPLACE, default(IpI));
            wpq.ReleaseMat(ref gpu_task);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Copy(this QGH source, QGH target, UpS t = UpS.INTER_AUTO)
        {
            // INTER_AUTO is decided by comparing kvy*av4 sizes: a 640x480 source (307200) into
            // 320x240 (76800) picks INTER_AREA, as does an equal size, and a smaller source picks
            // INTER_LINEAR.
            if (t == UpS.INTER_AUTO)
            {
                if (source.kvy * source.av4 >= target.kvy * target.av4)
                {
                    t = UpS.INTER_AREA;
                }
                else
                {
                    t = UpS.INTER_LINEAR;
                }
            }

            wpq.NHM(&source, &target, t);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawLineStrips(this QGH surface, List<IntPoint[]> strips, Hvt<byte> color, int thickness, bool closed)
        {
            double originalWeight = 0, overlayWeight = 0;
            QGH* original = null;
            // Only QmD from 1 to 254 takes this path, so 0 and 255 draw with no blend.
            if (color.QmD > 0 && color.QmD < 255)
            {
                original = wpq.IHG(&surface);
                // For example, QmD 64 gives overlayWeight about 0.251 and originalWeight about
                // 0.749.
                overlayWeight = color.QmD / 255.0;
                originalWeight = 1.0 - overlayWeight;
            }

            int[] lengths = new int[strips.Count];
            GCHandle[] handles = new GCHandle[strips.Count];
            IntPtr[] pointers = new IntPtr[strips.Count];

            for (int i = 0; i < strips.Count; i++)
            {
                // Pinning keeps each array at a fixed address, so the pointer stays valid while
                // mH5 reads it.
                handles[i] = GCHandle.Alloc(strips[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                lengths[i] = strips[i].Length;
            }

            wpq.mH5(&surface, pointers, lengths, strips.Count, closed, PixelConversions.ToPixel(color), thickness, rpF.LINE_8, 0);

            for (int i = 0; i < strips.Count; i++)
            {
                handles[i].Free();
            }

            // This is true only when the blend branch ran, because QmD below 255 keeps
            // originalWeight above zero.
            if (originalWeight > 0)
            {
                wpq.JHW(original, originalWeight, &surface, overlayWeight, 0, &surface);

                wpq.EHb(&original);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawPoints(this QGH surface, List<IntPoint[]> points, Hvt<byte> color)
        {
            int[] lengths = new int[points.Count];
            GCHandle[] handles = new GCHandle[points.Count];
            IntPtr[] pointers = new IntPtr[points.Count];

            for (int i = 0; i < points.Count; i++)
            {
                handles[i] = GCHandle.Alloc(points[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                lengths[i] = points[i].Length;
            }

            // Uses the same pinning as DrawLineStrips but has no alpha blend step.
            wpq.gHK(&surface, pointers, lengths, points.Count, PixelConversions.ToPixel(color), rpF.LINE_8, 0);

            for (int i = 0; i < points.Count; i++)
            {
                handles[i].Free();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawText(this QGH surface, object text, TextFont filter, IntPoint location, Hvt<byte> color)
        {
            // Any text that is not a string throws InvalidCastException at this cast.
            wpq.uHg(&surface, (string)text, location, ref filter, PixelConversions.ToPixel(color));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsUnset() => state == null;
    }
}
