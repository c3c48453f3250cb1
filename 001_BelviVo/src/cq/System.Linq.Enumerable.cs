using System;

namespace cq
{
    /// <summary>
    /// Extension methods that convert whole two-dimensional pixel grids. Each method takes an
    /// untyped object and fixes the element type it expects in the call.
    /// </summary>
    public static class RBU
    {
        /// <summary>
        /// Reads the source as a grid of Int32 single-channel pixels and converts each element to
        /// type T.
        /// </summary>
        public static TUZ<T>[,] r7v<T>(this object source)
            where T : struct
            => XBb.p7K<TUZ<Int32>, TUZ<T>>(source);

        public static TUZ<T>[,] H7x<T>(this object source)
            where T : struct
            => XBb.p7K<TUZ<Int16>, TUZ<T>>(source);

        public static TUZ<T>[,] x7e<T>(this object source)
            where T : struct
            => XBb.p7K<TUZ<Byte>, TUZ<T>>(source);

        public static TUZ<T>[,] l7r<T>(this object source)
            where T : struct
            => XBb.p7K<TUZ<Single>, TUZ<T>>(source);

        public static TUZ<T>[,] p77<T>(this object source)
            where T : struct
            => XBb.p7K<TUZ<Double>, TUZ<T>>(source);

        /// <summary>
        /// Converts a byte grey grid to three channels by repeating the value. The overload that
        /// takes options passes them on as they are.
        /// </summary>
        public static Bgr<byte>[,] t7F(this object source)
            => OwT.uFb<TUZ<Byte>, Bgr<Byte>>(source, TUZ<byte>.erC);

        public static Bgr<byte>[,] e7d(this object source, RectangleI options)
            => OwT.jFN<TUZ<byte>, Bgr<byte>>(source, TUZ<byte>.erC, options);

        /// <summary>
        /// The result's fourth channel is 255 for every pixel.
        /// </summary>
        public static Bgra<byte>[,] a79(this object source)
            => OwT.uFb<TUZ<Byte>, Bgra<byte>>(source, TUZ<byte>.YrI);

        public static Bgra<byte>[,] g76(this object source, RectangleI options)
            => OwT.jFN<TUZ<byte>, Bgra<byte>>(source, TUZ<byte>.YrI, options);

        /// <summary>
        /// The source must be a grid of three-channel byte pixels. Only the element's numeric type
        /// changes.
        /// </summary>
        public static Bgr<T>[,] W7u<T>(this object source)
            where T : struct
            => XBb.p7K<Bgr<Byte>, Bgr<T>>(source);

        public static Bgr<T>[,] r74<T>(this object source)
            where T : struct
            => XBb.p7K<Bgr<Int16>, Bgr<T>>(source);

        public static Bgr<T>[,] t73<T>(this object source)
            where T : struct
            => XBb.p7K<Bgr<Int32>, Bgr<T>>(source);

        public static Bgr<T>[,] E7Q<T>(this object source)
            where T : struct
            => XBb.p7K<Bgr<Single>, Bgr<T>>(source);

        public static Bgr<T>[,] q71<T>(this object source)
            where T : struct
            => XBb.p7K<Bgr<Double>, Bgr<T>>(source);

        public static Bgra<byte>[,] N7Y(this object source)
            => OwT.uFb<Bgr<Byte>, Bgra<byte>>(source, Bgr<byte>.TvB);

        public static Bgra<byte>[,] b75(this object source, RectangleI options)
            => OwT.jFN<Bgr<byte>, Bgra<byte>>(source, Bgr<byte>.TvB, options);

        /// <summary>
        /// Reduces three channels to one single-channel byte pixel using d5J's own conversion.
        /// </summary>
        public static TUZ<byte>[,] U7q(this object source)
            => OwT.uFb<Bgr<Byte>, TUZ<byte>>(source, Bgr<byte>.hvn);

        public static TUZ<byte>[,] u7m(this object source, RectangleI options)
            => OwT.jFN<Bgr<byte>, TUZ<byte>>(source, Bgr<byte>.hvn, options);

        /// <summary>
        /// Converts three-channel bytes to hue/saturation/value with d5J's conversion.
        /// </summary>
        public static UUF<byte>[,] y7f(this object source)
            => OwT.uFb<Bgr<Byte>, UUF<byte>>(source, Bgr<byte>.DvK);

        public static UUF<byte>[,] d7J(this object source, RectangleI options)
            => OwT.jFN<Bgr<byte>, UUF<byte>>(source, Bgr<byte>.DvK, options);

        public static BUo<T>[,] t7j<T>(this object source)
            where T : struct
            => XBb.p7K<BUo<Byte>, BUo<T>>(source);

        public static BUo<T>[,] h7O<T>(this object source)
            where T : struct
            => XBb.p7K<BUo<Int16>, BUo<T>>(source);

        public static BUo<T>[,] t7o<T>(this object source)
            where T : struct
            => XBb.p7K<BUo<Int32>, BUo<T>>(source);

        public static BUo<T>[,] X72<T>(this object source)
            where T : struct
            => XBb.p7K<BUo<Single>, BUo<T>>(source);

        public static BUo<T>[,] h7Z<T>(this object source)
            where T : struct
            => XBb.p7K<BUo<Double>, BUo<T>>(source);

        /// <summary>
        /// Takes the same reversed channel order as BUo.b7D.
        /// </summary>
        public static Bgr<byte>[,] q7w(this object source)
            => OwT.uFb<BUo<Byte>, Bgr<Byte>>(source, BUo<byte>.b7D);

        public static Bgr<byte>[,] c7T(this object source, RectangleI options)
            => OwT.jFN<BUo<byte>, Bgr<byte>>(source, BUo<byte>.b7D, options);

        public static Bgra<T>[,] K78<T>(this object source)
            where T : struct
            => XBb.p7K<Bgra<Byte>, Bgra<T>>(source);

        public static Bgra<T>[,] y7L<T>(this object source)
            where T : struct
            => XBb.p7K<Bgra<Int16>, Bgra<T>>(source);

        public static Bgra<T>[,] G7y<T>(this object source)
            where T : struct
            => XBb.p7K<Bgra<Int32>, Bgra<T>>(source);

        public static Bgra<T>[,] R7k<T>(this object source)
            where T : struct
            => XBb.p7K<Bgra<Single>, Bgra<T>>(source);

        public static Bgra<T>[,] p7c<T>(this object source)
            where T : struct
            => XBb.p7K<Bgra<Double>, Bgra<T>>(source);

        /// <summary>
        /// Drops the four-channel grid to three channels with gUO's own conversion.
        /// </summary>
        public static Bgr<byte>[,] w7U(this object source)
            => OwT.uFb<Bgra<Byte>, Bgr<byte>>(source, Bgra<byte>.ur9);

        public static Bgr<byte>[,] I7H(this object source, RectangleI options)
        => OwT.jFN<Bgra<byte>, Bgr<byte>>(source, Bgra<byte>.ur9, options);

        public static TUZ<byte>[,] i7S(this object source)
            => OwT.uFb<Bgra<Byte>, TUZ<byte>>(source, Bgra<byte>.or6);

        public static TUZ<byte>[,] q7V(this object source, RectangleI options)
            => OwT.jFN<Bgra<byte>, TUZ<byte>>(source, Bgra<byte>.or6, options);

        public static UUF<T>[,] B7a<T>(this object source)
            where T : struct
            => XBb.p7K<UUF<Byte>, UUF<T>>(source);

        public static UUF<T>[,] w7b<T>(this object source)
            where T : struct
            => XBb.p7K<UUF<Int16>, UUF<T>>(source);

        public static UUF<T>[,] R7N<T>(this object source)
            where T : struct
            => XBb.p7K<UUF<Int32>, UUF<T>>(source);

        public static UUF<T>[,] d7l<T>(this object source)
            where T : struct
            => XBb.p7K<UUF<Single>, UUF<T>>(source);

        public static UUF<T>[,] N7R<T>(this object source)
            where T : struct
            => XBb.p7K<UUF<Double>, UUF<T>>(source);

        /// <summary>
        /// Applies the two-degree hue steps and the sector rules of UUF.CrB to every pixel.
        /// </summary>
        public static Bgr<byte>[,] W7i(this object source)
        => OwT.uFb<UUF<Byte>, Bgr<Byte>>(source, UUF<byte>.CrB);

        public static Bgr<byte>[,] E7M(this object source, RectangleI options)
        => OwT.jFN<UUF<byte>, Bgr<Byte>>(source, UUF<byte>.CrB, options);

        /// <summary>
        /// Accepts a four-channel, single-channel or three-channel byte grid. Any other type,
        /// including null, returns null.
        /// </summary>
        public static Bgr<byte>[,] L7g(this object source)
        {
            switch (source)
            {
                case Bgra<Byte>[,] pixels:
                    return w7U(pixels);
                case TUZ<byte>[,] pixels:
                    return t7F(pixels);
                // A grid already in the target format comes back as the same array instance, not
                // as a copy.
                case Bgr<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        /// <summary>
        /// Gives back a four-channel byte grid. An input of a type not listed returns null.
        /// </summary>
        public static Bgra<byte>[,] e7C(this object source)
        {
            switch (source)
            {
                // Returns the input array itself, so changes to the result also change the source.
                case Bgra<Byte>[,] pixels:
                    return pixels;

                case Bgr<byte>[,] pixels:
                    return N7Y(pixels);

                case TUZ<byte>[,] pixels:
                    return a79(pixels);
            }

            return null;
        }

        /// <summary>
        /// Gives back a single-channel byte grid. An input of a type not listed returns null.
        /// </summary>
        public static TUZ<byte>[,] L7I(this object source)
        {
            switch (source)
            {
                case Bgra<Byte>[,] pixels:
                    return i7S(pixels);

                case Bgr<byte>[,] pixels:
                    return U7q(pixels);

                // Returns the input array itself, not a copy.
                case TUZ<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        /// <summary>
        /// Does the same work as L7g and checks the same types in the same order.
        /// </summary>
        public static Bgr<byte>[,] y7n(this object source)
        {
            switch (source)
            {
                case Bgra<byte>[,] pixels:
                    return w7U(pixels);

                case TUZ<byte>[,] pixels:
                    return t7F(pixels);

                case Bgr<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        /// <summary>
        /// Does the same work as e7C, but tests the three-channel case first. Only one case can
        /// ever match, so the order does not change the result.
        /// </summary>
        public static Bgra<byte>[,] d7B(this object source)
        {
            switch (source)
            {
                case Bgr<byte>[,] pixels:
                    return N7Y(pixels);

                case TUZ<byte>[,] pixels:
                    return a79(pixels);

                case Bgra<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        /// <summary>
        /// Does the same work as L7I. A same-format input comes back unchanged and an unknown type
        /// returns null.
        /// </summary>
        public static TUZ<byte>[,] o7s(this object source)
        {
            switch (source)
            {
                case Bgr<byte>[,] pixels:
                    return U7q(pixels);

                case Bgra<byte>[,] pixels:
                    return i7S(pixels);

                case TUZ<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }
    }
}
