/*
 * Single-channel pixel that converts implicitly to and from its element type and spreads its one
 * value over the fields of the three- and four-field pixel kinds used by ArrayConversions.
 */
using cb;

namespace cq
{
    public struct GrayPixel<T> :
        EU4<T>
        , BUe
        where T : struct
    {
        public T trn;

        public GrayPixel(T value)
        : this()
        {
            trn = value;
        }

        public static implicit operator T(GrayPixel<T> pixel)
        {
            return pixel.trn;
        }

        public static implicit operator GrayPixel<T>(T value)
        {
            return new GrayPixel<T>(value);
        }

        public override string ToString()
        {
            // Doubled braces are literal, so the value 42 prints as Pixel{42}.
            return string.Format("Pixel{{{0}}}", trn);
        }

        public static void erC(GrayPixel<T> source, ref d5J<T> target)
        {
            target.zrt = source.trn;
            target.hrG = source.trn;
            target.sre = source.trn;
        }

        public static void YrI(GrayPixel<byte> source, ref gUO<byte> target)
        {
            target.qrN =
                target.Arl =
                target.qrR = source.trn;
            // The fourth field is not taken from the source; it is always the byte maximum.
            target.Wri = 255;
        }
    }
}
