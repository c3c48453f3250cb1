/*
 * Moves pixel data between Eto.Drawing bitmaps and two-dimensional pixel arrays, in both
 * directions. To read a bitmap, it locks the bitmap and picks an element type from BitsPerPixel: 8
 * gives pgW<byte>, 24 gives qv1<byte> and 32 gives Hvt<byte>. It then copies the locked rows into
 * a new [height, width] array. DHZ goes further and turns every depth into Hvt<byte>, expanding
 * 8-bit images through their palette. To write, it wraps an array or KGt pixel block, creates an
 * Eto bitmap in the matching format, locks it and copies the rows in, releasing each lock and
 * block in a finally block so nothing stays locked when a copy throws.
 */
namespace SOLNOZO
{
    using System.Runtime.CompilerServices;
    using Eto.Drawing;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows;

    /// <summary>
    /// All members are static, and the public ones are extension methods on object or on KGt
    /// blocks, so any object can call them. Each one casts its argument to the type it needs and
    /// throws InvalidCastException when the runtime type does not match.
    /// </summary>
    public static class BitmapConverter
        {

            /// Pixel format value used for 8bit indexed bitmaps.
            private const Eto.Drawing.PixelFormat Format8bppIndexed = (Eto.Drawing.PixelFormat)999;

            /// <summary>
            /// The array is sized [Height, Width], so the first index is the row: a 640 by 480
            /// image gives a [480, 640] array. PixelArray.g3G wraps the array in a disposable block
            /// that exposes ImageData and Stride. nGn.h3x then copies Height rows from the locked
            /// data, given the source ScanWidth and the block's Stride as the two row pitches. The
            /// block is disposed as soon as the copy ends, and the lock passed in stays owned by
            /// the caller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy the locked bitmap data to a new pixel array.
            private static TPixel[,] CopyPixels<TPixel>(object a) where TPixel : struct,PgK {
                var data = (Eto.Drawing.BitmapData)a;

                var pixels = new TPixel[
                    data.Image.Height,
                    data.Image.Width
                    ];

                using (var image_block = PixelArray.g3G<TPixel>(pixels)) {
                    nGn.h3x(
                        data.Data,
                        image_block.ImageData,
                        data.ScanWidth,
                        image_block.Stride,
                        data.Image.Height
                        );
                }

                return pixels;
            }

            /// <summary>
            /// Returns Array because the element type depends on the depth found at run time, so
            /// callers must cast the result. Depths other than 8, 24 and 32 throw
            /// NotSupportedException, and the finally block still releases the lock. Example: a
            /// 24-bit bitmap yields a qv1&lt;byte&gt;[,] sized [height, width].
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy Image to array, pixelformat is based on the color depth of the image, supported is 32bit, 24bit and 8bit.
            public static Array xHh(this object a) {
                Array pixels = null;
                var waHe = (Eto.Drawing.BitmapData)LockBitmap(a);

                try {
                    var bitsPerPixel = GetBitsPerPixel(waHe);

                    switch (bitsPerPixel) {
                        case 8:
                            pixels = CopyPixels<pgW<byte>>(waHe);
                            break;
                        case 24:
                            pixels = CopyPixels<qv1<byte>>(waHe);
                            break;
                        case 32:
                            pixels = CopyPixels<Hvt<byte>>(waHe);
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }
                finally {
                    if (waHe != null) {
                        DisposeObject(waHe);
                    }
                }

                return pixels;
            }

            /// <summary>
            /// Passes whatever array xHh produces to ArrayConversions.Wpe through ToRgbArray, then
            /// casts the result. The cast throws InvalidCastException if Wpe returns any other
            /// array type.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy Image to qv1<byte>[,].
            public static qv1<byte>[,] CHi(this object a) {
                return (qv1<byte>[,])ToRgbArray(
                        xHh(a));
            }

            /// <summary>
            /// Goes through CopyToArray (which calls xHh), then ArrayConversions.BpE through
            /// ToBgraArray, then casts with AsBgraArray. Unlike DHZ, this path has no palette step,
            /// so an 8-bit pgW&lt;byte&gt; array reaches BpE unexpanded.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy Image to Hvt<byte>[,].
            public static Hvt<byte>[,] dH9(this object a) {
                return (Hvt<byte>[,])AsBgraArray(
                    ToBgraArray(
                        CopyToArray(a)));
            }

            /// <summary>
            /// The array comes from dH9 through CopyToBgraArray, so this method handles depths
            /// exactly as that method does.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy Image to PixelImage by way of a Hvt<byte>[,] array.
            public static PixelImage PHB(this object a) {
                return new PixelImage(
                    (Hvt<byte>[,])CopyToBgraArray(a));
            }

            /// <summary>
            /// Holds the lock for the whole conversion. For 8-bit data, the palette read by KHx
            /// goes into a PaletteMapper, whose Map method becomes an XGO delegate that uG6.O3i
            /// applies to each pgW&lt;byte&gt; element. 24-bit and 32-bit data are copied with
            /// CopyPixels and passed to ArrayConversions.Epb and BpE. Any other depth is re-encoded
            /// and converted by a recursive call, which locks its own new bitmap while the outer
            /// lock stays held until this finally block.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Convert any image to Hvt<byte>[,]; images that are not 8bit, 24bit or 32bit are re-encoded first.
            public static Hvt<byte>[,] DHZ(this object a) {
                Hvt<byte>[,] pixels = null;
                var waHe = (Eto.Drawing.BitmapData)LockBitmap(a);

                try {
                    var paletteMapper = new PaletteMapper();
                    int bitsPerPixel = GetBitsPerPixel(waHe);

                    if (bitsPerPixel == 8) {
                        // The palette has to be set before the converter runs, because Map reads
                        // ColorPalette for every pixel.
                        paletteMapper.ColorPalette = (Eto.Drawing.Palette)CreatePalette(a);
                        var converter = new XGO<pgW<byte>, Hvt<byte>>(paletteMapper.Map);
                        pixels = uG6.O3i<pgW<byte>, Hvt<byte>>(
                            CopyPixels<pgW<byte>>(waHe),
                            converter);
                    }
                    else if (bitsPerPixel == 24) {
                        pixels = ArrayConversions.Epb(
                            CopyPixels<qv1<byte>>(waHe));
                    }
                    else if (bitsPerPixel == 32) {
                        pixels = ArrayConversions.BpE(
                            CopyPixels<Hvt<byte>>(waHe));
                    }
                    else {
                        // JPEG has no palette, so the recursive call sees the depth of the decoded
                        // bytes, not the depth of the original image.
                        pixels = DHZ(new Eto.Drawing.Bitmap(
                            (byte[])ToByteArray(a, Eto.Drawing.ImageFormat.Jpeg)));
                    }
                }
                finally {
                    if (waHe != null) {
                        DisposeObject(waHe);
                    }
                }

                return pixels;
            }

            /// <summary>
            /// Locks the bitmap only to read BitsPerPixel, and releases the lock in the finally
            /// block before returning.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Return the bits per pixel of the image.
            public static int nHD(this object a) {
                int returnv;
                var blr = (Eto.Drawing.BitmapData)LockBitmap(a);

                try {
                    returnv = GetBitsPerPixel(blr);
                }
                finally {
                    if (blr != null) {
                        DisposeObject(blr);
                    }
                }

                return returnv;
            }

            /// <summary>
            /// Reads the palette from the platform object behind the Eto widget, which must be a
            /// WPF WriteableBitmap. For any other control object, the as-cast gives null and the
            /// Palette access throws NullReferenceException, and a null Palette makes the Colors
            /// access throw the same way. Each WPF color becomes an Eto color, with channels scaled
            /// from 0–255 down to 0–1 and alpha fixed at 1. For example, R=255, G=0, B=0 becomes
            /// (1, 0, 0, 1) whatever the source alpha was.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Create color palette from image (image must be of indexed color format).
            public static Eto.Drawing.Palette KHx(this object a) {
                var pal = new Eto.Drawing.Palette();

                IEnumerator<global::System.Windows.Media.Color> enumcolors = (
                    GetControlObject(a)
                    as System.Windows.Media.Imaging.WriteableBitmap)
                    .Palette.Colors.GetEnumerator();

                try {
                    // MoveNext works through the non-generic IEnumerator interface, which
                    // IEnumerator<T> inherits, so the loop visits one palette color per step in
                    // palette order.
                    while (MoveNext(enumcolors)) {
                        global::System.Windows.Media.Color clr = enumcolors.Current;
                        ((System.Collections.ObjectModel.Collection<Eto.Drawing.Color>)pal).Add(new Eto.Drawing.Color(clr.R / 255.0F, clr.G / 255.0F, clr.B / 255.0F, 1f));
                    }
                }
                finally {
                    // Disposes the enumerator through the IDisposable that IEnumerator<T>
                    // implements.
                    if (enumcolors != null) {
                        DisposeObject(enumcolors);
                    }
                }

                return pal;
            }

            /// <summary>
            /// Sizes the new bitmap from the GGQ view of a (Width and Height). It copies Height
            /// rows from a's ImageData, passing a's Stride and the locked bitmap's ScanWidth to
            /// nGn.h3x as the two row pitches. The bitmap's lock is released before the indexed
            /// finishing step runs.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy a pixel block to a new Bitmap in the given pixelformat.
            private static global::Eto.Drawing.Bitmap CreateBitmap(object a, Eto.Drawing.PixelFormat pixelformat) {
                var nB = new Eto.Drawing.Bitmap(
                    GetWidth(a),
                    GetHeight(a),
                    pixelformat
                    );

                var clone_block = (Eto.Drawing.BitmapData)LockBitmap(nB);
                try {
                    CopyRows(
                        GetImageData(a),
                        GetData(clone_block),
                        GetStride(a),
                        GetScanWidth(clone_block),
                        GetHeight(a)
                        );
                }
                finally {
                    if (clone_block != null) {
                        DisposeObject(clone_block);
                    }
                }

                if (pixelformat == Format8bppIndexed) {
                    FinishIndexedBitmap(nB);
                }

                return nB;
            }

            /// <summary>
            /// Gives the same result type as hHn, but copies with nGn.h3x through CreateBitmap
            /// rather than with nGn.b3D through CopyToBitmap. The caller keeps ownership of the
            /// block a.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy pixels from the pixel block to a new 8bit indexed Bitmap
            public static Eto.Drawing.Bitmap xHr(this KGt<pgW<byte>> a) {
                return CreateBitmap(
                    a,
                    Format8bppIndexed
                );
            }

            /// <summary>
            /// Same pattern as xHr, with the 24-bit RGB format.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]

            /// Copy pixels from the pixel block to a new 24bit Bitmap
            public static Eto.Drawing.Bitmap KH6(this KGt<qv1<byte>> a) {
                return CreateBitmap(
                    a,
                    Eto.Drawing.PixelFormat.Format24bppRgb
                    );
            }

            /// <summary>
            /// Same pattern as xHr, with the 32-bit RGBA format.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy pixels from the pixel block to a new 32bit Bitmap
            public static Eto.Drawing.Bitmap NHe(this KGt<Hvt<byte>> a) {
                return CreateBitmap(
                    a,
                    Eto.Drawing.PixelFormat.Format32bppRgba
                    );
            }

            /// <summary>
            /// Wraps the caller's array with PixelArray.g3G only for the duration of the copy. The
            /// block is disposed in the finally block whether or not CreateBitmap throws, and any
            /// exception from the copy propagates to the caller.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Convert a pgW<byte> pixel array to an 8bit indexed Bitmap.
            public static Eto.Drawing.Bitmap dHE(this object a) {
                Eto.Drawing.Bitmap nB = null;
                KGt<pgW<byte>> pixelBlock = PixelArray.g3G<pgW<byte>>(a);

                try {
                    nB = CreateBitmap(
                        pixelBlock,
                        Format8bppIndexed
                    );
                }
                finally {
                    if (pixelBlock != null) {
                        DisposeObject(pixelBlock);
                    }
                }

                return nB;
            }

            /// <summary>
            /// Same pattern as dHE with the 24-bit format, reaching CreateBitmap through ToBitmap.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Convert a qv1<byte> pixel array to a 24bit Bitmap.
            public static Eto.Drawing.Bitmap yHu(this object a) {
                Eto.Drawing.Bitmap nB = null;
                KGt<qv1<byte>> pixelBlock = PixelArray.g3G<qv1<byte>>(a);

                try {
                    nB = (Eto.Drawing.Bitmap)ToBitmap(
                        pixelBlock,
                        Eto.Drawing.PixelFormat.Format24bppRgb
                    );
                }
                finally {
                    if (pixelBlock != null) {
                        DisposeObject(pixelBlock);
                    }
                }

                return nB;
            }

            /// <summary>
            /// AsBgraArray casts the argument to Hvt&lt;byte&gt;[,] before any pixel block exists.
            /// A wrong array type therefore throws InvalidCastException with nothing yet to
            /// dispose.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Convert a Hvt<byte> pixel array to a 32bit Bitmap.
            public static Eto.Drawing.Bitmap HHc(this object a) {
                object pixels = AsBgraArray(a);
                Eto.Drawing.Bitmap nB = null;
                KGt<Hvt<byte>> pixelBlock = PixelArray.g3G<Hvt<byte>>(pixels);

                try {
                    nB = (Eto.Drawing.Bitmap)ToBitmap(
                        pixelBlock,
                        Eto.Drawing.PixelFormat.Format32bppRgba
                    );
                }
                finally {
                    if (pixelBlock != null) {
                        DisposeObject(pixelBlock);
                    }
                }

                return nB;
            }

            /// <summary>
            /// A plain reference cast, reached through AsBgraArray, which dH9 and HHc use to type
            /// their arrays.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static Hvt<byte>[,] CastToBgra(this object a) {
                return (Hvt<byte>[,])a;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Swap red and blue.
            private static void SwapRedBlue(Hvt<byte> a, ref Hvt<byte> b) {
                b.fm9 = a.UmZ;
                b.nmB = a.nmB;
                b.UmZ = a.fm9;
                b.QmD = a.QmD;
            }

            /// <summary>
            /// Differs from CreateBitmap only in the copy routine: CopyBlock passes a's Width to
            /// nGn.b3D as well as both row pitches and the height. a must be a GGQ, because
            /// ImageData is read through a direct cast.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy a pixel block to a new Bitmap in the given pixelformat
            private static global::Eto.Drawing.Bitmap CopyToBitmap(object a, Eto.Drawing.PixelFormat pixelformat) {
                var nB = new Eto.Drawing.Bitmap(GetWidth(a), GetHeight(a), pixelformat);
                var lck = (Eto.Drawing.BitmapData)LockBitmap(nB);

                try {
                    CopyBlock(
                        ((GGQ)a).ImageData,
                        GetData(lck),
                        GetStride(a),
                        GetScanWidth(lck),
                        GetWidth(a),
                        GetHeight(a)
                        );
                }
                finally {
                    if (lck != null)
                    {
                        ((System.IDisposable)lck).Dispose();
                    }
                }

                if (pixelformat == Format8bppIndexed) {
                    FinishIndexedBitmap(nB);
                }

                return nB;
            }

            /// <summary>
            /// For callers that already hold a KGt block; the block stays owned by the caller, who
            /// must dispose it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy the pixel block to a new 8bit indexed Bitmap
            public static Eto.Drawing.Bitmap hHn(this KGt<pgW<byte>> a) {
                return CopyToBitmap(a, Format8bppIndexed);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy the pixel block to a new 24bit Bitmap
            public static Eto.Drawing.Bitmap BHz(this KGt<qv1<byte>> a) {
                return CopyToBitmap(a, Eto.Drawing.PixelFormat.Format24bppRgb);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            /// Copy the pixel block to a new 32bit Bitmap
            public static Eto.Drawing.Bitmap NCI(this KGt<Hvt<byte>> a) {
                return CopyToBitmap(a, Eto.Drawing.PixelFormat.Format32bppRgba);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static void xCP(this object a) {
            }

            /// <summary>
            /// Returns the Eto BitmapData lock as object. Every caller casts it back and disposes
            /// it to release the lock.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object LockBitmap(object a) {
                return ((Eto.Drawing.Bitmap)a).Lock();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetBitsPerPixel(object a) {
                return ((Eto.Drawing.BitmapData)a).BitsPerPixel;
            }

            /// <summary>
            /// Throws InvalidCastException if the object is not IDisposable.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void DisposeObject(object a) {
                ((System.IDisposable)a).Dispose();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToRgbArray(object a) {
                return ArrayConversions.Wpe(a);
            }

            /// <summary>
            /// dH9 reaches xHh through this wrapper.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object CopyToArray(object a) {
                return xHh(a);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToBgraArray(object a) {
                return ArrayConversions.BpE(a);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object AsBgraArray(object a) {
                return CastToBgra(a);
            }

            /// <summary>
            /// PHB reaches dH9 through this wrapper.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object CopyToBgraArray(object a) {
                return dH9(a);
            }

            /// <summary>
            /// DHZ reaches KHx through this wrapper.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object CreatePalette(object a) {
                return KHx(a);
            }

            /// <summary>
            /// Encodes the whole bitmap in the requested format with Eto's ToByteArray; DHZ uses
            /// this for its JPEG fallback.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToByteArray(object a, Eto.Drawing.ImageFormat imageformat) {
                return ((Eto.Drawing.Bitmap)a).ToByteArray(imageformat);
            }

            /// <summary>
            /// Exposes the platform object behind an Eto widget; KHx depends on that object being a
            /// WPF WriteableBitmap.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object GetControlObject(object a) {
                return ((Eto.Widget)a).ControlObject;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static bool MoveNext(object a) {
                return ((System.Collections.IEnumerator)a).MoveNext();
            }

            /// <summary>
            /// GetWidth, GetHeight, GetImageData and GetStride expect a GGQ, while GetData and
            /// GetScanWidth expect a locked BitmapData. Passing the wrong kind of object throws
            /// InvalidCastException.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetWidth(object a) {
                return ((GGQ)a).Width;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetHeight(object a) {
                return ((GGQ)a).Height;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static nint GetImageData(object a) {
                return ((GGQ)a).ImageData;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static nint GetData(object a) {
                return ((Eto.Drawing.BitmapData)a).Data;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetStride(object a) {
                return ((GGQ)a).Stride;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static int GetScanWidth(object a) {
                return ((Eto.Drawing.BitmapData)a).ScanWidth;
            }

            /// <summary>
            /// Arguments go in the order source pointer, destination pointer, source row pitch,
            /// destination row pitch, row count, the same order as the direct nGn.h3x call in
            /// CopyPixels.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyRows(nint a, nint b, int c, int d, int e) {
                nGn.h3x(
                    a,
                    b,
                    c,
                    d,
                    e
                );
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void FinishIndexedBitmap(object a) {
                xCP(a);
            }

            /// <summary>
            /// Forwards to CreateBitmap, so yHu and HHc use the nGn.h3x row copy.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static object ToBitmap(object a, Eto.Drawing.PixelFormat b) {
                return CreateBitmap(
                    a,
                    b);
            }

            /// <summary>
            /// Same order as CopyRows, with the pixel width inserted before the row count, as
            /// CopyToBitmap passes it.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal static void CopyBlock(nint a, nint b, int c, int d, int e, int f) {
                nGn.b3D(
                    a,
                    b,
                    c,
                    d,
                    e,
                    f
                );
            }

            /// <summary>
            /// Adapts an Eto palette to the per-pixel callback that XGO wraps, turning a
            /// pgW&lt;byte&gt; palette index into a Hvt&lt;byte&gt; value.
            /// </summary>
            private sealed class PaletteMapper
            {
                /// <summary>
                /// Must be assigned before Map is called; DHZ sets it right after construction.
                /// </summary>
                public global::Eto.Drawing.Palette ColorPalette;

                internal static PaletteMapper instance;

                [MethodImpl(MethodImplOptions.NoInlining)]
                public PaletteMapper () {
                    Initialize();
                }

                /// <summary>
                /// Looks up the palette entry at index cme and writes its Bb, Gb and Rb bytes into
                /// fm9, nmB and UmZ. The Collection indexer throws ArgumentOutOfRangeException when
                /// the index is at or past the palette count, such as index 20 in a 16-color
                /// palette. Example: an entry built by KHx from R=255, G=0, B=0 gives UmZ=255,
                /// nmB=0, fm9=0 and QmD=255.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                internal void Map(pgW<byte> paletteindex, ref Hvt<byte> bgra) {
                    byte index = paletteindex.cme;

                    bgra.fm9 = (byte)((System.Collections.ObjectModel.Collection<Eto.Drawing.Color>)ColorPalette)[(int)index].Bb;
                    bgra.nmB = (byte)((System.Collections.ObjectModel.Collection<Eto.Drawing.Color>)ColorPalette)[(int)index].Gb;
                    bgra.UmZ = (byte)((System.Collections.ObjectModel.Collection<Eto.Drawing.Color>)ColorPalette)[(int)index].Rb;
                    // The palette's own alpha is ignored, so every mapped pixel comes out opaque.
                    bgra.QmD = 255;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static void Initialize() {
                    g3U.X6TCvz();
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static bool HasNoInstance() {
                    return instance == null;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                internal static PaletteMapper GetInstance() {
                    return instance;
                }
            }
        }
}
