/*
 * Scales a two-dimensional pixel array by 1 / smoothness^down, computed by LcM, and lets
 * ScalerRegistry.gcL build and fill the new array.
 */
using System;

namespace Wj
{
    public static class ResizeExtensions
    {
        // resamples the image by a simple value.
        public static TPixel[,] ocS<TPixel>(this TPixel[,] image, int down = 1, int smoothness = 2) where TPixel : struct, Y1h
        {
            if (down < 0)
                throw new ArgumentOutOfRangeException((string)hHR.fIHj(31856), (string)hHR.fIHj(31870));
            // Zero means no scaling, and the input array itself is returned rather than a copy.
            if (down == 0)
                return image;

            double smoothingFactor = LcM(down, smoothness);
                        si0 rectangle;
            rectangle=default(si0);
            // multiply the width and height dimensions by the smoothing factor
            rectangle.Width = (int)(CCS.Width<TPixel>(image) * smoothingFactor);
            rectangle.Bm3((int)(CCS.skA<TPixel>(image) * smoothingFactor));
            var smoothRectangle = rectangle;

            return ScalerRegistry.gcL<TPixel>(image, smoothRectangle);
        }
        /// <summary>
        /// With step 2, f = 1 gives 0.5 and f = 3 gives 0.125; ocS then truncates with an int cast,
        /// so width 101 becomes 50.
        /// </summary>
        public static double LcM(int f, float step = 2)
        {
            return 1d / Math.Pow(step, f);
        }
    }
}
