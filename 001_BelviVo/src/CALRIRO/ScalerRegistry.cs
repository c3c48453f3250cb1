/*
 * Resizes images by point sampling, dispatching on element type. csR and IsP allocate a TColor[,]
 * of the requested size, wrap it through VMv.MOE and pass source and destination to Rsf. Rsf
 * checks that depth and channels match, looks up a handler in Resizers by the Type from r4H, and
 * invokes it. Each Resize* handler walks the destination row by row and copies every channel of
 * the source pixel at the scaled position. It then steps over the bytes between the row's pixel
 * data and Stride.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
    internal abstract class ScalerRegistry
    {
        /// <summary>
        /// Handler signature stored per color type, taking the source and destination images.
        /// </summary>
        private delegate void ResizeHandler(y2m image, y2m destImage);

        /// <summary>
        /// Keyed by the Type that r4H returns for an image's color layout; Rsf throws when a key is
        /// absent.
        /// </summary>
        private static Dictionary<Type, ResizeHandler> Resizers;

        /// <summary>
        /// Allocates a destination with jLP() as the first array dimension and Width as the second,
        /// resizes into it and returns the wrapper undisposed, so the caller owns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static A2j<TColor> csR<TColor>(A2j<TColor> source, FJQ size) where TColor : struct, teW
        {
            A2j<TColor> destImage = VMv.MOE<TColor>(new TColor[size.jLP(), size.Width]);
            Rsf(source, destImage);
            return destImage;
        }

        /// <summary>
        /// Array-in, array-out variant: both wrappers live only for the copy and are disposed
        /// before the new array is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TColor[,] IsP<TColor>(object source, FJQ size) where TColor : struct, teW
        {
            var result = new TColor[size.jLP(), size.Width];

            using (A2j<TColor> sourceImage = VMv.MOE<TColor>(source))
            using (A2j<TColor> destImage = VMv.MOE<TColor>(result))
                Rsf(sourceImage, destImage);

            return result;
        }

        /// <summary>
        /// Source and destination must already have their final sizes, because each handler derives
        /// the scale from the two sizes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Rsf(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            // Handlers read and write with one element type and one channel count, so a depth or
            // channel mismatch throws before any pixel is touched.
            if (!((TypeLayout)image.ColorInfo).V4A((TypeLayout)destImage.ColorInfo, TypeLayout.ELu.DepthAndChannels))
                throw new Exception(swa.Ko63(37926));

            var colorType = ((TypeLayout)image.ColorInfo).r4H();
            // An unregistered color type throws, with the type formatted into the message.
            if (!Resizers.TryGetValue(colorType, out var resize))
                throw new Exception(string.Format(swa.Ko63(38130), colorType));

            resize.Invoke(image, destImage);
        }

        /// <summary>
        /// Each destination pixel takes the source pixel at the truncated scaled position, with no
        /// blending.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeByte(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            // Source pixels per destination pixel. Width 100 into 25 gives 4.0, so destination
            // column 3 reads source column 12. Width 3 into 4 gives 0.75, so columns 0 to 3 read
            // 0, 0, 1, 2.
            var pixelStep = image.Width / (float)destImage.Width;
            var lineStep = image.Height / (float)destImage.Height;

            var destWidth = destImage.Width;
            var destHeight = destImage.Height;

            var nrChannels = ((TypeLayout)image.ColorInfo).m4i();
            // Bytes left at the end of each destination row after destWidth pixels of F4c() bytes
            // each; skipping them starts every row on a Stride boundary.
            var strideSkip = destImage.Stride - destWidth * ((TypeLayout)image.ColorInfo).F4c();

            byte* destData = (byte*)destImage.ImageData;

            for (int l = 0; l < destHeight; l++)
            {
                // The cast truncates toward zero, so destination row l reads source row floor(l *
                // lineStep).
                byte* line = (byte*)image.GetData((int)(l * lineStep));

                for (int p = 0; p < destWidth; p++)
                {
                    // The offset counts elements, not pixels, hence the multiply by nrChannels.
                    byte* pixel = line + nrChannels * (int)(p * pixelStep);

                    for (int n = 0; n < nrChannels; n++)
                    {
                        destData[n] = pixel[n];
                    }

                    destData += nrChannels;
                }

                // destData has advanced only through pixel data, so the row's trailing bytes are
                // skipped here before the next row.
                destData += strideSkip;
            }
        }

        /// <summary>
        /// Same algorithm as ResizeByte; signed values go through byte pointers, which copies their
        /// bit patterns unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeSByte(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            var pixelStep = image.Width / (float)destImage.Width;
            var lineStep = image.Height / (float)destImage.Height;

            var destWidth = destImage.Width;
            var destHeight = destImage.Height;

            var nrChannels = ((TypeLayout)image.ColorInfo).m4i();
            var strideSkip = destImage.Stride - destWidth * ((TypeLayout)image.ColorInfo).F4c();

            byte* destData = (byte*)destImage.ImageData;

            for (int l = 0; l < destHeight; l++)
            {
                byte* line = (byte*)image.GetData((int)(l * lineStep));

                for (int p = 0; p < destWidth; p++)
                {
                    byte* pixel = line + nrChannels * (int)(p * pixelStep);

                    for (int n = 0; n < nrChannels; n++)
                    {
                        destData[n] = pixel[n];
                    }

                    destData += nrChannels;
                }

                destData += strideSkip;
            }
        }

        /// <summary>
        /// 16-bit elements: arithmetic on short* moves in two-byte steps, so nrChannels and pixel
        /// offsets count elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeShort(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            var pixelStep = image.Width / (float)destImage.Width;
            var lineStep = image.Height / (float)destImage.Height;

            var destWidth = destImage.Width;
            var destHeight = destImage.Height;

            var nrChannels = ((TypeLayout)image.ColorInfo).m4i();
            var strideSkip = destImage.Stride - destWidth * ((TypeLayout)image.ColorInfo).F4c();

            short* destData = (short*)destImage.ImageData;

            for (int l = 0; l < destHeight; l++)
            {
                short* line = (short*)image.GetData((int)(l * lineStep));

                for (int p = 0; p < destWidth; p++)
                {
                    short* pixel = line + nrChannels * (int)(p * pixelStep);

                    for (int n = 0; n < nrChannels; n++)
                    {
                        destData[n] = pixel[n];
                    }

                    destData += nrChannels;
                }

                // strideSkip is in bytes, so the pointer is stepped as byte* and cast back; adding
                // it to a short* directly would move twice as far.
                destData = (short*)((byte*)destData + strideSkip);
            }
        }

        /// <summary>
        /// Four-byte int elements, sampled and copied as in ResizeByte.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeInt(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            var pixelStep = image.Width / (float)destImage.Width;
            var lineStep = image.Height / (float)destImage.Height;

            var destWidth = destImage.Width;
            var destHeight = destImage.Height;

            var nrChannels = ((TypeLayout)image.ColorInfo).m4i();
            var strideSkip = destImage.Stride - destWidth * ((TypeLayout)image.ColorInfo).F4c();

            int* destData = (int*)destImage.ImageData;

            for (int l = 0; l < destHeight; l++)
            {
                int* line = (int*)image.GetData((int)(l * lineStep));

                for (int p = 0; p < destWidth; p++)
                {
                    int* pixel = line + nrChannels * (int)(p * pixelStep);

                    for (int n = 0; n < nrChannels; n++)
                    {
                        destData[n] = pixel[n];
                    }

                    destData += nrChannels;
                }

                // Byte-wise stride step, as in ResizeShort.
                destData = (int*)((byte*)destData + strideSkip);
            }
        }

        /// <summary>
        /// Float elements, copied bitwise per channel without interpolation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeFloat(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            var pixelStep = image.Width / (float)destImage.Width;
            var lineStep = image.Height / (float)destImage.Height;

            var destWidth = destImage.Width;
            var destHeight = destImage.Height;

            var nrChannels = ((TypeLayout)image.ColorInfo).m4i();
            // A byte count like strideSkip elsewhere, applied through a byte pointer at each row
            // end.
            var strideBytesSkip = destImage.Stride - destWidth * ((TypeLayout)image.ColorInfo).F4c();

            float* destData = (float*)destImage.ImageData;

            for (int l = 0; l < destHeight; l++)
            {
                float* line = (float*)image.GetData((int)(l * lineStep));

                for (int p = 0; p < destWidth; p++)
                {
                    float* pixel = line + nrChannels * (int)(p * pixelStep);

                    for (int n = 0; n < nrChannels; n++)
                    {
                        destData[n] = pixel[n];
                    }

                    destData += nrChannels;
                }

                destData = (float*)((byte*)destData + strideBytesSkip);
            }
        }

        /// <summary>
        /// Eight-byte double elements; the sampling steps still use float ratios, as in the other
        /// handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeDouble(object source, object destination)
        {
            var image = (y2m)source;
            var destImage = (y2m)destination;

            var pixelStep = image.Width / (float)destImage.Width;
            var lineStep = image.Height / (float)destImage.Height;

            var destWidth = destImage.Width;
            var destHeight = destImage.Height;

            var nrChannels = ((TypeLayout)image.ColorInfo).m4i();
            var strideSkip = destImage.Stride - destWidth * ((TypeLayout)image.ColorInfo).F4c();

            double* destData = (double*)destImage.ImageData;

            for (int l = 0; l < destHeight; l++)
            {
                double* line = (double*)image.GetData((int)(l * lineStep));

                for (int p = 0; p < destWidth; p++)
                {
                    double* pixel = line + nrChannels * (int)(p * pixelStep);

                    for (int n = 0; n < nrChannels; n++)
                    {
                        destData[n] = pixel[n];
                    }

                    destData += nrChannels;
                }

                destData = (double*)((byte*)destData + strideSkip);
            }
        }
    }
}
