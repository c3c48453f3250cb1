/*
 * Converts a 2D image from one numeric sample type to another (byte, short, int, float or double),
 * giving a new managed array shaped height by width. LEy covers the whole image with a rectangle
 * and passes it to nEq. nEq gets a wrapped image for that rectangle from VMv.UOO and hands it to
 * lEB. lEB allocates the result array, wraps it with VMv.MOE and calls ConvertPixels.
 * ConvertPixels checks that both sides agree on m4i and then picks one of twenty-five typed loops
 * by the r4H element types. The loops read the image objects only through the small accessors at
 * the end, which cast to y2m for width, height, stride and the data pointer.
 */
using System;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
    public static class PixelDepthConversion
    {
        /// <summary>
        /// Entry point for a whole image: the rectangle starts at (0, 0), and its two extents come
        /// from VMv.Width and VMv.TO4 for the same object, so for a 640 by 480 source the rectangle
        /// is (0, 0, 640, 480) and the work moves on to nEq unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] LEy<TSource, TTarget>(this object a) where TSource : struct where TTarget : struct
        {
            IntRect b = new IntRect(0, 0, VMv.Width<TSource>(a), VMv.TO4<TSource>(a));
            return nEq<TSource, TTarget>(a, b);
        }

        /// <summary>
        /// Converts the region b of a. The wrapped image that VMv.UOO returns lives only for this
        /// call, and the converted array is handed back to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] nEq<TSource, TTarget>(this object a, IntRect b) where TSource : struct where TTarget : struct
        {
            TTarget[,] result = null;
            // The using block disposes the wrapped image once lEB returns or throws. The returned
            // array is allocated separately in lEB, so it stays valid after disposal.
            using (A2j<TSource> image = VMv.UOO<TSource>(a, b))
                result = lEB<TSource, TTarget>(image);
            return result;
        }

        /// <summary>
        /// Allocates the destination array and fills it from the wrapped source image. The generic
        /// parameters only decide the array's element type and the early return. The conversion
        /// loop is chosen later from the r4H types stored in each ColorInfo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] lEB<TSource, TTarget>(this A2j<TSource> a) where TSource : struct where TTarget : struct
        {
            // When both generic types are the same, nothing is converted and the caller gets null
            // rather than a copy, so any caller that passes equal types must handle a null result.
            if (typeof(TSource) == typeof(TTarget))
                return null;
            // The array is indexed height first, then width, so result[y, x] holds the pixel in
            // row y and column x of the source.
            TTarget[,] result = new TTarget[a.Height, a.Width];
            // The wrapper that VMv.MOE builds around the result array is disposed straight after
            // ConvertPixels writes through it. Only the array itself is returned.
            using (A2j<TTarget> target = VMv.MOE<TTarget>(result))
                ConvertPixels<TSource, TTarget>(a, target);
            return result;
        }

        /// <summary>
        /// Dispatcher shared by every conversion. It first checks the m4i values, then branches on
        /// the source element type and then on the target element type. Each typed loop returns at
        /// once, and any type pair not listed ends in NotSupportedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ConvertPixels<TSource, TTarget>(A2j<TSource> a, A2j<TTarget> b) where TSource : struct where TTarget : struct
        {
            // The typed loops read the channel count from the source alone and use it to walk the
            // target as well. This equality check is what keeps a target with fewer channels from
            // being read or written out of step.
            if (a.ColorInfo.m4i() != b.ColorInfo.m4i())
                throw new NotSupportedException("Source and destination pixel format component dimension count (i.e. grayscale vs RGB) is different, conversion not supported");
            // Branching uses the element types reported by r4H, not TSource and TTarget.
            // CopySameType can therefore run even though lEB already returned null for equal
            // generic types, as long as the two r4H values match.
            Type sourceType = a.ColorInfo.r4H();
            Type targetType = b.ColorInfo.r4H();
            if (sourceType == typeof(byte))
            {
                // Pairs of the same type are copied unchanged.
                if (targetType == typeof(byte))
                {
                    CopySameType(a, b, sizeof(byte));
                    return;
                }
                if (targetType == typeof(short))
                {
                    ConvertByteToShort(a, b);
                    return;
                }
                if (targetType == typeof(int))
                {
                    ConvertByteToInt(a, b);
                    return;
                }
                if (targetType == typeof(float))
                {
                    ConvertByteToFloat(a, b);
                    return;
                }
                if (targetType == typeof(double))
                {
                    ConvertByteToDouble(a, b);
                    return;
                }
                // A byte source whose target type is none of the five handled types ends here.
                throw new NotSupportedException();
            }
            if (sourceType == typeof(short))
            {
                if (targetType == typeof(byte))
                {
                    ConvertShortToByte(a, b);
                    return;
                }
                if (targetType == typeof(short))
                {
                    CopySameType(a, b, sizeof(short));
                    return;
                }
                if (targetType == typeof(int))
                {
                    ConvertShortToInt(a, b);
                    return;
                }
                if (targetType == typeof(float))
                {
                    ConvertShortToFloat(a, b);
                    return;
                }
                if (targetType == typeof(double))
                {
                    ConvertShortToDouble(a, b);
                    return;
                }
                // Same fallback for a short source with an unhandled target type.
                throw new NotSupportedException();
            }
            if (sourceType == typeof(int))
            {
                if (targetType == typeof(byte))
                {
                    ConvertIntToByte(a, b);
                    return;
                }
                if (targetType == typeof(short))
                {
                    ConvertIntToShort(a, b);
                    return;
                }
                if (targetType == typeof(int))
                {
                    CopySameType(a, b, sizeof(int));
                    return;
                }
                if (targetType == typeof(float))
                {
                    ConvertIntToFloat(a, b);
                    return;
                }
                if (targetType == typeof(double))
                {
                    ConvertIntToDouble(a, b);
                    return;
                }
                // Same fallback for an int source with an unhandled target type.
                throw new NotSupportedException();
            }
            if (sourceType == typeof(float))
            {
                if (targetType == typeof(byte))
                {
                    ConvertFloatToByte(a, b);
                    return;
                }
                if (targetType == typeof(short))
                {
                    ConvertFloatToShort(a, b);
                    return;
                }
                if (targetType == typeof(int))
                {
                    ConvertFloatToInt(a, b);
                    return;
                }
                if (targetType == typeof(float))
                {
                    CopySameType(a, b, sizeof(float));
                    return;
                }
                if (targetType == typeof(double))
                {
                    ConvertFloatToDouble(a, b);
                    return;
                }
                // Same fallback for a float source with an unhandled target type.
                throw new NotSupportedException();
            }
            if (sourceType == typeof(double))
            {
                if (targetType == typeof(byte))
                {
                    ConvertDoubleToByte(a, b);
                    return;
                }
                if (targetType == typeof(short))
                {
                    ConvertDoubleToShort(a, b);
                    return;
                }
                if (targetType == typeof(int))
                {
                    ConvertDoubleToInt(a, b);
                    return;
                }
                if (targetType == typeof(float))
                {
                    ConvertDoubleToFloat(a, b);
                    return;
                }
                if (targetType == typeof(double))
                {
                    CopySameType(a, b, sizeof(double));
                    return;
                }
                // Same fallback for a double source with an unhandled target type.
                throw new NotSupportedException();
            }
            // Reached when the source element type is none of byte, short, int, float or double.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Same element type on both sides: each row's samples are copied byte for byte, and each
        /// image's own stride leads to its next row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void CopySameType(object source, object target, int elementSize)
        {
            // Only the used part of a row is copied, never the whole stride. For example, a
            // 640-pixel row with 3 channels of float gives 640 * 3 * 4 = 7680 bytes per row.
            int rowBytes = GetWidth(source) * GetChannelCount(GetColorInfo(source)) * elementSize;
            byte* sourceRow = (byte*)GetImageData(source).ToPointer();
            byte* targetRow = (byte*)GetImageData(target).ToPointer();
            // The row count comes from the source only, and GetHeight is read again on every pass.
            // The target must therefore have at least as many rows as the source.
            for (int row = 0; row < GetHeight(source); row++)
            {
                // The destination size and the copy length are both rowBytes, so MemoryCopy never
                // writes into padding bytes beyond the used part of a target row, even when the
                // target stride is wider.
                Buffer.MemoryCopy(sourceRow, targetRow, rowBytes, rowBytes);
                // Stride is added to a byte pointer here, so it counts bytes. Source and target
                // may have different strides, which is why each pointer moves by its own.
                sourceRow += GetStride(source);
                targetRow += GetStride(target);
            }
        }

        /// <summary>
        /// Widening from byte to short is exact: 0 to 255 stay 0 to 255. Like every loop below, it
        /// handles one channel per outer pass and restarts at row 0 for each channel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                // Offsetting by the channel index picks that channel's first sample in an
                // interleaved row. With 3 channels, channel 2 starts at element 2.
                byte* sourceRow = (byte*)GetImageData(source) + channel;
                short* targetRow = (short*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    // x counts elements, not pixels, and steps by the channel count. With width 4
                    // and 3 channels, rowLength is 12 and channel 1 visits elements 1, 4, 7 and
                    // 10.
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    // The byte stride is divided by the element size to get a pointer step. The
                    // division is integer, so the step is exact only when the stride is a multiple
                    // of the element size. A 64-byte float stride, for example, becomes 16
                    // elements.
                    sourceRow += sourceStride / sizeof(byte);
                    targetRow += targetStride / sizeof(short);
                }
            }
        }

        /// <summary>
        /// Byte to int is an exact widening, so every value from 0 to 255 keeps its value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageData(source) + channel;
                int* targetRow = (int*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(byte);
                    targetRow += targetStride / sizeof(int);
                }
            }
        }

        /// <summary>
        /// Byte to float is exact because every value from 0 to 255 is representable. No scaling to
        /// a 0 to 1 range is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageData(source) + channel;
                float* targetRow = (float*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(byte);
                    targetRow += targetStride / sizeof(float);
                }
            }
        }

        /// <summary>
        /// Byte to double keeps each value as is, with no scaling or offset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageData(source) + channel;
                double* targetRow = (double*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(byte);
                    targetRow += targetStride / sizeof(double);
                }
            }
        }

        /// <summary>
        /// Narrowing short to byte keeps only the low 8 bits in C#'s default unchecked context, so
        /// 300 becomes 44 and -1 becomes 255. Nothing is clamped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source) + channel;
                byte* targetRow = (byte*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (byte)sourceRow[x];
                    sourceRow += sourceStride / sizeof(short);
                    targetRow += targetStride / sizeof(byte);
                }
            }
        }

        /// <summary>
        /// Short to int is exact and keeps the sign, so -5 stays -5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source) + channel;
                int* targetRow = (int*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(short);
                    targetRow += targetStride / sizeof(int);
                }
            }
        }

        /// <summary>
        /// Short to float is exact for the whole range from -32768 to 32767.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source) + channel;
                float* targetRow = (float*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(short);
                    targetRow += targetStride / sizeof(float);
                }
            }
        }

        /// <summary>
        /// Short to double is exact for every short value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source) + channel;
                double* targetRow = (double*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(short);
                    targetRow += targetStride / sizeof(double);
                }
            }
        }

        /// <summary>
        /// Int to byte keeps the low 8 bits in an unchecked context, so 256 becomes 0 and 1000
        /// becomes 232.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source) + channel;
                byte* targetRow = (byte*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (byte)sourceRow[x];
                    sourceRow += sourceStride / sizeof(int);
                    targetRow += targetStride / sizeof(byte);
                }
            }
        }

        /// <summary>
        /// Int to short keeps the low 16 bits in an unchecked context, so 40000 becomes -25536.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source) + channel;
                short* targetRow = (short*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (short)sourceRow[x];
                    sourceRow += sourceStride / sizeof(int);
                    targetRow += targetStride / sizeof(short);
                }
            }
        }

        /// <summary>
        /// Int to float rounds to the nearest representable value once the magnitude passes 2^24,
        /// so 16777217 is stored as 16777216.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source) + channel;
                float* targetRow = (float*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(int);
                    targetRow += targetStride / sizeof(float);
                }
            }
        }

        /// <summary>
        /// Int to double is exact for every int value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source) + channel;
                double* targetRow = (double*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(int);
                    targetRow += targetStride / sizeof(double);
                }
            }
        }

        /// <summary>
        /// Float to byte truncates toward zero, so 12.9 becomes 12. In an unchecked context, values
        /// outside 0 to 255, and NaN, give a result that C# leaves unspecified.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source) + channel;
                byte* targetRow = (byte*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (byte)sourceRow[x];
                    sourceRow += sourceStride / sizeof(float);
                    targetRow += targetStride / sizeof(byte);
                }
            }
        }

        /// <summary>
        /// Float to short truncates toward zero, so -3.7 becomes -3. Values outside the short range
        /// give an unspecified result in an unchecked context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source) + channel;
                short* targetRow = (short*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (short)sourceRow[x];
                    sourceRow += sourceStride / sizeof(float);
                    targetRow += targetStride / sizeof(short);
                }
            }
        }

        /// <summary>
        /// Float to int truncates toward zero. Values beyond the int range, and NaN, give an
        /// unspecified result in an unchecked context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source) + channel;
                int* targetRow = (int*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (int)sourceRow[x];
                    sourceRow += sourceStride / sizeof(float);
                    targetRow += targetStride / sizeof(int);
                }
            }
        }

        /// <summary>
        /// Float to double is exact, and every float value, including infinities and NaN, carries
        /// over.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source) + channel;
                double* targetRow = (double*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = sourceRow[x];
                    sourceRow += sourceStride / sizeof(float);
                    targetRow += targetStride / sizeof(double);
                }
            }
        }

        /// <summary>
        /// Double to byte truncates toward zero, so 255.99 becomes 255. Values outside 0 to 255
        /// give an unspecified result in an unchecked context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source) + channel;
                byte* targetRow = (byte*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (byte)sourceRow[x];
                    sourceRow += sourceStride / sizeof(double);
                    targetRow += targetStride / sizeof(byte);
                }
            }
        }

        /// <summary>
        /// Double to short truncates toward zero in the same way. Out-of-range values give an
        /// unspecified result in an unchecked context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source) + channel;
                short* targetRow = (short*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (short)sourceRow[x];
                    sourceRow += sourceStride / sizeof(double);
                    targetRow += targetStride / sizeof(short);
                }
            }
        }

        /// <summary>
        /// Double to int truncates toward zero, so 2.5 becomes 2 and -2.5 becomes -2. Values beyond
        /// the int range give an unspecified result in an unchecked context.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source) + channel;
                int* targetRow = (int*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (int)sourceRow[x];
                    sourceRow += sourceStride / sizeof(double);
                    targetRow += targetStride / sizeof(int);
                }
            }
        }

        /// <summary>
        /// Double to float rounds to the nearest float. Values too large for float become positive
        /// or negative infinity, and small differences below float precision are lost.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source);
            int sourceStride = GetStride(source);
            int targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source) + channel;
                float* targetRow = (float*)GetImageData(target) + channel;
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < rowLength; x += channels)
                        targetRow[x] = (float)sourceRow[x];
                    sourceRow += sourceStride / sizeof(double);
                    targetRow += targetStride / sizeof(float);
                }
            }
        }

        /// <summary>
        /// Every accessor below casts its argument to y2m, so each object passed to the typed loops
        /// must be a y2m. Otherwise the cast throws InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetColorInfo(object a)
        {
            return ((y2m)a).ColorInfo;
        }

        /// <summary>
        /// Expects the ColorInfo object returned by GetColorInfo, cast to TypeLayout. The channel count it
        /// gives sets both the pointer step and the number of passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChannelCount(object a)
        {
            return ((TypeLayout)a).m4i();
        }

        /// <summary>
        /// Width counts pixels. The loops multiply it by the channel count to get elements per row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWidth(object a)
        {
            return ((y2m)a).Width;
        }

        /// <summary>
        /// Height counts rows. The loops read it from the source and apply it to the target as
        /// well.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHeight(object a)
        {
            return ((y2m)a).Height;
        }

        /// <summary>
        /// The loops treat stride as a byte count: CopySameType adds it to byte pointers, and the
        /// typed loops divide it by the element size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStride(object a)
        {
            return ((y2m)a).Stride;
        }

        /// <summary>
        /// The returned pointer is taken as the first element of row 0. Channel offsets and row
        /// strides are added to it directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetImageData(object a)
        {
            return ((y2m)a).ImageData;
        }
    }
}
