using cb;

namespace cq
{
    /// <summary>
    /// Single-channel pixel that wraps one value of any struct type and converts implicitly to and
    /// from that type.
    /// </summary>
    public struct TUZ<T> :
        EU4<T>
        , BUe
        where T : struct
    {
        public T trn;

        public TUZ(T value)
        : this()
        {
            trn = value;
        }

        public static implicit operator T(TUZ<T> pixel)
        {
            return pixel.trn;
        }

        public static implicit operator TUZ<T>(T value)
        {
            return new TUZ<T>(value);
        }

        public override string ToString()
        {
            return string.Format("Pixel{{{0}}}", trn);
        }

        /// <summary>
        /// Copies the single value into all three channels, so the result is a grey pixel of the
        /// same intensity.
        /// </summary>
        public static void erC(TUZ<T> source, ref d5J<T> target)
        {
            target.zrt = source.trn;
            target.hrG = source.trn;
            target.sre = source.trn;
        }

        public static void YrI(TUZ<byte> source, ref gUO<byte> target)
        {
            // The one value fills all three colour channels.
            target.qrN =
                target.Arl =
                target.qrR = source.trn;
            // The fourth channel is always set to 255, the largest byte value, whatever the source
            // holds.
            target.Wri = 255;
        }
    }
}
