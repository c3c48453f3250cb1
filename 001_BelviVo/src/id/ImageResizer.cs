/*
 * Resizes pixel images by bilinear interpolation over raw pixel memory. DYx and EY6 allocate a
 * destination array sized from an EfW, wrap source and destination as nkW views through vjd.EKr,
 * and pass both to lYn. lYn checks that the two colour formats agree and then runs the converter
 * registered in Converters for the source's colour type. ResizeParallel and ResizeSequential
 * compute output the same way: the first stores scale factors, pointers and strides in a
 * BilinearResampler and hands its per-pixel method to pk9.tMg, the second walks rows and columns
 * itself with a PixelReader. The small static methods at the end cast an object to PkP or RKO and
 * return one property.
 */
namespace id
{
    using LanraVia;
    using System;
    using System.Collections.Generic;

    abstract class ImageResizer
    {
        /// <summary>
        /// Signature of the entries in Converters; lYn picks one by the source colour type and
        /// calls it with the source and destination images.
        /// </summary>
        private delegate void ConvertImage(PkP image, PkP destImage);
        internal static object sKQ = null;
        /// <summary>
        /// Keyed by the Type that ColorInfo.liX() returns; a colour type with no entry here makes
        /// lYn throw instead of resizing.
        /// </summary>
        private static Dictionary<Type, ConvertImage> Converters = new Dictionary<Type, ConvertImage>();

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static nkW<ww8> DYx<ww8>(nkW<ww8> src, EfW dstsize) where ww8 : struct, WGK
        {
            // The first dimension is rows (AnV()) and the second columns (Width), so a size 640
            // wide and 480 high gives new ww8[480, 640]; the caller receives and owns the new
            // destination view.
            nkW<ww8> destination = vjd.EKr<ww8>(new ww8[dstsize.AnV(), dstsize.Width]);
            ImageResizer.lYn(src, destination);
            return destination;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static TwD[,] EY6<TwD>(object src, EfW dstsize) where TwD : struct, WGK
        {
            // Unlike DYx, both views are disposed before returning, and the caller gets back the
            // raw array that the destination view was created over.
            TwD[,] pixels = new TwD[dstsize.AnV(), dstsize.Width];
            using (nkW<TwD> source = vjd.EKr<TwD>(src))
            using (nkW<TwD> destination = vjd.EKr<TwD>(pixels))
                ImageResizer.lYn(source, destination);
            return pixels;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void lYn(object source, object destination)
        {
            // Both colour infos are compared with mode RKO.zSh.oin before any pixel is touched; a
            // mismatch throws with a message looked up by number through xKp.
            if (!ImageResizer.LKn(ImageResizer.TKy(source), ImageResizer.TKy(destination), RKO.zSh.oin))
            {
                throw new System.Exception((string)ImageResizer.xKp(31148));
            }
            // The Type returned by liX() is the dictionary key, and the same value is formatted
            // into the error message when no converter is found.
            Type colorType = ((PkP)source).ColorInfo.liX();
            ConvertImage converter = null;
            if (!Converters.TryGetValue(colorType, out converter))
            {
                throw new System.Exception(string.Format(Kc9.XpSl(31352), colorType));
            }
            // uKC casts the object back to ConvertImage and invokes it with both images cast to
            // PkP.
            ImageResizer.uKC(converter, source, destination);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void ResizeParallel(object source, object destination)
        {
            ImageResizer.BilinearResampler resampler = new ImageResizer.BilinearResampler();
            int width = ImageResizer.bKE(destination);
            int height = ImageResizer.KKt(destination);
            resampler.ChannelCount = ((PkP)source).ColorInfo.miN();
            // Dividing (width - 1) by the target size keeps srcX + 1 inside the source: for a
            // 5-pixel source row and an 8-pixel target, ScaleX is 4 / 8 = 0.5, so x = 7 maps to
            // 3.5 and reads columns 3 and 4 with weight 0.5 each.
            resampler.ScaleX = (float)(ImageResizer.bKE(source) - 1) / (float)width;
            resampler.ScaleY = (float)(ImageResizer.KKt(source) - 1) / (float)height;
            resampler.DestinationData = ImageResizer.qKg(destination);
            resampler.DestinationStride = ImageResizer.xK5(destination);
            resampler.SourceData = ImageResizer.qKg(source);
            resampler.SourceStride = ImageResizer.xK5(source);
            // BytesPerPixel comes from the source format, and ProcessPixel uses it for both source
            // and destination column offsets.
            resampler.BytesPerPixel = ImageResizer.NK8(ImageResizer.TKy(source));
            resampler.ReadPixel = new System.Func<int, int, IKW<byte>>(resampler.ReadSourcePixel);
            // pk9.tMg receives ProcessPixel with the height and width; each ProcessPixel call only
            // reads the resampler's fields and writes the bytes at its own row and column.
            pk9.tMg(new System.Action<xku>(resampler.ProcessPixel), height, width);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static unsafe void ResizeSequential(object source, object destination)
        {
            ImageResizer.PixelReader reader = new ImageResizer.PixelReader();
            int width = ((PkP)destination).Width;
            int height = ImageResizer.KKt(destination);
            int channels = ImageResizer.zKS(ImageResizer.TKy(source));
            float scaleX = (float)(ImageResizer.bKE(source) - 1) / (float)width;
            float scaleY = (float)(ImageResizer.KKt(source) - 1) / (float)height;
            byte* target = (byte*)ImageResizer.qKg(destination).ToPointer();
            reader.Data = ImageResizer.qKg(source);
            reader.Stride = ImageResizer.xK5(source);
            // Reads and writes step by each image's pixel size (Qi1), which can differ from the
            // channel count (miN) if the format has padding bytes.
            reader.BytesPerPixel = ((RKO)ImageResizer.TKy(source)).Qi1();
            Func<int, int, IKW<byte>> readPixel = new System.Func<int, int, IKW<byte>>(reader.ReadPixel);

            for (int y = 0; y < height; y++)
            {
                // The row start is recomputed from the base pointer and stride for every row, so
                // bytes past the last pixel of a row are skipped rather than written.
                target = (byte*)ImageResizer.qKg(destination).ToPointer() + y * ImageResizer.xK5(destination);
                for (int x = 0; x < width; x++)
                {
                    // Truncation selects the top-left neighbour, and the remainder becomes the
                    // blend weight toward the right and lower neighbours.
                    int srcX = (int)(scaleX * x);
                    int srcY = (int)(scaleY * y);
                    float fracX = scaleX * x - srcX;
                    float fracY = scaleY * y - srcY;

                    IKW<byte> topLeft = readPixel(srcY, srcX);
                    IKW<byte> topRight = readPixel(srcY, srcX + 1);
                    IKW<byte> bottomLeft = readPixel(srcY + 1, srcX);
                    IKW<byte> bottomRight = readPixel(srcY + 1, srcX + 1);

                    IKW<byte> pixel = default(IKW<byte>);
                    // Each component weights the four neighbours by (1-fracX)(1-fracY),
                    // fracX(1-fracY), fracY(1-fracX) and fracX*fracY, which sum to 1, and the cast
                    // to byte truncates; with neighbours 100, 200, 100, 200, fracX 0.5 and fracY 0
                    // the result is 150.
                    pixel.iLw = (byte)(topLeft.iLw * (1.0f - fracX) * (1.0f - fracY) + topRight.iLw * fracX * (1.0f - fracY) + bottomLeft.iLw * fracY * (1.0f - fracX) + bottomRight.iLw * (fracX * fracY));
                    pixel.kLa = (byte)(topLeft.kLa * (1.0f - fracX) * (1.0f - fracY) + topRight.kLa * fracX * (1.0f - fracY) + bottomLeft.kLa * fracY * (1.0f - fracX) + bottomRight.kLa * (fracX * fracY));
                    pixel.vL1 = (byte)(topLeft.vL1 * (1.0f - fracX) * (1.0f - fracY) + topRight.vL1 * fracX * (1.0f - fracY) + bottomLeft.vL1 * fracY * (1.0f - fracX) + bottomRight.vL1 * (fracX * fracY));
                    // The fourth component is not blended; it is copied from the top-left
                    // neighbour.
                    pixel.YLB = topLeft.YLB;

                    *target = pixel.vL1;
                    // Bytes 0 to 2 receive vL1, kLa and iLw, the same order in which the pixel
                    // readers load them.
                    target[1] = pixel.kLa;
                    target[2] = pixel.iLw;
                    // Only 4-channel images get the fourth byte written; output advances by the
                    // destination pixel size.
                    if (channels == 4)
                        target[3] = pixel.YLB;
                    target += ImageResizer.NK8(ImageResizer.TKy(destination));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void tKU()
        {
            Wcb.uYc92z();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static RuntimeTypeHandle XKY(int token)
        {
            return tcp.DYc9Rq(token);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static Type iKH(RuntimeTypeHandle handle)
        {
            // Turns a handle such as the one XKY obtains from tcp.DYc9Rq into a Type.
            return Type.GetTypeFromHandle(handle);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool nKB()
        {
            // True while sKQ is unassigned; VK0 returns the same field cast to ImageResizer, which
            // gives null in that case.
            return sKQ == null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static ImageResizer VK0()
        {
            return (ImageResizer)sKQ;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object TKy(object image)
        {
            // The colour info is returned as object; LKn, NK8 and zKS cast it back to RKO, so any
            // other argument throws InvalidCastException.
            return ((PkP)image).ColorInfo;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool LKn(object colorInfo, object other, RKO.zSh mode)
        {
            return ((RKO)colorInfo).DiA((RKO)other, mode);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object xKp(int id)
        {
            return Kc9.XpSl(id);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void uKC(object converter, object source, object destination)
        {
            ((ImageResizer.ConvertImage)converter).Invoke((PkP)source, (PkP)destination);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int bKE(object image)
        {
            // bKE, KKt, qKg and xK5 each cast to PkP and return one property: width, height, data
            // pointer and row stride in bytes.
            return ((PkP)image).Width;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int KKt(object image)
        {
            return ((PkP)image).Height;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static IntPtr qKg(object image)
        {
            return ((PkP)image).ImageData;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int xK5(object image)
        {
            return ((PkP)image).Stride;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int NK8(object colorInfo)
        {
            // NK8 gives the per-pixel byte step (Qi1) and zKS the channel count (miN); the resize
            // loops use the first for addressing and the second to decide whether a fourth byte is
            // written.
            return ((RKO)colorInfo).Qi1();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int zKS(object colorInfo)
        {
            return ((RKO)colorInfo).miN();
        }

        /// <summary>
        /// Carries everything ProcessPixel needs, so that one instance serves every pixel call;
        /// ResizeParallel sets all fields before pk9.tMg runs.
        /// </summary>
        private sealed class BilinearResampler
        {
            public IntPtr SourceData;
            public int SourceStride;
            public int BytesPerPixel;
            public int ChannelCount;
            public float ScaleX;
            public float ScaleY;
            public Func<int, int, IKW<byte>> ReadPixel;
            public IntPtr DestinationData;
            public int DestinationStride;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public BilinearResampler()
            {
                EnsureRuntime();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal unsafe IKW<byte> ReadSourcePixel(int row, int col)
            {
                // The offset is row * SourceStride plus col * BytesPerPixel; with a stride of 1920
                // and 3 bytes per pixel, row 2, column 5 is byte 3855.
                IntPtr address = this.SourceData + row * this.SourceStride + col * this.BytesPerPixel;
                byte* data = (byte*)address.ToPointer();
                IKW<byte> pixel;
                pixel = default(id.IKW<byte>);
                pixel.vL1 = data[0];
                pixel.kLa = data[1];
                pixel.iLw = data[2];
                // For images that are not 4-channel, the fourth component keeps its default of 0.
                if (this.ChannelCount == 4)
                    pixel.YLB = data[3];
                return pixel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal unsafe void ProcessPixel(xku thread)
            {
                // kMV supplies the row and zM7 the column of the pixel this call produces.
                int y = thread.kMV;
                int x = thread.zM7;
                int srcX = (int)(this.ScaleX * x);
                int srcY = (int)(this.ScaleY * y);
                float fracX = this.ScaleX * x - srcX;
                float fracY = this.ScaleY * y - srcY;

                IKW<byte> topLeft = this.ReadPixel(srcY, srcX);
                IKW<byte> topRight = this.ReadPixel(srcY, srcX + 1);
                IKW<byte> bottomLeft = this.ReadPixel(srcY + 1, srcX);
                IKW<byte> bottomRight = this.ReadPixel(srcY + 1, srcX + 1);

                IKW<byte> pixel = default(IKW<byte>);
                pixel.iLw = (byte)(topLeft.iLw * (1.0f - fracX) * (1.0f - fracY) + topRight.iLw * fracX * (1.0f - fracY) + bottomLeft.iLw * fracY * (1.0f - fracX) + bottomRight.iLw * (fracX * fracY));
                pixel.kLa = (byte)(topLeft.kLa * (1.0f - fracX) * (1.0f - fracY) + topRight.kLa * fracX * (1.0f - fracY) + bottomLeft.kLa * fracY * (1.0f - fracX) + bottomRight.kLa * (fracX * fracY));
                pixel.vL1 = (byte)(topLeft.vL1 * (1.0f - fracX) * (1.0f - fracY) + topRight.vL1 * fracX * (1.0f - fracY) + bottomLeft.vL1 * fracY * (1.0f - fracX) + bottomRight.vL1 * (fracX * fracY));
                pixel.YLB = topLeft.YLB;

                // Destination rows are addressed with DestinationStride, while columns step by the
                // source's BytesPerPixel.
                byte* target = (byte*)this.DestinationData.ToPointer() + y * this.DestinationStride + x * this.BytesPerPixel;
                *target = pixel.vL1;
                target[1] = pixel.kLa;
                target[2] = pixel.iLw;
                if (this.ChannelCount == 4)
                    target[3] = pixel.YLB;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureRuntime()
            {
                Wcb.uYc92z();
            }
        }

        private sealed class PixelReader
        {
            public IntPtr Data;
            public int Stride;
            public int BytesPerPixel;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public PixelReader()
            {
                EnsureRuntime();
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal IntPtr PixelAddress(int row, int col)
            {
                // Computes the same address that ReadPixel uses, with IntPtr.Add applying the row
                // offset.
                return IntPtr.Add(this.Data, row * this.Stride) + col * this.BytesPerPixel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal unsafe IKW<byte> ReadPixel(int row, int col)
            {
                IntPtr address = this.Data + row * this.Stride + col * this.BytesPerPixel;
                IKW<byte> pixel;
                pixel = default(id.IKW<byte>);
                byte* data = (byte*)address.ToPointer();
                pixel.vL1 = data[0];
                pixel.kLa = data[1];
                pixel.iLw = data[2];
                pixel.YLB = data[3];
                return pixel;
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal static void EnsureRuntime()
            {
                Wcb.uYc92z();
            }
        }
    }
}
