/*
 * Defines a four-channel pixel whose fields are stored in blue, green, red, alpha order, plus
 * byte-only helpers that drop alpha, convert to gray through Bgr<byte>, and unpack or pack a
 * 32-bit integer. FromInt splits an int into bytes with BitConverter, and ToInt32 rebuilds it as
 * A<<24 | R<<16 | G<<8 | B, so the two round-trip on a little-endian machine. IsCloseTo compares
 * colors only by their BGR channels and takes a tolerance from the reference's alpha. Each named
 * color property builds a new value on every get.
 */
using System;
using System.Runtime.CompilerServices;

namespace cq
{
    /// <summary>
    /// The four channel fields are its only instance fields, so PixelTypeInfo.Of reports
    /// Bgra&lt;byte&gt; as four byte channels with ElementSize 1 and ByteSize 4.
    /// </summary>
    public struct Bgra<T> : FUL<T>, NU3, BUe, EU4<T> where T : struct
    {
        #region properties and indexers
        public T B;
        public T G;
        public T R;
        public T A;
        #endregion

        #region ctors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bgra(T blue, T green, T red, T alpha)
        {
            B = blue;
            G = green;
            R = red;
            A = alpha;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // Channels print in storage order (B, G, R, A), not in RGBA order.
            return string.Format("pir: [{0}, {1}, {2}, {3}]", new object[] { B, G, R, A });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SameAs(Bgra<T> other)
        {
            // Unlike IsCloseTo, this includes alpha, and each channel is compared with T.Equals,
            // so values must match exactly.
            return A.Equals(other.A) && R.Equals(other.R)
                && G.Equals(other.G) && B.Equals(other.B);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToBgr(Bgra<byte> source, ref Bgr<byte> target)
        {
            target.B = source.B;
            target.G = source.G;
            target.R = source.R;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToGray(Bgra<byte> source, ref GrayPixel<byte> target)
        {
            Bgr<byte> bgr = default;

            // Alpha is dropped first, so two colors that differ only in alpha give the same gray.
            ToBgr(source, ref bgr);
            Bgr<byte>.ConvertToGray(bgr, ref target);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Bgra<byte> FromInt(int value)
        {
            // The byte order follows the machine's endianness. On little-endian, 0x80FF0000 gives
            // bytes {0x00, 0x00, 0xFF, 0x80}, so B=0, G=0, R=255, A=128.
            byte[] bytes = BitConverter.GetBytes(value);
            return new Bgra<byte>(bytes[0], bytes[1], bytes[2], bytes[3]);
        }

        #region Properties
        /// <summary>
        /// Transparent equals default(Bgra&lt;byte&gt;). Every other color here has A=255.
        /// </summary>
        public static Bgra<byte> Transparent { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 0, G = 0, R = 0, A = 0 }; }
        public static Bgra<byte> Black { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 0, G = 0, R = 0, A = 255 }; }
        public static Bgra<byte> White { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 255, G = 255, R = 255, A = 255 }; }
        public static Bgra<byte> Green { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 0, G = 255, R = 0, A = 255 }; }
        public static Bgra<byte> DarkGreen { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 0, G = 128, R = 0, A = 255 }; }
        public static Bgra<byte> Blue { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 255, G = 0, R = 0, A = 255 }; }
        public static Bgra<byte> Red { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 0, G = 0, R = 255, A = 255 }; }
        public static Bgra<byte> LightRed { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 128, G = 128, R = 255, A = 255 }; }
        public static Bgra<byte> Yellow { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 0, G = 255, R = 255, A = 255 }; }
        public static Bgra<byte> LightYellow { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 128, G = 255, R = 255, A = 255 }; }
        public static Bgra<byte> PaleYellow { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 200, G = 255, R = 255, A = 255 }; }
        public static Bgra<byte> Magenta { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 255, G = 0, R = 255, A = 255 }; }
        public static Bgra<byte> LightMagenta { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>() { B = 255, G = 128, R = 255, A = 255 }; }
        public static Bgra<byte> LightGray { [MethodImpl(MethodImplOptions.NoInlining)] get => new Bgra<byte>(221, 221, 221, 255); }
        #endregion
    }

    public static class BgraExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int ToInt32(this Bgra<byte> color)
        {
            int packed = 0;

            // An alpha of 128 or more sets the sign bit, so opaque Red packs to 0xFFFF0000, which
            // is -65536.
            packed |= (color.A & 255) << 24;
            packed |= (color.R & 255) << 16;
            packed |= (color.G & 255) << 8;
            packed |= (color.B & 255);
            return packed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCloseTo(this Bgra<byte> source, Bgra<byte> reference)
        {
            // The reference's alpha sets the tolerance: A=235 gives 20, so a source whose R
            // differs by 21 fails.
            int tolerance = 255 - reference.A;
            // An opaque reference (tolerance 0) or an alpha below 155 (tolerance over 100) needs
            // an exact BGR match. Every other alpha allows a per-channel difference up to the
            // tolerance.
            if (tolerance <= 0 || tolerance > 100) return source.B == reference.B && source.G == reference.G
                && source.R == reference.R;
            // NB: alpha is ignored while comparing
            if (Math.Abs(source.R - reference.R) > tolerance) return false;
            if (Math.Abs(source.G - reference.G) > tolerance) return false;
            if (Math.Abs(source.B - reference.B) > tolerance) return false;
            return true;
        }
    }
}
