/*
 * Moves pixels between Eto bitmaps and managed two-dimensional pixel arrays in both directions.
 * Reading locks the bitmap, picks an element type from its bits per pixel (8, 24 or 32), copies
 * the scan lines into a [height, width] array, and releases the lock in a finally block. The BGRA
 * reader also maps 8bpp indices through the bitmap's WPF palette, and it redraws any other format
 * into a 32bpp copy before reading again. Writing creates a bitmap in the requested pixel format,
 * locks it and copies rows from a wrapped ArrayBox into it. Most internal helpers take and return
 * object and cast inside, so a wrong argument type surfaces as an InvalidCastException there.
 */
using System;
using System.Runtime.CompilerServices;

namespace Imaging
{

    /// <summary>
    /// Extension methods here extend object, so they are offered on every value; each one casts its
    /// argument to the Eto bitmap, lock data or raster type it needs.
    /// </summary>
    public static class BitmapConverter
    {
        // columns : X      big X --> right side
        // rows    : Y      big Y --> down side

        // pixel format used as marker for 8bpp palette bitmaps
        const Eto.Drawing.PixelFormat IndexedFormat = (Eto.Drawing.PixelFormat)999;

        // copy locked bitmap data to a 2D array of pixels
        [MethodImpl(MethodImplOptions.NoInlining)]
        static T[,] CopyToArray<T>(object bmpdat) where T : struct, IPixelValue
        {
            // bmpdat must be locked bitmap data whose pixel size matches T; the caller picks T
            // from BitsPerPixel.
            var dat = (Eto.Drawing.BitmapData)bmpdat;
            // Indexed [row, column]: a 640x480 bitmap gives new T[480, 640], read as ary[y, x].
            T[,] ary = new T[dat.Image.Height, dat.Image.Width];
            // The box exposes the array's memory as ImageData with its own Stride and is disposed
            // once the copy is done; the returned array keeps the pixels.
            using (ArrayBox<T> box = ImageFactory.WrapArray<T>(ary))
            {
                // Copies Height rows, stepping the source by ScanWidth and the target by
                // box.Stride, so any padding at the end of bitmap rows is not carried into the
                // array.
                ArrayUnwrapper.CopyRows(dat.Data, box.ImageData, dat.ScanWidth, box.Stride, dat.Image.Height);
            }
            return ary;
        }

        // convert Bitmap to 2D array from locked bitmap data
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Array LockPixelArray(this object bitmap)
        {
            Array result = default;
            // The lock is taken before the try, so if Lock itself throws there is nothing to
            // release.
            Eto.Drawing.BitmapData bmpdat = ((Eto.Drawing.Bitmap)bitmap).Lock();

            try
            {
                // 8bpp data is copied as raw GrayPixel values with no palette lookup; 24 and 32
                // map to RgbTriple and RgbaColor, and e.g. 16bpp throws NotSupportedException.
                int bpp = ReadBitsPerPixel(bmpdat);
                if (bpp == 8)            // mono 8bit
                    result = CopyToArray<GrayPixel<byte>>(bmpdat);
                else if (bpp == 24)
                    result = CopyToArray<RgbTriple<byte>>(bmpdat);
                else if (bpp == 32)
                    result = CopyToArray<RgbaColor<byte>>(bmpdat);
                else
                    throw new NotSupportedException();
            }
            finally
            {
                // Runs on the throwing path too, so an unsupported depth still releases the lock.
                if (bmpdat != null)
                    DisposeObject(bmpdat);
            }
            return result;
        }

        // convert Bitmap to 2D array of RgbTriple<byte>[,]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbTriple<byte>[,] ToGrayscaleArray(this object bitmap)
        {
            // The element type of ary depends on the bitmap depth; CoerceAnyToRgbArray turns
            // whichever array it receives into RgbTriple<byte>[,], despite the method's name.
            object ary = LockPixels(bitmap);
            return ArrayConversions.CoerceAnyToRgbArray(ary);
        }

        // convert Bitmap to 2D array of RgbaColor<byte>[,]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbaColor<byte>[,] ToBgraArray(this object bitmap)
        {
            // Reads at the bitmap's own depth, coerces to RgbaColor, then casts; the cast throws
            // if the coerced result is not RgbaColor<byte>[,].
            object ary = ToStructArray(LockPixels(bitmap));
            return ary.CastToBgraArray();
        }

        // convert Bitmap to PixelImage
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PixelImage ToBgraWrapper(this object bitmap)
        {
            // Goes through ToBgraArray via the forwarder, so the wrapped array carries four
            // channels per pixel.
            return new PixelImage((RgbaColor<byte>[,])ToBgraArrayObject(bitmap));
        }

        // convert Bitmap to RgbImage
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbImage ToGrayscaleWrapper(this object bitmap)
        {
            // Wraps the RgbTriple array from ToGrayscaleArray.
            return new RgbImage((bitmap.ToGrayscaleArray()));
        }

        // convert Bitmap to 2D array of RgbaColor<byte>[,]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbaColor<byte>[,] ReadBitmapAsBgra(this object bitmap)
        {
            // This lock stays held for the whole method, including the redraw fallback below.
            var bmpdat = ((Eto.Drawing.Bitmap)bitmap).Lock();

            try
            {
                // Unlike LockPixelArray, every depth yields RgbaColor here: 24 widens, 32 copies,
                // 8 uses the palette, others are redrawn.
                int bpp = ReadBitsPerPixel(bmpdat);

                // convert Bitmap 24bpp to RgbaColor<byte>[,] format
                if (bpp == 24)
                    return ArrayConversions.RgbToRgbaArray(CopyToArray<RgbTriple<byte>>(bmpdat));

                // convert Bitmap 32bpp to RgbaColor<byte>[,] format
                if (bpp == 32)
                    return (RgbaColor<byte>[,])ToStructArray(CopyToArray<RgbaColor<byte>>(bmpdat));

                // convert Bitmap 8bpp palette to RgbaColor<byte>[,] format
                if (bpp == 8)
                {
                    // Holds the palette for the per-pixel callback below.
                    var rgb_convert = new PaletteMapper();

                    // get palette of bitmap
                    rgb_convert.Palette = (Eto.Drawing.Palette)GetPaletteObject(bitmap);

                    // convert palette index to bgra
                    var mapIndex = new StructTransformHandler<GrayPixel<byte>, RgbaColor<byte>>(rgb_convert.MapIndex);

                    // Receives the copied index array and the mapping delegate and returns the
                    // RgbaColor array.
                    return ArrayConverter.ewO<GrayPixel<byte>, RgbaColor<byte>>(
                        CopyToArray<GrayPixel<byte>>(bmpdat), mapIndex);
                }

                // other formats: draw into a 32bpp bitmap and read again
                var copy = new Eto.Drawing.Bitmap(((Eto.Drawing.Bitmap)bitmap).Size, Eto.Drawing.PixelFormat.Format32bppRgba);
                // Drawing at 0,0 into a same-size 32bpp bitmap converts any source format to four
                // channels.
                using (var graphics = new Eto.Drawing.Graphics(copy))
                    graphics.DrawImage((Eto.Drawing.Bitmap)bitmap, 0, 0);
                // The copy is 32bpp, so this nested read takes the bpp == 32 branch and does not
                // recurse further.
                return (RgbaColor<byte>[,])ReadBitmapAsBgraObject(copy);
            }
            finally
            {
                // Releases the original bitmap's lock after any branch returns or throws.
                if (bmpdat != null)
                    DisposeObject(bmpdat);
            }
        }

        // get bitdepth to bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetBitDepth(this object src)
        {
            int ret = default;
            Eto.Drawing.BitmapData dat = default;

            // Locks the bitmap only to read the depth, e.g. 24 for a Format24bppRgb bitmap.
            dat = (Eto.Drawing.BitmapData)LockBitmap(src);
            try
            {
                ret = ReadBitsPerPixel(dat);
            }
            finally
            {
                // Unlocks even if reading the depth fails.
                if (dat != null)
                    ((IDisposable)dat).Dispose();
            }

            return ret;
        }

        // get palette to bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Palette GetPalette(this object src)
        {
            var plt = new Eto.Drawing.Palette();

            // use WPF by Eto.WPF
            var colors = ((System.Windows.Media.Imaging.BitmapPalette)GetBitmapPalette(
                                    GetControlObject(src) as System.Windows.Media.Imaging.WriteableBitmap))
                                    .Colors.GetEnumerator();
            // The enumerator walks the Colors of the WPF palette in order, so Eto palette index n
            // matches WPF entry n.
            try
            {
                while (colors.MoveNext())
                {
                    // Each WPF color channel is a byte; dividing by 255 gives Eto's 0..1 range,
                    // e.g. R = 128 becomes about 0.502.
                    var pcolor = (System.Windows.Media.Color)colors.Current;
                    // Alpha is fixed at 1, so palette transparency is not carried over.
                    plt.Add(new Eto.Drawing.Color(pcolor.R / 255.0f, pcolor.G / 255.0f, pcolor.B / 255.0f, 1f));
                }
            }
            finally
            {
                // The enumerator is disposed through the IDisposable cast in DisposeObject.
                if (colors != null)
                    DisposeObject(colors);
            }
            return plt;
        }

        // Convert pixel buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Eto.Drawing.Bitmap CreateBitmapFromBuffer(object src,
            Eto.Drawing.PixelFormat pixf)
        {
            Eto.Drawing.Bitmap ret = default;
            Eto.Drawing.BitmapData dat = default;

            // Width and height come from the raster image, so the new bitmap matches the source
            // buffer's size.
            ret = new Eto.Drawing.Bitmap(GetWidth(src), ((IRasterImage)src).Height, pixf);
            dat = (Eto.Drawing.BitmapData)LockBitmap(ret);
            try
            {
                // Copies Height rows from the source at its Stride into the bitmap at its
                // ScanWidth; the argument order is src, dst, src stride, dst stride, height.
                CopyPixels(((IRasterImage)src).ImageData, dat.Data, ((IRasterImage)src).Stride,
                    GetScanWidth(dat), GetHeight(src));
            }
            finally
            {
                if (dat != null)
                    DisposeObject(dat);
            }
            // For the palette marker format the bitmap is passed to Touch, whose body is empty.
            if (pixf == IndexedFormat) //  8bpp palette
                Touch(ret);
            return ret;
        }

        // Convert palette index buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap IndexedToBitmap(this
             ArrayBox<GrayPixel<byte>> pica)
        {
            // Indices are written as 8bpp data under the IndexedFormat marker.
            return CreateBitmapFromBuffer(pica, IndexedFormat);
        }

        // Convert RgbTriple buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap GrayToBitmap(this
            ArrayBox<RgbTriple<byte>> pica)
        {
            return CreateBitmapFromBuffer(pica, Eto.Drawing.PixelFormat.Format24bppRgb);
        }

        // Convert Color array buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap BgraToBitmap(this
            ArrayBox<RgbaColor<byte>> pica)
        {
            return CreateBitmapFromBuffer(pica, Eto.Drawing.PixelFormat.Format32bppRgba);
        }

        // Convert palette index array to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap CreatePaletteBitmap(this object pyr)
        {
            Eto.Drawing.Bitmap ret = null;

            // Wraps the caller's array so its memory can be read through ImageData and Stride.
            var pdat = ImageFactory.WrapArray<GrayPixel<byte>>(pyr);
            try
            {
                // The bitmap is filled by copying, so it does not depend on the box after this
                // returns.
                ret = (Eto.Drawing.Bitmap)CreateBitmapObject(pdat, IndexedFormat);
            }
            finally
            {
                // Disposes the box once the bitmap exists, on success or failure.
                if (pdat != null)
                    ((IDisposable)pdat).Dispose();
            }
            return ret;
        }

        // Convert RgbTriple array to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap CreateGrayBitmap(this object pyr)
        {
            ArrayBox<RgbTriple<byte>> pdat = ImageFactory.WrapArray<RgbTriple<byte>>(pyr);
            try
            {
                // The finally below runs after this return value is computed, so the box is
                // disposed only once the copy is complete.
                return CreateBitmapFromBuffer(pdat,
                    Eto.Drawing.PixelFormat.Format24bppRgb);
            }
            finally
            {
                if (pdat != null)
                    DisposeObject(pdat);
            }
        }

        // Convert RgbaColor array to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap CreateBgraBitmap(this object src)
        {
            Eto.Drawing.Bitmap ret = null;
            ArrayBox<RgbaColor<byte>> dat = default;

            try
            {
                // The array is cast before it is wrapped; a non-RgbaColor array throws here, dat
                // stays null and the finally skips disposal.
                dat = ImageFactory.WrapArray<RgbaColor<byte>>(AsBgraObject(src));
                ret = (Eto.Drawing.Bitmap)CreateBitmapObject(dat,
                    Eto.Drawing.PixelFormat.Format32bppRgba);
            }
            finally
            {
                if (dat != null)
                    DisposeObject(dat);
            }
            return ret;
        }

        // cast from object to bytearray    2D
        [MethodImpl(MethodImplOptions.NoInlining)]
        static RgbaColor<byte>[,] CastToBgraArray(this object ary)
        {
            // A plain cast; a different element type throws InvalidCastException.
            return (RgbaColor<byte>[,])ary;
        }

        // swap red and blue channels from src to dst
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void SwapRedBlue(RgbaColor<byte> src, ref RgbaColor<byte> dst)
        {
            // Swaps the outer channels: src R=10, G=20, B=30, A=40 gives dst R=30, G=20, B=10,
            // A=40.
            dst.Red = src.Blue;
            dst.Green = src.Green;
            dst.Blue = src.Red;
            dst.Alpha = src.Alpha;
        }

        // Convert pixel buffer to Bitmap, copying row by row
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Eto.Drawing.Bitmap WriteBitmap(object src, Eto.Drawing.PixelFormat pixf)
        {
            Eto.Drawing.Bitmap ret = default;
            Eto.Drawing.BitmapData dat = default;

            // Size comes from the raster image, and the lock below gives the bitmap's ScanWidth.
            ret = new Eto.Drawing.Bitmap(GetWidth(src), GetHeight(src), pixf);
            dat = (Eto.Drawing.BitmapData)LockBitmap(ret);
            try
            {
                // Unlike CreateBitmapFromBuffer, this passes Width too, so CopyRowPixels receives
                // the pixel count of each row as well as both strides.
                CopyPixelsWithStride(GetImageData(src), dat.Data,
                    ((IRasterImage)src).Stride, dat.ScanWidth,
                    ((IRasterImage)src).Width, GetHeight(src));
            }
            finally
            {
                if (dat != null)
                    DisposeObject(dat);
            }
            // Same marker check as CreateBitmapFromBuffer, ending in the empty Touch.
            if (pixf == IndexedFormat) //  8bpp palette
                TouchObject(ret);
            return ret;
        }

        // Convert palette index buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap WriteIndexedBitmap(this
             ArrayBox<GrayPixel<byte>> src)
        {
            return WriteBitmap(src, IndexedFormat);
        }

        // Convert RgbTriple buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap WriteGrayBitmap(this
            ArrayBox<RgbTriple<byte>> src)
        {
            return WriteBitmap(src,
                Eto.Drawing.PixelFormat.Format24bppRgb);
        }

        // Convert RgbaColor buffer to Bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Eto.Drawing.Bitmap WriteBgraBitmap(this
            ArrayBox<RgbaColor<byte>> src)
        {
            return WriteBitmap(src,
                Eto.Drawing.PixelFormat.Format32bppRgba);
        }

        // does nothing with the bitmap
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Touch(this object bitmap)
        { }

        // get BitsPerPixel
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int ReadBitsPerPixel(object bmpdat)
        {
            // Accepts only locked BitmapData; other objects throw on the cast.
            return ((Eto.Drawing.BitmapData)bmpdat).BitsPerPixel;
        }

        // dispose resource
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object dsp)
        {
            ((IDisposable)dsp).Dispose();
        }

        // forwarder of LockPixelArray
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LockPixels(object bitmap)
        {
            // Returns whatever array LockPixelArray built, typed as object.
            return LockPixelArray(bitmap);
        }

        // forwarder of CoerceAnyToRgbaArray
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToStructArray(object ary)
        {
            // Output is RgbaColor<byte>[,], which ToBgraArray and ReadBitmapAsBgra then cast.
            return ArrayConversions.CoerceAnyToRgbaArray(ary);  // convert 2D array to array of RgbaColor<byte>
        }

        // forwarder of ToBgraArray
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToBgraArrayObject(object bitmap)
        {
            return ToBgraArray(bitmap);
        }

        // forwarder of GetPalette
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetPaletteObject(object src)
        {
            return GetPalette(src);  // get palette of bitmap
        }

        // forwarder of ToByteArray
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object EncodeToBytes(object src,
            Eto.Drawing.ImageFormat imageFormat)
        {
            // Encodes the bitmap with Eto's ToByteArray in the given image format.
            return ((Eto.Drawing.Bitmap)src).ToByteArray(imageFormat);
        }

        // forwarder of ReadBitmapAsBgra
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ReadBitmapAsBgraObject(object bitmapdat)
        {
            // Used for the second read of the redrawn 32bpp copy.
            return ReadBitmapAsBgra(bitmapdat);
        }

        // forwarder of Lock
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LockBitmap(object dst)
        {
            // The caller owns the returned lock and must dispose it.
            return ((Eto.Drawing.Bitmap)dst).Lock();
        }

        // forwarder of ControlObject
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControlObject(object src)
        {
            // Returns the platform object behind an Eto widget; GetPalette treats it as a WPF
            // WriteableBitmap.
            return ((Eto.Widget)src).ControlObject;
        }

        // forwarder of palette
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetBitmapPalette(object src)
        {
            // Reads the WPF BitmapSource palette.
            return ((System.Windows.Media.Imaging.BitmapSource)src).Palette;
        }

        // forwarder of Width from raster image
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetWidth(object src)
        {
            return ((IRasterImage)src).Width;
        }

        // forwarder of ScanWidth from bitmap data
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetScanWidth(object src)
        {
            // ScanWidth is the byte length of one bitmap row, including any padding.
            return ((Eto.Drawing.BitmapData)src).ScanWidth;
        }

        // forwarder of Height from raster image
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetHeight(object src)
        {
            return ((IRasterImage)src).Height;
        }

        // forwarder of memcpy
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyPixels(IntPtr src, IntPtr dst,
            int srcscanwid, int dstscanwid, int height)
        {
            // Parameter order is source, destination, source stride, destination stride, row
            // count.
            ArrayUnwrapper.CopyRows(src, dst, srcscanwid, dstscanwid, height);
        }

        // forwarder of CreateBitmapFromBuffer
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object CreateBitmapObject(object pica,
            Eto.Drawing.PixelFormat pix)
        {
            return CreateBitmapFromBuffer(pica, pix);
        }

        // forwarder of CastToBgraArray
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object AsBgraObject(object asd)
        {
            // Casts without copying.
            return CastToBgraArray(asd);
        }

        // forwarder of .ImageData
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IntPtr GetImageData(object src)
        {
            return ((IRasterImage)src).ImageData;
        }

        // forwarder of memcpy v2
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CopyPixelsWithStride(IntPtr src, IntPtr dst,
            int srcscanwid, int dstscanwid, int width, int height)
        {
            // Like CopyPixels but also passes the pixel width of each row.
            ArrayUnwrapper.CopyRowPixels(src, dst, srcscanwid, dstscanwid, width, height);
        }

        // forwarder of Touch
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void TouchObject(object wHb)
        {
            Touch(wHb);
        }

        // maps a palette index to a bgra color
        private sealed class PaletteMapper
        {
            // palette used for the lookup
            public Eto.Drawing.Palette Palette = default;

            /// <summary>
            /// Called once per pixel by the palette branch of ReadBitmapAsBgra; Palette must be set
            /// before the first call.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void MapIndex(GrayPixel<byte> paletteindex, ref RgbaColor<byte> bgra)
            {
                // The gray value is used directly as the palette index, 0 to 255.
                var pal = paletteindex.Value;
                // The palette's blue byte goes into Red and its red byte into Blue, e.g. an entry
                // with Rb=200, Bb=10 gives Red=10, Blue=200.
                bgra.Red = (byte)Palette[pal].Bb;
                bgra.Green = (byte)Palette[pal].Gb;
                bgra.Blue = (byte)Palette[pal].Rb;
                // Alpha is always set to 255, whatever the palette entry holds.
                bgra.Alpha = 255;
            }
        }
    }
}
