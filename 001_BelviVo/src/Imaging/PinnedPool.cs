using System;
using System.Collections.Generic;

namespace Imaging
{
    /// <summary>
    /// Turns an image into a native header over the same memory and back: the pixel type gives
    /// the channel count and depth, and the channel count and depth give the pixel type.
    /// </summary>
    public static class PinnedPool
    {
        private static readonly Dictionary<Type, (int Channels, PinnedBuffer.PixelDepth Depth)> formats = new Dictionary<Type, (int, PinnedBuffer.PixelDepth)>();

        private static readonly Dictionary<(int Channels, PinnedBuffer.PixelDepth Depth), Func<PinnedBuffer, Action<object>, IRasterImage>> factories = new Dictionary<(int, PinnedBuffer.PixelDepth), Func<PinnedBuffer, Action<object>, IRasterImage>>();

        static PinnedPool()
        {
            Add<GrayPixel<sbyte>, RgbTriple<sbyte>, RgbaColor<sbyte>>(PinnedBuffer.PixelDepth.Depth8S);
            Add<GrayPixel<byte>, RgbTriple<byte>, RgbaColor<byte>>(PinnedBuffer.PixelDepth.Depth8U);
            Add<GrayPixel<short>, RgbTriple<short>, RgbaColor<short>>(PinnedBuffer.PixelDepth.Depth16S);
            Add<GrayPixel<ushort>, RgbTriple<ushort>, RgbaColor<ushort>>(PinnedBuffer.PixelDepth.Depth16U);
            Add<GrayPixel<int>, RgbTriple<int>, RgbaColor<int>>(PinnedBuffer.PixelDepth.Depth32S);
            Add<GrayPixel<float>, RgbTriple<float>, RgbaColor<float>>(PinnedBuffer.PixelDepth.Depth32F);
            Add<GrayPixel<double>, RgbTriple<double>, RgbaColor<double>>(PinnedBuffer.PixelDepth.Depth64F);
        }

        private static void Add<TGray, TRgb, TRgba>(PinnedBuffer.PixelDepth depth) where TGray : struct where TRgb : struct where TRgba : struct
        {
            Add<TGray>(1, depth);
            Add<TRgb>(3, depth);
            Add<TRgba>(4, depth);
        }

        private static void Add<TPixel>(int channels, PinnedBuffer.PixelDepth depth) where TPixel : struct
        {
            formats.Add(typeof(TPixel), (channels, depth));
            factories.Add((channels, depth), (header, destructor) => new ArrayBox<TPixel>(header.ImageData, header.Width, header.Height, header.WidthStep, header, destructor));
        }

        /// <summary>
        /// The header of an image (an IRasterImage); a pixel type the native side has no depth
        /// for throws.
        /// </summary>
        public static PinnedBuffer CreateHeader(object image)
        {
            IRasterImage raster = (IRasterImage)image;
            if (!formats.TryGetValue(raster.ColorInfo.DeclaredType, out var format))
                throw new Exception(StringResources.Lookup(240096));
            return new PinnedBuffer(raster, format.Depth);
        }

        public static PinnedBuffer Pin(object image) => CreateHeader(image);

        /// <summary>
        /// The image over a header's memory; the default header gives null. The destructor runs
        /// when the image is disposed.
        /// </summary>
        public static IRasterImage CreateImage(PinnedBuffer header, Action<object> destructor)
        {
            if (header.ImageData == IntPtr.Zero && header.Width == 0 && header.Height == 0)
                return null;
            return factories[(header.NChannels, header.Depth)](header, destructor);
        }
    }
}
