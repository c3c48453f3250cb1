/*
 * Converts a multi-channel image, or a rectangular region of one, into a managed two-dimensional
 * TTarget array, changing the numeric depth of each channel value on the way. GetPixelArray builds
 * a full-image region and passes it to GetRegionPixelArray, which cuts that region out with
 * A8u.j1k and hands it to ToPixelArray. ToPixelArray allocates the array, wraps it with A8u.k1J
 * and calls ConvertPixels. ConvertPixels checks that both sides report the same DdU value, then
 * dispatches on the pair of cdu depth types to one of twenty converters or to a raw row copy. The
 * small internal accessors at the end cast plain object parameters to LHH or KCn, so the
 * converters can take object arguments.
 */
using System;
using System.Runtime.CompilerServices;
namespace nP
{
    public static class PixelDepthExtensions
    {
        /// <summary>
        /// Static and shared by every caller; IsMarkerUnset reads it and reports whether it is
        /// still null.
        /// </summary>
        private static object marker;
        /// <summary>
        /// The region is anchored at (0, 0), and its last two constructor arguments come from
        /// A8u.Width and A8u.l1M, both evaluated with TSource. TSource must therefore match the
        /// depth the image really holds, because the region extraction that follows uses it too.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] GetPixelArray<TSource, TTarget>(this object image) where TSource : struct where TTarget : struct
        {
            var region = new Tbt(0, 0, A8u.Width<TSource>(image), A8u.l1M<TSource>(image));
            return GetRegionPixelArray<TSource, TTarget>(image, region);
        }
        /// <summary>
        /// The extracted region image lives only inside the using block and is disposed once
        /// ToPixelArray returns or throws. An exception from ConvertPixels (a channel or depth
        /// mismatch) still propagates to the caller after the region has been disposed, and no
        /// array is returned in that case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] GetRegionPixelArray<TSource, TTarget>(this object image, Tbt region) where TSource : struct where TTarget : struct
        {
            // Starts as null only so that it can be assigned inside the using block and returned
            // after it.
            TTarget[,] result = null;
            using (var regionImage = A8u.j1k<TSource>(image, region))
            {
                // The conversion has to happen inside the using block, because regionImage's pixel
                // data is read here and the object is disposed as soon as the block ends.
                result = ToPixelArray<TSource, TTarget>(regionImage);
            }
            return result;
        }
        /// <summary>
        /// Allocates the result as [Height, Width], row first, so pixels[y, x] is row y, column x.
        /// A8u.k1J wraps that array as a zHb&lt;TTarget&gt;, so the converters can reach it through
        /// the same ColorInfo, Stride and ImageData accessors they use for the source. The wrapper
        /// is disposed before pixels is returned. With a zero height or width, the converters'
        /// loops run zero times.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TTarget[,] ToPixelArray<TSource, TTarget>(this zHb<TSource> image) where TSource : struct where TTarget : struct
        {
            var pixels = new TTarget[image.Height, image.Width];
            using (var target = A8u.k1J<TTarget>(pixels))
            {
                ConvertPixels<TSource, TTarget>(image, target);
            }
            return pixels;
        }
        /// <summary>
        /// Picks a converter from the pair of depth types that cdu reports on each side's
        /// ColorInfo, a five-by-five table over byte, short, int, float and double. Matching depths
        /// go to CopyPixels with the element size; for example, float to float copies with size 4.
        /// Every other pair goes to its ConvertXToY method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ConvertPixels<TSource, TTarget>(zHb<TSource> source, zHb<TTarget> target) where TSource : struct where TTarget : struct
        {
            // Both sides must report the same DdU value. Each converter reads its channel count
            // from the source only and uses that same count as the step through the target, so
            // unequal counts would put values at the wrong target offsets.
            if (source.ColorInfo.DdU() != target.ColorInfo.DdU())
            {
                // The message text comes from GqN.tDvw with this fixed argument.
                throw new System.NotSupportedException(GqN.tDvw(17174));
            }
            Type sourceDepth = source.ColorInfo.cdu();
            Type targetDepth = target.ColorInfo.cdu();
            if (sourceDepth == typeof(byte))
            {
                if (targetDepth == typeof(byte))
                {
                    // Same depth on both sides, so no per-element conversion is needed; whole rows
                    // are copied as bytes, and sizeof supplies the element size used to compute
                    // each row's byte length.
                    CopyPixels(source, target, sizeof(byte));
                    return;
                }
                if (targetDepth == typeof(short))
                {
                    ConvertByteToShort(source, target);
                    return;
                }
                if (targetDepth == typeof(int))
                {
                    ConvertByteToInt(source, target);
                    return;
                }
                if (targetDepth == typeof(float))
                {
                    ConvertByteToFloat(source, target);
                    return;
                }
                if (targetDepth == typeof(double))
                {
                    ConvertByteToDouble(source, target);
                    return;
                }
                throw new NotSupportedException();
            }
            if (sourceDepth == typeof(short))
            {
                if (targetDepth == typeof(byte))
                {
                    ConvertShortToByte(source, target);
                    return;
                }
                if (targetDepth == typeof(short))
                {
                    CopyPixels(source, target, sizeof(short));
                    return;
                }
                if (targetDepth == typeof(int))
                {
                    ConvertShortToInt(source, target);
                    return;
                }
                if (targetDepth == typeof(float))
                {
                    ConvertShortToFloat(source, target);
                    return;
                }
                if (targetDepth == typeof(double))
                {
                    ConvertShortToDouble(source, target);
                    return;
                }
                throw new NotSupportedException();
            }
            if (sourceDepth == typeof(int))
            {
                if (targetDepth == typeof(byte))
                {
                    ConvertIntToByte(source, target);
                    return;
                }
                if (targetDepth == typeof(short))
                {
                    ConvertIntToShort(source, target);
                    return;
                }
                if (targetDepth == typeof(int))
                {
                    CopyPixels(source, target, sizeof(int));
                    return;
                }
                if (targetDepth == typeof(float))
                {
                    ConvertIntToFloat(source, target);
                    return;
                }
                if (targetDepth == typeof(double))
                {
                    ConvertIntToDouble(source, target);
                    return;
                }
                throw new NotSupportedException();
            }
            if (sourceDepth == typeof(float))
            {
                if (targetDepth == typeof(byte))
                {
                    ConvertFloatToByte(source, target);
                    return;
                }
                if (targetDepth == typeof(short))
                {
                    ConvertFloatToShort(source, target);
                    return;
                }
                if (targetDepth == typeof(int))
                {
                    ConvertFloatToInt(source, target);
                    return;
                }
                if (targetDepth == typeof(float))
                {
                    CopyPixels(source, target, sizeof(float));
                    return;
                }
                if (targetDepth == typeof(double))
                {
                    ConvertFloatToDouble(source, target);
                    return;
                }
                throw new NotSupportedException();
            }
            if (sourceDepth == typeof(double))
            {
                if (targetDepth == typeof(byte))
                {
                    ConvertDoubleToByte(source, target);
                    return;
                }
                if (targetDepth == typeof(short))
                {
                    ConvertDoubleToShort(source, target);
                    return;
                }
                if (targetDepth == typeof(int))
                {
                    ConvertDoubleToInt(source, target);
                    return;
                }
                if (targetDepth == typeof(float))
                {
                    ConvertDoubleToFloat(source, target);
                    return;
                }
                if (targetDepth == typeof(double))
                {
                    CopyPixels(source, target, sizeof(double));
                    return;
                }
                throw new NotSupportedException();
            }
            // Reached only when the source depth is none of the five handled types; each inner
            // branch throws its own message-less NotSupportedException for an unhandled target
            // depth.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Every converter below follows this walk. For each channel c, both pointers start at
        /// element c of the first row. Each row then visits elements c, c + channels, c +
        /// 2·channels and so on, below width·channels, so the whole image is traversed once per
        /// channel. Example: width 4 with 3 channels gives rowLength 12, and channel 1 visits
        /// indices 1, 4, 7 and 10. Byte to short widens without scaling, so 200 stays 200.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToShort(object source, object target)
        {
            // Channel count, width, height and source stride are read from the source only. The
            // same counts then index the target, whose channel count ConvertPixels has already
            // matched against the source.
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            // Strides are in bytes while the row pointers are typed, so each stride is divided by
            // its element size before being added. A byte source with stride 12 moves 12 elements;
            // a short target with stride 24 moves 24 / 2 = 12 elements. The division is integer
            // division, so a stride that is not a multiple of the element size is rounded down.
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                // The base pointer is read again from ImageData for each channel, so every channel
                // pass starts over at the top row, offset by c elements.
                byte* sourceRow = (byte*)GetImageData(source).ToPointer() + channel;
                short* targetRow = (short*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    // Advancing by the stride rather than by rowLength skips any padding at the
                    // end of each row, in either image independently.
                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 2;
                }
            }
        }
        /// <summary>
        /// Copies rowBytes bytes per row; for example, width 10 with 3 channels of 4-byte elements
        /// gives 120 bytes. Each pointer moves by its own byte stride, so the two images may have
        /// different row padding, and the padding bytes themselves are not copied.
        /// </summary>
        private static unsafe void CopyPixels(object source, object target, int elementSize)
        {
            int rowBytes = GetWidth(source) * GetChannelCount(GetColorInfo(source)) * elementSize;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            byte* sourceRow = (byte*)GetImageData(source).ToPointer();
            byte* targetRow = (byte*)GetImageData(target).ToPointer();
            for (int row = 0; row < height; row++)
            {
                // targetStride is passed as the destination capacity, and Buffer.MemoryCopy throws
                // ArgumentOutOfRangeException when rowBytes exceeds it, so the target's stride
                // must be at least one row's payload.
                Buffer.MemoryCopy(sourceRow, targetRow, targetStride, rowBytes);
                // Both pointers are byte pointers here, so the strides are added as they are,
                // without the division the converters need.
                sourceRow += sourceStride;
                targetRow += targetStride;
            }
        }
        /// <summary>
        /// Same walk as ConvertByteToShort, with a 4-byte target whose stride is divided by 4. Each
        /// byte from 0 to 255 is stored unchanged as an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageData(source).ToPointer() + channel;
                int* targetRow = (int*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Byte values become doubles with no scaling, so 255 is stored as 255.0, not 1.0. The
        /// target stride is divided by 8, so a 96-byte target stride advances 12 doubles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageData(source).ToPointer() + channel;
                double* targetRow = (double*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 8;
                }
            }
        }
        /// <summary>
        /// Every byte value is exactly representable as a float, so 128 becomes 128.0f. The float
        /// target stride is divided by 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertByteToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                byte* sourceRow = (byte*)GetImageData(source).ToPointer() + channel;
                float* targetRow = (float*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 1;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Unless the build enables checked arithmetic, the (byte) cast keeps only the low 8 bits
        /// instead of clamping: 300 becomes 44 and -1 becomes 255. The short source stride is
        /// divided by 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source).ToPointer() + channel;
                byte* targetRow = (byte*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (byte)sourceRow[index];
                    }
                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 1;
                }
            }
        }
        /// <summary>
        /// Widening with sign extension, so -5 stays -5. The source stride is divided by 2 for
        /// short elements and the target stride by 4 for int elements.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source).ToPointer() + channel;
                int* targetRow = (int*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Every short value fits exactly in a float, so -32768 becomes -32768.0f, with no
        /// normalisation applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source).ToPointer() + channel;
                float* targetRow = (float*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Exact widening. For 5 pixels of 2 channels with no padding, the target stride is 80
        /// bytes, so the target pointer moves 80 / 8 = 10 doubles per row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertShortToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                short* sourceRow = (short*)GetImageData(source).ToPointer() + channel;
                double* targetRow = (double*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 2;
                    targetRow += targetStride / 8;
                }
            }
        }
        /// <summary>
        /// Narrowing with the same unchecked behaviour as the short-to-byte case, so only the low 8
        /// bits survive: 256 becomes 0 and 511 becomes 255. The int source stride is divided by 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source).ToPointer() + channel;
                byte* targetRow = (byte*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (byte)sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 1;
                }
            }
        }
        /// <summary>
        /// Keeps the low 16 bits, so 70000 becomes 4464 (70000 − 65536) and 40000 becomes -25536.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source).ToPointer() + channel;
                short* targetRow = (short*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (short)sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 2;
                }
            }
        }
        /// <summary>
        /// Both element types are 4 bytes, so both strides are divided by 4. Ints larger than 2^24
        /// in magnitude can be rounded, because a float has a 24-bit significand; for example,
        /// 16777217 is stored as 16777216.0f.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source).ToPointer() + channel;
                float* targetRow = (float*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Exact widening, since a double holds every int value; the target stride is divided by 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertIntToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                int* sourceRow = (int*)GetImageData(source).ToPointer() + channel;
                double* targetRow = (double*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 8;
                }
            }
        }
        /// <summary>
        /// The cast truncates toward zero, with no scaling or rounding: 3.9f gives 3 and 0.5f gives
        /// 0. A float image holding values between 0 and 1 therefore becomes almost all zeros, and
        /// no clamping to 0 to 255 is done here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source).ToPointer() + channel;
                byte* targetRow = (byte*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (byte)sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 1;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero like the byte case, so -2.7f gives -2, with no clamping to the
        /// short range. The source stride is divided by 4 and the target stride by 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (short channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source).ToPointer() + channel;
                short* targetRow = (short*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (short)sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 2;
                }
            }
        }
        /// <summary>
        /// Same truncation: 12.99f gives 12. Float and int are both 4 bytes, so both strides are
        /// divided by 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source).ToPointer() + channel;
                int* targetRow = (int*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (int)sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Exact widening; only the target stride changes unit, being divided by 8 instead of 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertFloatToDouble(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                float* sourceRow = (float*)GetImageData(source).ToPointer() + channel;
                double* targetRow = (double*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = sourceRow[index];
                    }
                    sourceRow += sourceStride / 4;
                    targetRow += targetStride / 8;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero without clamping, so 254.6 gives 254. The double source stride is
        /// divided by 8.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToByte(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source).ToPointer() + channel;
                byte* targetRow = (byte*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (byte)sourceRow[index];
                    }
                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 1;
                }
            }
        }
        /// <summary>
        /// Truncates as in the other floating-point narrowings, so -100.9 gives -100. The source
        /// stride is divided by 8 and the target stride by 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToShort(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source).ToPointer() + channel;
                short* targetRow = (short*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (short)sourceRow[index];
                    }
                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 2;
                }
            }
        }
        /// <summary>
        /// Truncates toward zero, so 1000000.75 gives 1000000. The source pointer moves stride / 8
        /// elements per row and the target pointer stride / 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToInt(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source).ToPointer() + channel;
                int* targetRow = (int*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (int)sourceRow[index];
                    }
                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// Rounds each value to the nearest float instead of truncating, so precision beyond about
        /// seven significant digits is lost. The source stride is divided by 8 and the target
        /// stride by 4.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static unsafe void ConvertDoubleToFloat(object source, object target)
        {
            int channels = GetChannelCount(GetColorInfo(source));
            int rowLength = GetWidth(source) * channels;
            int height = GetHeight(source), sourceStride = GetStride(source), targetStride = GetStride(target);
            for (int channel = 0; channel < channels; channel++)
            {
                double* sourceRow = (double*)GetImageData(source).ToPointer() + channel;
                float* targetRow = (float*)GetImageData(target).ToPointer() + channel;
                for (int row = 0; row < height; row++)
                {
                    for (int index = 0; index < rowLength; index += channels)
                    {
                        targetRow[index] = (float)sourceRow[index];
                    }
                    sourceRow += sourceStride / 8;
                    targetRow += targetStride / 4;
                }
            }
        }
        /// <summary>
        /// These accessors cast object to LHH, so every image passed to the converters, including
        /// the zHb values from ConvertPixels, must be an LHH at run time; otherwise the cast throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetColorInfo(object image)
        {
            return ((LHH)image).ColorInfo;
        }
        /// <summary>
        /// Returns the DdU value that ConvertPixels compares between the two sides and that every
        /// converter uses as the element step from one pixel to the next.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChannelCount(object colorInfo)
        {
            return ((KCn)colorInfo).DdU();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHeight(object image)
        {
            return ((LHH)image).Height;
        }
        /// <summary>
        /// Used as a byte count: the converters divide it by their element size before moving typed
        /// pointers, and CopyPixels adds it to byte pointers directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStride(object image)
        {
            return ((LHH)image).Stride;
        }
        /// <summary>
        /// Address of the first element of the first row; the converters add the channel offset to
        /// it at the start of each channel pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetImageData(object image)
        {
            return ((LHH)image).ImageData;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsMarkerUnset()
        {
            return marker == null;
        }
        /// <summary>
        /// Counted in pixels, not elements: callers multiply it by the channel count to get a row's
        /// length in elements, and CopyPixels also multiplies by the element size to get bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWidth(object image)
        {
            return ((LHH)image).Width;
        }
    }
}
