/*
 * Converts between Eto bitmaps and two-dimensional arrays of pixel structs, in both directions.
 * Reading locks the bitmap, picks an element type from its bits per pixel (8 gives IKM<byte>, 24
 * gives cKo<byte>, 32 gives IKW<byte>), copies the scan lines into a new [height, width] array
 * through an nkW wrapper, and releases the lock in a finally block. Writing works the other way:
 * it creates a Bitmap of the array's size and format, locks it, copies the rows in, unlocks it,
 * and then runs an extra step for the single-byte format. zSV returns IKW<byte> arrays for any
 * input, expanding 8-bit images through the bitmap's palette and re-reading other depths from JPEG
 * bytes. The many small internal helpers only cast and forward to Eto, WPF or the other pixel
 * classes.
 */
using Eto;
using Eto.Drawing;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace id
{
    public static class y2R
    {
        /// <summary>
        /// This cast value is not a named PixelFormat member; the writers pass it for
        /// IKM&lt;byte&gt; data, and the two bitmap builders call FinishBitmap only when they
        /// receive exactly this value.
        /// </summary>
        private const PixelFormat IndexedFormat = (PixelFormat)999;

        /// <summary>
        /// Allocates a T[Height, Width] array, so the first index is the row, and fills it from the
        /// already locked BitmapData; the caller keeps ownership of the lock and must release it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static T[,] ReadPixels<T>(object data) where T : struct, WGK
        {
            BitmapData bitmapData = (BitmapData)data;
            T[,] pixels = new T[bitmapData.Image.Height, bitmapData.Image.Width];

            using (nkW<T> band = vjd.EKr<T>(pixels))
            {
                // Copies Height rows from the locked bitmap into the array, with each side
                // stepping by its own stride: ScanWidth on the bitmap side and band.Stride on the
                // array side. The wrapper is disposed before the array is returned.
                ujz.EKV(bitmapData.Data, band.ImageData, bitmapData.ScanWidth, band.Stride, bitmapData.Image.Height);
            }

            return pixels;
        }

        /// <summary>
        /// Reads a bitmap into a pixel array whose element type matches its depth and returns it as
        /// a plain Array, so callers must cast it to the matching type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Array rS1(this object bitmap)
        {
            Array pixels = null;
            BitmapData data = default;

            try
            {
                data = (BitmapData)LockBitmap(bitmap);

                int bitsPerPixel = GetBitsPerPixel(data);

                // The depth decides the element type; for example, a 24-bit bitmap yields a
                // cKo<byte>[,] of size [Height, Width].
                if (bitsPerPixel == 8)
                {
                    pixels = ReadPixels<IKM<byte>>(data);
                }
                else if (bitsPerPixel == 24)
                {
                    pixels = ReadPixels<cKo<byte>>(data);
                }
                else if (bitsPerPixel == 32)
                {
                    pixels = ReadPixels<IKW<byte>>(data);
                }
                else
                {
                    // Any other depth, such as 16 or 1 bit, throws here inside the try, so the
                    // finally block still releases the lock.
                    throw new NotSupportedException();
                }
            }
            finally
            {
                // data stays null if Lock throws before the assignment, and this check avoids a
                // second exception in that case.
                if (data != null)
                {
                    ((IDisposable)(data)).Dispose();
                }
            }

            return pixels;
        }

        /// <summary>
        /// Reads the bitmap with rS1 and passes the result through ArrayConversions.sPs; the cast
        /// needs sPs to return a cKo&lt;byte&gt;[,] for the source depth.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static cKo<byte>[,] uSa(this object bitmap)
        {
            return (cKo<byte>[,])ConvertToBgr(ReadPixelArray(bitmap));
        }

        /// <summary>
        /// Reads the bitmap with rS1, converts it with ArrayConversions.OPH and casts the result to
        /// IKW&lt;byte&gt;[,]; a different runtime type throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] jSw(this object bitmap)
        {
            return (IKW<byte>[,])CastToBgraArray(ConvertToBgra(ReadPixelArray(bitmap)));
        }

        /// <summary>
        /// Wraps the IKW&lt;byte&gt; array from jSw in a new h2t.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static h2t lSB(this object bitmap)
        {
            return new h2t((IKW<byte>[,])GetBgraPixels(bitmap));
        }

        /// <summary>
        /// Reads any bitmap as IKW&lt;byte&gt;[,] with four bytes per pixel, choosing one of four
        /// paths by depth while the lock is held.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static IKW<byte>[,] zSV(this object bitmap)
        {
            IKW<byte>[,] pixels = default;
            BitmapData data = default;

            try
            {
                // The lock is taken once and released only in the finally block, so on the
                // fallback path it stays held until the recursive call returns.
                data = ((Bitmap)(bitmap)).Lock();
                PaletteLookup lookup = new PaletteLookup();

                int bitsPerPixel = data.BitsPerPixel;

                if (bitsPerPixel == 8)
                {
                    // Reads the palette through the WPF control object. Each pixel's index byte is
                    // then expanded to a colour by PaletteLookup.MapIndex, which vj6.EKO receives
                    // as a delegate along with the index array.
                    lookup.Palette = (Palette)GetPalette(bitmap);
                    yjm<IKM<byte>, IKW<byte>> mapIndex = new yjm<IKM<byte>, IKW<byte>>(lookup.MapIndex);
                    pixels = vj6.EKO<IKM<byte>, IKW<byte>>(ReadPixels<IKM<byte>>(data), mapIndex);
                }
                else if (bitsPerPixel == 24)
                {
                    // For 24-bit data, ArrayConversions.BPY turns the cKo<byte> array into the
                    // IKW<byte> result.
                    pixels = ArrayConversions.BPY(ReadPixels<cKo<byte>>(data));
                }
                else if (bitsPerPixel == 32)
                {
                    // Even 32-bit data passes through ArrayConversions.OPH instead of being
                    // returned as read.
                    pixels = (IKW<byte>[,])ConvertToBgra(ReadPixels<IKW<byte>>(data));
                }
                else
                {
                    // For any other depth, the image is encoded to JPEG bytes, a new Bitmap is
                    // built from them, and zSV runs again on that bitmap, which takes whatever
                    // depth the decoded JPEG has.
                    pixels = zSV(new Bitmap((byte[])EncodeBitmap(bitmap, ImageFormat.Jpeg)));
                }
            }
            finally
            {
                if (data != null)
                {
                    DisposeObject(data);
                }
            }

            return pixels;
        }

        /// <summary>
        /// Returns the bits per pixel reported by a lock on the bitmap. The lock is released at
        /// once, so each call locks and unlocks one time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int AS7(this object bitmap)
        {
            int bitsPerPixel = default;
            BitmapData data = default;

            try
            {
                data = (BitmapData)LockBitmap(bitmap);

                bitsPerPixel = data.BitsPerPixel;
            }
            finally
            {
                if (data != null)
                {
                    ((IDisposable)(data)).Dispose();
                }
            }

            return bitsPerPixel;
        }

        /// <summary>
        /// Builds an Eto Palette from the WPF palette of the bitmap's platform object. This needs
        /// the control object to be a WriteableBitmap that has a palette.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Palette XSI(this object bitmap)
        {
            Palette palette = new Palette();
            // If ControlObject is not a WriteableBitmap, the as-cast gives null, and the chained
            // property access then fails.
            IEnumerator<System.Windows.Media.Color> colors = ((BitmapPalette)GetBitmapSourcePalette(GetControlObject(bitmap) as WriteableBitmap)).Colors.GetEnumerator();

            try
            {
                while (MoveNext(colors))
                {
                    System.Windows.Media.Color color = colors.Current;

                    // Each 0–255 channel is scaled to 0–1; for example, R=255, G=128, B=0 becomes
                    // (1, about 0.502, 0). The source alpha is ignored and every entry is fully
                    // opaque.
                    palette.Add(new Color(color.R / 255f, color.G / 255f, color.B / 255f, 1f));
                }
            }
            finally
            {
                if (colors != null)
                {
                    // The enumerator is disposed in the finally block, so it is released even when
                    // a palette add throws.
                    DisposeObject(colors);
                }
            }

            return palette;
        }

        /// <summary>
        /// Creates a Bitmap with the width, height and format of a PkP-castable pixel wrapper and
        /// copies the wrapper's rows into it; this is the reverse of ReadPixels.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Bitmap CreateBitmapFromRows(object pixels, PixelFormat format)
        {
            BitmapData data = default;
            Bitmap bitmap = new Bitmap(GetWidth(pixels), GetHeight(pixels), format);

            try
            {
                data = (BitmapData)LockBitmap(bitmap);

                // The source is the wrapper's ImageData with its Stride, and the target is the
                // locked bitmap data with its ScanWidth; Height rows are copied.
                CopyRows(GetImageData(pixels), GetBitmapDataPointer(data), GetStride(pixels), GetScanWidth(data), GetHeight(pixels));
            }
            finally
            {
                if (data != null)
                {
                    ((IDisposable)(data)).Dispose();
                }
            }

            // This runs after the lock is released, and only for the single-byte format.
            if (format == IndexedFormat)
            {
                FinishBitmap(bitmap);
            }

            return bitmap;
        }

        /// <summary>
        /// The writers that take an nkW wrapper pick the format from the element type:
        /// IKM&lt;byte&gt; uses the custom value, cKo&lt;byte&gt; uses 24bppRgb and IKW&lt;byte&gt;
        /// uses 32bppRgba. The caller keeps ownership of the wrapper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap oSs(this nkW<IKM<byte>> pixels)
        {
            return CreateBitmapFromRows(pixels, IndexedFormat);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap dSH(this nkW<cKo<byte>> pixels)
        {
            return CreateBitmapFromRows(pixels, PixelFormat.Format24bppRgb);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap XSC(this nkW<IKW<byte>> pixels)
        {
            return CreateBitmapFromRows(pixels, PixelFormat.Format32bppRgba);
        }

        /// <summary>
        /// Takes a raw IKM&lt;byte&gt; array, wraps it with vjd.EKr for the copy, and disposes the
        /// wrapper afterwards, even if bitmap creation throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap ASc(this object pixels)
        {
            Bitmap bitmap = null;
            nkW<IKM<byte>> band = vjd.EKr<IKM<byte>>(pixels);

            try
            {
                bitmap = CreateBitmapFromRows(band, IndexedFormat);
            }
            finally
            {
                if (band != null)
                {
                    DisposeObject(band);
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Does the same as ASc for cKo&lt;byte&gt; arrays, reaching CreateBitmapFromRows through
        /// the CreateBitmap helper with 24bppRgb.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap DSb(this object pixels)
        {
            Bitmap bitmap = null;
            nkW<cKo<byte>> band = vjd.EKr<cKo<byte>>(pixels);

            try
            {
                bitmap = (Bitmap)CreateBitmap(band, PixelFormat.Format24bppRgb);
            }
            finally
            {
                if (band != null)
                {
                    ((IDisposable)(band)).Dispose();
                }
            }

            return bitmap;
        }

        /// <summary>
        /// Does the same as ASc for four-byte IKW&lt;byte&gt; arrays, written as 32bppRgba.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap vSu(this object pixels)
        {
            // This explicit cast throws InvalidCastException before any wrapper is created if the
            // argument is not an IKW<byte>[,].
            object bgraPixels = CastToBgraArray(pixels);
            Bitmap bitmap = null;
            nkW<IKW<byte>> band = vjd.EKr<IKW<byte>>(bgraPixels);

            try
            {
                bitmap = CreateBitmapFromRows(band, PixelFormat.Format32bppRgba);
            }
            finally
            {
                if (band != null)
                {
                    DisposeObject(band);
                }
            }

            return bitmap;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static IKW<byte>[,] AsBgraArray(this object pixels)
        {
            return (IKW<byte>[,])pixels;
        }

        /// <summary>
        /// Exchanges the vL1 and iLw bytes and copies kLa and YLB unchanged; for example, source
        /// (vL1=10, kLa=20, iLw=30, YLB=40) gives target (30, 20, 10, 40).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SwapRedAndBlue(IKW<byte> source, ref IKW<byte> target)
        {
            target.vL1 = source.iLw;
            target.kLa = source.kLa;
            target.iLw = source.vL1;
            target.YLB = source.YLB;
        }

        /// <summary>
        /// Works like CreateBitmapFromRows but copies with ujz.IKB, which also receives the pixel
        /// width along with both strides and the height.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Bitmap CreateBitmapFromPixels(object pixels, PixelFormat format)
        {
            Bitmap bitmap = new Bitmap(GetWidth(pixels), ((PkP)pixels).Height, format);
            BitmapData data = default;

            try
            {
                data = (BitmapData)LockBitmap(bitmap);

                // The source is the wrapper's ImageData and Stride, and the target is the locked
                // data pointer with its ScanWidth.
                CopyPixels(GetImageData(pixels), data.Data, GetStride(pixels), GetScanWidth(data), GetWidth(pixels), GetHeight(pixels));
            }
            finally
            {
                if (data != null)
                {
                    DisposeObject(data);
                }
            }

            // As in the row-based builder, only the custom single-byte format triggers
            // FinishBitmap, and only after the lock is released.
            if (format == IndexedFormat)
            {
                FinishBitmap(bitmap);
            }

            return bitmap;
        }

        /// <summary>
        /// These three writers use the width-aware copy and pick the format from the element type
        /// in the same way as oSs, dSH and XSC.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap WS5(this nkW<IKM<byte>> pixels)
        {
            return CreateBitmapFromPixels(pixels, IndexedFormat);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap oSq(this nkW<cKo<byte>> pixels)
        {
            return CreateBitmapFromPixels(pixels, PixelFormat.Format24bppRgb);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Bitmap tSh(this nkW<IKW<byte>> pixels)
        {
            return CreateBitmapFromPixels(pixels, PixelFormat.Format32bppRgba);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void dSQ(this object bitmap)
        {
        }

        /// <summary>
        /// Returns the BitmapData from Eto's Lock as an object; the caller must dispose it to
        /// release the lock.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object LockBitmap(object bitmap)
        {
            return ((Bitmap)(bitmap)).Lock();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetBitsPerPixel(object data)
        {
            return ((BitmapData)(data)).BitsPerPixel;
        }

        /// <summary>
        /// Forwards to rS1, so the same supported depths and the same NotSupportedException apply.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ReadPixelArray(object bitmap)
        {
            return rS1(bitmap);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConvertToBgr(object pixels)
        {
            return ArrayConversions.sPs(pixels);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ConvertToBgra(object pixels)
        {
            return ArrayConversions.OPH(pixels);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CastToBgraArray(object pixels)
        {
            return AsBgraArray(pixels);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetBgraPixels(object bitmap)
        {
            return jSw(bitmap);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetPalette(object bitmap)
        {
            return XSI(bitmap);
        }

        /// <summary>
        /// Encodes the bitmap to a byte array in the given format; zSV uses it with JPEG to re-read
        /// depths it cannot handle directly.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object EncodeBitmap(object bitmap, ImageFormat format)
        {
            return ((Bitmap)(bitmap)).ToByteArray(format);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object value)
        {
            ((IDisposable)(value)).Dispose();
        }

        /// <summary>
        /// Returns the platform object behind an Eto widget; XSI expects a WPF WriteableBitmap
        /// here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetControlObject(object widget)
        {
            return ((Widget)widget).ControlObject;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetBitmapSourcePalette(object source)
        {
            return ((BitmapSource)(source)).Palette;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool MoveNext(object enumerator)
        {
            return ((System.Collections.IEnumerator)(enumerator)).MoveNext();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetWidth(object pixels)
        {
            return ((PkP)(pixels)).Width;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetHeight(object pixels)
        {
            return ((PkP)(pixels)).Height;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static IntPtr GetImageData(object pixels)
        {
            return ((PkP)(pixels)).ImageData;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static IntPtr GetBitmapDataPointer(object data)
        {
            return ((BitmapData)(data)).Data;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetStride(object pixels)
        {
            return ((PkP)(pixels)).Stride;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static int GetScanWidth(object data)
        {
            return ((BitmapData)(data)).ScanWidth;
        }

        /// <summary>
        /// The argument order is source, target, source stride, target stride and row count; the
        /// readers and the writers pass the two ends in opposite roles.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyRows(IntPtr source, IntPtr target, int sourceStride, int targetStride, int rows)
        {
            ujz.EKV(source, target, sourceStride, targetStride, rows);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void FinishBitmap(object bitmap)
        {
            dSQ(bitmap);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object CreateBitmap(object pixels, PixelFormat format)
        {
            return CreateBitmapFromRows(pixels, format);
        }

        /// <summary>
        /// Like CopyRows, but it also passes the pixel width to ujz.IKB.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CopyPixels(IntPtr source, IntPtr target, int sourceStride, int targetStride, int width, int height)
        {
            ujz.IKB(source, target, sourceStride, targetStride, width, height);
        }

        /// <summary>
        /// Holds the palette for the delegate that zSV hands to vj6.EKO. Palette must be set before
        /// MapIndex runs, and zSV sets it straight after construction.
        /// </summary>
        private sealed class PaletteLookup
        {
            public Palette Palette;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public PaletteLookup()
            {
            }

            /// <summary>
            /// Turns one palette index into a BGRA pixel. The index must be below the palette's
            /// count for the indexer to succeed.
            /// </summary>
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            internal void MapIndex(IKM<byte> paletteindex, ref IKW<byte> bgra)
            {
                byte index = paletteindex.tLs;
                bgra.vL1 = (byte)Palette[(int)index].Bb;
                bgra.kLa = (byte)Palette[(int)index].Gb;
                bgra.iLw = (byte)Palette[(int)index].Rb;
                // Alpha is always 255, so pixels expanded from a palette are fully opaque whatever
                // the palette entry holds.
                bgra.YLB = 255;
            }
        }
    }
}
