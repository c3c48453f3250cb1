/*
 * Resizes images by nearest-neighbour sampling: each destination pixel copies every channel of the
 * source pixel its scaled coordinates truncate to. Resize and ResizeToArray allocate a
 * two-dimensional result array from the requested size, wrap it, and both hand off to ResizeInto.
 * ResizeInto checks the two color infos and picks a per-element-type handler from a static table
 * filled once in the static constructor. Each handler walks the destination with one running
 * pointer and fetches source rows one at a time through GetData.
 */
using System;
using System.Collections.Generic;

namespace nP
{
    internal abstract class NearestNeighborResize
    {
        /// <summary>
        /// Maps the depth type from the color info's cdu() to the typed copy loop; a depth missing
        /// from this table makes ResizeInto throw.
        /// </summary>
        private static Dictionary<Type, ResizeHandler> resizersByDepth;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NearestNeighborResize()
        {
            wqj.KAwEMz();
            // Filled once, before any resize can run; ResizeInto only reads it afterwards.
            resizersByDepth = new Dictionary<Type, ResizeHandler>();
            resizersByDepth.Add(Type.GetTypeFromHandle(PqB.CAwEVU(16777343)), ResizeByte);
            resizersByDepth.Add(Type.GetTypeFromHandle(PqB.CAwEVU(16777432)), ResizeInt16);
            resizersByDepth.Add(Type.GetTypeFromHandle(PqB.CAwEVU(16777220)), ResizeInt32);
            resizersByDepth.Add(Type.GetTypeFromHandle(PqB.CAwEVU(16777372)), ResizeSingle);
            resizersByDepth.Add(Type.GetTypeFromHandle(PqB.CAwEVU(16777301)), ResizeDouble);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static zHb<TDepth> Resize<TDepth>(zHb<TDepth> source, MbK size) where TDepth : struct, c7j
        {
            // The array's first dimension comes from cJ6() and its second from Width. The wrapped
            // result is returned undisposed, so the caller owns it.
            zHb<TDepth> result = A8u.k1J<TDepth>(new TDepth[size.cJ6(), size.Width]);
            ResizeInto(source, result);
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static TDepth[,] ResizeToArray<TDepth>(object source, MbK size) where TDepth : struct, c7j
        {
            // Only the array is returned. Both wrappers are disposed on the way out, even if
            // ResizeInto throws.
            TDepth[,] result = new TDepth[size.cJ6(), size.Width];
            using (zHb<TDepth> sourceImage = A8u.k1J<TDepth>(source))
            {
                using (zHb<TDepth> resultImage = A8u.k1J<TDepth>(result))
                {
                    ResizeInto(sourceImage, resultImage);
                }
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResizeInto(object source, object destination)
        {
            KCn sourceColor = ((LHH)source).ColorInfo;
            // The two color infos must pass the jdT comparison under KCn.tcF.ch1, or nothing is
            // copied.
            if (!sourceColor.jdT(((LHH)destination).ColorInfo, KCn.tcF.ch1))
            {
                throw new Exception(GqN.tDvw(15812));
            }
            Type depthType = sourceColor.cdu();
            ResizeHandler handler;
            // Dispatch uses only the source's depth type. After the check above, the destination
            // is taken to share it.
            if (!resizersByDepth.TryGetValue(depthType, out handler))
            {
                throw new Exception(string.Format(GqN.tDvw(16016), depthType));
            }
            handler((LHH)source, (LHH)destination);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeByte(LHH source, LHH destination)
        {
            // The scales are source size over destination size. Example: a source width of 10 and
            // a destination width of 4 give 2.5, so x = 0..3 reads source columns 0, 2, 5 and 7
            // (2.5 and 7.5 truncate). Upscaling a width of 2 to 5 gives 0.4, so the columns read
            // are 0, 0, 0, 1 and 1.
            float xScale = (float)source.Width / (float)destination.Width;
            float yScale = (float)source.Height / (float)destination.Height;
            int width = destination.Width;
            int height = destination.Height;
            // The channel count comes from the source and is used to step through both the source
            // and the destination.
            int channels = source.ColorInfo.DdU();
            // This is the number of bytes the stride exceeds width times ed4(). The row loop skips
            // these bytes after each row so the running pointer lands at the start of the next
            // destination row.
            int rowPadding = destination.Stride - width * source.ColorInfo.ed4();
            // There is one running pointer for the whole destination, starting at ImageData and
            // only ever advanced. The destination rows are therefore assumed to follow one another
            // at Stride spacing.
            byte* target = (byte*)destination.ImageData.ToPointer();
            for (int y = 0; y < height; y++)
            {
                // A zero destination dimension makes the float division give infinity or NaN
                // without throwing. The matching loop then runs zero times, so that scale is never
                // used for indexing.
                byte* sourceRow = (byte*)source.GetData((int)(y * yScale)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    // The source column is truncated first and then multiplied by the channel
                    // count, because channels are interleaved within a pixel.
                    byte* sourcePixel = sourceRow + channels * (int)(x * xScale);
                    for (int channel = 0; channel < channels; channel++)
                    {
                        target[channel] = sourcePixel[channel];
                    }
                    target += channels;
                }
                // Byte elements are one byte each, so adding the padding directly moves by exactly
                // that many bytes.
                target += rowPadding;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeInt16(LHH source, LHH destination)
        {
            float xScale = (float)source.Width / (float)destination.Width;
            float yScale = (float)source.Height / (float)destination.Height;
            int width = destination.Width;
            int height = destination.Height;
            int channels = source.ColorInfo.DdU();
            int rowPadding = destination.Stride - width * source.ColorInfo.ed4();
            short* target = (short*)destination.ImageData.ToPointer();
            for (int y = 0; y < height; y++)
            {
                short* sourceRow = (short*)source.GetData((int)(y * yScale)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    short* sourcePixel = sourceRow + channels * (int)(x * xScale);
                    for (int channel = 0; channel < channels; channel++)
                    {
                        target[channel] = sourcePixel[channel];
                    }
                    target += channels;
                }
                // The pointer is cast through byte* because rowPadding counts bytes. Adding it to
                // a short* would move twice as far.
                target = (short*)((byte*)target + rowPadding);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeInt32(LHH source, LHH destination)
        {
            float xScale = (float)source.Width / (float)destination.Width;
            float yScale = (float)source.Height / (float)destination.Height;
            int width = destination.Width;
            int height = destination.Height;
            int channels = source.ColorInfo.DdU();
            // Same stepping as the byte handler, but with four-byte int elements. The padding is
            // again added in bytes below.
            int rowPadding = destination.Stride - width * source.ColorInfo.ed4();
            int* target = (int*)destination.ImageData.ToPointer();
            for (int y = 0; y < height; y++)
            {
                int* sourceRow = (int*)source.GetData((int)(y * yScale)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    int* sourcePixel = sourceRow + channels * (int)(x * xScale);
                    for (int channel = 0; channel < channels; channel++)
                    {
                        target[channel] = sourcePixel[channel];
                    }
                    target += channels;
                }
                // The byte* cast keeps the padding step in bytes rather than in four-byte int
                // steps.
                target = (int*)((byte*)target + rowPadding);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeSingle(LHH source, LHH destination)
        {
            float xScale = (float)source.Width / (float)destination.Width;
            float yScale = (float)source.Height / (float)destination.Height;
            int width = destination.Width;
            int height = destination.Height;
            int channels = source.ColorInfo.DdU();
            // Same stepping as the other handlers, with float elements. The scales stay float here
            // too.
            int rowPadding = destination.Stride - width * source.ColorInfo.ed4();
            float* target = (float*)destination.ImageData.ToPointer();
            for (int y = 0; y < height; y++)
            {
                float* sourceRow = (float*)source.GetData((int)(y * yScale)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    float* sourcePixel = sourceRow + channels * (int)(x * xScale);
                    for (int channel = 0; channel < channels; channel++)
                    {
                        target[channel] = sourcePixel[channel];
                    }
                    target += channels;
                }
                // The byte* cast keeps the padding step in bytes rather than in float-sized steps.
                target = (float*)((byte*)target + rowPadding);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeDouble(LHH source, LHH destination)
        {
            float xScale = (float)source.Width / (float)destination.Width;
            float yScale = (float)source.Height / (float)destination.Height;
            int width = destination.Width;
            int height = destination.Height;
            int channels = source.ColorInfo.DdU();
            // This handler differs only in its double element type. The explicit KCn cast yields
            // the same ed4() value as in the other handlers.
            int rowPadding = destination.Stride - width * ((KCn)source.ColorInfo).ed4();
            double* target = (double*)destination.ImageData.ToPointer();
            for (int y = 0; y < height; y++)
            {
                double* sourceRow = (double*)source.GetData((int)(y * yScale)).ToPointer();
                for (int x = 0; x < width; x++)
                {
                    double* sourcePixel = sourceRow + channels * (int)(x * xScale);
                    for (int channel = 0; channel < channels; channel++)
                    {
                        target[channel] = sourcePixel[channel];
                    }
                    target += channels;
                }
                // The byte* cast keeps the padding step in bytes rather than in eight-byte double
                // steps.
                target = (double*)((byte*)target + rowPadding);
            }
        }

        /// <summary>
        /// This is the signature shared by the typed copy loops stored in resizersByDepth. The
        /// first argument is read and the second is written.
        /// </summary>
        private delegate void ResizeHandler(LHH image, LHH destImage);
    }
}
