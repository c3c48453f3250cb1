/*
 * Converts between Eto bitmaps and two-dimensional pixel arrays indexed by row then column, whose
 * element type follows the bit depth: b14<byte> for 8 bits, D4b<byte> for 24 and L40<byte> for 32.
 * Reading locks the bitmap, allocates a Height by Width array and passes the locked scan data and
 * a CCS.Oku buffer, with both row strides, to DpY.dbI. Writing goes the other way through ToBitmap
 * or FromArray, which create a bitmap of the buffer's size and the requested format. ConvertToBGRA
 * differs from ToArray in that it expands 8-bit palette images into opaque BGRA and falls back to
 * a JPEG round trip for other depths.
 */
using System;
using System.Linq;
using Eto.Drawing;
using SkiaSharp;

namespace Wj {
    public static class BitmapConverter {
        /// <summary>
        /// A cast value outside the named PixelFormat members, used as the format for 8-bit index
        /// buffers.
        /// </summary>
        const PixelFormat IndexedFormat = (PixelFormat)999;

        #region Bitmap ⇒ Array
        /// <summary>
        /// The caller must pass locked BitmapData. The CCS.Oku wrapper is disposed before
        /// returning, so only the managed array outlives this call.
        /// </summary>
        static T[,] ToImageData<T>(object that) where T : struct, Y1h { // BitmapData
            T[,] array = new T[((BitmapData)that).Image.Height, ((BitmapData)that).Image.Width];
            using (var image = CCS.Oku<T>(array)) {
                DpY.dbI(((BitmapData)that).Data, image.ImageData, ((BitmapData)that).ScanWidth, image.Stride, ((BitmapData)that).Image.Height);
            }
            return array;
        }

        public static Array ToArray(this object that){ // Bitmap
            Array array;
            using(var image = ((Bitmap)that).Lock()){
                // The depth picks the element type, so a 24-bit 640×480 image yields a
                // D4b<byte>[480,640]. Any other depth throws, and the using block still releases
                // the lock.
                switch (((BitmapData)image).BitsPerPixel) {
                    case 8: array = ToImageData<b14<byte>>(image); break;
                    case 24: array = ToImageData<D4b<byte>>(image); break;
                    case 32: array = ToImageData<L40<byte>>(image); break;
                    default: throw new NotSupportedException();
                }
            }
            return array;
        }
        #endregion

        public static D4b<byte>[,] ToBGR(this object that){ // Bitmap
            // The cast throws InvalidCastException if H1s.kkc does not return a D4b<byte>[,].
            return (D4b<byte>[,])H1s.kkc(that.ToArray());
        }

        public static L40<byte>[,] ToBGRA(this object that){ // Bitmap
            return AsBGRAArray(H1s.Vkq(that.ToArray()));
        }

        public static PixelImage ToBGRAImage(this object that){ // Bitmap
            return new PixelImage(that.ToBGRA());
        }

        #region Bitmap ⇒ BGRA
        public static L40<byte>[,] ConvertToBGRA(this object that){ // Bitmap
            L40<byte>[,] array;
            using(var image = ((Bitmap)that).Lock()){
                switch (((BitmapData)image).BitsPerPixel) {
                    case 8: {
                        Palette palette = that.ToPalette();
                        // Each palette index becomes the entry's blue, green and red bytes with
                        // alpha fixed at 255, since ToPalette gives every entry full opacity.
                        var convert = new npK<b14<byte>, L40<byte>>((b14<byte> paletteIndex, ref L40<byte> bgra) => {
                            byte index = paletteIndex.Snc;
                            bgra.dQx = (byte)palette[index].Bb;
                            bgra.XQZ = (byte)palette[index].Gb;
                            bgra.KQz = (byte)palette[index].Rb;
                            bgra.MnN = 255;
                        });
                        array = Xp2.Kk2<b14<byte>, L40<byte>>(ToImageData<b14<byte>>(image), convert);
                    }
                    break;
                    case 24: array = H1s.mne(ToImageData<D4b<byte>>(image)); break;
                    case 32: array = (L40<byte>[,])H1s.Vkq(ToImageData<L40<byte>>(image)); break;
                    // Other depths are encoded to JPEG bytes, decoded into a new Bitmap and
                    // converted recursively, so any alpha is dropped and JPEG compression is
                    // applied.
                    default: array = new Bitmap(((Bitmap)that).ToByteArray(ImageFormat.Jpeg)).ConvertToBGRA(); break;
                }
            }
            return array;
        }

        public static int GetBitsPerPixel(this object that){ // Bitmap
            int bitsPerPixel;
            // Locks only to read the depth. The lock is released before returning.
            using(var image = ((Bitmap)that).Lock()){
                bitsPerPixel = ((BitmapData)image).BitsPerPixel;
            }
            return bitsPerPixel;
        }

        /// <summary>
        /// Requires the widget's ControlObject to be a WPF WriteableBitmap; otherwise the as cast
        /// yields null and reading Palette throws. Channels are scaled to 0–1, so a red of 255
        /// becomes 1f, and Eto's Rb/Gb/Bb scale them back to bytes in ConvertToBGRA.
        /// </summary>
        public static Palette ToPalette(this object that){ // Bitmap
            Palette palette = new Palette();
            foreach (System.Windows.Media.Color color in (((Eto.Widget)that).ControlObject as System.Windows.Media.Imaging.WriteableBitmap).Palette.Colors) {
                palette.Add(new Color((float)color.R / 255f, (float)color.G / 255f, (float)color.B / 255f, 1f));
            }
            return palette;
        }
        #endregion

        #region Buffer ⇒ Bitmap
        /// <summary>
        /// Passes the buffer's ImageData, Stride and Height, with the locked bitmap's Data and
        /// ScanWidth, to DpY.dbI. This is the same call ToImageData makes, with source and
        /// destination reversed.
        /// </summary>
        static Bitmap ToBitmap(object that, PixelFormat format) { // zpt
            Bitmap image = new Bitmap(((zpt)that).Width, ((zpt)that).Height, format);
            using (var dest = image.Lock()) {
                DpY.dbI(((zpt)that).ImageData, dest.Data, ((zpt)that).Stride, dest.ScanWidth, ((zpt)that).Height);
            }
            if (format == IndexedFormat) image.Touch();
            return image;
        }

        public static Bitmap ToIndexed(this gp0<b14<byte>> that) {
            return ToBitmap(that, IndexedFormat);
        }

        public static Bitmap ToBGRBitmap(this gp0<D4b<byte>> that) {
            return ToBitmap(that, PixelFormat.Format24bppRgb);
        }

        public static Bitmap ToBGRABitmap(this gp0<L40<byte>> that) {
            return ToBitmap(that, PixelFormat.Format32bppRgba);
        }
        #endregion

        #region Array ⇒ Bitmap
        /// <summary>
        /// The CCS.Oku buffer wraps the array only for the copy and is disposed as soon as ToBitmap
        /// returns.
        /// </summary>
        public static Bitmap GetBitmap(this object that){ // b14<byte>[,]
            Bitmap image = null;
            
            using (var imagebuffer = CCS.Oku<b14<byte>>(that)) {
                image = ToBitmap(imagebuffer, IndexedFormat);
            }
            return image;
        }

        public static Bitmap FromRGBArray(this object that){ // D4b<byte>[,]
            Bitmap image = null;
            using (var imagebuffer = CCS.Oku<D4b<byte>>(that)) {
                image = ToBitmap(imagebuffer, PixelFormat.Format24bppRgb);
            }
            return image;
        }

        public static Bitmap FromRGBAArray(this object that){ // L40<byte>[,]
            Bitmap image = null;
            // AsBGRAArray only casts, so any argument other than an L40<byte>[,] throws
            // InvalidCastException here before a bitmap is created.
            using (var imagebuffer = CCS.Oku<L40<byte>>(AsBGRAArray(that))) {
                image = ToBitmap(imagebuffer, PixelFormat.Format32bppRgba);
            }
            return image;
        }
        #endregion

        static L40<byte>[,] AsBGRAArray(this object that) { // L40<byte>[,]
            return (L40<byte>[,])that;
        }

        static void SwapRedBlue(L40<byte> x, ref L40<byte> y){
            y.dQx = x.KQz;
            y.XQZ = x.XQZ;
            y.KQz = x.dQx;
            y.MnN = x.MnN;
        }

        /// <summary>
        /// Works like ToBitmap, but calls DpY.hbN, which also receives the buffer's Width.
        /// </summary>
        static Bitmap FromArray(object that, PixelFormat format) { // zpt
            Bitmap image = new Bitmap(((zpt)that).Width, ((zpt)that).Height, format);
            using (var dest = image.Lock()) {
                DpY.hbN(((zpt)that).ImageData, dest.Data, ((zpt)that).Stride, dest.ScanWidth,
                    ((zpt)that).Width, ((zpt)that).Height);
            }
            if (format == IndexedFormat) image.Touch();
            return image;
        }

        public static Bitmap ToIndexedBitmap(this gp0<b14<byte>> that) {
            return FromArray(that, IndexedFormat);
        }

        public static Bitmap ToRGBBitmap(this gp0<D4b<byte>> that) {
            return FromArray(that, PixelFormat.Format24bppRgb);
        }

        public static Bitmap ToRGBABitmap(this gp0<L40<byte>> that) {
            return FromArray(that, PixelFormat.Format32bppRgba);
        }

        public static void Touch(this object that){
            ;
        }
    }
}
