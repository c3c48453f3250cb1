/*
 * Rescales images by nearest-neighbour sampling. NGq and SGm allocate a destination pixel array of
 * the requested size, wrap it with BBD.AF1 and pass source and destination to oGf. oGf requires
 * both to agree in channels and depth, then picks a copy routine from the converters table by the
 * source's colour type. Each Resize routine maps every destination pixel back to a truncated
 * source position and copies its channels unchanged. The small Get helpers only cast their object
 * arguments to COO or S5Y and read one member.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace cq
{
    internal abstract class INK
    {
        /// <summary>
        /// Signature every per-type copy routine must have to be stored in converters and called
        /// through InvokeConverter.
        /// </summary>
        private delegate void ConvertWith(COO image, COO destImage);
        /// <summary>
        /// Maps a colour type, as returned by rvV on the source's colour info, to its copy routine;
        /// oGf only reads it, so a type without an entry makes oGf throw.
        /// </summary>
        private static Dictionary<Type, ConvertWith> converters;

        /// <summary>
        /// Rescales an image to the given size.
        /// </summary>
        /// <param name="image">The image to rescale.</param>
        /// <param name="size">The size of the returned image.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static rOG<TColor> NGq<TColor>(rOG<TColor> image, QGw size) where TColor : struct, BUe
        {
            // The array's first dimension is rows (Q1m) and its second is columns (Width), so the
            // requested size alone decides the output size; the wrapper is returned to the caller
            // undisposed.
            rOG<TColor> result = BBD.AF1<TColor>(new TColor[size.Q1m(), size.Width]);
            oGf(image, result);
            return result;
        }

        /// <summary>
        /// Rescales pixel data to the given size and returns the new pixel array.
        /// </summary>
        /// <param name="image">The pixel data to rescale.</param>
        /// <param name="size">The size of the returned pixel data.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TColor[,] SGm<TColor>(object image, QGw size) where TColor : struct, BUe
        {
            // Same [rows, columns] layout as in NGq; this array, not a wrapper, is what the caller
            // receives.
            TColor[,] result = new TColor[size.Q1m(), size.Width];

            // Both wrappers are disposed before returning; the converter writes through destImage,
            // so only result outlives this block.
            using (rOG<TColor> sourceImage = BBD.AF1<TColor>(image))
            using (rOG<TColor> destImage = BBD.AF1<TColor>(result))
            {
                oGf(sourceImage, destImage);
            }

            return result;
        }

        /// <summary>
        /// Copies the source image into the destination image, choosing the routine by the colour type.
        /// </summary>
        /// <param name="source">The image to read from.</param>
        /// <param name="destination">The image to write to; it must have the colour format of the source.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void oGf(object source, object destination)
        {
            Type colorType;
            ConvertWith convert;
            // Only channels and depth must agree; width and height may differ, since differing
            // sizes are what the routines resample. A mismatch throws with a message fetched by id
            // through GetString.
            if (!ColorInfosMatch(((COO)source).ColorInfo, GetColorInfo(destination), S5Y.CEt.ChannelsAndDepth))
                throw new Exception((string)GetString(15790));

            // The lookup key comes from the source only, which is sound because the check above
            // already made the destination's format match it.
            colorType = ((S5Y)GetColorInfo(source)).rvV();

            // An unregistered colour type throws, with the type formatted into the message,
            // instead of copying anything.
            if (converters.TryGetValue(colorType, out convert)) InvokeConverter(convert, source, destination);
            else throw new Exception(string.Format((string)GetString(15994), colorType));
        }

        #region Sub Converts
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeByte(object source, object destination)
        {
            // Ratio of source to destination size; halving 640 columns to 320 gives scaleX 2.0, so
            // destination column x reads source column 2x.
            float scaleX = (float)GetWidth(source) / (float)GetWidth(destination);
            float scaleY = (float)((COO)source).Height / (float)GetHeight(destination);

            int width = GetWidth(destination);
            int height = GetHeight(destination);
            int channels = GetChannelCount(GetColorInfo(source));
            // Bytes left over at the end of each destination row after width pixels of JvN bytes
            // each; skipped so every row starts at its stride.
            int padding = GetStride(destination) - width * ((S5Y)GetColorInfo(source)).JvN();

            // Writes run sequentially from the start of the destination buffer; only the padding
            // jump keeps them aligned to rows.
            byte* target = (byte*)GetImageData(destination);
            for (int y = 0; y < height; y++)
            {
                // Each source row is fetched through GetRow rather than by stride arithmetic, so
                // the source's own row padding never matters. The cast truncates: tripling 100
                // rows to 300 gives scaleY about 0.333, and y = 299 reads row 99.
                byte* row = (byte*)GetRow(source, (int)(y * scaleY));
                for (int x = 0; x < width; x++)
                {
                    // The source column is also truncated, then multiplied by channels to give the
                    // element offset of that pixel inside the row; with 3 channels, column 10
                    // starts at element 30.
                    byte* pixel = row + channels * (int)(x * scaleX);
                    for (int k = 0; k < channels; k++)
                        target[k] = pixel[k];
                    target += channels;
                }
                // Padding is added after the last pixel of a row, never inside it.
                target += padding;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeSByte(object source, object destination)
        {
            float scaleX = (float)GetWidth(source) / (float)GetWidth(destination);
            float scaleY = (float)((COO)source).Height / (float)GetHeight(destination);

            int width = GetWidth(destination);
            int height = GetHeight(destination);
            int channels = GetChannelCount(GetColorInfo(source));
            int padding = GetStride(destination) - width * GetPixelSize(GetColorInfo(source));

            byte* target = (byte*)GetImageData(destination);
            for (int y = 0; y < height; y++)
            {
                byte* row = (byte*)((COO)source).GetData((int)(y * scaleY));
                for (int x = 0; x < width; x++)
                {
                    byte* pixel = row + channels * (int)(x * scaleX);
                    for (int k = 0; k < channels; k++)
                        target[k] = pixel[k];
                    target += channels;
                }
                target += padding;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeInt16(object source, object destination)
        {
            float scaleX = (float)GetWidth(source) / (float)GetWidth(destination);
            float scaleY = (float)GetHeight(source) / (float)GetHeight(destination);

            int width = GetWidth(destination);
            // Same sampling as ResizeByte, with 16-bit elements; only the pointer type differs.
            int height = ((COO)destination).Height;
            int channels = GetChannelCount(((COO)source).ColorInfo);
            int padding = GetStride(destination) - width * GetPixelSize(GetColorInfo(source));

            short* target = (short*)GetImageData(destination);
            for (int y = 0; y < height; y++)
            {
                short* row = (short*)GetRow(source, (int)(y * scaleY));
                for (int x = 0; x < width; x++)
                {
                    short* pixel = row + channels * (int)(x * scaleX);
                    for (int k = 0; k < channels; k++)
                        target[k] = pixel[k];
                    target += channels;
                }
                // Padding is counted in bytes, so the pointer is stepped as byte*; adding it to a
                // short* directly would move twice as far.
                target = (short*)((byte*)target + padding);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeInt32(object source, object destination)
        {
            // Same scale calculation as the other routines, reading Width and Height directly
            // rather than through the helpers.
            float scaleX = (float)((COO)source).Width / (float)((COO)destination).Width;
            float scaleY = (float)((COO)source).Height / (float)GetHeight(destination);

            int width = ((COO)destination).Width;
            int height = GetHeight(destination);
            int channels = GetChannelCount(GetColorInfo(source));
            int padding = ((COO)destination).Stride - width * GetPixelSize(GetColorInfo(source));

            int* target = (int*)GetImageData(destination);
            for (int y = 0; y < height; y++)
            {
                int* row = (int*)GetRow(source, (int)(y * scaleY));
                for (int x = 0; x < width; x++)
                {
                    int* pixel = row + channels * (int)(x * scaleX);
                    for (int k = 0; k < channels; k++)
                        target[k] = pixel[k];
                    target += channels;
                }
                // Byte-wise step as in ResizeInt16; on an int* a direct add would move four bytes
                // per unit of padding.
                target = (int*)((byte*)target + padding);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeSingle(object source, object destination)
        {
            float scaleX = (float)GetWidth(source) / (float)GetWidth(destination);
            float scaleY = (float)GetHeight(source) / (float)GetHeight(destination);

            int width = GetWidth(destination);
            int height = GetHeight(destination);
            int channels = GetChannelCount(GetColorInfo(source));
            // Pixel size here comes from JvN directly, which is the value GetPixelSize returns in
            // the other routines.
            int padding = GetStride(destination) - width * ((S5Y)GetColorInfo(source)).JvN();

            float* target = (float*)GetImageData(destination);
            for (int y = 0; y < height; y++)
            {
                float* row = (float*)GetRow(source, (int)(y * scaleY));
                for (int x = 0; x < width; x++)
                {
                    float* pixel = row + channels * (int)(x * scaleX);
                    for (int k = 0; k < channels; k++)
                        target[k] = pixel[k];
                    target += channels;
                }
                // Padding applied in bytes, as for the other element types wider than one byte.
                target = (float*)((byte*)target + padding);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ResizeDouble(object source, object destination)
        {
            float scaleX = (float)GetWidth(source) / (float)GetWidth(destination);
            float scaleY = (float)((COO)source).Height / (float)((COO)destination).Height;

            int width = ((COO)destination).Width;
            int height = ((COO)destination).Height;
            // Tvy gives the channel count, the same value GetChannelCount returns elsewhere.
            int channels = ((S5Y)GetColorInfo(source)).Tvy();
            int padding = GetStride(destination) - width * GetPixelSize(GetColorInfo(source));

            double* target = (double*)GetImageData(destination);
            for (int y = 0; y < height; y++)
            {
                double* row = (double*)((COO)source).GetData((int)(y * scaleY));
                for (int x = 0; x < width; x++)
                {
                    double* pixel = row + channels * (int)(x * scaleX);
                    for (int k = 0; k < channels; k++)
                        target[k] = pixel[k];
                    target += channels;
                }
                // Each double is eight bytes, so the padding must be applied through a byte
                // pointer to land at the next row.
                target = (double*)((byte*)target + padding);
            }
        }
        #endregion

        /// <summary>
        /// Each helper casts its argument and reads one member; a wrong object type fails with an
        /// invalid cast at the cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWidth(object image) { return ((COO)image).Width; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHeight(object image) { return ((COO)image).Height; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChannelCount(object colorInfo) { return ((S5Y)colorInfo).Tvy(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStride(object image) { return ((COO)image).Stride; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetImageData(object image) { return ((COO)image).ImageData; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetRow(object image, int row) { return ((COO)image).GetData(row); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPixelSize(object colorInfo) { return ((S5Y)colorInfo).JvN(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetColorInfo(object image) { return ((COO)image).ColorInfo; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ColorInfosMatch(object first, object second, S5Y.CEt mode) { return ((S5Y)first).Fvw((S5Y)second, mode); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetString(int id) { return QCu.rDrO(id); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvokeConverter(object convert, object source, object destination) { ((ConvertWith)convert)((COO)source, (COO)destination); }
    }
}
