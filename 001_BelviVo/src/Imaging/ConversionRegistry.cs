/*
 * Bilinear resampling for images whose channels are bytes. DispatchConvert checks that source and
 * destination share a colour layout, then looks up a copy routine in a static table by the
 * layout's primitive channel type and runs it. CopyBilinearBytes loads a SampleWorker with both
 * images' pointers, strides and scale factors, then hands its ProcessPixel to ParallelRunner for
 * every destination pixel. ResampleFromSource and ResampleIntoNew allocate the destination array,
 * wrap it and call DispatchConvert. Most helpers at the end cast their argument and read one
 * property or call one method.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Imaging
{
    internal abstract class ConversionRegistry
    {
        /// <summary>
        /// This is the signature of the converter table entries; DispatchConvert casts both images
        /// to IRasterImage before invoking one.
        /// </summary>
        private delegate void PixelCopyAction(IRasterImage image, IRasterImage destImage);

        /// <summary>
        /// Holds all the state one bilinear pass needs, so that ProcessPixel can run as a per-pixel
        /// callback. CopyBilinearBytes sets every field before the pass, and ProcessPixel only
        /// reads them.
        /// </summary>
        private sealed class SampleWorker
        {
            /// <summary>
            /// Address of the source pixel data. RowStride is the byte count of a source row and
            /// ColStride the byte size of one pixel. ColStride is also used to step through the
            /// destination, because DispatchConvert requires both layouts to match.
            /// </summary>
            public nint DataPointer;

            public int RowStride;

            public int ColStride;

            /// <summary>
            /// The first three bytes of a pixel are red, green and blue; a fourth byte is read or
            /// written only when this is 4.
            /// </summary>
            public int ChannelCount;

            public float ScaleX;

            public float ScaleY;

            public Func<int, int, RgbaColor<byte>> Sampler;

            public nint DestPointer;

            public int DestStride;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SampleWorker()
            {
                Bootstrap.Initialize();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal unsafe RgbaColor<byte> SamplePixel(int row, int col)
            {
                // The pixel's byte address is DataPointer plus row * RowStride plus col *
                // ColStride. Nothing checks bounds, so callers must stay inside the source.
                byte* ptr = (byte*)(void*)(DataPointer + row * RowStride + col * ColStride);
                RgbaColor<byte> result = default;
                result.Red = *ptr;
                result.Green = ptr[1];
                result.Blue = ptr[2];
                // With three channels, Alpha keeps its default of zero.
                if (ChannelCount == 4)
                {
                    result.Alpha = ptr[3];
                }
                return result;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal unsafe void ProcessPixel(PixelPoint pixel)
            {
                int row = pixel.X;
                int col = pixel.Y;
                // Maps the destination pixel back into source space and splits the result into a
                // whole index and a fraction. For example, source width 5 and destination width 8
                // give ScaleX 0.5, so col 3 maps to 1.5: srcCol 1, fracX 0.5. ScaleX is (source
                // width - 1) / destination width, so srcCol + 1 never passes the last source
                // column.
                int srcCol = (int)(ScaleX * col);
                int srcRow = (int)(ScaleY * row);
                float fracX = ScaleX * (float)col - (float)srcCol;
                float fracY = ScaleY * (float)row - (float)srcRow;
                // The four weights sum to 1, so each colour channel is a weighted average of these
                // neighbours, and the cast to byte drops its fraction.
                RgbaColor<byte> topLeft = Sampler(srcRow, srcCol);
                RgbaColor<byte> topRight = Sampler(srcRow, srcCol + 1);
                RgbaColor<byte> bottomLeft = Sampler(srcRow + 1, srcCol);
                RgbaColor<byte> bottomRight = Sampler(srcRow + 1, srcCol + 1);
                RgbaColor<byte> value = default;
                value.Blue = (byte)(topLeft.Blue * (1f - fracX) * (1f - fracY) + topRight.Blue * fracX * (1f - fracY) + bottomLeft.Blue * fracY * (1f - fracX) + bottomRight.Blue * (fracX * fracY));
                value.Green = (byte)(topLeft.Green * (1f - fracX) * (1f - fracY) + topRight.Green * fracX * (1f - fracY) + bottomLeft.Green * fracY * (1f - fracX) + bottomRight.Green * (fracX * fracY));
                value.Red = (byte)(topLeft.Red * (1f - fracX) * (1f - fracY) + topRight.Red * fracX * (1f - fracY) + bottomLeft.Red * fracY * (1f - fracX) + bottomRight.Red * (fracX * fracY));
                // Alpha is not blended; it is copied from the top-left neighbour.
                value.Alpha = topLeft.Alpha;
                // The destination row offset uses DestStride, but the column step reuses the
                // source ColStride. DispatchConvert's layout check is what lets the same pixel
                // size serve both images.
                byte* ptr = (byte*)(void*)DestPointer + row * DestStride + col * ColStride;
                *ptr = value.Red;
                ptr[1] = value.Green;
                ptr[2] = value.Blue;
                if (ChannelCount == 4)
                {
                    ptr[3] = value.Alpha;
                }
            }
        }

        /// <summary>
        /// Maps a layout's primitive channel type to the routine that copies it. The static
        /// constructor fills it once; afterwards it is only read.
        /// </summary>
        private static Dictionary<Type, PixelCopyAction> converters;

        static ConversionRegistry()
        {
            EnsureInitialized();
            converters = new Dictionary<Type, PixelCopyAction>();
            // Only one primitive channel type is registered, the bytes CopyBilinearBytes reads (as
            // ScalerRegistry registers it); any other throws at lookup. The type token of the
            // original build names another type in this one.
            converters.Add(typeof(byte), CopyBilinearBytes);
        }

        /// <summary>
        /// Allocates a height-by-width array (rows first), wraps it and fills it from source. The
        /// wrapper is returned undisposed, so the caller owns it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static ArrayBox<TPixel> ResampleIntoNew<TPixel>(ArrayBox<TPixel> source, IntSize size) where TPixel : struct, IPixelValue
        {
            ArrayBox<TPixel> destDataBuffer = ImageFactory.Wrap<TPixel>(new TPixel[size.GetHeight(), size.Width]);
            DispatchConvert(source, destDataBuffer);
            return destDataBuffer;
        }

        /// <summary>
        /// Unlike ResampleIntoNew, this takes an unwrapped source, disposes both wrappers once the
        /// copy is done, and returns the filled array itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static TPixel[,] ResampleFromSource<TPixel>(object source, IntSize size) where TPixel : struct, IPixelValue
        {
            TPixel[,] array = new TPixel[size.GetHeight(), size.Width];
            using (ArrayBox<TPixel> imageBase = ImageFactory.Wrap<TPixel>(source))
            {
                using (ArrayBox<TPixel> destDataBuffer = ImageFactory.Wrap<TPixel>(array))
                {
                    DispatchConvert(imageBase, destDataBuffer);
                }
            }
            return array;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DispatchConvert(object source, object destination)
        {
            // The layouts must match in every aspect that the All mode checks, because the copy
            // routines read both images with the source's pixel size and channel count.
            if (!MatchesColorInfo(GetColorInfo(source), GetColorInfo(destination), TypeLayout.LayoutMatchMode.All))
            {
                throw new Exception(StringResources.Lookup(5696));
            }
            Type type = GetColorInfoType(GetColorInfo(source));
            // A channel type with no registered routine throws, and the type is put into the
            // message.
            if (!converters.TryGetValue(type, out PixelCopyAction value))
            {
                throw new Exception((string)FormatMessage(StringResources.Lookup(5900), type));
            }
            value((IRasterImage)source, (IRasterImage)destination);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CopyBilinearBytes(object source, object destination)
        {
            SampleWorker worker = new SampleWorker();
            int width = GetWidth(destination);
            int height = GetHeight(destination);
            worker.ChannelCount = GetChannelCount(GetColorInfo(source));
            // The factors use source size minus one so that the neighbours read in ProcessPixel
            // stay inside the source. For example, a source 11 wide and a destination 5 wide give
            // ScaleX 2: columns 0 to 4 read source columns 0, 2, 4, 6, 8 and their right
            // neighbours, up to 9.
            worker.ScaleX = (float)(GetWidth(source) - 1) / (float)width;
            worker.ScaleY = (float)(((IRasterImage)source).Height - 1) / (float)height;
            worker.DestPointer = GetImageData(destination);
            worker.DestStride = GetStride(destination);
            worker.DataPointer = GetImageData(source);
            worker.RowStride = GetStride(source);
            worker.ColStride = GetPixelSize(GetColorInfo(source));
            // Binding Sampler to this worker's SamplePixel makes reads go through the DataPointer
            // and strides set above.
            worker.Sampler = worker.SamplePixel;
            // Each ProcessPixel call writes only its own destination pixel and reads fields fixed
            // above, so the calls do not depend on one another.
            ParallelRunner.ForEachPixel(worker.ProcessPixel, height, width);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureInitialized()
        {
            Bootstrap.Initialize();
        }

        /// <summary>
        /// Each helper from here to the end is a pass-through: it casts its argument and forwards
        /// to one member.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle GetTypeHandle(int token)
        {
            return TypeResolver.ResolveTypeHandle(token);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetTypeFromHandle(RuntimeTypeHandle handle)
        {
            return Type.GetTypeFromHandle(handle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetColorInfo(object image)
        {
            return ((IRasterImage)image).ColorInfo;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool MatchesColorInfo(object layout, object other, TypeLayout.LayoutMatchMode mode)
        {
            return ((TypeLayout)layout).IsLayoutMatch((TypeLayout)other, mode);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Type GetColorInfoType(object layout)
        {
            return ((TypeLayout)layout).PrimitiveType();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object FormatMessage(object format, object arg)
        {
            return string.Format((string)format, arg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWidth(object image)
        {
            return ((IRasterImage)image).Width;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHeight(object image)
        {
            return ((IRasterImage)image).Height;
        }

        /// <summary>
        /// Channel count is the number of fields in the layout. GetPixelSize's total size serves as
        /// the byte step between pixels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetChannelCount(object layout)
        {
            return ((TypeLayout)layout).FieldCount();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static nint GetImageData(object image)
        {
            return ((IRasterImage)image).ImageData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetStride(object image)
        {
            return ((IRasterImage)image).Stride;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetPixelSize(object layout)
        {
            return ((TypeLayout)layout).ComputeTotalSize();
        }
    }
}
