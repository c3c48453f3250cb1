/*
 * Bilinear sampling of float-channel images at a fractional offset, producing a region the size of
 * the requested rectangle. Each public method allocates a height-by-width array, wraps what it
 * needs and calls SampleBilinear, which shifts every pixel by the same sub-pixel offset. The
 * wrappers are disposed before the array is returned. ToResampledFloat fixes the pixel type to
 * single-channel float; the generic forms take any IPixel<float>.
 */
using System;
using System.Runtime.CompilerServices;

namespace Imaging
{
    public static class SamplingExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<float>[,] ToResampledFloat(this object image, FloatRect region)
        {
            // The region's size is truncated to whole pixels and only sets the destination
            // dimensions; only its Location reaches SampleBilinear.
            GrayPixel<float>[,] result = new GrayPixel<float>[(int)region.GetHeight(), (int)region.Width];
            ArrayBox<GrayPixel<float>> imageBase = ImageFactory.Wrap<GrayPixel<float>>(image);
            try
            {
                ArrayBox<GrayPixel<float>> destDataBuffer = ImageFactory.Wrap<GrayPixel<float>>(result);
                try
                {
                    SampleBilinear(imageBase, region.Location, destDataBuffer);
                }
                finally
                {
                    // The destination wrapper is disposed first, then the source wrapper, even if
                    // sampling throws.
                    if (destDataBuffer != null)
                    {
                        DisposeObject(destDataBuffer);
                    }
                }
            }
            finally
            {
                if (imageBase != null)
                {
                    DisposeObject(imageBase);
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleGeneric<TPixel>(this object image, FloatRect region) where TPixel : struct, IPixel<float>
        {
            TPixel[,] dest = new TPixel[(int)region.GetHeight(), (int)region.Width];
            using (ArrayBox<TPixel> imageBase = ImageFactory.Wrap<TPixel>(image))
            {
                using (ArrayBox<TPixel> destDataBuffer = ImageFactory.Wrap<TPixel>(dest))
                {
                    SampleBilinear(imageBase, region.Location, destDataBuffer);
                }
            }
            return dest;
        }

        /// <summary>
        /// The source is already wrapped, so only the destination wrapper is created and disposed
        /// here; image stays with the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TPixel[,] ResampleSource<TPixel>(this ArrayBox<TPixel> image, FloatRect region) where TPixel : struct, IPixel<float>
        {
            TPixel[,] dest = new TPixel[(int)region.GetHeight(), (int)region.Width];
            using (ArrayBox<TPixel> destDataBuffer = ImageFactory.Wrap<TPixel>(dest))
            {
                SampleBilinear(image, region.Location, destDataBuffer);
            }
            return dest;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void SampleBilinear<TPixel>(ArrayBox<TPixel> source, FloatPoint origin, ArrayBox<TPixel> destination) where TPixel : struct
        {
            // Every destination pixel shares one fractional offset, so the weights are computed
            // once. For example, origin (2.25, 3.5) gives left 2, top 3 and weights 0.375
            // top-left, 0.125 top-right, 0.125 bottom-right, 0.375 bottom-left.
            int left = (int)origin.X;
            int top = (int)origin.Y;
            float fracX = origin.X - (float)left;
            float fracY = origin.Y - (float)top;
            float invX = 1f - fracX;
            float invY = 1f - fracY;
            float weightTopLeft = invX * invY;
            float weightTopRight = fracX * invY;
            float weightBottomRight = fracX * fracY;
            float weightBottomLeft = invX * fracY;
            int width = destination.Width;
            int height = destination.Height;
            if (left + width > source.Width || top + height > source.Height)
            {
                throw new Exception(StringResources.Lookup(5624));
            }
            // A region touching the source's right or bottom edge has no neighbour beyond it, so
            // the loop stops one column or row short.
            if (left + width == source.Width)
            {
                width--;
            }
            if (top + height == source.Height)
            {
                height--;
            }
            // Channels are processed one at a time, each in its own pass over the region. Values
            // are 4-byte floats interleaved texelsPerPixel to a pixel.
            int texelsPerPixel = source.ColorInfo.FieldCount();
            int stride = source.Stride;
            // These are the bytes left in a row after the processed pixels, including padding and
            // any skipped edge column. Adding them moves a pointer to the next row's first pixel.
            int sourceSkip = source.Stride - width * source.ColorInfo.ComputeTotalSize();
            int destSkip = destination.Stride - width * destination.ColorInfo.ComputeTotalSize();
            for (int channel = 0; channel < texelsPerPixel; channel++)
            {
                // Stepping an int pointer by channel moves 4 bytes per step to this channel's
                // float. The source starts at (top, left); the destination starts at its first
                // pixel.
                float* src = (float*)((int*)(void*)source.GetData(top, left) + channel);
                float* dst = (float*)((int*)(void*)destination.ImageData + channel);
                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        // The pixel below is one stride further on in bytes; each right neighbour
                        // is texelsPerPixel floats further along.
                        float* below = (float*)((byte*)src + stride);
                        float topLeft = *src;
                        float topRight = src[texelsPerPixel];
                        float bottomLeft = *below;
                        float bottomRight = below[texelsPerPixel];
                        *dst = weightTopLeft * topLeft + weightTopRight * topRight + weightBottomRight * bottomRight + weightBottomLeft * bottomLeft;
                        src += texelsPerPixel;
                        dst += texelsPerPixel;
                    }
                    src = (float*)((byte*)src + sourceSkip);
                    dst = (float*)((byte*)dst + destSkip);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object obj)
        {
            ((IDisposable)obj).Dispose();
        }
    }
}
