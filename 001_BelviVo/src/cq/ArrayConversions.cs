/*
 * Extension methods turn a two-dimensional pixel array, passed in as a plain object, into another
 * pixel layout or element depth. Depth changes within one pixel kind go to
 * PixelDepthConversion.p7K, which is named by its source and target pixel types. Layout changes go
 * to OwT.uFb, or to OwT.jFN when a dGN options value is given, along with a static per-pixel
 * routine from the pixel structs. The switch-based methods at the end accept any of three byte
 * layouts, pass a matching array straight back, and otherwise route through the layout methods
 * above.
 */
using cb;
using System;

namespace cq
{
    public static class ArrayConversions
    {
        /// <summary>
        /// The source is typed as object, so the caller names only the target element type T. The
        /// source element type is fixed by the method, here GrayPixel of Int32, and the methods in
        /// this run of five differ only in that fixed type.
        /// </summary>
        public static GrayPixel<T>[,] r7v<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<GrayPixel<Int32>, GrayPixel<T>>(source);

        public static GrayPixel<T>[,] H7x<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<GrayPixel<Int16>, GrayPixel<T>>(source);

        public static GrayPixel<T>[,] x7e<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<GrayPixel<Byte>, GrayPixel<T>>(source);

        public static GrayPixel<T>[,] l7r<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<GrayPixel<Single>, GrayPixel<T>>(source);

        public static GrayPixel<T>[,] p77<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<GrayPixel<Double>, GrayPixel<T>>(source);

        /// <summary>
        /// Each layout change comes as a pair: the form without options calls OwT.uFb, and the form
        /// with a dGN calls OwT.jFN with the same per-pixel routine. Here that routine is
        /// GrayPixel.erC, which copies the gray value into all three d5J fields.
        /// </summary>
        public static d5J<byte>[,] t7F(this object source)
            => OwT.uFb<GrayPixel<Byte>, d5J<Byte>>(source, GrayPixel<byte>.erC);

        public static d5J<byte>[,] e7d(this object source, dGN options)
            => OwT.jFN<GrayPixel<byte>, d5J<byte>>(source, GrayPixel<byte>.erC, options);

        /// <summary>
        /// Uses GrayPixel.YrI, so every result pixel carries the gray value in three fields and 255
        /// in the fourth.
        /// </summary>
        public static gUO<byte>[,] a79(this object source)
            => OwT.uFb<GrayPixel<Byte>, gUO<byte>>(source, GrayPixel<byte>.YrI);

        public static gUO<byte>[,] g76(this object source, dGN options)
            => OwT.jFN<GrayPixel<byte>, gUO<byte>>(source, GrayPixel<byte>.YrI, options);

        /// <summary>
        /// Follows the same depth-change scheme as the GrayPixel run above, with d5J as both the
        /// source and the target kind.
        /// </summary>
        public static d5J<T>[,] W7u<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<d5J<Byte>, d5J<T>>(source);

        public static d5J<T>[,] r74<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<d5J<Int16>, d5J<T>>(source);

        public static d5J<T>[,] t73<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<d5J<Int32>, d5J<T>>(source);

        public static d5J<T>[,] E7Q<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<d5J<Single>, d5J<T>>(source);

        public static d5J<T>[,] q71<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<d5J<Double>, d5J<T>>(source);

        /// <summary>
        /// Layout changes out of d5J take byte elements; TvB, hvn and DvK are the per-pixel
        /// routines for the gUO, GrayPixel and HsvPixel targets in turn.
        /// </summary>
        public static gUO<byte>[,] N7Y(this object source)
            => OwT.uFb<d5J<Byte>, gUO<byte>>(source, d5J<byte>.TvB);

        public static gUO<byte>[,] b75(this object source, dGN options)
            => OwT.jFN<d5J<byte>, gUO<byte>>(source, d5J<byte>.TvB, options);

        public static GrayPixel<byte>[,] U7q(this object source)
            => OwT.uFb<d5J<Byte>, GrayPixel<byte>>(source, d5J<byte>.hvn);

        public static GrayPixel<byte>[,] u7m(this object source, dGN options)
            => OwT.jFN<d5J<byte>, GrayPixel<byte>>(source, d5J<byte>.hvn, options);

        public static HsvPixel<byte>[,] y7f(this object source)
            => OwT.uFb<d5J<Byte>, HsvPixel<byte>>(source, d5J<byte>.DvK);

        public static HsvPixel<byte>[,] d7J(this object source, dGN options)
            => OwT.jFN<d5J<byte>, HsvPixel<byte>>(source, d5J<byte>.DvK, options);

        /// <summary>
        /// RgbPixel depth changes, with one method per fixed source element type, as in the runs
        /// above.
        /// </summary>
        public static RgbPixel<T>[,] t7j<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<RgbPixel<Byte>, RgbPixel<T>>(source);

        public static RgbPixel<T>[,] h7O<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<RgbPixel<Int16>, RgbPixel<T>>(source);

        public static RgbPixel<T>[,] t7o<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<RgbPixel<Int32>, RgbPixel<T>>(source);

        public static RgbPixel<T>[,] X72<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<RgbPixel<Single>, RgbPixel<T>>(source);

        public static RgbPixel<T>[,] h7Z<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<RgbPixel<Double>, RgbPixel<T>>(source);

        /// <summary>
        /// Takes the same reversed channel order as RgbPixel.b7D.
        /// </summary>
        public static d5J<byte>[,] q7w(this object source)
            => OwT.uFb<RgbPixel<Byte>, d5J<Byte>>(source, RgbPixel<byte>.b7D);

        /// <summary>
        /// Options form of q7w, handing the same b7D routine to OwT.jFN.
        /// </summary>
        public static d5J<byte>[,] c7T(this object source, dGN options)
            => OwT.jFN<RgbPixel<byte>, d5J<byte>>(source, RgbPixel<byte>.b7D, options);

        /// <summary>
        /// gUO depth changes in the same pattern.
        /// </summary>
        public static gUO<T>[,] K78<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<gUO<Byte>, gUO<T>>(source);

        public static gUO<T>[,] y7L<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<gUO<Int16>, gUO<T>>(source);

        public static gUO<T>[,] G7y<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<gUO<Int32>, gUO<T>>(source);

        public static gUO<T>[,] R7k<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<gUO<Single>, gUO<T>>(source);

        public static gUO<T>[,] p7c<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<gUO<Double>, gUO<T>>(source);

        /// <summary>
        /// Out of gUO, ur9 feeds the d5J target and or6 feeds the GrayPixel target, each in a plain
        /// and an options form.
        /// </summary>
        public static d5J<byte>[,] w7U(this object source)
            => OwT.uFb<gUO<Byte>, d5J<byte>>(source, gUO<byte>.ur9);

        public static d5J<byte>[,] I7H(this object source, dGN options)
        => OwT.jFN<gUO<byte>, d5J<byte>>(source, gUO<byte>.ur9, options);

        public static GrayPixel<byte>[,] i7S(this object source)
            => OwT.uFb<gUO<Byte>, GrayPixel<byte>>(source, gUO<byte>.or6);

        public static GrayPixel<byte>[,] q7V(this object source, dGN options)
            => OwT.jFN<gUO<byte>, GrayPixel<byte>>(source, gUO<byte>.or6, options);

        /// <summary>
        /// HsvPixel depth changes in the same pattern.
        /// </summary>
        public static HsvPixel<T>[,] B7a<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<HsvPixel<Byte>, HsvPixel<T>>(source);

        public static HsvPixel<T>[,] w7b<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<HsvPixel<Int16>, HsvPixel<T>>(source);

        public static HsvPixel<T>[,] R7N<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<HsvPixel<Int32>, HsvPixel<T>>(source);

        public static HsvPixel<T>[,] d7l<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<HsvPixel<Single>, HsvPixel<T>>(source);

        public static HsvPixel<T>[,] N7R<T>(this object source)
            where T : struct
            => PixelDepthConversion.p7K<HsvPixel<Double>, HsvPixel<T>>(source);

        /// <summary>
        /// Applies the two-degree hue steps and the sector rules of HsvPixel.CrB to every pixel.
        /// </summary>
        public static d5J<byte>[,] W7i(this object source)
        => OwT.uFb<HsvPixel<Byte>, d5J<Byte>>(source, HsvPixel<byte>.CrB);

        /// <summary>
        /// Options form of W7i, using the same CrB routine.
        /// </summary>
        public static d5J<byte>[,] E7M(this object source, dGN options)
        => OwT.jFN<HsvPixel<byte>, d5J<Byte>>(source, HsvPixel<byte>.CrB, options);

        /// <summary>
        /// Picks a route by the runtime type of source: gUO and GrayPixel byte arrays go through
        /// w7U and t7F. A d5J byte array comes back as the same instance, not a copy, so changes to
        /// the result show in the input. Any other type, including a null source because type
        /// patterns never match null, yields null rather than an exception. y7n behaves the same,
        /// case for case.
        /// </summary>
        public static d5J<byte>[,] L7g(this object source)
        {
            switch (source)
            {
                case gUO<Byte>[,] pixels:
                    return w7U(pixels);
                case GrayPixel<byte>[,] pixels:
                    return t7F(pixels);
                case d5J<byte>[,] pixels:
                    return pixels;
            }

            // Also reached for RgbPixel or HsvPixel arrays and for byte-less depths; none of these
            // get converted here.
            return null;
        }

        /// <summary>
        /// Same shape with gUO of byte as the target: a matching array is returned as is, d5J goes
        /// through N7Y, and GrayPixel goes through a79. d7B gives the same results with its cases
        /// in another order.
        /// </summary>
        public static gUO<byte>[,] e7C(this object source)
        {
            switch (source)
            {
                case gUO<Byte>[,] pixels:
                    return pixels;

                case d5J<byte>[,] pixels:
                    return N7Y(pixels);

                case GrayPixel<byte>[,] pixels:
                    return a79(pixels);
            }

            return null;
        }

        /// <summary>
        /// GrayPixel target: gUO uses i7S and d5J uses U7q; o7s matches this method case for case.
        /// </summary>
        public static GrayPixel<byte>[,] L7I(this object source)
        {
            switch (source)
            {
                case gUO<Byte>[,] pixels:
                    return i7S(pixels);

                case d5J<byte>[,] pixels:
                    return U7q(pixels);

                case GrayPixel<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        /// <summary>
        /// Case order does not change the outcome, because the three struct array types are
        /// disjoint and only one pattern can match.
        /// </summary>
        public static d5J<byte>[,] y7n(this object source)
        {
            switch (source)
            {
                case gUO<byte>[,] pixels:
                    return w7U(pixels);

                case GrayPixel<byte>[,] pixels:
                    return t7F(pixels);

                case d5J<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        public static gUO<byte>[,] d7B(this object source)
        {
            switch (source)
            {
                case d5J<byte>[,] pixels:
                    return N7Y(pixels);

                case GrayPixel<byte>[,] pixels:
                    return a79(pixels);

                case gUO<byte>[,] pixels:
                    return pixels;
            }

            return null;
        }

        public static GrayPixel<byte>[,] o7s(this object source)
        {
            switch (source)
            {
                case d5J<byte>[,] pixels:
                    return U7q(pixels);

                case gUO<byte>[,] pixels:
                    return i7S(pixels);

                case GrayPixel<byte>[,] pixels:
                    return pixels;
            }

            // Callers get null, not an exception, for unhandled input and have to check for it.
            return null;
        }
    }
}
