/*
 * Cuts a rectangular region starting at a fractional source position out of a float-channel image,
 * resampling it bilinearly into a newly allocated pixel array. Each public entry point allocates a
 * result of region.Q10() rows by region.Width columns, wraps it with BBD.AF1 and hands both
 * wrappers to CopyBilinear. Wrappers created here are disposed by using blocks before the array is
 * returned. UGe takes an already wrapped source and leaves disposing it to the caller.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;

namespace cq
{
    public static class QNa
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GrayPixel<float>[,] XGt(this Object image, TGB region)
        {
            // Both dimensions are truncated toward zero, so a region of 10.9 by 4.2 yields a 10 by
            // 4 array.
            GrayPixel<float>[,] result = new GrayPixel<float>[(int)region.Q10(), (int)region.Width];
            using (rOG<GrayPixel<float>> source = BBD.AF1<GrayPixel<float>>(image))
            {
                using (rOG<GrayPixel<float>> target = BBD.AF1<GrayPixel<float>>(result))
                {
                    CopyBilinear<GrayPixel<float>>(source, region.Location, target);
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RGB[,] GGG<RGB>(this Object image, TGB region)
            where RGB : struct, EU4<float>
        {
            RGB[,] result = new RGB[(int)region.Q10(), (int)region.Width];
            using (rOG<RGB> source = BBD.AF1<RGB>(image))
            {
                using (rOG<RGB> target = BBD.AF1<RGB>(result))
                {
                    CopyBilinear<RGB>(source, region.Location, target);
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RGB[,] UGe<RGB>(this rOG<RGB> image, TGB region)
            where RGB : struct, EU4<float>
        {
            // Only the target is wrapped here; the caller's image wrapper is neither created nor
            // disposed by this method.
            RGB[,] result = new RGB[(int)region.Q10(), (int)region.Width];
            using (rOG<RGB> target = BBD.AF1<RGB>(result))
            {
                CopyBilinear<RGB>(image, region.Location, target);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void CopyBilinear<TPixel>(rOG<TPixel> source, MGf location, rOG<TPixel> target)
            where TPixel : struct
        {
            // Only the fractional part of the location drives the interpolation, so all target
            // pixels share the same four weights. Example: location (3.25, 7.5) gives left 3, top
            // 7, fracX 0.25, fracY 0.5, and weights TL 0.375, TR 0.125, BR 0.125, BL 0.375, which
            // sum to 1.
            int left = (int)location.X;
            int top = (int)location.Y;
            float fracX = location.X - left;
            float fracY = location.Y - top;
            float invX = 1.0f - fracX;
            float invY = 1.0f - fracY;
            float weightTopLeft = invX * invY;
            float weightTopRight = fracX * invY;
            float weightBottomRight = fracX * fracY;
            float weightBottomLeft = (invX * fracY);

            int width = target.Width;
            int height = target.Height;

            // The region may not extend past the source on the right or bottom edge; if it does,
            // an exception is thrown before any memory is touched.
            if (left + width > source.Width || top + height > source.Height)
            {
                throw new Exception(QCu.rDrO(15718));
            }

            // Each sample also reads the pixel to the right and the row below, so a region flush
            // with the source edge would read past it. Dropping one column or row avoids that, and
            // the last target column or row then keeps its default value.
            if ((left + width) == source.Width)
            {
                width--;
            }
            if ((top + height) == source.Height)
            {
                height--;
            }

            int channels = source.ColorInfo.Tvy();

            int sourceStride = source.Stride;

            // Padding is the byte gap from the end of the processed pixels to the start of the
            // next row. ColorInfo.JvN() serves as bytes per pixel here, and the reduced width is
            // used, so this gap also skips any unwritten last column.
            int sourcePadding = source.Stride - width * source.ColorInfo.JvN();
            int targetPadding = target.Stride - width * target.ColorInfo.JvN();
           

            for (int channel = 0; channel < channels; channel++)
            {
                // The data is treated as interleaved 4-byte floats. Offsetting an int pointer by
                // the channel index selects that channel within the first pixel, and the loop then
                // steps a whole pixel at a time.
                float* src = (float*)((int*)(void*)source.GetData(top, left) + channel);
                float* dst = (float*)((int*)(void*)target.ImageData + channel);

                for (int row = 0; row < height; row++)
                {
                    for (int col = 0; col < width; col++)
                    {
                        // The stride is in bytes, so the pointer moves one source row down to the
                        // same column through a byte pointer.
                        float* below = (float*)((byte*)src + sourceStride);
                        float topLeft = *src;
                        float topRight = src[channels];

                        float bottomLeft = *below;
                        float bottomRight = below[channels];

                        *dst = weightTopLeft * topLeft + weightTopRight * topRight + weightBottomRight * bottomRight + weightBottomLeft * bottomLeft;
                        src += channels;
                        dst += channels;
                    }
                    // After width pixels, adding the padding brings both pointers to the left
                    // column of the next row.
                    src = (float*)((byte*)src + sourcePadding);
                    dst = (float*)((byte*)dst + targetPadding);
                }
            }
        }
    }
}
