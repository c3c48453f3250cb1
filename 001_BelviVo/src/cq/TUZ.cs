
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
        public static void erC(TUZ<T> source, ref Bgr<T> target)
        {
            target.B = source.trn;
            target.G = source.trn;
            target.R = source.trn;
        }

        public static void YrI(TUZ<byte> source, ref Bgra<byte> target)
        {
            // The one value fills all three colour channels.
            target.B =
                target.G =
                target.R = source.trn;
            // The fourth channel is always set to 255, the largest byte value, whatever the source
            // holds.
            target.A = 255;
        }
    }
}
