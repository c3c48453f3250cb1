/*
 * Defines generic grayscale, HSV and RGB pixel structs, plus extension methods that turn 2-D pixel
 * arrays from one pixel layout or element type into another. The As... methods pass a source
 * object and a source/target pixel type pair to PixelArrayExtensions.ToPixelArray. The named
 * colour conversions wrap a static per-pixel method, such as GrayPixel<byte>.CopyToRgb or
 * HsvPixel<byte>.ToRgb, in a StructTransformHandler and hand it to ArrayConverter, with an IntRect
 * in the ...WithContext forms. Per-pixel methods fill a caller-supplied target struct by ref
 * instead of returning one. The Coerce... methods test the source's runtime type, pick the
 * matching conversion, and return the array unchanged when it already has the target type.
 */
using System.Runtime.CompilerServices;
namespace Imaging
{
	/// <summary>
	/// Single-channel pixel whose whole content is Value, with implicit conversions to and from the
	/// bare channel type.
	/// </summary>
	public struct GrayPixel<T> : IPixel<T>, IPixelValue where T : struct
	{
		public T Value;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GrayPixel(T value)
		{
			Value = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator T(GrayPixel<T> pixel)
		{
			return pixel.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static implicit operator GrayPixel<T>(T value)
		{
			return new GrayPixel<T>(value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// A Value of 42 prints as "(42)".
			return string.Format("({0})", Value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyToRgb(GrayPixel<T> gray, ref RgbTriple<T> rgb)
		{
			rgb.Blue = gray.Value;
			rgb.Green = gray.Value;
			rgb.Red = gray.Value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CopyToRgba(GrayPixel<byte> gray, ref RgbaColor<byte> rgba)
		{
			rgba.Red = gray.Value;
			rgba.Green = gray.Value;
			rgba.Blue = gray.Value;
			rgba.Alpha = 0xff;
		}
	}

	/// <summary>
	/// Three-channel pixel holding hue, saturation and brightness. Only the byte form has a
	/// conversion to RGB, in ToRgb below.
	/// </summary>
	public struct HsvPixel<T> : IColorModel<T>, IMultiChannel, IPixelValue, IPixel<T> where T : struct
	{
		public T Hue, Saturation, Brightness;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HsvPixel(T hue, T saturation, T brightness)
		{
			Hue = hue;
			Saturation = saturation;
			Brightness = brightness;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("(H = {0}, S = {1}, V = {2})", Hue, Saturation, Brightness);
		}

		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.AggressiveInlining)]
		public static void ToRgb(HsvPixel<byte> hsv, ref RgbTriple<byte> rgb)
		{
			// Zero saturation means no colour, so all three channels take the brightness. The
			// general path would give the same values here, since chroma would be 0 and low,
			// falling and rising would all equal Brightness.
			if(hsv.Saturation == 0)
			{
				rgb.Red = hsv.Brightness;
				rgb.Green = hsv.Brightness;
				rgb.Blue = hsv.Brightness;
			}
			else
			{
				// The byte hue is doubled into degrees, so hues 0..179 cover 0..358 degrees.
				// Sector is the 60-degree slice (0..5 for that range) and offset is the position
				// inside it (0..59). Chroma is Brightness*Saturation, at most 255*255 = 65025,
				// which fits easily in an int.
				int degrees= hsv.Hue * 2,
					sector= degrees/60, offset= degrees%60, chroma= hsv.Brightness* hsv.Saturation;
				// The operators are applied left to right in integer arithmetic, so chroma/255 is
				// truncated before it is scaled by offset/60. Low is the floor channel. Falling
				// drops from Brightness toward low as offset grows, and rising climbs from low
				// toward Brightness.
				byte low= (byte)(hsv.Brightness-chroma/255),
					 falling= (byte)(hsv.Brightness-chroma/255*offset/  60),
					 rising= (byte)(hsv.Brightness-chroma/255*(60-offset)/60);
				// Example: H=15, S=255, V=200 gives degrees=30, sector=0, offset=30 and
				// chroma/255=200. Then low=0 and rising=200-200*30/60=100, so case 0 yields R=200,
				// G=100, B=0. With H=30 instead, sector=1 and offset=0, so falling=200 and the
				// result is R=200, G=200, B=0.
				switch(sector)
				{
				case 0:rgb.Red = hsv.Brightness;rgb.Green = rising;rgb.Blue = low;break;
				case 1:rgb.Red = falling;rgb.Green = hsv.Brightness;rgb.Blue = low;break;
				case 2:rgb.Red = low;rgb.Green = hsv.Brightness;rgb.Blue = rising;break;
				case 3:rgb.Red = low;rgb.Green = falling;rgb.Blue = hsv.Brightness;break;
				case 4:rgb.Red = rising;rgb.Green = low;rgb.Blue = hsv.Brightness;break;
				// Covers sector 5 and also any larger sector. Hues 180..255 give 360..510 degrees
				// and sectors 6..8, and they land here as well.
				default:rgb.Red = hsv.Brightness;rgb.Green = low;rgb.Blue = falling;break;
				}
			}
		}
	}

	/// <summary>
	/// Value-returning wrapper over HsvPixel&lt;byte&gt;.ToRgb for callers that want a result
	/// rather than a ref target.
	/// </summary>
	public static class HsvPixelExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.AggressiveInlining)]
		public static RgbTriple<byte> ToRgbColor(this HsvPixel<byte> hsv)
		{
			RgbTriple<byte> r;
			// A ref argument must be definitely assigned, hence the zeroed struct. ToRgb
			// overwrites all three channels in every branch, so none of the zeros survive.
			r = new RgbTriple<byte> ();
			HsvPixel<byte>.ToRgb(hsv, ref r);
			return r;
		}
	}

	/// <summary>
	/// Three-channel red/green/blue pixel, kept as its own type apart from RgbTriple. The byte form
	/// is copied into an RgbTriple by FromRgb.
	/// </summary>
	public struct RgbPixel<T> : IColorModel<T>, IMultiChannel, IPixelValue, IPixel<T> where T : struct
	{
		public T Red, Green, Blue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RgbPixel(T red, T green, T blue)
		{
			Red = red;
			Green = green;
			Blue = blue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return string.Format("(R = {0}, G = {1}, B = {2})", Red, Green, Blue);
		}

		[MethodImpl(MethodImplOptions.NoInlining|MethodImplOptions.AggressiveInlining)]
		public static void FromRgb(RgbPixel<byte> pixel, ref RgbTriple<byte> rgb)
		{
			rgb.Red = pixel.Red;
			rgb.Green = pixel.Green;
			rgb.Blue = pixel.Blue;
		}
	}
	/// <summary>
	/// Each As...Array&lt;T&gt; reads a source whose channel type is named by the method suffix: no
	/// suffix means byte, then short, int, float or double. It converts that source to channel type
	/// T. Each ...Array pairs with a ...WithContext variant that runs the same per-pixel transform
	/// but also passes a IntRect.
	/// </summary>
	public static class ArrayConversions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<T>[ , ] AsGrayPixelArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<GrayPixel<byte>, GrayPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<T>[ , ] AsGrayPixelShortArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<GrayPixel<short>, GrayPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<T>[ , ] AsGrayPixelIntArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<GrayPixel<int>, GrayPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<T>[ , ] AsGrayPixelFloatArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<GrayPixel<float>, GrayPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<T>[ , ] AsGrayPixelDoubleArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<GrayPixel<double>, GrayPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] GrayToRgbArray(this object source)
		{
			return ArrayConverter.ewO<GrayPixel<byte>, RgbTriple<byte>>(source, new StructTransformHandler<GrayPixel<byte>, RgbTriple<byte>>(GrayPixel<byte>.CopyToRgb));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] GrayToRgbArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<GrayPixel<byte>, RgbTriple<byte>>(source, new StructTransformHandler<GrayPixel<byte>, RgbTriple<byte>>(GrayPixel<byte>.CopyToRgb), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<byte>[ , ] GrayToRgbaArray(this object source)
		{
			return ArrayConverter.ewO<GrayPixel<byte>, RgbaColor<byte>>(source, new StructTransformHandler<GrayPixel<byte>, RgbaColor<byte>>(GrayPixel<byte>.CopyToRgba));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<byte>[ , ] GrayToRgbaArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<GrayPixel<byte>, RgbaColor<byte>>(source, new StructTransformHandler<GrayPixel<byte>, RgbaColor<byte>>(GrayPixel<byte>.CopyToRgba), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<T>[ , ] AsRgbColorArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbTriple<byte>, RgbTriple<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<T>[ , ] AsRgbColorShortArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbTriple<short>, RgbTriple<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<T>[ , ] AsRgbColorIntArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbTriple<int>, RgbTriple<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<T>[ , ] AsRgbColorFloatArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbTriple<float>, RgbTriple<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<T>[ , ] AsRgbColorDoubleArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbTriple<double>, RgbTriple<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<byte>[ , ] RgbToRgbaArray(this object source)
		{
			return ArrayConverter.ewO<RgbTriple<byte>, RgbaColor<byte>>(source, new StructTransformHandler<RgbTriple<byte>, RgbaColor<byte>>(RgbTriple<byte>.ToRgbaOpaque));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<byte>[ , ] RgbToRgbaArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<RgbTriple<byte>, RgbaColor<byte>>(source, new StructTransformHandler<RgbTriple<byte>, RgbaColor<byte>>(RgbTriple<byte>.ToRgbaOpaque), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<byte>[ , ] RgbToGrayArray(this object source)
		{
			return ArrayConverter.ewO<RgbTriple<byte>, GrayPixel<byte>>(source, new StructTransformHandler<RgbTriple<byte>, GrayPixel<byte>>(RgbTriple<byte>.ToGrayscale));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<byte>[ , ] RgbToGrayArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<RgbTriple<byte>, GrayPixel<byte>>(source, new StructTransformHandler<RgbTriple<byte>, GrayPixel<byte>>(RgbTriple<byte>.ToGrayscale), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<byte>[ , ] RgbToHsvArray(this object source)
		{
			return ArrayConverter.ewO<RgbTriple<byte>, HsvPixel<byte>>(source, new StructTransformHandler<RgbTriple<byte>, HsvPixel<byte>>(RgbTriple<byte>.ToHsv));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<byte>[ , ] RgbToHsvArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<RgbTriple<byte>, HsvPixel<byte>>(source, new StructTransformHandler<RgbTriple<byte>, HsvPixel<byte>>(RgbTriple<byte>.ToHsv), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbPixel<T>[ , ] AsRgbPixelArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbPixel<byte>, RgbPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbPixel<T>[ , ] AsRgbPixelShortArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbPixel<short>, RgbPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbPixel<T>[ , ] AsRgbPixelIntArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbPixel<int>, RgbPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbPixel<T>[ , ] AsRgbPixelFloatArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbPixel<float>, RgbPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbPixel<T>[ , ] AsRgbPixelDoubleArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbPixel<double>, RgbPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] RgbPixelToRgbArray(this object source)
		{
			return ArrayConverter.ewO<RgbPixel<byte>, RgbTriple<byte>>(source, new StructTransformHandler<RgbPixel<byte>, RgbTriple<byte>>(RgbPixel<byte>.FromRgb));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] RgbPixelToRgbArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<RgbPixel<byte>, RgbTriple<byte>>(source, new StructTransformHandler<RgbPixel<byte>, RgbTriple<byte>>(RgbPixel<byte>.FromRgb), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<T>[ , ] AsRgbaColorArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbaColor<byte>, RgbaColor<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<T>[ , ] AsRgbaColorShortArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbaColor<short>, RgbaColor<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<T>[ , ] AsRgbaColorIntArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbaColor<int>, RgbaColor<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<T>[ , ] AsRgbaColorFloatArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbaColor<float>, RgbaColor<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<T>[ , ] AsRgbaColorDoubleArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<RgbaColor<double>, RgbaColor<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] RgbaToRgbArray(this object source)
		{
			return ArrayConverter.ewO<RgbaColor<byte>, RgbTriple<byte>>(source, new StructTransformHandler<RgbaColor<byte>, RgbTriple<byte>>(RgbaColor<byte>.CopyToRgb));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] RgbaToRgbArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<RgbaColor<byte>, RgbTriple<byte>>(source, new StructTransformHandler<RgbaColor<byte>, RgbTriple<byte>>(RgbaColor<byte>.CopyToRgb), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<byte>[ , ] RgbaToGrayArray(this object source)
		{
			return ArrayConverter.ewO<RgbaColor<byte>, GrayPixel<byte>>(source, new StructTransformHandler<RgbaColor<byte>, GrayPixel<byte>>(RgbaColor<byte>.ToGrayscale));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<byte>[ , ] RgbaToGrayArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<RgbaColor<byte>, GrayPixel<byte>>(source, new StructTransformHandler<RgbaColor<byte>, GrayPixel<byte>>(RgbaColor<byte>.ToGrayscale), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<T>[ , ] AsHsvPixelArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<HsvPixel<byte>, HsvPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<T>[ , ] AsHsvPixelShortArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<HsvPixel<short>, HsvPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<T>[ , ] AsHsvPixelIntArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<HsvPixel<int>, HsvPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<T>[ , ] AsHsvPixelFloatArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<HsvPixel<float>, HsvPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HsvPixel<T>[ , ] AsHsvPixelDoubleArray<T>(this object source) where T : struct
		{
			return PixelArrayExtensions.ToPixelArray<HsvPixel<double>, HsvPixel<T>>(source);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] HsvToRgbArray(this object source)
		{
			return ArrayConverter.ewO<HsvPixel<byte>, RgbTriple<byte>>(source, new StructTransformHandler<HsvPixel<byte>, RgbTriple<byte>>(HsvPixel<byte>.ToRgb));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] HsvToRgbArrayWithContext(this object source, IntRect context)
		{
			return ArrayConverter.YwW<HsvPixel<byte>, RgbTriple<byte>>(source, new StructTransformHandler<HsvPixel<byte>, RgbTriple<byte>>(HsvPixel<byte>.ToRgb), context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] CoerceToRgbArray(this object source)
		{
			if(source is ArrayBox<GrayPixel<byte>>)
			{
				return (RgbTriple<byte>[ , ])GrayToRgbArray(ArrayUnwrapper.ToArray<GrayPixel<byte>>(source as ArrayBox<GrayPixel<byte>>));
			}

			else
				if(source is ArrayBox<RgbaColor<byte>>)
				{
					return (RgbTriple<byte>[ , ])RgbaToRgbArray(ArrayUnwrapper.ToArray<RgbaColor<byte>>(source as ArrayBox<RgbaColor<byte>>));
				}

				else
					if(source is ArrayBox<RgbTriple<byte>>)
					{
						return ArrayUnwrapper.ToArray<RgbTriple<byte>>(source as ArrayBox<RgbTriple<byte>>);
					}
					else
						return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<byte>[ , ] CoerceToRgbaArray(this object source)
		{
			if(source is ArrayBox<RgbaColor<byte>>)
			{
				return ArrayUnwrapper.ToArray<RgbaColor<byte>>(source as ArrayBox<RgbaColor<byte>>);
			}
			else
				if(source is ArrayBox<RgbTriple<byte>>)
				{
					return (RgbaColor<byte>[ , ])RgbToRgbaArray(ArrayUnwrapper.ToArray<RgbTriple<byte>>(source as ArrayBox<RgbTriple<byte>>));
				}

				else
					if(source is ArrayBox<GrayPixel<byte>>)
					{
						return GrayToRgbaArray(ArrayUnwrapper.ToArray<GrayPixel<byte>>(source as ArrayBox<GrayPixel<byte>>));
					}

					else
						return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<byte>[ , ] CoerceToGrayArray(this object source)
		{
			if(source is ArrayBox<RgbTriple<byte>>)
			{
				return RgbToGrayArray(ArrayUnwrapper.ToArray<RgbTriple<byte>>(source as ArrayBox<RgbTriple<byte>>));
			}
			else
				if(source is ArrayBox<RgbaColor<byte>>)
				{
					return (GrayPixel<byte>[ , ])RgbaToGrayArray(ArrayUnwrapper.ToArray<RgbaColor<byte>>(source as ArrayBox<RgbaColor<byte>>));
				}
				else
					if(source is ArrayBox<GrayPixel<byte>>)
					{
						return ArrayUnwrapper.ToArray<GrayPixel<byte>>(source as ArrayBox<GrayPixel<byte>>);
					}
					else
						return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbTriple<byte>[ , ] CoerceAnyToRgbArray(this object source)
		{
			if(source is RgbTriple<byte>[ , ])
			{
				return source as RgbTriple<byte>[ , ];
			}
			else
				if(source is RgbaColor<byte>[ , ])
				{
					return (RgbTriple<byte>[ , ])RgbaToRgbArray(source as RgbaColor<byte>[ , ]);
				}
				else
					if(source is GrayPixel<byte>[ , ])
					{
						return (RgbTriple<byte>[ , ])GrayToRgbArray(source as GrayPixel<byte>[ , ]);
					}
					else
						return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static RgbaColor<byte>[ , ] CoerceAnyToRgbaArray(this object source)
		{
			if(source is RgbTriple<byte>[ , ])
			{
				return (RgbaColor<byte>[ , ])RgbToRgbaArray(source as RgbTriple<byte>[ , ]);
			}
			else
				if(source is RgbaColor<byte>[ , ])
				{
					return source as RgbaColor<byte>[ , ];
				}
				else
					if(source is GrayPixel<byte>[ , ])
					{
						return (RgbaColor<byte>[ , ])GrayToRgbaArray(source as GrayPixel<byte>[ , ]);
					}
					else
						return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static GrayPixel<byte>[ , ] CoerceAnyToGrayArray(this object source)
		{
			if(source is RgbaColor<byte>[ , ])
			{
				return (GrayPixel<byte>[ , ])RgbaToGrayArray(source as RgbaColor<byte>[ , ]);
			}
			else
				if(source is RgbTriple<byte>[ , ])
				{
					return (GrayPixel<byte>[ , ])RgbToGrayArray(source as RgbTriple<byte>[ , ]);
				}
				else
					if(source is GrayPixel<byte>[ , ])
					{
						return source as GrayPixel<byte>[ , ];
					}
					else
						return null;
		}
	}

}
