using System;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace CALRIRO
{
    /// <summary>
    /// Provides methods supporting low level memory operations.
    /// </summary>
    public static unsafe class Memory
    {
        #region memcpy

        /// <summary>
        /// Arguments run source first, then destination. This is the reverse of C memcpy, so the
        /// Windows lambda swaps them.
        /// </summary>
        public delegate void cL0(IntPtr src, IntPtr dst, int count);

        public static readonly cL0 aOx;

        [DllImport("ntdll.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        static extern IntPtr memcpy(IntPtr dst, IntPtr src, int count);

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Memory() {
            // Only Win32NT binds to the native memcpy in ntdll.dll; every other platform gets the
            // managed loop in POG.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) {
                // Swaps to memcpy's (dst, src, count) order. The returned pointer is discarded.
                aOx = new cL0((src, dst, count) => memcpy(dst, src, count));
            } else {
                aOx = new cL0(POG);
            }
        }

        /// <summary>
        /// "counting" memcpy implementation.
        /// </summary>
        /// <param name="src">source address</param>
        /// <param name="dst">destination address</param>
        /// <param name="count">number of bytes to copy</param>
        /// <remarks>
        /// Performs memcpy in 32-bit pieces, then by bytes for the remainder. This is for
        /// Linux/Mono. On other platforms the DllImport is used, which should be faster.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static unsafe void POG(IntPtr src, IntPtr dst, int count) {
            // Copies whole 4-byte words first, then the leftover bytes. For example, count 11
            // gives 2 words (8 bytes) and a tail of 3.
            var cnt = count >> 2;
            var tail = count & 3;
            uint* s = (uint*) src;
            uint* d = (uint*) dst;
            while (cnt-- > 0) {
                *d++ = *s++;
            }

            // After the word loop, s and d point just past the last copied word, so the byte loop
            // carries on from there.
            byte* si = (byte*) s;
            byte* di = (byte*) d;
            while (tail-- > 0) {
                *di++ = *si++;
            }
        }

        /// <summary>
        /// Copies fixed width rows of image data.
        /// </summary>
        /// <param name="src">Source address.</param>
        /// <param name="dst">Destination address.</param>
        /// <param name="srcPitch">Bytes per source row.</param>
        /// <param name="dstPitch">Bytes per destination row.</param>
        /// <param name="width">Bytes to copy from each row.</param>
        /// <param name="rows">Number of rows.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe void lO9(IntPtr src, IntPtr dst, int srcPitch, int dstPitch, int width, int rows) {
            // When both buffers have no row padding, the rows are contiguous and one copy covers
            // them all. For example, a pitch and width of 1024 with 3 rows is a single 3072-byte
            // copy.
            if (srcPitch == dstPitch && srcPitch == width) {
                aOx(src, dst, srcPitch * rows);
            }
            else {
                // Otherwise copies width bytes per row and advances each pointer by its own pitch.
                // Width must not exceed either pitch.
                byte* s = (byte*) src;
                byte* d = (byte*) dst;
                for (int i = 0; i < rows; i++) {
                    aOx((IntPtr) s, (IntPtr) d, width);
                    s += srcPitch;
                    d += dstPitch;
                }
            }
        }

        /// <summary>
        /// Uses the destination pitch as the row width, so every row copies dstPitch bytes. Each
        /// source row must have that many readable bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void qOU(IntPtr src, IntPtr dst, int srcPitch, int dstPitch, int rows) {
            Memory.lO9(src, dst, srcPitch, dstPitch, dstPitch, rows);
        }

        #endregion

        /// <summary>
        /// Converts the image to an array of TColor values.
        /// </summary>
        /// <typeparam name="TColor">The data type.</typeparam>
        /// <returns>The values.</returns>
        /// <remarks>The pixel data is unpacked to an array.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TColor[,] LOF<TColor>(this object source, IntRect sourceArea) where TColor: struct {
            // Allocated as [v8w(), Width], which is the [row, column] order used by the other
            // arrays here.
            var r = new TColor[sourceArea.v8w(), sourceArea.Width];
            using (var sr = VMv.UOO<TColor>(source, sourceArea)) {
                using (var dst = VMv.MOE<TColor>(r)) {
                    // The row count comes from the wrapper over the new array, so it matches the
                    // allocated first dimension.
                    Memory.qOU(sr.ImageData, dst.ImageData, sr.Stride, dst.Stride, dst.Height);
                }
            }
            return r;
        }

        /// <summary>
        /// Converts an image to a TColor array.
        /// </summary>
        /// <typeparam name="TColor">The data type.</typeparam>
        /// <returns>The resulting data.</returns>
        /// <remarks>The image is converted to a managed array, which will use significantly more memory.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TColor[,] DO1<TColor>(this A2j<TColor> image) where TColor : struct {
            // A null image yields null rather than throwing.
            if (image == null) {
                return null;
            }
            var r = new TColor[image.Height, image.Width];
            image.TOu<TColor>(r);
            return r;
        }

        /// <summary>
        /// Blits data from one area to another.
        /// </summary>
        /// <param name="source">Source image.</param>
        /// <param name="destination">Destination image.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void yOT<TColor>(this A2j<TColor> source, A2j<TColor> destination) where TColor : struct {
            // Both images must have equal Size. The row copy below reads and writes whole
            // destination rows.
            if (source.Size != destination.Size) {
                throw new ArgumentException(nameof(destination));
            }

            Memory.qOU(source.ImageData, destination.ImageData, source.Stride, destination.Stride, destination.Height);
        }

        /// <summary>
        /// Converts contents of the set to an unpacked array.
        /// </summary>
        /// <typeparam name="TColor">The data type.</typeparam>
        /// <param name="destination">The destination.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TOu<TColor>(this A2j<TColor> image, object destination) where TColor : struct {
            // The destination is only wrapped for the copy, and the wrapper is disposed right
            // after. Its size must equal the image's size, or yOT throws.
            using (var dst = VMv.MOE<TColor>(destination)) {
                image.yOT<TColor>(dst);
            }
        }

        /// <summary>
        /// Copies entire image data into the destination at the given offset.
        /// </summary>
        /// <typeparam name="TColor">The data type.</typeparam>
        /// <param name="destination">The destination value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void qOw<TColor>(this object source, object destination, IntPoint destinationOffset) where TColor : struct {
            // The destination region starts at the offset and has the source's own size, so the
            // whole source lands there.
            var dr = new IntRect(destinationOffset, VMv.bOQ<TColor>(source));
            using (var ss = VMv.MOE<TColor>(source)) {
                using (var sr = VMv.UOO<TColor>(destination, dr)) {
                    Memory.lO9(ss.ImageData, sr.ImageData, ss.Stride, sr.Stride, ss.Width * ss.ColorInfo.F4c(), sr.Height);
                }
            }
        }

        /// <summary>
        /// Copies a region of the receiving value to another value.
        /// </summary>
        /// <typeparam name="TColor">The data type.</typeparam>
        /// <param name="destinationOffset">The destination offset of <paramref name="destination"/> where the transfer starts.</param>
        /// <param name="destination">The destination. The value at <paramref name="destinationOffset"/> is written to.</param>
        /// <returns>True when data was copied, otherwise false. False means <paramref name="source"/> was 
        /// not overlpping <paramref name="destination"/> and there some offset ranges were incorrect.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SOv<TColor>(this object source, object destination, IntPoint destinationOffset) where TColor : struct {
            var sourceArea = new IntRect(0, 0, VMv.Width<TColor>(source), VMv.TO4<TColor>(source));
            var dR = new IntRect(destinationOffset.X, destinationOffset.Y, VMv.Width<TColor>(destination), VMv.TO4<TColor>(destination));
            // Returns false without touching either buffer when the j8M test of the two rectangles
            // fails.
            if (!sourceArea.j8M(dR)) {
                return false;
            }

            using (var src = VMv.MOE<TColor>(source)) {
                using (var dst = VMv.MOE<TColor>(destination)) {
                    // ps converts pixel offsets to byte offsets in the X adjustments below.
                    var ps = src.ColorInfo.F4c();

                    IntPtr D = dst.ImageData;
                    int ds = dst.Stride;
                    int bl = dst.Height;
                    // One past the last destination row. It is used to stop before a row would run
                    // beyond the buffer.
                    IntPtr bE = D + (bl * ds);

                    IntPtr S = src.ImageData;
                    int ss = src.Stride;
                    int sh = src.Height;
                    // One past the last source row, with the same role for reads.
                    IntPtr sE = S + (sh * ss);

                    // Row length in bytes starts as the narrower stride, so neither buffer is
                    // overrun horizontally.
                    int xs = Math.Min(src.Stride, dst.Stride);
                    // Starts from the larger height. The loop below relies on the end-pointer
                    // checks to stop early.
                    int ys = Math.Max(src.Height, dst.Height);

                    if (destinationOffset.Y < 0) {
                        int offY = -destinationOffset.Y;
                        D += (offY * ds);
                    }
                    else if (destinationOffset.Y > 0) {
                        S += (destinationOffset.Y * ss);
                    }

                    if (destinationOffset.X < 0) {
                        int offX = -destinationOffset.X * ps;
                        D += offX;

                        if ((offX + ss) > ds) {
                            xs = ds - offX;
                        }
                    }
                    else if (destinationOffset.X > 0) {
                        int offX = destinationOffset.X * ps;
                        S += offX;
                        if ((offX + ds) > ss) {
                            xs = ss - offX;
                        }
                    }

                    // A clipped width or height below 1 means nothing to copy, so false is
                    // returned.
                    if (xs < 1 || ys < 1) {
                        return false;
                    }

                    // Stops after any row whose successor would read past the source end or write
                    // past the destination end. True is returned even when it stops early.
                    for (int y = 0; y < ys; y++) {
                        aOx(S, D, xs);
                        S += ss;
                        if ((S.ToInt64() + xs) > sE.ToInt64()) {
                            break;
                        }

                        D += ds;
                        if ((D.ToInt64() + xs) > bE.ToInt64()) {
                            break;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Copy data from one image to another.
        /// </summary>
        /// <param name="destinationOffset">
        /// Offset into the destination where the upper left of the source should be placed.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void IOy<TColor>(this object source, object destination, IntPoint destinationOffset) where TColor : struct {
            using (var src = VMv.MOE<TColor>(source)) {
                using (var dst = VMv.MOE<TColor>(destination)) {
                    int ps = src.ColorInfo.F4c();
                    IntPtr d = dst.ImageData;
                    int ds = dst.Stride, dE = dst.Height;
                    IntPtr s = src.ImageData;
                    int ss = src.Stride;
                    // Starts from the full source row in bytes and all source rows, then trims for
                    // the offset.
                    int xs = src.Stride, ys = src.Height;

                    // A negative Y skips the top |Y| source rows and copies that many fewer.
                    if (destinationOffset.Y < 0) {
                        int off = (Math.Abs(destinationOffset.Y) * ss);
                        s += off;
                        ys -= Math.Abs(destinationOffset.Y);
                    }
                    else if (destinationOffset.Y > 0) {
                        // A positive Y moves the destination start down Y rows and clips at the
                        // destination height. For example, height 100, Y 90 and 20 source rows
                        // copies 10 rows.
                        int off = destinationOffset.Y * ds;
                        d += off;
                        if ((destinationOffset.Y + ys) > dE)
                            ys = dE - destinationOffset.Y;
                    }
                    ys = Math.Min(ys, dE - Math.Max(destinationOffset.Y, 0));

                    // A negative X skips |X| pixels at the start of each source row. For example,
                    // ps 4 and X -3 skips 12 bytes and copies stride minus 12.
                    if (destinationOffset.X < 0) {
                        int off = Math.Abs(destinationOffset.X) * ps;
                        s += off;
                        xs -= off;
                    }
                    else if (destinationOffset.X > 0) {
                        // A positive X shifts each destination row right. The row is cut so it
                        // ends at the destination stride. For example, ds 400, ss 400 and an
                        // offset of 40 bytes gives xs 360.
                        int off = destinationOffset.X * ps;
                        d += off;
                        if ((off + ss) > ds) {
                            xs = ds - off;
                        }
                    }

                    xs = Math.Min(xs, ds - Math.Max(destinationOffset.X, 0) * ps);

                    // A source placed entirely outside the destination copies nothing.
                    if (xs < 1 || ys < 1) {
                        return;
                    }

                    for (int y = 0; y < ys; y++) {
                        aOx(s, d, xs);
                        s += ss;
                        d += ds;
                    }
                }
            }
        }

        /// <summary>
        /// Copies contents of the image into the supplied array.  The array is reallocated
        /// when its dimensions differ from those of the image.
        /// </summary>
        /// <param name="array">A value that gets overwritten by contents.</param>
        /// <remarks>The image is converted to a managed array, which will use significantly more memory.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void VOq<TColor>(this A2j<TColor> image, ref TColor[,] array) where TColor : struct {
            // A null image clears the caller's array.
            if (image == null) {
                array = null;
            }
            else if (array == null || image.Width != VMv.Width<TColor>(array) || image.Height != VMv.TO4<TColor>(array)) {
                array = DO1<TColor>(image);
            }
            else {
                image.TOu<TColor>(array);
            }
        }

        /// <summary>
        /// Copies each element whose mask byte is non-zero. The other destination elements are left
        /// unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HOB<TColor>(this object source, object destination, object mask) where TColor : struct {
            // The casts throw InvalidCastException when an argument is not exactly that array
            // type.
            var byteMask = (@ref<byte>[,]) mask;
            var dst = (TColor[,]) destination;
            var src = (TColor[,]) source;
            // All three arrays must agree in bOQ, or a plain Exception naming source is thrown.
            if (VMv.bOQ<TColor>(src) != VMv.bOQ<@ref<byte>>(byteMask) || VMv.bOQ<TColor>(src) != VMv.bOQ<TColor>(dst))
                throw new Exception(nameof(source));

            ParallelRunner.g6u((t) => {
                if ((byte) byteMask[t.h61, t.u6F] == 0)
                    return;
                dst[t.h61, t.u6F] = src[t.h61, t.u6F];
            }, VMv.Width<TColor>(src), VMv.TO4<TColor>(src));
        }

        /// <summary>
        /// Copies a region of a value to another array by mask.
        /// </summary>
        /// <param name="source">The values for copy.</param>
        /// <param name="sourceArea">The region of <paramref name="source"/> to copy.</param>
        /// <param name="destination">The resulting value.</param>
        /// <param name="destinationOffset">Offset into <paramref name="destination"/>.</param>
        /// <param name="destinationMask">
        /// Values of <c>true</c> will be transfered to <paramref name="destination"/>.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void tOV<T>(this object source, IntRect sourceArea, object destination, IntPoint destinationOffset, object destinationMask) {
            // The mask is indexed at destination coordinates, while the source is read relative to
            // sourceArea.
            var mask = (bool[,]) destinationMask;
            var dst = (T[,]) destination;
            var src = (T[,]) source;
            // Only whole-array sizes are compared. Both the offset plus the area and the
            // sourceArea itself must fit inside the arrays, or indexing throws
            // IndexOutOfRangeException.
            if (VMv.bOQ<T>(src) != VMv.bOQ<bool>(mask) || VMv.bOQ<T>(src) != VMv.bOQ<T>(dst))
                throw new Exception(nameof(source));
            ParallelRunner.g6u((t) => {
                if (!mask[(destinationOffset.Y + t.h61), (destinationOffset.X + t.u6F)])
                    return;
                dst[destinationOffset.Y + t.h61, destinationOffset.X + t.u6F] = src[sourceArea.Y + t.h61, sourceArea.X + t.u6F];
            }, sourceArea.Width, sourceArea.v8w());
        }
    }

    public static partial class iC0
    {
        /// <summary>
        /// Converts contents of the image to an array.
        /// </summary>
        /// <remarks>The image is converted to a managed array, which will use significantly more memory.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TColor[,] aOr<TColor>(this object image, BCu options) where TColor : struct {
            // Copies the full image into r at a zero offset, with the options passed through to
            // GOm.
            var r = VMv.nOf<TColor>(image);
            var sourceArea = new IntRect(0, 0, VMv.Width<TColor>(image), VMv.TO4<TColor>(image));
            GOm<TColor>(image, sourceArea, r, default(IntPoint), options);
            return r;
        }
    }
}
