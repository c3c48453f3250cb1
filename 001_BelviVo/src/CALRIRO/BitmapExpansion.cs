using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CALRIRO
{
    /// <summary>
    /// Provides extension methods for transforming and painting images.
    /// </summary>
    public static class BitmapExpansion
    {
        /// <summary>
        /// Rotates the source image about its center and writes the result into the target image.
        /// </summary>
        /// <param name="source">The image to rotate</param>
        /// <param name="target">The image receiving the result</param>
        /// <param name="angle">The rotation angle</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Rotate(this IplImage source, IplImage target, double angle)
        {
            IntPtr matrix = jm0.FIJ(2, 3, Bmk.Float32);
            jm0.qIP(new FloatPoint(source.s6L / 2, source.Y6h / 2), angle, 1d, matrix);
            jm0.fIf(&source, &target, matrix, Fmp.Linear | Fmp.FillOutliers, default(um6));
            jm0.ReleaseMat(ref matrix);
        }

        /// <summary>
        /// Warps the source image into the target image so that the source points map onto the target points.
        /// </summary>
        /// <param name="source">The image to warp</param>
        /// <param name="target">The image receiving the result</param>
        /// <param name="sourcePoints">The corner points in the source image</param>
        /// <param name="targetPoints">The corner points in the target image</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void WarpPerspective(this IplImage source, IplImage target, object sourcePoints, object targetPoints)
        {
            IntPtr matrix = jm0.FIJ(3, 3, Bmk.Float32);
            // The casts throw InvalidCastException unless both arguments are FloatPoint arrays.
            jm0.LIS((FloatPoint[])sourcePoints, (FloatPoint[])targetPoints, matrix);
            jm0.mIL(&source, &target, matrix, Fmp.Linear, default(um6));
            jm0.ReleaseMat(ref matrix);
        }

        /// <summary>
        /// Resizes the source image into the target image.
        /// </summary>
        /// <param name="source">The image to resize</param>
        /// <param name="target">The image receiving the result</param>
        /// <param name="interpolation">The interpolation to use; when left automatic, area interpolation is used for shrinking and linear interpolation for enlarging.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void Resize(this IplImage source, IplImage target, dmu interpolation = dmu.Auto)
        {
            if (interpolation == dmu.Auto)
            {
                // Equal pixel counts also choose area interpolation. For example, 100x100 into
                // 50x50 compares 10000 with 2500 and picks area.
                if (source.s6L * source.Y6h >= target.s6L * target.Y6h)
                {
                    interpolation = dmu.Area;
                }
                else
                {
                    interpolation = dmu.Linear;
                }
            }
            jm0.fIR(&source, &target, interpolation);
        }

        /// <summary>
        /// Draws polylines onto the image, blending them with the existing content when the color is partly transparent.
        /// </summary>
        /// <param name="image">The destination image</param>
        /// <param name="lines">The point lists of the lines</param>
        /// <param name="color">The line color</param>
        /// <param name="thickness">The line width</param>
        /// <param name="closed">Whether each line is closed</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawPolylines(this IplImage image, List<IntPoint[]> lines, wem<byte> color, int thickness, bool closed)
        {
            double backgroundWeight = 0d;
            double lineWeight = 0d;
            IplImage* background = null;
            // Only a partly transparent color keeps a copy of the image from before drawing. Alpha
            // 0 or 255 draws straight onto the image with no blending.
            if (color.VQ9 > 0 && color.VQ9 < 255)
            {
                background = jm0.mI4(&image);
                // Alpha 128 gives a line weight of about 0.502 and a background weight of about
                // 0.498, so the two weights always sum to 1.
                lineWeight = color.VQ9 / 255d;
                backgroundWeight = 1d - lineWeight;
            }

            int[] counts = new int[lines.Count];
            GCHandle[] handles = new GCHandle[lines.Count];
            IntPtr[] pointers = new IntPtr[lines.Count];
            for (int i = 0; i < lines.Count; i++)
            {
                // Each point array is pinned so its address stays fixed while the raw pointers are
                // in use. Every handle must be freed afterwards.
                handles[i] = GCHandle.Alloc(lines[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                counts[i] = lines[i].Length;
            }

            // The pointer, count and line-count arguments must stay in step. Index i of each array
            // describes line i.
            jm0.TIO(&image, pointers, counts, lines.Count, closed, ScalarExtensions.uIg(color), thickness, smg.Link8, 0);

            for (int i = 0; i < lines.Count; i++)
            {
                handles[i].Free();
            }

            // The background weight is above zero only when the copy above was taken, so the blend
            // and release run only in that case.
            if (backgroundWeight > 0d)
            {
                // Blends the pre-draw copy with the freshly drawn image and writes the result back
                // into the image.
                jm0.IIE(background, backgroundWeight, &image, lineWeight, 0d, &image);
                jm0.vIQ(&background);
            }
        }

        /// <summary>
        /// Fills polygons on the image.
        /// </summary>
        /// <param name="image">The destination image</param>
        /// <param name="polygons">The point lists of the polygons</param>
        /// <param name="color">The fill color</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void FillPolygons(this IplImage image, List<IntPoint[]> polygons, wem<byte> color)
        {
            int[] counts = new int[polygons.Count];
            GCHandle[] handles = new GCHandle[polygons.Count];
            IntPtr[] pointers = new IntPtr[polygons.Count];
            for (int i = 0; i < polygons.Count; i++)
            {
                // Pinned for the same reason as in DrawPolylines, and released after the fill.
                handles[i] = GCHandle.Alloc(polygons[i], GCHandleType.Pinned);
                pointers[i] = handles[i].AddrOfPinnedObject();
                counts[i] = polygons[i].Length;
            }

            jm0.PI6(&image, pointers, counts, polygons.Count, ScalarExtensions.uIg(color), smg.Link8, 0);

            for (int i = 0; i < polygons.Count; i++)
            {
                handles[i].Free();
            }
        }

        /// <summary>
        /// Draws text onto the image.
        /// </summary>
        /// <param name="image">The destination image</param>
        /// <param name="text">The text to draw</param>
        /// <param name="font">The font to draw with</param>
        /// <param name="origin">The text origin</param>
        /// <param name="color">The text color</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void DrawText(this IplImage image, object text, zmd font, IntPoint origin, wem<byte> color)
        {
            // The cast throws unless the text argument is a string or null.
            jm0.iI2(&image, (string)text, origin, ref font, ScalarExtensions.uIg(color));
        }
    }
}
