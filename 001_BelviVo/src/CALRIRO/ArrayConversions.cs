/*
 * Extension methods on object that turn a two-dimensional pixel grid into another grid in three
 * ways. Depth methods keep the pixel format and pass PixelDepthConversion.LEy a fixed source
 * component type plus the caller's T. Format methods wrap a static per-pixel converter in bCA and
 * hand it to ECx.XOb or ECx.kOc, and exist only for byte components. The last six methods test the
 * runtime type of source, unwrap an A2j through Memory.DO1 where needed, and either route to a
 * format method or return the grid as it is. Only those six check the type; the rest rely on the
 * caller passing the matching grid.
 */
using System.Runtime.CompilerServices;

namespace CALRIRO {
    public static class ArrayConversions {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<T>[,] eEo<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<@ref<byte>, @ref<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<T>[,] iE3<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<@ref<short>, @ref<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<T>[,] XEC<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<@ref<int>, @ref<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<T>[,] iE5<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<@ref<float>, @ref<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<T>[,] TEX<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<@ref<double>, @ref<T>>(source); }
        /// <summary>
        /// Format conversions come in pairs. XOb takes no options and kOc takes IntRect, and both get
        /// the same per-pixel converter: a static method that fills a ref result from one source
        /// pixel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] qED(this object source) { return ECx.XOb(source, new bCA<@ref<byte>, uj4<byte>>(@ref<byte>.bQ1)); }
        /// <summary>
        /// Same converter as qED; options is passed to ECx.kOc unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] qEl(this object source, IntRect options) { return ECx.kOc(source, new bCA<@ref<byte>, uj4<byte>>(@ref<byte>.bQ1), options); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<byte>[,] MEY(this object source) { return ECx.XOb(source, new bCA<@ref<byte>, wem<byte>>(@ref<byte>.nQT)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<byte>[,] uEs(this object source, IntRect options) { return ECx.kOc(source, new bCA<@ref<byte>, wem<byte>>(@ref<byte>.nQT), options); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<T>[,] EEI<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<uj4<byte>, uj4<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<T>[,] tEN<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<uj4<short>, uj4<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<T>[,] OE4<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<uj4<int>, uj4<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<T>[,] jEQ<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<uj4<float>, uj4<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<T>[,] XEE<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<uj4<double>, uj4<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<byte>[,] kEO(this object source) { return ECx.XOb(source, new bCA<uj4<byte>, wem<byte>>(uj4<byte>.N4w)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<byte>[,] PE6(this object source, IntRect options) { return ECx.kOc(source, new bCA<uj4<byte>, wem<byte>>(uj4<byte>.N4w), options); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<byte>[,] oER(this object source) { return ECx.XOb(source, new bCA<uj4<byte>, @ref<byte>>(uj4<byte>.r4u)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<byte>[,] sEP(this object source, IntRect options) { return ECx.kOc(source, new bCA<uj4<byte>, @ref<byte>>(uj4<byte>.r4u), options); }
        /// <summary>
        /// uj4&lt;byte&gt; to HsvPixel&lt;byte&gt; through I4y; converting back with EE9 uses eQw,
        /// whose integer divisions truncate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<byte>[,] DEf(this object source) { return ECx.XOb(source, new bCA<uj4<byte>, HsvPixel<byte>>(uj4<byte>.I4y)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<byte>[,] NEJ(this object source, IntRect options) { return ECx.kOc(source, new bCA<uj4<byte>, HsvPixel<byte>>(uj4<byte>.I4y), options); }
        /// <summary>
        /// Depth changes for RgbPixel, split by source component type like the groups above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbPixel<T>[,] zE8<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<RgbPixel<byte>, RgbPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbPixel<T>[,] YES<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<RgbPixel<short>, RgbPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbPixel<T>[,] PEL<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<RgbPixel<int>, RgbPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbPixel<T>[,] YEh<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<RgbPixel<float>, RgbPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RgbPixel<T>[,] IE2<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<RgbPixel<double>, RgbPixel<T>>(source); }
        /// <summary>
        /// RgbPixel&lt;byte&gt; to uj4&lt;byte&gt; through GQm; RgbPixel has no other format method
        /// in this class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] PEA(this object source) { return ECx.XOb(source, new bCA<RgbPixel<byte>, uj4<byte>>(RgbPixel<byte>.GQm)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] jEM(this object source, IntRect options) { return ECx.kOc(source, new bCA<RgbPixel<byte>, uj4<byte>>(RgbPixel<byte>.GQm), options); }
        /// <summary>
        /// Depth changes for wem, split by source component type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<T>[,] aEg<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<wem<byte>, wem<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<T>[,] UEd<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<wem<short>, wem<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<T>[,] VEi<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<wem<int>, wem<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<T>[,] PEt<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<wem<float>, wem<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<T>[,] TE7<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<wem<double>, wem<T>>(source); }
        /// <summary>
        /// wem&lt;byte&gt; to uj4&lt;byte&gt; through lQY; eEF and fEu route their wem case here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] vEK(this object source) { return ECx.XOb(source, new bCA<wem<byte>, uj4<byte>>(wem<byte>.lQY)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] lEj(this object source, IntRect options) { return ECx.kOc(source, new bCA<wem<byte>, uj4<byte>>(wem<byte>.lQY), options); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<byte>[,] mEW(this object source) { return ECx.XOb(source, new bCA<wem<byte>, @ref<byte>>(wem<byte>.kQs)); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<byte>[,] lEH(this object source, IntRect options) { return ECx.kOc(source, new bCA<wem<byte>, @ref<byte>>(wem<byte>.kQs), options); }
        /// <summary>
        /// Depth changes for HsvPixel, split by source component type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<T>[,] vEZ<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<HsvPixel<byte>, HsvPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<T>[,] jEb<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<HsvPixel<short>, HsvPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<T>[,] PEc<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<HsvPixel<int>, HsvPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<T>[,] vEp<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<HsvPixel<float>, HsvPixel<T>>(source); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HsvPixel<T>[,] KEG<T>(this object source)
            where T : struct
            { return PixelDepthConversion.LEy<HsvPixel<double>, HsvPixel<T>>(source); }
        /// <summary>
        /// Uses HsvPixel.eQw, so hue bytes above 179 fall into its default sector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] EE9(this object source) { return ECx.XOb(source, new bCA<HsvPixel<byte>, uj4<byte>>(HsvPixel<byte>.eQw)); }
        /// <summary>
        /// Same as EE9, with options passed on to ECx.kOc.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] DEU(this object source, IntRect options) { return ECx.kOc(source, new bCA<HsvPixel<byte>, uj4<byte>>(HsvPixel<byte>.eQw), options); }
        /// <summary>
        /// Unwraps an A2j of one of three byte formats with Memory.DO1 and converts the grid to
        /// uj4&lt;byte&gt; only when its format differs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] eEF(this object source) {
            // Only the uj4 branch returns DO1's result directly; the other two branches run a
            // full-grid format conversion and return whatever grid ECx.XOb builds.
            if (source is A2j<wem<byte>>) return Memory.DO1<wem<byte>>(source as A2j<wem<byte>>).vEK();
            if (source is A2j<uj4<byte>>) return Memory.DO1<uj4<byte>>(source as A2j<uj4<byte>>);
            if (source is A2j<@ref<byte>>) return Memory.DO1<@ref<byte>>(source as A2j<@ref<byte>>).qED();
            // A null source, or an A2j of any other element type or depth, fails all three is
            // tests and yields null rather than throwing.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<byte>[,] nE1(this object source) {
            // Mirror of eEF with wem<byte> as the target: only the wem branch skips conversion,
            // and the casts on the other branches don't change the returned reference.
            if (source is A2j<wem<byte>>) return Memory.DO1<wem<byte>>(source as A2j<wem<byte>>);
            if (source is A2j<uj4<byte>>) return (wem<byte>[,]) Memory.DO1<uj4<byte>>(source as A2j<uj4<byte>>).kEO();
            if (source is A2j<@ref<byte>>) return (wem<byte>[,]) Memory.DO1<@ref<byte>>(source as A2j<@ref<byte>>).MEY();
            // Null for a null source or an unmatched type, as in eEF.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<byte>[,] CET(this object source) {
            if (source is A2j<wem<byte>>) return (@ref<byte>[,]) Memory.DO1<wem<byte>>(source as A2j<wem<byte>>).mEW();
            if (source is A2j<uj4<byte>>) return (@ref<byte>[,]) Memory.DO1<uj4<byte>>(source as A2j<uj4<byte>>).oER();
            if (source is A2j<@ref<byte>>) return Memory.DO1<@ref<byte>>(source as A2j<@ref<byte>>);
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static uj4<byte>[,] fEu(this object source) {
            if (source is wem<byte>[,]) return (uj4<byte>[,]) ((wem<byte>[,]) source).vEK();
            if (source is @ref<byte>[,]) return (uj4<byte>[,]) ((@ref<byte>[,]) source).qED();
            if (source is uj4<byte>[,]) return (uj4<byte>[,]) source;
            // Any other array type, including grids with non-byte components, or a null source
            // gives null.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static wem<byte>[,] rEw(this object source) {
            if (source is uj4<byte>[,]) return (wem<byte>[,]) ((uj4<byte>[,]) source).kEO();
            if (source is @ref<byte>[,]) return (wem<byte>[,]) ((@ref<byte>[,]) source).MEY();
            if (source is wem<byte>[,]) return (wem<byte>[,]) source;
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static @ref<byte>[,] YEv(this object source) {
            if (source is wem<byte>[,]) return ((wem<byte>[,]) source).mEW();
            if (source is uj4<byte>[,]) return (@ref<byte>[,]) ((uj4<byte>[,]) source).oER();
            if (source is @ref<byte>[,]) return (@ref<byte>[,]) source;
            return null;
        }
    }
}
