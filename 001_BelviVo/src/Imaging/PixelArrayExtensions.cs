/*
 * Converts a raster image, or a rectangle of it, into a new two-dimensional array of a chosen
 * struct type, changing the primitive sample type along the way. The image is wrapped as an
 * ArrayBox of the source type, and a fresh height-by-width array is wrapped as an ArrayBox of the
 * target type. CopyPixels first checks that both colour layouts have the same field count, then
 * picks one of 25 routines by the pair of primitive types. Each routine walks raw memory through
 * the image data pointer and the stride, which is treated as a byte count. Both wrappers are
 * disposed before the plain array is returned.
 */
using System;
using System.Linq;

namespace Imaging
{
    /// <summary>
    /// Holds the public conversion entry points, the private per-type copy loops, and small
    /// internal accessors that cast System.Object to IRasterImage or TypeLayout, so any object
    /// passed to them must implement that interface or the cast throws InvalidCastException.
    /// </summary>
    public static class PixelArrayExtensions
	{
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TTarget[,] ToPixelArray<TSource, TTarget>(this System.Object image)
            where TSource : struct
            where TTarget : struct
        {
            // The rectangle starts at the origin and spans the width and row count that
            // ImageFactory reports for the source type, so the whole image is converted; a 640 by
            // 480 image gives bounds (0, 0, 640, 480).
            IntRect bounds = new IntRect(0, 0, ImageFactory.Width<TSource>(image), ImageFactory.RowCount<TSource>(image));

            // Whole-image conversion is just the rectangle case with full bounds, so both paths
            // share one wrapping and disposal route.
            return ToPixelArrayInRect<TSource, TTarget>(image, bounds);
        }

        /// <summary>
        /// Converts only the given rectangle. The source view is released before returning, and the
        /// result is a copy when the source and target types match.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TTarget[,] ToPixelArrayInRect<TSource, TTarget>(this System.Object image, IntRect bounds) where TSource : struct where TTarget : struct
        {
            // The null is never returned: either ConvertPixels assigns the array, or its exception
            // leaves the method after the using block has disposed the source.
            TTarget[,] result = null;

            // The using block disposes the wrapped view even when ConvertPixels throws, for
            // example with NotSupportedException for mismatched layouts.
            using (ArrayBox<TSource> source = ImageFactory.WrapRect<TSource>(image, bounds))
            {
                // The conversion must finish inside the using block because the converters read
                // through the wrapper's data pointer, which is no longer used once the wrapper is
                // disposed.
                result = ConvertPixels<TSource, TTarget>(source);
            }

            return result;
        }
        
        /// <summary>
        /// Allocates a height by width target array and fills it from the source; identical source
        /// and target types are copied like any pair of one sample type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static TTarget[,] ConvertPixels<TSource, TTarget>(this ArrayBox<TSource> source)
            where TSource : struct
            where TTarget : struct
        {
            // Height is the first dimension and width the second, so a pixel lands at result[y,
            // x]; a 4 by 3 source gives new TTarget[3, 4]. The source's own Height and Width
            // decide the size, so the target always matches the source extent that the converters
            // later read.
            TTarget[,] result = new TTarget[source.Height, source.Width];

            // The managed array is wrapped the same way as the source, so one copy routine serves
            // both sides through the same Width, Height, Stride and ImageData members; only the
            // array, not the wrapper, leaves the method.
            using (ArrayBox<TTarget> target = ImageFactory.WrapArray<TTarget>(result))
            {
                // CopyPixels gets both wrappers while the target wrapper is still alive; its
                // exceptions propagate after the using block disposes the target.
                CopyPixels<TSource, TTarget>(source, target);
            }

            return result;
        }

        /// <summary>
        /// Checks that the layouts are compatible, then hands the work to exactly one typed
        /// routine; every path either returns after a single call or throws NotSupportedException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CopyPixels<TSource, TTarget>(ArrayBox<TSource> source, ArrayBox<TTarget> target)
            where TSource : struct
            where TTarget : struct
        {
            // The converters read the channel count from the source only and use it for the target
            // too, so a layout mismatch must be rejected here; a three-field source into a
            // one-field target would otherwise write past each target row.
            if (source.ColorInfo.FieldCount() != target.ColorInfo.FieldCount())
            {
                // The message text comes from StringResources.aJl2 with the argument 7064; the
                // other throws in this method carry no message.
                throw new System.NotSupportedException(StringResources.aJl2(7064));
            }

            // The primitive type of each colour layout chooses the routine, so a multi-field
            // struct whose fields are all Single is handled by the Single routines.
            System.Type sourceType = source.ColorInfo.PrimitiveType();
            System.Type targetType = target.ColorInfo.PrimitiveType();

            // The dispatch uses the primitive type of each colour layout, not the generic
            // arguments. When both primitive types match, the samples are copied unchanged.
            if (sourceType == typeof(System.Byte))
            {
                // Byte source branch: the target can be any of the five supported primitive types.
                if (targetType == typeof(System.Byte))
                {
                    CopySameType(source, target, sizeof(System.Byte));
                    return;
                }

                if (targetType == typeof(System.Int16))
                {
                    ConvertByteToInt16(source, target);
                    return;
                }

                if (targetType == typeof(System.Int32))
                {
                    ConvertByteToInt32(source, target);
                    return;
                }

                if (targetType == typeof(System.Single))
                {
                    ConvertByteToSingle(source, target);
                    return;
                }

                if (targetType == typeof(System.Double))
                {
                    ConvertByteToDouble(source, target);
                    return;
                }

                // A target primitive type outside Byte, Int16, Int32, Single and Double has no
                // routine and is rejected; the same rule applies at the end of each source branch
                // below.
                throw new System.NotSupportedException();
            }

            // Int16 source branch; narrowing to Byte and widening to the three larger types are
            // all handled.
            if (sourceType == typeof(System.Int16))
            {
                if (targetType == typeof(System.Byte))
                {
                    ConvertInt16ToByte(source, target);
                    return;
                }

                if (targetType == typeof(System.Int16))
                {
                    CopySameType(source, target, sizeof(System.Int16));
                    return;
                }
                
                if (targetType == typeof(System.Int32))
                {
                    ConvertInt16ToInt32(source, target);
                    return;
                }

                if (targetType == typeof(System.Single))
                {
                    ConvertInt16ToSingle(source, target);
                    return;
                }

                if (targetType == typeof(System.Double))
                {
                    ConvertInt16ToDouble(source, target);
                    return;
                }

                throw new System.NotSupportedException();
            }

            // Int32 source branch; narrowing to Int16 and Byte uses explicit casts in the
            // routines.
            if (sourceType == typeof(System.Int32))
            {
                if (targetType == typeof(System.Byte))
                {
                    ConvertInt32ToByte(source, target);
                    return;
                }

                if (targetType == typeof(System.Int16))
                {
                    ConvertInt32ToInt16(source, target);
                    return;
                }

                if (targetType == typeof(System.Int32))
                {
                    CopySameType(source, target, sizeof(System.Int32));
                    return;
                }

                if (targetType == typeof(System.Single))
                {
                    ConvertInt32ToSingle(source, target);
                    return;
                }

                if (targetType == typeof(System.Double))
                {
                    ConvertInt32ToDouble(source, target);
                    return;
                }

                throw new System.NotSupportedException();
            }

            // Single source branch; conversions to the integer types truncate toward zero.
            if (sourceType == typeof(System.Single))
            {
                if (targetType == typeof(System.Byte))
                {
                    ConvertSingleToByte(source, target);
                    return;
                }

                if (targetType == typeof(System.Int16))
                {
                    ConvertSingleToInt16(source, target);
                    return;
                }

                if (targetType == typeof(System.Int32))
                {
                    ConvertSingleToInt32(source, target);
                    return;
                }

                if (targetType == typeof(System.Single))
                {
                    CopySameType(source, target, sizeof(System.Single));
                    return;
                }

                if (targetType == typeof(System.Double))
                {
                    ConvertSingleToDouble(source, target);
                    return;
                }

                throw new System.NotSupportedException();
            }

            // Double source branch; it is the only source whose conversion to Single can lose
            // range as well as precision.
            if (sourceType == typeof(System.Double))
            {
                if (targetType == typeof(System.Byte))
                {
                    ConvertDoubleToByte(source, target);
                    return;
                }

                if (targetType == typeof(System.Int16))
                {
                    ConvertDoubleToInt16(source, target);
                    return;
                }

                if (targetType == typeof(System.Int32))
                {
                    ConvertDoubleToInt32(source, target);
                    return;
                }

                if (targetType == typeof(System.Single))
                {
                    ConvertDoubleToSingle(source, target);
                    return;
                }

                if (targetType == typeof(System.Double))
                {
                    CopySameType(source, target, sizeof(System.Double));
                    return;
                }

                throw new System.NotSupportedException();
            }

            // Reached only when the source primitive type is none of the five handled types,
            // whatever the target is.
            throw new System.NotSupportedException();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void CopySameType(System.Object source, System.Object target, int sampleSize)
        {
            // Same sample type on both sides: each row's samples are copied byte for byte, and
            // each image's own stride leads to its next row.
            int rowBytes = GetImageWidth(source) * GetChannelCount(GetColorInfo(source)) * sampleSize;
            // Height and row width come from the source only; the target has the same extent
            // because ConvertPixels sized it from the source.
            int height = GetImageHeight(source);
            // Both pointers are byte pointers so the stride, a byte count, can be added directly
            // without dividing by the sample size.
            byte* sourceRow = (byte*)GetImageDataPointer(source);
            byte* targetRow = (byte*)GetImageDataPointer(target);

            // A height of zero skips the loop and copies nothing.
            for (int y = 0; y < height; y++)
            {
                // For a width of 4, three channels and Single samples the copy is 4 * 3 * 4 = 48
                // bytes per row; the destination size given equals the bytes copied, so MemoryCopy
                // accepts the call.
                System.Buffer.MemoryCopy(sourceRow, targetRow, rowBytes, rowBytes);
                // Stepping by stride rather than rowBytes skips any padding at the end of a row;
                // with a 64-byte stride and 48-byte rows, 16 bytes per row are neither read nor
                // written.
                sourceRow += GetImageStride(source);
                targetRow += GetImageStride(target);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToInt16(System.Object source, System.Object target)
        {
            // The channel count is taken from the source layout; CopyPixels has already required
            // the target to have the same count.
            int channels = GetChannelCount(GetColorInfo(source));
            // The row length is counted in samples, not pixels, and not bytes; it bounds x for
            // every channel pass.
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                // Pointer arithmetic on byte* moves by one byte per element, so adding the channel
                // index selects that channel's first sample.
                byte* sourceRow = (byte*)GetImageDataPointer(source) + channel;
                // On a short* adding the channel index moves by channel * 2 bytes, keeping the
                // target sample aligned with the source sample of the same pixel and channel.
                short* targetRow = (short*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        // Every byte value 0 to 255 fits in Int16, so the implicit conversion is
                        // exact.
                        targetRow[x] = sourceRow[x];
                    }

                    // The byte stride is divided by the element size, here 1, because typed
                    // pointer arithmetic counts elements, not bytes.
                    sourceRow += sourceStride / 1;
                    // A target stride of 24 bytes becomes 12 Int16 elements; the division assumes
                    // the stride is a whole number of elements.
                    targetRow += targetStride / 2;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToInt32(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageDataPointer(source) + channel;
                int* targetRow = (int*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToDouble(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageDataPointer(source) + channel;
                double* targetRow = (double*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 8;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToSingle(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageDataPointer(source) + channel;
                float* targetRow = (float*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt16ToByte(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageDataPointer(source) + channel;
                byte* targetRow = (byte*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (byte)sourceRow[x];
                    }

                    // The source stride is halved because Int16 elements are two bytes; a 40-byte
                    // stride moves the source pointer by 20 samples.
                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 1;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt16ToInt32(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageDataPointer(source) + channel;
                int* targetRow = (int*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt16ToSingle(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageDataPointer(source) + channel;
                float* targetRow = (float*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt16ToDouble(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageDataPointer(source) + channel;
                double* targetRow = (double*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 8;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt32ToByte(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageDataPointer(source) + channel;
                byte* targetRow = (byte*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (byte)sourceRow[x];
                    }

                    // Int32 samples are four bytes, so the source stride is divided by 4 while the
                    // byte target advances by its full stride.
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 1;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt32ToInt16(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageDataPointer(source) + channel;
                short* targetRow = (short*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (short)sourceRow[x];
                    }

                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 2;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt32ToSingle(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageDataPointer(source) + channel;
                float* targetRow = (float*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertInt32ToDouble(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageDataPointer(source) + channel;
                double* targetRow = (double*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 8;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertSingleToByte(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageDataPointer(source) + channel;
                byte* targetRow = (byte*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (byte)sourceRow[x];
                    }

                    // The source pointer is a float*, so its byte stride is divided by 4, while
                    // the byte target uses its stride unchanged.
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 1;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertSingleToInt16(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageDataPointer(source) + channel;
                short* targetRow = (short*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (short)sourceRow[x];
                    }

                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 2;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertSingleToInt32(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageDataPointer(source) + channel;
                int* targetRow = (int*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (int)sourceRow[x];
                    }

                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertSingleToDouble(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageDataPointer(source) + channel;
                double* targetRow = (double*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = sourceRow[x];
                    }

                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 8;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToByte(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageDataPointer(source) + channel;
                byte* targetRow = (byte*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (byte)sourceRow[x];
                    }

                    // Double samples are eight bytes, so the source stride is divided by 8.
                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 1;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToInt16(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageDataPointer(source) + channel;
                short* targetRow = (short*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (short)sourceRow[x];
                    }

                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 2;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToInt32(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageDataPointer(source) + channel;
                int* targetRow = (int*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (int)sourceRow[x];
                    }

                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToSingle(System.Object source, System.Object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetImageWidth(source) * channels;
            int height = GetImageHeight(source);
            int sourceStride = GetImageStride(source);
            int targetStride = GetImageStride(target);

            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageDataPointer(source) + channel;
                float* targetRow = (float*)GetImageDataPointer(target) + channel;

                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                    {
                        targetRow[x] = (float)sourceRow[x];
                    }

                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 4;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.Object GetColorInfo(System.Object image)
        {
            return ((IRasterImage)image).ColorInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetChannelCount(System.Object colorInfo)
        {
            // The field count of the layout is used as the number of interleaved channels per
            // pixel; CopyPixels compares the same count on both sides before any routine runs.
            return ((TypeLayout)colorInfo).FieldCount();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetImageWidth(System.Object image)
        {
            // Width is counted in pixels; the routines multiply it by the channel count to get
            // samples per row.
            return ((IRasterImage)image).Width;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetImageStride(System.Object image)
        {
            // The stride is treated as a byte count: CopySameType adds it to a byte pointer, and
            // the typed routines divide it by the element size.
            return ((IRasterImage)image).Stride;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static System.IntPtr GetImageDataPointer(System.Object image)
        {
            // The returned IntPtr is the start of the first row; the routines cast it to byte*,
            // short*, int*, float* or double* according to the sample type.
            return ((IRasterImage)image).ImageData;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetImageHeight(System.Object image)
        {
            // Only the source's height drives the row loops; the target is assumed to have at
            // least as many rows.
            return ((IRasterImage)image).Height;
        }
    }
}
