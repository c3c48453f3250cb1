/*
 * Loads an image file and keeps it as a pyramid of successively halved pixel arrays, so a map view
 * can fetch any rectangle of the image at a resolution near a target page width. The outer class
 * chooses a generic inner cache from the image's pixel type, and GetPage forwards to it. Every
 * level is built in the inner constructor, so later requests only copy from existing arrays.
 */
using System;
using System.Collections.Generic;
using LanraVia;
using Imaging;
using Eto.Drawing;
using System.Threading.Tasks;
using SylaNor.Maps.Scene;

namespace SylaNor.Maps.Source
{
    public class BitmapPageCache : IDisposable
    {
        public Size BitmapSize
        {
            get;
            private set;
        }


        public BitmapPageCache(string filename, IMapControlQvx1 mapControl, LanraVia.ReportProgressDelegate Progress, IMapLayer boundingbox, int dropPages = 0, int maxWidthPage = 1000)
        {
            try
            {
                // A nonzero dropPages below 24, including negative values, loads the file as 8-bit
                // gray; any other value keeps the file's own pixel format.
                IRasterImage gbm;
                if (dropPages != 0 && dropPages < 24)
                    gbm = ImageFileExtensions.AsByteGrayImage(filename);
                else
                    gbm = (IRasterImage)ImageFileExtensions.ToImage(filename);

                BitmapSize = new Size(gbm.Width, gbm.Height);

                // Only RGB, RGBA and 8-bit gray byte images get a cache, and any other pixel type
                // leaves _cache null. The number passed along is the bits per pixel.
                if (gbm is ArrayBox<RgbTriple<byte>>)
                    _cache = new BitmapPageCacheX<RgbTriple<byte>>((RgbTriple<byte>[,])ArrayConversions.CoerceToRgbArray(gbm), 24, mapControl, Progress, boundingbox, maxWidthPage);
                else if (gbm is ArrayBox<RgbaColor<byte>>)
                    _cache = new BitmapPageCacheX<RgbaColor<byte>>(ArrayConversions.CoerceToRgbaArray(gbm), 32, mapControl, Progress, boundingbox, maxWidthPage);
                else if (gbm is ArrayBox<GrayPixel<byte>>)
                    _cache = new BitmapPageCacheX<GrayPixel<byte>>((GrayPixel<byte>[,])ArrayConversions.CoerceToGrayArray(gbm), 8, mapControl, Progress, boundingbox, maxWidthPage);
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// _pages[0] is the full image, and each later entry halves both sides of the one before
        /// it, so level n is scaled by 1/2^n.
        /// </summary>
        class BitmapPageCacheX<T> : IBitmapPageCacheX where T : struct, IPixelValue
        {
            List<T[,]> _pages;
            Task _bmpTask;
            int _maxWidthPage;
            int _bbp;


            public BitmapPageCacheX(T[,] bitmap, int bitsPerPixel, IMapControlQvx1 mapControl, ReportProgressDelegate Progress, IMapLayer boundingbox, int maxWidthPage)
            {
                _pages = new List<T[,]>();
                _maxWidthPage = maxWidthPage;
                var bitmapNext = bitmap;          
                int deltaX, deltaY;
                T[,] bitmapHalf;

                _bbp = bitsPerPixel;
                // Example: with width 3000 and maxWidthPage 1000, the loop stores the 3000 and
                // 1500 wide levels, and the 750 wide level is added after it, making three pages.
                // Odd sizes round down, so 1001 becomes 500.
                while (ImageFactory.Width(bitmapNext) > maxWidthPage)
                {
                    deltaX = ImageFactory.Width(bitmapNext) / 2;
                    deltaY = ImageFactory.Height(bitmapNext) / 2;

                    bitmapHalf = HalfBitmapX( bitmapNext, deltaX, deltaY);

                    _pages.Add(bitmapNext);
                    bitmapNext = bitmapHalf;
                }

                _pages.Add(bitmapNext);
            }

            T[,] HalfBitmapX(T[,] s, int width, int height)
            {
                // Arrays are indexed [row, column], so height comes first.
                var target = new T[height, width];

                using var bmSrc = ImageFactory.Wrap(s);
                var pinSrc = PinnedPool.Pin(bmSrc);
                using var bmpDst = ImageFactory.Wrap(target);
                var pinDst = PinnedPool.Pin(bmpDst);

                ImageExtensions.ResizeImage(pinSrc, pinDst, Interpolation.Default);

                return target;
            }


            public PixelImage GetPage(RectangleF rcSrc, bool enlarge, out double delta)
            {
                delta = 0;
                int level;
                // Picks the first level at which the requested width, shifted right, no longer
                // exceeds _maxWidthPage. Example: a width of 2500 with a limit of 1000 gives 1250
                // at level 1 and 625 at level 2, so the level is 2.
                for (level = 0; ((int)rcSrc.Width >> level) > _maxWidthPage; level++) ;
                // A request that would need a level three or more beyond the last stored page gets
                // null.
                if (level >= _pages.Count + 3)
                    return null;

                HelperX.Clip(ref level, 0, _pages.Count - 1);

                // Full-image coordinates are shifted into that page's pixels; at level 2 a left of
                // 800 becomes 200.
                var left = (int)rcSrc.Left >> level;
                var top = (int)rcSrc.Top >> level;
                var w = (int)rcSrc.Width >> level;
                var h = (int)rcSrc.Height >> level;

                T[,] target = new T[h, w];

                ArrayUnwrapper.CopyRect(_pages[level], target, new IntPoint(left, top));

                var rgba = ArrayConversions.CoerceAnyToRgbaArray(target);
                // delta is the scale of the returned image relative to the full image, for example
                // 0.25 at level 2.
                delta = 1.0 / (1 << level);
                return new PixelImage(rgba);
            }
        }


        interface IBitmapPageCacheX
        {
            PixelImage GetPage(RectangleF rcSrc, bool enlarge, out double delta);
        }


        IBitmapPageCacheX _cache;

        #region IDisposable
        /// <summary>
        /// Drops the reference to the inner cache, which GetPage needs, so disposal must come after
        /// the last page request.
        /// </summary>
        public void Dispose()
        {
            _cache = null;
        }

        #endregion


        public PixelImage GetPage(RectangleF rcSrc, bool enlarge, out double delta)
        {
            return _cache.GetPage(rcSrc, enlarge, out delta);
        }
    }
}
