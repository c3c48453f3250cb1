/*
 * Extension methods that turn an image or pixel array in one pixel layout into a two-dimensional
 * array in another. The ...To<T> methods change only the channel's numeric type, through G8r.UBI.
 * The named layout conversions wrap a per-pixel method in KK4 and pass it to UKy.q1j, or to
 * UKy.d14 when a Tbt is supplied. The ImageTo... and ArrayTo... dispatchers test their argument's
 * runtime type against the byte layouts S7H, FCA and Gray. They then call the matching conversion
 * or hand the pixels back unconverted, and return null for anything else.
 */
using System.Runtime.CompilerServices;

#pragma warning disable CS1591
#pragma warning disable RCS1090
#pragma warning disable CA1815
#pragma warning disable CA1051
#pragma warning disable IDE1006

namespace nP
{
	public static class ImageExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<T>[,] GrayByteTo<T>(this object image) where T : struct {
			return G8r.UBI<Gray<byte>, Gray<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<T>[,] GrayShortTo<T>(this object image) where T : struct {
			return G8r.UBI<Gray<short>, Gray<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<T>[,] GrayIntTo<T>(this object image) where T : struct {
			return G8r.UBI<Gray<int>, Gray<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<T>[,] GrayFloatTo<T>(this object image) where T : struct {
			return G8r.UBI<Gray<float>, Gray<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<T>[,] GrayDoubleTo<T>(this object image) where T : struct {
			return G8r.UBI<Gray<double>, Gray<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] GrayToQuad(this object image) {
			return UKy.q1j<Gray<byte>, FCA<byte>>(image, new KK4<Gray<byte>, FCA<byte>>(Gray<byte>.ToQuad));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] GrayToQuad(this object image, Tbt options) {
			return UKy.d14<Gray<byte>, FCA<byte>>(image, new KK4<Gray<byte>, FCA<byte>>(Gray<byte>.ToQuad), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<byte>[,] GrayToQuad8(this object image) {
			return UKy.q1j<Gray<byte>, S7H<byte>>(image, new KK4<Gray<byte>, S7H<byte>>(Gray<byte>.ToQuad8));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<byte>[,] GrayToQuad8(this object image, Tbt options) {
			return UKy.d14<Gray<byte>, S7H<byte>>(image, new KK4<Gray<byte>, S7H<byte>>(Gray<byte>.ToQuad8), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<T>[,] QuadByteTo<T>(this object image) where T : struct {
			return G8r.UBI<FCA<byte>, FCA<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<T>[,] QuadShortTo<T>(this object image) where T : struct {
			return G8r.UBI<FCA<short>, FCA<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<T>[,] QuadIntTo<T>(this object image) where T : struct {
			return G8r.UBI<FCA<int>, FCA<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<T>[,] QuadFloatTo<T>(this object image) where T : struct {
			return G8r.UBI<FCA<float>, FCA<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<T>[,] QuadDoubleTo<T>(this object image) where T : struct {
			return G8r.UBI<FCA<double>, FCA<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<byte>[,] QuadToQuad8(this object image) {
			return UKy.q1j<FCA<byte>, S7H<byte>>(image, new KK4<FCA<byte>, S7H<byte>>(FCA<byte>.vde));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<byte>[,] QuadToQuad8(this object image, Tbt options) {
			return UKy.d14<FCA<byte>, S7H<byte>>(image, new KK4<FCA<byte>, S7H<byte>>(FCA<byte>.vde), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<byte>[,] QuadToGray(this object image) {
			return UKy.q1j<FCA<byte>, Gray<byte>>(image, new KK4<FCA<byte>, Gray<byte>>(FCA<byte>.RdV));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<byte>[,] QuadToGray(this object image, Tbt options) {
			return UKy.d14<FCA<byte>, Gray<byte>>(image, new KK4<FCA<byte>, Gray<byte>>(FCA<byte>.RdV), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<byte>[,] QuadToHsv(this object image) {
			return UKy.q1j<FCA<byte>, Hsv<byte>>(image, new KK4<FCA<byte>, Hsv<byte>>(FCA<byte>.MdI));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<byte>[,] QuadToHsv(this object image, Tbt options) {
			return UKy.d14<FCA<byte>, Hsv<byte>>(image, new KK4<FCA<byte>, Hsv<byte>>(FCA<byte>.MdI), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rgb<T>[,] RgbByteTo<T>(this object image) where T : struct {
			return G8r.UBI<Rgb<byte>, Rgb<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rgb<T>[,] RgbShortTo<T>(this object image) where T : struct {
			return G8r.UBI<Rgb<short>, Rgb<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rgb<T>[,] RgbIntTo<T>(this object image) where T : struct {
			return G8r.UBI<Rgb<int>, Rgb<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rgb<T>[,] RgbFloatTo<T>(this object image) where T : struct {
			return G8r.UBI<Rgb<float>, Rgb<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Rgb<T>[,] RgbDoubleTo<T>(this object image) where T : struct {
			return G8r.UBI<Rgb<double>, Rgb<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] RgbToQuad(this object image) {
			return UKy.q1j<Rgb<byte>, FCA<byte>>(image, new KK4<Rgb<byte>, FCA<byte>>(Rgb<byte>.ToQuad));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] RgbToQuad(this object image, Tbt options) {
			return UKy.d14<Rgb<byte>, FCA<byte>>(image, new KK4<Rgb<byte>, FCA<byte>>(Rgb<byte>.ToQuad), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<T>[,] Quad8ByteTo<T>(this object image) where T : struct {
			return G8r.UBI<S7H<byte>, S7H<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<T>[,] Quad8ShortTo<T>(this object image) where T : struct {
			return G8r.UBI<S7H<short>, S7H<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<T>[,] Quad8IntTo<T>(this object image) where T : struct {
			return G8r.UBI<S7H<int>, S7H<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<T>[,] Quad8FloatTo<T>(this object image) where T : struct {
			return G8r.UBI<S7H<float>, S7H<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<T>[,] Quad8DoubleTo<T>(this object image) where T : struct {
			return G8r.UBI<S7H<double>, S7H<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] Quad8ToQuad(this object image) {
			return UKy.q1j<S7H<byte>, FCA<byte>>(image, new KK4<S7H<byte>, FCA<byte>>(S7H<byte>.hv3));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] Quad8ToQuad(this object image, Tbt options) {
			return UKy.d14<S7H<byte>, FCA<byte>>(image, new KK4<S7H<byte>, FCA<byte>>(S7H<byte>.hv3), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<byte>[,] Quad8ToGray(this object image) {
			return UKy.q1j<S7H<byte>, Gray<byte>>(image, new KK4<S7H<byte>, Gray<byte>>(S7H<byte>.Uva));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<byte>[,] Quad8ToGray(this object image, Tbt options) {
			return UKy.d14<S7H<byte>, Gray<byte>>(image, new KK4<S7H<byte>, Gray<byte>>(S7H<byte>.Uva), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<T>[,] HsvByteTo<T>(this object image) where T : struct {
			return G8r.UBI<Hsv<byte>, Hsv<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<T>[,] HsvShortTo<T>(this object image) where T : struct {
			return G8r.UBI<Hsv<short>, Hsv<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<T>[,] HsvIntTo<T>(this object image) where T : struct {
			return G8r.UBI<Hsv<int>, Hsv<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<T>[,] HsvFloatTo<T>(this object image) where T : struct {
			return G8r.UBI<Hsv<float>, Hsv<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Hsv<T>[,] HsvDoubleTo<T>(this object image) where T : struct {
			return G8r.UBI<Hsv<double>, Hsv<T>>(image);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] HsvToQuad(this object image) {
			return UKy.q1j<Hsv<byte>, FCA<byte>>(image, new KK4<Hsv<byte>, FCA<byte>>(Hsv<byte>.ToQuad));
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] HsvToQuad(this object image, Tbt options) {
			return UKy.d14<Hsv<byte>, FCA<byte>>(image, new KK4<Hsv<byte>, FCA<byte>>(Hsv<byte>.ToQuad), options);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] ImageToQuad(this object image) {
			if (image is zHb<S7H<byte>>) {
				return Quad8ToQuad(KKx.n1Y<S7H<byte>>(image as zHb<S7H<byte>>));
			}
			if (image is zHb<FCA<byte>>) {
				return KKx.n1Y<FCA<byte>>(image as zHb<FCA<byte>>);
			}
			if (image is zHb<Gray<byte>>) {
				return GrayToQuad(KKx.n1Y<Gray<byte>>(image as zHb<Gray<byte>>));
			}
			// A null argument and any other zHb element type, including non-byte channels such as
			// zHb<Gray<float>>, reach this point, so callers must check for null.
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<byte>[,] ImageToQuad8(this object image) {
			if (image is zHb<S7H<byte>>) {
				return KKx.n1Y<S7H<byte>>(image as zHb<S7H<byte>>);
			}
			if (image is zHb<FCA<byte>>) {
				return QuadToQuad8(KKx.n1Y<FCA<byte>>(image as zHb<FCA<byte>>));
			}
			if (image is zHb<Gray<byte>>) {
				return GrayToQuad8(KKx.n1Y<Gray<byte>>(image as zHb<Gray<byte>>));
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<byte>[,] ImageToGray(this object image) {
			if (image is zHb<S7H<byte>>) {
				return Quad8ToGray(KKx.n1Y<S7H<byte>>(image as zHb<S7H<byte>>));
			}
			if (image is zHb<FCA<byte>>) {
				return QuadToGray(KKx.n1Y<FCA<byte>>(image as zHb<FCA<byte>>));
			}
			if (image is zHb<Gray<byte>>) {
				return KKx.n1Y<Gray<byte>>(image as zHb<Gray<byte>>);
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static FCA<byte>[,] ArrayToQuad(this object pixels) {
			if (pixels is S7H<byte>[,]) {
				return Quad8ToQuad(pixels);
			}
			if (pixels is FCA<byte>[,]) {
				// The cast hands back the caller's own array, not a copy, so writes to the result
				// also change the input.
				return (FCA<byte>[,])pixels;
			}
			if (pixels is Gray<byte>[,]) {
				return GrayToQuad(pixels);
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static S7H<byte>[,] ArrayToQuad8(this object pixels) {
			// An S7H<byte>[,] comes back as the same instance, so it shares storage with the
			// argument.
			if (pixels is S7H<byte>[,]) {
				return (S7H<byte>[,])pixels;
			}
			if (pixels is FCA<byte>[,]) {
				return QuadToQuad8(pixels);
			}
			if (pixels is Gray<byte>[,]) {
				return GrayToQuad8(pixels);
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Gray<byte>[,] ArrayToGray(this object pixels) {
			if (pixels is S7H<byte>[,]) {
				return Quad8ToGray(pixels);
			}
			if (pixels is FCA<byte>[,]) {
				return QuadToGray(pixels);
			}
			if (pixels is Gray<byte>[,]) {
				return (Gray<byte>[,])pixels;
			}
			// Any other element type, such as Gray<float>[,], or a null argument gives null.
			return null;
		}
	}
}
