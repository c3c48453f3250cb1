/*
 * Static extension methods that read images from a path into typed wrappers, write typed images
 * back to a path, and encode images into byte arrays. Reading goes through Qkn.UEQ, which yields a
 * native EkA pointer; zko.OM3 wraps the pointed-to value together with a callback that frees that
 * pointer through Qkn.mEg. Writing goes the other way: zko.oMy turns an image into an EkA value,
 * and its address is handed to Qkn.tEZ along with the target path. Encoding validates a quality or
 * compression level, builds an int parameter array and delegates to ftH with a file extension. In
 * each case the Tk6 read mode and the element type are chosen together.
 */
namespace id;

using System;
using System.Runtime.CompilerServices;

public static partial class Ck8
{
    private const int JpegQualityFlag = 1;

    private const int PngCompressionFlag = 16;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static unsafe PkP ReadImage(object a, Tk6 b)
    {
        // The first argument must be a string path, or the cast throws InvalidCastException. A
        // null pointer from the reader is turned into an ArgumentException naming a.
        EkA* c = Qkn.UEQ((string)a, b);
        if (c == null) throw new ArgumentException("The image could not be read.", nameof(a));

        // The struct is dereferenced and passed by value, while the lambda captures the pointer
        // itself so the wrapper can release the native image later; the null check guards the
        // release against a pointer that has already been cleared.
        return zko.OM3(*c, _ =>
        {
            if (c != null) Qkn.mEg(ref c);
        });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static PkP UEG(this object a) => ReadImage(a, Tk6.QvJ);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static nkW<cKo<byte>> tE0(this object a) => ReadImage(a, Tk6.MvE) as nkW<cKo<byte>>;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static nkW<IKM<byte>> MEk(this object a) => ReadImage(a, Tk6.WvA) as nkW<IKM<byte>>;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static unsafe bool KEj(object a, object b)
    {
        EkA c;

        // Only failures while converting a are reported as false. An exception thrown by the write
        // call itself still propagates, and true means only that tEZ returned.
        try
        {
            c = zko.oMy(a);
        }
        catch
        {
            return false;
        }

        // The local c has a fixed address on the stack, so &c can be passed without pinning.
        Qkn.tEZ((string)b, &c, IntPtr.Zero);

        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static unsafe void WriteImage<TData>(this nkW<TData> a, object b) where TData : struct, WGK
    {
        // Unlike WriteAs, the argument is already a wrapper and is converted directly, with no
        // intermediate copy to dispose.
        var c = zko.oMy(a);

        Qkn.tEZ((string)b, &c, IntPtr.Zero);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static unsafe void WriteAs<TData>(this object a, object b) where TData : struct, WGK
    {
        // `using var` keeps c alive until the method returns, so the value d derived from it stays
        // valid through the tEZ call before c is disposed.
        using var c = vjd.EKr<TData>(a);
        var d = zko.oMy(c);

        Qkn.tEZ((string)b, &d, IntPtr.Zero);
    }

    /// <summary>
    /// Each of the following one-liners fixes only the TData used for conversion before writing.
    /// Three families (IKM, cKo, IKW) are each offered for byte, sbyte, short, ushort, int, float
    /// and double.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static void DEz(this object a, object b) => WriteAs<IKM<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Ptm(this object a, object b) => WriteAs<IKM<sbyte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void mtp(this object a, object b) => WriteAs<IKM<short>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Ft4(this object a, object b) => WriteAs<IKM<ushort>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void otD(this object a, object b) => WriteAs<IKM<int>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void ptr(this object a, object b) => WriteAs<IKM<float>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void UtY(this object a, object b) => WriteAs<IKM<double>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void KtS(this object a, object b) => WriteAs<cKo<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Btl(this object a, object b) => WriteAs<cKo<sbyte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Nti(this object a, object b) => WriteAs<cKo<short>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void ltL(this object a, object b) => WriteAs<cKo<ushort>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void QtP(this object a, object b) => WriteAs<cKo<int>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void DtK(this object a, object b) => WriteAs<cKo<float>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void AtM(this object a, object b) => WriteAs<cKo<double>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void etE(this object a, object b) => WriteAs<IKW<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Btt(this object a, object b) => WriteAs<IKW<sbyte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Yte(this object a, object b) => WriteAs<IKW<short>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void ctA(this object a, object b) => WriteAs<IKW<ushort>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void ftx(this object a, object b) => WriteAs<IKW<int>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void Ct6(this object a, object b) => WriteAs<IKW<float>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static void ptn(this object a, object b) => WriteAs<IKW<double>>(a, b);

    /// <summary>
    /// JPEG encoding is exposed only for byte and ushort elements in the IKM and cKo families, with
    /// a default quality of 95.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] BtN(this object a, int b = 95) => EncodeJpeg<IKM<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] rt9(this object a, int b = 95) => EncodeJpeg<cKo<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] ktR(this object a, int b = 95) => EncodeJpeg<IKM<ushort>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Ltv(this object a, int b = 95) => EncodeJpeg<cKo<ushort>>(a, b);

    /// <summary>
    /// PNG encoding covers byte and ushort elements in all three families, with a default
    /// compression level of 3.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] xty(this object a, int b = 3) => EncodePng<IKM<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] bt3(this object a, int b = 3) => EncodePng<cKo<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] GtX(this object a, int b = 3) => EncodePng<IKW<byte>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] EtW(this object a, int b = 3) => EncodePng<IKM<ushort>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] ltO(this object a, int b = 3) => EncodePng<cKo<ushort>>(a, b);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Ht1(this object a, int b = 3) => EncodePng<IKW<ushort>>(a, b);

    /// <summary>
    /// Here b is passed through as the extension, with no parameter array.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] Rta(this object a, object b) => ftH<IKM<byte>>(a, b, null);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] itw(this object a, object b) => ftH<cKo<byte>>(a, b, null);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] XtB(this object a, object b) => ftH<IKW<byte>>(a, b, null);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] QtV(this object a, object b) => ftH<IKM<ushort>>(a, b, null);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] It7(this object a, object b) => ftH<cKo<ushort>>(a, b, null);

    [MethodImpl(MethodImplOptions.NoInlining)] public static byte[] PtI(this object a, object b) => ftH<IKW<ushort>>(a, b, null);

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static byte[] EncodeJpeg<TData>(object a, int b = 95) where TData : struct, WGK
    {
        // Quality is accepted in the inclusive range 0 to 100; for example, 101 throws before any
        // conversion happens.
        if (b is < 0 or > 100) throw new ArgumentOutOfRangeException(nameof(b));

        // With the default of 95 this becomes {1, 95, 0}.
        var c = new int[] { JpegQualityFlag, b, 0 };

        return ftH<TData>(a, ".jpg", c);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static byte[] EncodePng<TData>(object a, int b = 3) where TData : struct, WGK
    {
        // The compression level must be 0 to 9 inclusive.
        if (b is < 0 or > 9) throw new ArgumentOutOfRangeException(nameof(b));

        // With the default of 3 this becomes {16, 3, 0}.
        var c = new int[] { PngCompressionFlag, b, 0 };

        return ftH<TData>(a, ".png", c);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static cKo<byte>[,] xtc(this object a) => ztu<cKo<byte>>(a, Tk6.MvE);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IKM<byte>[,] rtb(this object a) => ztu<IKM<byte>>(a, Tk6.WvA);
}
