/*
 * Resizes images by nearest-neighbour sampling, choosing a copy routine by the element type of the
 * channels. gcL and VcK allocate a destination array of the requested size, wrap it with CCS.Oku
 * and call Wc6. Wc6 checks that the source and destination color info match under j4r.QHq.Lz4L,
 * looks up the handler registered for the channel type, and runs it. The five handlers share one
 * loop and differ only in the element pointer type they copy through. The static constructor
 * builds the handler table once, and afterwards it is only read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Wj
{
    abstract class ScalerRegistry
    {
        /// <summary>
        /// Maps a channel element type, as returned by aHt, to its copy routine; any type not
        /// listed here makes Wc6 throw.
        /// </summary>
        static Dictionary<Type, ResizeHandler> resizers;
        delegate void ResizeHandler(zpt image, zpt destImage);
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ScalerRegistry()
        {
            resizers = new Dictionary<Type, ResizeHandler>();
            resizers.Add(typeof(float), ResizeFloat);
            resizers.Add(typeof(int), ResizeInt);
            resizers.Add(typeof(byte), ResizeByte);
            resizers.Add(typeof(double), ResizeDouble); 
            resizers.Add(typeof(short), ResizeShort); 
        }
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static gp0<TPixel> VcK<TPixel>(gp0<TPixel> image, si0 size)
         where TPixel : struct, Y1h
        {
            var resized = CCS.Oku<TPixel>(new TPixel[size.imI(), size.Width]);
            Wc6(image, resized);
            return resized;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TPixel[,] gcL<TPixel>(object image, si0 size)
         where TPixel : struct, Y1h
        {
            var pixels = new TPixel[size.imI(), size.Width];
            using (var source = CCS.Oku<TPixel>(image))
            {
                using (var destination = CCS.Oku<TPixel>(pixels))
                {
                    Wc6(source, destination);
                    return pixels;
                }
            }
        }
 
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Wc6(object source, object destination)
        {
            var image = (zpt)source;
            var destImage = (zpt)destination;
            // This check has to come first, because each handler computes row padding from the
            // source's color info and then writes into the destination with it.
            if (!((j4r)image.ColorInfo).fH6((j4r)destImage.ColorInfo, j4r.QHq.Lz4L))
                throw new Exception((string)hHR.fIHj(31564));
            var channelType = ((j4r)image.ColorInfo).aHt();
            ResizeHandler resizer;
            if (!resizers.TryGetValue(channelType, out resizer))
                throw new Exception(string.Format((string)hHR.fIHj(31768), (object)channelType));
            resizer(image, destImage);
        }
  
        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe static void ResizeByte(zpt image, zpt destImage)
        {
            // Ratios count source pixels per destination pixel, and each destination column x
            // reads source column (int)(x * xRatio), truncated. For example, a source 100 wide and
            // a destination 40 wide give xRatio 2.5, so x = 3 reads column 7.
            var xRatio = image.Width / (float)destImage.Width;
            var yRatio = image.Height / (float)destImage.Height;
            var width = destImage.Width;
            var height = destImage.Height;
            var channels = ((j4r)image.ColorInfo).oH4();
            // These are the bytes left over at the end of each destination row after width pixels.
            // They are skipped after every row so that the next row starts on the stride boundary.
            var padding = destImage.Stride - width * ((j4r)image.ColorInfo).aHx();
            var dest = (byte*)destImage.ImageData;
            for (int y = 0; y < height; ++y)
            {
                // Each destination row fetches its source row through GetData, so source row
                // padding never enters the arithmetic; the row index truncates the same way
                // columns do.
                var sourceRow = (byte*)image.GetData((int)(y * yRatio));
                for (int x = 0; x < width; ++x)
                {
                    var sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    // Every channel of the chosen source pixel is copied unchanged, and no
                    // averaging takes place.
                    for (int channel = 0; channel < channels; ++channel) dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                dest += padding;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe static void ResizeShort(zpt image, zpt destImage)
        {
            var xRatio = image.Width / (float)destImage.Width;
            var yRatio = image.Height / (float)destImage.Height;
            var width = destImage.Width;
            var height = destImage.Height;
            var channels = ((j4r)image.ColorInfo).oH4();
            var padding = destImage.Stride - width * ((j4r)image.ColorInfo).aHx();
            var dest = (short*)destImage.ImageData;
            for (int y = 0; y < height; ++y)
            {
                var sourceRow = (short*)image.GetData((int)(y * yRatio));
                for (int x = 0; x < width; ++x)
                {
                    var sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; ++channel) dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                // Padding is a byte count, so the pointer is stepped as byte* and cast back;
                // adding it to a short* directly would move twice as far.
                dest = (short*)((byte*)dest + padding);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe static void ResizeInt(zpt image, zpt destImage)
        {
            var xRatio = image.Width / (float)destImage.Width;
            var yRatio = image.Height / (float)destImage.Height;
            var width = destImage.Width;
            var height = destImage.Height;
            var channels = ((j4r)image.ColorInfo).oH4();
            var padding = destImage.Stride - width * ((j4r)image.ColorInfo).aHx();
            var dest = (int*)destImage.ImageData;
            for (int y = 0; y < height; ++y)
            {
                var sourceRow = (int*)image.GetData((int)(y * yRatio));
                for (int x = 0; x < width; ++x)
                {
                    var sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; ++channel) dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                // This uses the same byte-wise step as ResizeShort, since an int* would otherwise
                // advance four bytes per unit.
                dest = (int*)((byte*)dest + padding);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe static void ResizeFloat(zpt image, zpt destImage)
        {
            var xRatio = image.Width / (float)destImage.Width;
            var yRatio = image.Height / (float)destImage.Height;
            var width = destImage.Width;
            var height = destImage.Height;
            var channels = ((j4r)image.ColorInfo).oH4();
            var padding = destImage.Stride - width * ((j4r)image.ColorInfo).aHx();
            var dest = (float*)destImage.ImageData;
            for (int y = 0; y < height; ++y)
            {
                var sourceRow = (float*)image.GetData((int)(y * yRatio));
                for (int x = 0; x < width; ++x)
                {
                    var sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; ++channel) dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                dest = (float*)((byte*)dest + padding);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        unsafe static void ResizeDouble(zpt image, zpt destImage)
        {
            // Here the cast sits on the numerator instead of the denominator, but both forms do
            // float division and give the same ratio.
            var xRatio = (float)image.Width / destImage.Width;
            var yRatio = (float)image.Height / destImage.Height;
            var width = destImage.Width;
            var height = destImage.Height;
            var channels = ((j4r)image.ColorInfo).oH4();
            var padding = destImage.Stride - width * ((j4r)image.ColorInfo).aHx();
            var dest = (double*)destImage.ImageData;
            for (int y = 0; y < height; ++y)
            {
                var sourceRow = (double*)image.GetData((int)(y * yRatio));
                for (int x = 0; x < width; ++x)
                {
                    var sourcePixel = sourceRow + channels * (int)(x * xRatio);
                    for (int channel = 0; channel < channels; ++channel) dest[channel] = sourcePixel[channel];
                    dest += channels;
                }
                dest = (double*)((byte*)dest + padding);
            }
        }
    }
}
