/*
 * Converts between Eto bitmaps and two-dimensional pixel arrays or image blocks. Reading locks the
 * bitmap, picks an element type from BitsPerPixel (8, 24 or 32), allocates a [height, width] array
 * and has it filled row by row from the locked data. Writing wraps an array as an image block,
 * creates a bitmap of the block's size and format, locks it and copies the rows in.
 * ConvertImageToBGRA32 expands 8-bit pixels through the bitmap's palette, converts the other
 * depths through ArrayConversions, and re-encodes any other depth as JPEG before trying again.
 * Every lock and wrapper is disposed in a finally or using block.
 */
using System;

using System.Runtime.CompilerServices;

namespace cq
{
    using cl;
    using Eto.Drawing;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using Color = Eto.Drawing.Color;

    /// <summary>
    ///Extension functions of Eto.Bitmap
    /// </summary>
    public static class mNL
    {
        /// <summary>
        /// Shared implementation for converting Eto.Drawing.BitmapData to a 2D array
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static T[,] ToPixelArray<T>(BitmapData bitmapData) where T : struct, BUe
        {
            // Rows come first, so the array is indexed [y, x]; for example a 640x480 bitmap gives
            // T[480, 640].
            T[,] result = new T[bitmapData.Image.Height, bitmapData.Image.Width];
            // The array is wrapped as a block so the copy can write straight into it; the using
            // block ends the wrapper before the array is returned.
            using (rOG<T> image = BBD.AF1<T>(result))
            {
                // Copies Height rows, passing the locked bitmap's ScanWidth and the block's Stride
                // as separate row pitches, so rows still line up when the two widths differ.
                Xwx.YFM(bitmapData.Data, image.ImageData, bitmapData.ScanWidth, image.Stride, bitmapData.Image.Height);
            }
            return result;
        }

        /// <summary>
        /// Converts the bitmap to an array of its image data (In the case of an Indexed Image, the indexes of the palette)
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Array ToArray(this object bitmap)
        {
            Array result = null;
            // The cast runs before the try, so a non-Eto argument throws InvalidCastException
            // while no lock is held.
            BitmapData bitmapData = ((Eto.Drawing.Bitmap)bitmap).Lock();
            try
            {
                // The depth picks the element type: 8 gives GrayPixel<byte> (palette indexes for
                // indexed images), 24 gives d5J<byte> and 32 gives gUO<byte>; any other depth
                // throws NotSupportedException, and the finally still releases the lock.
                var bits = bitmapData.BitsPerPixel;

                //Indexed bitmaps
                if (bits == 8)
                    result = ToPixelArray<GrayPixel<byte>>(bitmapData);
                else if (bits == 24)
                    result = ToPixelArray<d5J<byte>>(bitmapData);
                else if (bits == 32)
                    result = ToPixelArray<gUO<byte>>(bitmapData);
                else
                    throw new NotSupportedException();
            }
            finally {
                // Releases the lock on both the normal and the exception path.
                bitmapData?.Dispose();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static d5J<byte>[,] ToArrayRGB8(this object bitmap)
        {
            // ArrayConversions.y7n's result is cast to d5J<byte>[,]; a result of any other type
            // throws InvalidCastException.
            return (d5J<byte>[,])ArrayConversions.y7n(bitmap.ToArray());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static gUO<byte>[,] ToArrayBGRA32(this object bitmap)
        {
            // AsBGRA32Array is only a cast, so d7B must return a gUO<byte>[,] or the call throws
            // InvalidCastException.
            return ArrayConversions.d7B(bitmap.ToArray()).AsBGRA32Array();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static nNo ToVectorImage32(this object bitmap)
        {
            // The nNo is built from the same BGRA32 array that ToArrayBGRA32 returns.
            return new nNo(bitmap.ToArrayBGRA32());
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static PN8 ToImageRGB8(this object bitmap)
        {
            return new PN8((d5J<byte>[,])bitmap.ToArrayRGB8());
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static gUO<byte>[,] ConvertImageToBGRA32(this object imageObject)
        {
            // Starts as null so the finally can tell whether Lock was ever reached.
            BitmapData bitmapData = null;
            gUO<byte>[,] result;
            try
            {
                bitmapData = ((Eto.Drawing.Bitmap)imageObject).Lock();
                var bits = bitmapData.BitsPerPixel;
                if (bits == 8)
                {
                    // The palette is read from the native bitmap, not from the locked data, while
                    // the lock is held.
                    var palette = imageObject.GetBitmapColorPalette();
                    // Each pixel's index trn selects a palette entry whose Bb, Gb and Rb go to
                    // qrN, Arl and qrR, with Wri fixed at 255 so indexed pixels come out opaque;
                    // for example, an entry with Rb=200, Gb=100, Bb=50 gives qrN=50, Arl=100,
                    // qrR=200, Wri=255.
                    var convertFunc = new pwF<GrayPixel<byte>, gUO<byte>>((GrayPixel<byte> value, ref gUO<byte> cvresult) =>
                        {
                            //Bgra32 FCC "BGRA" 4 Blue, Green, Red, and Alpha data values (Byte)
                            cvresult.qrN = (byte)palette[value.trn].Bb;
                            cvresult.Arl = (byte)palette[value.trn].Gb;
                            cvresult.qrR = (byte)palette[value.trn].Rb;
                            cvresult.Wri = 255;
                        });
                    // OwT.uFb is handed the index array and the conversion delegate and produces
                    // the BGRA32 result.
                    result = OwT.uFb<GrayPixel<byte>, gUO<byte>>(ToPixelArray<GrayPixel<byte>>(bitmapData), convertFunc);
                }
                else if (bits == 24)
                {
                    // 24-bit pixels are converted by ArrayConversions.N7Y and cast, which throws
                    // if the result is not a gUO<byte>[,].
                    result = (gUO<byte>[,])ArrayConversions.N7Y(ToPixelArray<d5J<byte>>(bitmapData));
                }
                else if (bits == 32)
                {
                    // 32-bit data already uses gUO<byte>, but it still passes through d7B and the
                    // same cast.
                    result = (gUO<byte>[,])ArrayConversions.d7B(ToPixelArray<gUO<byte>>(bitmapData));
                }
                else
                {
                    // Other depths are encoded to JPEG bytes, decoded into a new Bitmap and passed
                    // through this method again; the recursion returns once the decoded bitmap
                    // reports 8, 24 or 32 bits. The original lock stays held until the outer
                    // finally.
                    result = new Eto.Drawing.Bitmap(((Eto.Drawing.Bitmap)imageObject).ToByteArray(Eto.Drawing.ImageFormat.Jpeg)).ConvertImageToBGRA32();
                }
            }
            finally
            {
                //Even if bitmapData is null (i.e. if bitmap is null) dispose will not throw
                bitmapData?.Dispose();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetBitsPerPixel(this object bitmap)
        {
            // Null until Lock succeeds, so the finally has nothing to release if the cast or Lock
            // throws.
            BitmapData bitmapData = null;
            int result;
            try
            {
                bitmapData = ((Eto.Drawing.Bitmap)bitmap).Lock();
                // Read inside the try so the lock is released right after the value is taken.
                result = bitmapData.BitsPerPixel;
            }
            finally
            {
                //Even if bitmapData is null (i.e. if bitmap is null) dispose will not throw
                bitmapData?.Dispose();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Palette GetBitmapColorPalette(this object bitmap)
        {
            var result = new Palette();
            // Uses the native WPF WriteableBitmap behind the Eto widget; if ControlObject is not a
            // WriteableBitmap, 'as' yields null and reading Palette throws NullReferenceException.
            using (var colors = (((Eto.Widget)bitmap).ControlObject as WriteableBitmap).Palette.Colors.GetEnumerator())
            {
                while (colors.MoveNext())
                {
                    var pcol = (System.Windows.Media.Color)colors.Current;
                    // Channels are scaled from 0–255 to 0–1 floats with alpha fixed at 1, e.g.
                    // R=51 gives 0.2; entries are added in enumeration order, so palette indexes
                    // match the native ones.
                    result.Add(new Color((float)pcol.R / 255.0f, (float)pcol.G / 255.0f, (float)pcol.B / 255.0f, 1.0f));
                }
            }
            return result;
        }

        /// <summary>
        /// Creates an Eto.Drawing.Bitmap from an image block
        /// </summary>
        /// <param name="imageBlock">Image block.</param>
        /// <param name="format">Pixel format of the created bitmap. Uses the native format by default (999)</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Eto.Drawing.Bitmap CreateBitmap(object imageBlock, Eto.Drawing.PixelFormat format)
        {
            // The bitmap takes its width and height from the block, so the copy below sees
            // matching dimensions.
            Eto.Drawing.Bitmap b = new Eto.Drawing.Bitmap(((COO)imageBlock).Width, ((COO)imageBlock).Height, format);
            BitmapData bmpData = null;
            try
            {
                bmpData = b.Lock();
                // Copies Height rows from the block into the locked bitmap memory, using the
                // block's Stride as the source pitch and ScanWidth as the destination pitch.
                Xwx.YFM(((COO)imageBlock).ImageData, bmpData.Data, ((COO)imageBlock).Stride, bmpData.ScanWidth, ((COO)imageBlock).Height);
            }
            finally
            {
                //Even if bmpData is null (e.g. if there is no image data) it won't throw
                bmpData?.Dispose();
            }
            // ToIndexedImageBlock is called only for the format value 999 that the indexed helpers
            // pass, and only after the lock has been released.
            if (format == (Eto.Drawing.PixelFormat)999)
                b.ToIndexedImageBlock();
            return b;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap ToBitmapIndexed8(this rOG<GrayPixel<byte>> imageblock)
        {
            // The three ToBitmap helpers differ only in the format they hand to CreateBitmap.
            return CreateBitmap(imageblock, (Eto.Drawing.PixelFormat)999);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap ToBitmapRGB8(this rOG<d5J<byte>> imageblock)
        {
            return CreateBitmap(imageblock, Eto.Drawing.PixelFormat.Format24bppRgb);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap ToBitmapBGRA32(this rOG<gUO<byte>> imageblock)
        {
            return CreateBitmap(imageblock, Eto.Drawing.PixelFormat.Format32bppRgba);
        }

        /// <summary>
        /// Converts an array of palette indexes to a bitmap in the native format
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap IndexedArrayToBitmap(this object pixels)
        {
            Eto.Drawing.Bitmap result = null;
            // The block is created before the try, so if AF1 throws there is nothing to dispose;
            // once CreateBitmap has copied the pixels the bitmap no longer needs the block, so it
            // can be disposed.
            rOG<GrayPixel<byte>> imageBlock = BBD.AF1<GrayPixel<byte>>(pixels);
            try
            {
                result = CreateBitmap(imageBlock, (Eto.Drawing.PixelFormat)999);
            }
            finally
            {
                imageBlock?.Dispose();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap RGB8ArrayToBitmap(this object pixels)
        {
            Eto.Drawing.Bitmap result = null;
            // Same pattern as IndexedArrayToBitmap, with d5J<byte> elements and a 24bpp bitmap.
            rOG<d5J<byte>> imageBlock = BBD.AF1<d5J<byte>>(pixels);
            try
            {
                result = CreateBitmap(imageBlock, Eto.Drawing.PixelFormat.Format24bppRgb);
            }
            finally
            {
                imageBlock?.Dispose();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap BGRA32ArrayToBitmap(this object pixels)
        {
            Eto.Drawing.Bitmap result = null;
            // The pixels are cast to gUO<byte>[,] first, so an array of any other type throws
            // InvalidCastException before a block is created.
            rOG<gUO<byte>> imageBlock = BBD.AF1<gUO<byte>>(pixels.AsBGRA32Array());
            try
            {
                result = CreateBitmap(imageBlock, Eto.Drawing.PixelFormat.Format32bppRgba);
            }
            finally
            {
                imageBlock?.Dispose();
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static gUO<byte>[,] AsBGRA32Array(this object array)
        {
            // A plain reference cast with no conversion; any object that is not a gUO<byte>[,]
            // throws InvalidCastException.
            return (gUO<byte>[,])array;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SwapRedBlue(gUO<byte> value, ref gUO<byte> result)
        {
            // qrN and qrR are exchanged while Arl and Wri are copied; for example (qrN=10, Arl=20,
            // qrR=30, Wri=40) becomes (30, 20, 10, 40).
            result.qrN = value.qrR;
            result.Arl = value.Arl;
            result.qrR = value.qrN;
            result.Wri = value.Wri;
        }

        /// <summary>
        /// Creates an Eto.Drawing.Bitmap from an image block, copying the image data row by row
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static Eto.Drawing.Bitmap CreateBitmapRowWise(object imageBlock, Eto.Drawing.PixelFormat format)
        {
            // Same as CreateBitmap, except Lock runs outside the try, so a failing Lock leaves
            // nothing to release.
            Eto.Drawing.Bitmap b = new Eto.Drawing.Bitmap(((COO)imageBlock).Width, ((COO)imageBlock).Height, format);
            BitmapData bmpData = b.Lock();
            try
            {
                // Xwx.tFi also receives Width, besides both row pitches and Height, for the
                // row-by-row copy.
                Xwx.tFi(((COO)imageBlock).ImageData, bmpData.Data, ((COO)imageBlock).Stride, bmpData.ScanWidth, ((COO)imageBlock).Width, ((COO)imageBlock).Height);
            }
            finally
            {
                bmpData?.Dispose();
            }
            // Same marker check as in CreateBitmap, done after the lock is released.
            if (format == (Eto.Drawing.PixelFormat)999)
                b.ToIndexedImageBlock();
            return b;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap ToBitmapIndexed8RowWise(this rOG<GrayPixel<byte>> imageblock)
        {
            // The RowWise helpers mirror the plain ToBitmap helpers but copy through
            // CreateBitmapRowWise.
            return CreateBitmapRowWise(imageblock, (Eto.Drawing.PixelFormat)999);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap ToBitmapRGB8RowWise(this rOG<d5J<byte>> imageblock)
        {
            return CreateBitmapRowWise(imageblock, Eto.Drawing.PixelFormat.Format24bppRgb);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap ToBitmapBGRA32RowWise(this rOG<gUO<byte>> imageblock)
        {
            return CreateBitmapRowWise(imageblock, Eto.Drawing.PixelFormat.Format32bppRgba);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ToIndexedImageBlock(this object imageblock)
        {
        }
    }
}
