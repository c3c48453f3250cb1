/*
 * Downscales a 2D pixel array by zoomFactor raised to the power times. msg turns that into a scale
 * of 1/zoomFactor^times (times 2 and zoom 2 give 0.25), and AsM applies it to width and height
 * before handing the new size to ScalerRegistry.IsP.
 */
using System;

namespace CALRIRO
{
    public static class ResizeExtensions
    {
        public static T[,] AsM<T>(this object image, int times = 1, int zoomFactor = 2) where T : struct, teW
        {
            if (times < 0)
                throw new ArgumentOutOfRangeException(swa.Ko63(38218), swa.Ko63(38232));

            // Zero passes return the same array, cast, without resizing.
            if (times == 0)
                return (T[,])image;

            var factor = ResizeExtensions.msg(times, zoomFactor);
            var destSize = default(FJQ);
            destSize.Width = (int)(VMv.Width<T>(image) * factor);
            destSize.YLf((int)(VMv.TO4<T>(image) * factor));

            return ScalerRegistry.IsP<T>(image, destSize);
        }

        public static double msg(int times, float zoomFactor = 2)
        {
            double factor;
            factor = Math.Pow(zoomFactor, times);
            factor = 1 / factor;
            return factor;
        }
    }
}
