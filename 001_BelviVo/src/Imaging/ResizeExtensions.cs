/*
 * Shrinks a pixel array by a power of a per-level factor. Scale turns the level count into a
 * fraction with ScaleFactorPow, sizes the target from the source width and height, and passes the
 * copying to ScalerRegistry.ScaleToArray.
 */
using System;
using System.Linq;

namespace Imaging
{
    public static class ResizeExtensions
    {
        /// <summary>
        /// 缩放一幅图像，降采样方法
        /// 使用最近邻算法
        /// </summary>
        /// <param name="scale">逐级缩小大小，1代表1/2，2代表1/4</param>
        /// <param name="percent">每级缩小倍率，2代表每级缩小为1/2</param>
        public static TPixel[,] Scale<TPixel>(this object source, int scale = 1, int percent = 2)
            where TPixel : struct, IPixelValue
        {
            if (scale < 0)
                throw new ArgumentOutOfRangeException(StringResources.Lookup(5988), StringResources.Lookup(6002));

            if (scale == 0)
                return (TPixel[,])source;

            // Example: scale 2 and percent 2 give rate 1/4, so a 400x300 source becomes 100x75;
            // the int casts drop any fraction of a pixel.
            double rate = ScaleFactorPow(scale, percent);
            IntSize image = new IntSize
            {
                Width = (int)(ImageFactory.Width<TPixel>(source) * rate),
            };
            image.SetHeight((int)(ImageFactory.Height<TPixel>(source) * rate));

            return ScalerRegistry.ScaleToArray<TPixel>(source, image);
        }
        public static double ScaleFactorPow(int n, float percent = 2)
        {
            double c = Math.Pow(percent, n);
            c = 1.0 / c;
            return c;
        }
    }
}
