/*
 * Extension methods that load images through rfa.Sh9 and write them out either to a named file
 * through rfa.th2 or to byte arrays through Sht. Loading takes an afq mode, and the typed wrappers
 * narrow the rnS result with an as-cast. File writers get a knH value from OnR.s2Y and pass its
 * address to rfa.th2. The object-typed generic writer first converts the input with
 * gbd.l9R<TColor> and disposes that copy once the write returns. Byte-array writers range-check
 * their quality or level argument, build an int array around it and pass that to Sht with a fixed
 * extension string.
 */
using System;
using System.Runtime.CompilerServices;


namespace mp
{
    public static partial class yfY
    {
        /// <summary>
        /// Passes the first element behind the handle returned by rfa.Sh9 to OnR.O2d, together with
        /// a callback that captures the same pointer. When that callback is invoked it releases the
        /// handle through rfa.nWz, but only if the pointer is non-null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] private static unsafe rnS LoadImage(object fileName, afq format)
        {
            knH* handle = rfa.Sh9((string)fileName, format);
            return OnR.O2d(handle[0], delegate (object obj) {
                if (handle != null)
                    rfa.nWz(ref handle);
            });
        }

        /// <summary>
        /// These three wrappers differ only in the afq mode: Unchanged, Grayscale or Color. In Mhe
        /// and yhj the as-cast yields null, not an exception, when the loaded value is not the
        /// requested bnK type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static rnS OhV(this object img) => LoadImage(img, afq.Unchanged);
        [MethodImpl(MethodImplOptions.NoInlining)] public static bnK<OFH<byte>> Mhe(this object img) => (object)LoadImage(img, afq.Grayscale) as bnK<OFH<byte>>;
        [MethodImpl(MethodImplOptions.NoInlining)] public static bnK<z0b<byte>> yhj(this object img) => (object)LoadImage(img, afq.Color) as bnK<z0b<byte>>;

        /// <summary>
        /// Returns false only when OnR.s2Y throws. Any exception from rfa.th2 is not caught and
        /// reaches the caller, so true means both calls returned without throwing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static unsafe bool KhL(object image, object fileName) {
            knH d;
            try
            {
                d = OnR.s2Y(image);
            }
            catch
            {
                return false;
            }
            rfa.th2((string)fileName, &d, IntPtr.Zero);
            return true;
        }

        /// <summary>
        /// Hands the bnK straight to OnR.s2Y without converting it. Because the wrappers below pass
        /// image as object, overload resolution never picks this overload from them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static unsafe void Save<TColor>(this bnK<TColor> image, object fileName) where TColor : struct, L0v
        {
            knH cc = OnR.s2Y(image);
            rfa.th2((string)fileName, &cc, IntPtr.Zero);
        }

        /// <summary>
        /// The converted bnK is disposed when the using block ends. That happens only after rfa.th2
        /// has returned, so the knH copy stays in use no longer than the image it came from.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static unsafe void Save<TColor>(this object image, object fileName) where TColor : struct, L0v
        {
            using (bnK<TColor> img = gbd.l9R<TColor>(image))
            {
                knH cc = OnR.s2Y(img);
                rfa.th2((string)fileName, &cc, IntPtr.Zero);
            }
        }

        /// <summary>
        /// Each writer fixes TColor to one pairing of z0b, OFH or FFS with an element type. Since
        /// image is typed object, every call goes through the converting overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static void Save(this object image, object fileName) => image.Save<z0b<byte>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jos(this object image, object fileName) => image.Save<z0b<sbyte>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jot(this object image, object fileName) => image.Save<z0b<short>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jou(this object image, object fileName) => image.Save<z0b<ushort>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jov(this object image, object fileName) => image.Save<z0b<int>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jow(this object image, object fileName) => image.Save<z0b<float>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jox(this object image, object fileName) => image.Save<z0b<double>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void joy(this object image, object fileName) => image.Save<OFH<byte>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void joz(this object image, object fileName) => image.Save<OFH<sbyte>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpa(this object image, object fileName) => image.Save<OFH<short>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpb(this object image, object fileName) => image.Save<OFH<ushort>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpc(this object image, object fileName) => image.Save<OFH<int>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpd(this object image, object fileName) => image.Save<OFH<float>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpe(this object image, object fileName) => image.Save<OFH<double>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpg(this object image, object fileName) => image.Save<FFS<byte>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jph(this object image, object fileName) => image.Save<FFS<sbyte>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpi(this object image, object fileName) => image.Save<FFS<short>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpj(this object image, object fileName) => image.Save<FFS<ushort>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpl(this object image, object fileName) => image.Save<FFS<int>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpm(this object image, object fileName) => image.Save<FFS<float>>(fileName);
        [MethodImpl(MethodImplOptions.NoInlining)] public static void jpn(this object image, object fileName) => image.Save<FFS<double>>(fileName);

        /// <summary>
        /// The JPEG writers cover only byte and ushort elements for z0b and OFH. The default
        /// quality is 95.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Ehw(this object image, int q = 95) => SaveJpeg<z0b<byte>>(image, q);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] fh7(this object image, int q = 95) => SaveJpeg<OFH<byte>>(image, q);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] mh3(this object image, int q = 95) => SaveJpeg<z0b<ushort>>(image, q);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Mhc(this object image, int q = 95) => SaveJpeg<OFH<ushort>>(image, q);

        /// <summary>
        /// The PNG writers cover byte and ushort elements for z0b, OFH and FFS. The default level
        /// is 3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] yhN(this object image, int cl = 3) => SavePng<z0b<byte>>(image, cl);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] dhJ(this object image, int cl = 3) => SavePng<OFH<byte>>(image, cl);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] XhR(this object image, int cl = 3) => SavePng<FFS<byte>>(image, cl);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] thP(this object image, int cl = 3) => SavePng<z0b<ushort>>(image, cl);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] ShS(this object image, int cl = 3) => SavePng<OFH<ushort>>(image, cl);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Lh4(this object image, int cl = 3) => SavePng<FFS<ushort>>(image, cl);

        /// <summary>
        /// These pass null instead of a parameter array, so ext alone reaches Sht and no extra
        /// settings go with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] HhH(this object image, object ext) => Sht<z0b<byte>>(image, ext, null);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Mh5(this object image, object ext) => Sht<OFH<byte>>(image, ext, null);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] dhU(this object image, object ext) => Sht<FFS<byte>>(image, ext, null);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] phX(this object image, object ext) => Sht<z0b<ushort>>(image, ext, null);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] IhG(this object image, object ext) => Sht<OFH<ushort>>(image, ext, null);
        [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] hhb(this object image, object ext) => Sht<FFS<ushort>>(image, ext, null);

        [MethodImpl(MethodImplOptions.NoInlining)] static byte[] SaveJpeg<TColor>(object image, int q = 95) where TColor : struct, L0v
        {
            // Accepts 0 to 100 inclusive; for example, q = 101 throws before any encoding starts.
            if (q < 0 || q > 100) throw new ArgumentOutOfRangeException(nameof(q));
            // q sits between two fixed values, so only the middle slot changes from call to call.
            int[] parameters = new int[] { 1, q, 0 };
            return Sht<TColor>(image, "<jpeg-extension>", parameters);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] static byte[] SavePng<TColor>(object image, int cl = 3) where TColor : struct, L0v
        {
            // Accepts 0 to 9 inclusive; for example, cl = 10 throws before Sht is called.
            if (cl < 0 || cl > 9) throw new ArgumentOutOfRangeException("cl");
            int[] parameters = new int[] { 16, cl, 0 };
            return Sht<TColor>(image, "<png-extension>", parameters);
        }

        /// <summary>
        /// Pairs Grayscale with OFH&lt;byte&gt; and Color with z0b&lt;byte&gt;, as Mhe and yhj do,
        /// and returns whatever two-dimensional array Ohy produces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] public static OFH<byte>[,] ihZ(this object image) => Ohy<OFH<byte>>(image, afq.Grayscale);
        [MethodImpl(MethodImplOptions.NoInlining)] public static z0b<byte>[,] zhM(this object image) => Ohy<z0b<byte>>(image, afq.Color);
    }
}
