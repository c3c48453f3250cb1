/*
 * Converts pixel data from a source image, or a rectangle of it, into a newly allocated
 * two-dimensional array whose element type the caller chooses. W9a builds an hfW rectangle
 * covering the whole image and hands it to s9F. s9F obtains a disposable bnK<TSource> for that
 * region from gbd and passes it to e91. e91 allocates the result array, wraps it as a bnK<TPixel>
 * and calls CopyPixels, which checks that both sides report the same jQy() value and then picks
 * one of twenty-five branches from the sample types that lQd() reports. Every copy routine reads
 * width, height, stride and data pointer through the rnS accessors at the end of the class, so the
 * target must be at least as large as the source.
 */
using System;
namespace mp
{
	/// <summary>
	/// Pixel data extension methods, for ease of use
	/// </summary>
	public static class PixelArrayExtensions
	{
		#region BitmapX

		/// <summary>
		/// The rectangle starts at 0,0 and spans gbd.Width by gbd.L9N of the source, so the whole
		/// image is converted.
		/// </summary>
		public static TPixel[,] W9a<TSource, TPixel>(this object a) where TSource : struct where TPixel : struct
		{
			hfW b = new hfW(0, 0, gbd.Width<TSource>(a), gbd.L9N<TSource>(a));
			return s9F<TSource, TPixel>(a, b);
		}

		/// <summary>
		/// The bnK&lt;TSource&gt; from gbd.S9P is disposed as soon as e91 returns, or when it
		/// throws, so only the returned array outlives the call.
		/// </summary>
		public static TPixel[,] s9F<TSource, TPixel>(this object a, hfW b) where TSource : struct where TPixel : struct
		{
			TPixel[,] c = null;
			using (bnK<TSource> d = gbd.S9P<TSource>(a, b))
			{
				c = e91<TSource, TPixel>(d);
			}
			return c;
		}

		public static TPixel[,] e91<TSource, TPixel>(this bnK<TSource> a) where TSource : struct where TPixel : struct
		{
			// When the generic types match, nothing is copied and the caller gets null instead of
			// an array, so callers of W9a and s9F must handle a null result for same-type
			// requests.
			if (typeof(TSource) == typeof(TPixel))
			{
				return null;
			}

			// The array is indexed [row, column], so a 640-wide, 480-high source gives a
			// TPixel[480, 640]. Its size comes from the source alone, which is why the copy
			// routines take width and height only from the source.
			TPixel[,] b = new TPixel[a.Height, a.Width];
			// gbd.l9R wraps the new array so the routines can write through a data pointer and
			// stride. The wrapper is disposed after the copy, and the array itself is what the
			// method returns.
			using (bnK<TPixel> c = gbd.l9R<TPixel>(b))
			{
				CopyPixels<TSource, TPixel>(a, c);
			}
			return b;
		}

		/// <summary>
		/// Dispatches on the sample types reported by lQd() rather than on TSource and TTarget
		/// directly, so the generic arguments only decide the wrapper types.
		/// </summary>
		private static void CopyPixels<TSource, TTarget>(bnK<TSource> a, bnK<TTarget> b) where TSource : struct where TTarget : struct
		{
			// Channel counts must match because every routine walks the target using the source's
			// channel count. A mismatch is rejected before any pixel is written.
			if (a.ColorInfo.jQy() != b.ColorInfo.jQy())
			{
				throw new NotSupportedException("QoJJURSEASVDRERTVERHACVbWTJCYWJkAF9SMhgmby1icmFjb24AQgBCRCZeJj5AYV9CARcKFzQAKxkpfjAsPH8zYIY1YZE5JQEAJAb6IQ=");
			}

			Type c = a.ColorInfo.lQd();
			Type d = b.ColorInfo.lQd();
			if (c == typeof(byte))
			{
				if (d == typeof(byte))
				{
					// A same-type pair is copied sample for sample without conversion.
					CopySameType(a, b, sizeof(byte));
					return;
				}
				if (d == typeof(short))
				{
					ByteToShort(a, b);
					return;
				}
				if (d == typeof(int))
				{
					ByteToInt(a, b);
					return;
				}
				if (d == typeof(float))
				{
					ByteToFloat(a, b);
					return;
				}
				if (d == typeof(double))
				{
					ByteToDouble(a, b);
					return;
				}
				// A target sample type other than byte, short, int, float or double is rejected,
				// and each source branch below ends the same way.
				throw new NotSupportedException();
			}

			if (c == typeof(short))
			{
				if (d == typeof(byte))
				{
					ShortToByte(a, b);
					return;
				}
				if (d == typeof(short))
				{
					CopySameType(a, b, sizeof(short));
					return;
				}
				if (d == typeof(int))
				{
					ShortToInt(a, b);
					return;
				}
				if (d == typeof(float))
				{
					ShortToFloat(a, b);
					return;
				}
				if (d == typeof(double))
				{
					ShortToDouble(a, b);
					return;
				}
				throw new NotSupportedException();
			}

			if (c == typeof(int))
			{
				if (d == typeof(byte))
				{
					IntToByte(a, b);
					return;
				}
				if (d == typeof(short))
				{
					IntToShort(a, b);
					return;
				}
				if (d == typeof(int))
				{
					CopySameType(a, b, sizeof(int));
					return;
				}
				if (d == typeof(float))
				{
					IntToFloat(a, b);
					return;
				}
				if (d == typeof(double))
				{
					IntToDouble(a, b);
					return;
				}
				throw new NotSupportedException();
			}

			if (c == typeof(float))
			{
				if (d == typeof(byte))
				{
					FloatToByte(a, b);
					return;
				}
				if (d == typeof(short))
				{
					FloatToShort(a, b);
					return;
				}
				if (d == typeof(int))
				{
					FloatToInt(a, b);
					return;
				}
				if (d == typeof(float))
				{
					CopySameType(a, b, sizeof(float));
					return;
				}
				if (d == typeof(double))
				{
					FloatToDouble(a, b);
					return;
				}
				throw new NotSupportedException();
			}

			if (c == typeof(double))
			{
				if (d == typeof(byte))
				{
					DoubleToByte(a, b);
					return;
				}
				if (d == typeof(short))
				{
					DoubleToShort(a, b);
					return;
				}
				if (d == typeof(int))
				{
					DoubleToInt(a, b);
					return;
				}
				if (d == typeof(float))
				{
					DoubleToFloat(a, b);
					return;
				}
				if (d == typeof(double))
				{
					CopySameType(a, b, sizeof(double));
					return;
				}
				throw new NotSupportedException();
			}

			// Reached only when the source sample type is none of the five handled types.
			throw new NotSupportedException();
		}

		/// <summary>
		/// This is a widening copy, since every byte value from 0 to 255 fits exactly in a short.
		/// It makes one pass per channel: pointers start at that channel's offset and x steps by
		/// the channel count, so each pass writes one channel of every pixel in every row.
		/// </summary>
		private static unsafe void ByteToShort(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			// The row length is counted in samples, not pixels or bytes. Width 4 with 3 channels
			// gives 12, and the channel 1 pass then visits x = 1, 4, 7 and 10.
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				// The offset is counted in elements of each pointer's own type, so + channel moves
				// one byte on the source and one short (two bytes) on the target.
				byte* source = (byte*)DataOf(a).ToPointer() + channel;
				short* target = (short*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					// Strides are in bytes and become element steps for each pointer. A source
					// stride of 16 advances 16 bytes, while a target stride of 32 advances 16
					// shorts. Any padding after rowLength in a row is skipped, not copied.
					source += sourceStride / sizeof(byte);
					target += targetStride / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Uses the same per-channel walk as ByteToShort, widening each byte into an int. Only the
		/// pointer types and the element sizes in the stride steps differ.
		/// </summary>
		private static unsafe void ByteToInt(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				byte* source = (byte*)DataOf(a).ToPointer() + channel;
				int* target = (int*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(byte);
					target += targetStride / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Every byte value converts to float exactly, so no rounding occurs.
		/// </summary>
		private static unsafe void ByteToFloat(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				byte* source = (byte*)DataOf(a).ToPointer() + channel;
				float* target = (float*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(byte);
					target += targetStride / sizeof(float);
				}
			}
		}

		private static unsafe void ByteToDouble(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				byte* source = (byte*)DataOf(a).ToPointer() + channel;
				double* target = (double*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(byte);
					target += targetStride / sizeof(double);
				}
			}
		}

		/// <summary>
		/// This is a narrowing copy. In an unchecked context, the C# default, the cast keeps only
		/// the low eight bits, so 300 becomes 44 and -1 becomes 255. Nothing is clamped to 0..255.
		/// </summary>
		private static unsafe void ShortToByte(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				short* source = (short*)DataOf(a).ToPointer() + channel;
				byte* target = (byte*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (byte)source[x];
					}
					source += sourceStride / sizeof(short);
					target += targetStride / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Every short fits exactly in an int, so the values are unchanged.
		/// </summary>
		private static unsafe void ShortToInt(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				short* source = (short*)DataOf(a).ToPointer() + channel;
				int* target = (int*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(short);
					target += targetStride / sizeof(int);
				}
			}
		}

		private static unsafe void ShortToFloat(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				short* source = (short*)DataOf(a).ToPointer() + channel;
				float* target = (float*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(short);
					target += targetStride / sizeof(float);
				}
			}
		}

		private static unsafe void ShortToDouble(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				short* source = (short*)DataOf(a).ToPointer() + channel;
				double* target = (double*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(short);
					target += targetStride / sizeof(double);
				}
			}
		}

		/// <summary>
		/// As in ShortToByte, only the low eight bits of each int survive the cast, so 258 becomes
		/// 2.
		/// </summary>
		private static unsafe void IntToByte(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				int* source = (int*)DataOf(a).ToPointer() + channel;
				byte* target = (byte*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (byte)source[x];
					}
					source += sourceStride / sizeof(int);
					target += targetStride / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Keeps the low sixteen bits of each int, so 70000 becomes 4464 and values inside the
		/// short range pass through unchanged.
		/// </summary>
		private static unsafe void IntToShort(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				int* source = (int*)DataOf(a).ToPointer() + channel;
				short* target = (short*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (short)source[x];
					}
					source += sourceStride / sizeof(int);
					target += targetStride / sizeof(short);
				}
			}
		}

		/// <summary>
		/// A float has a 24-bit significand, so ints larger than 16777216 in magnitude may round,
		/// and 16777217 becomes 16777216.
		/// </summary>
		private static unsafe void IntToFloat(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				int* source = (int*)DataOf(a).ToPointer() + channel;
				float* target = (float*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(int);
					target += targetStride / sizeof(float);
				}
			}
		}

		/// <summary>
		/// Every int fits exactly in a double, so this copy loses nothing.
		/// </summary>
		private static unsafe void IntToDouble(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				int* source = (int*)DataOf(a).ToPointer() + channel;
				double* target = (double*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(int);
					target += targetStride / sizeof(double);
				}
			}
		}

		/// <summary>
		/// The cast truncates toward zero, so 2.9 becomes 2 and -0.5 becomes 0. Values outside
		/// 0..255, and NaN, are not clamped, and C# leaves the result of such an unchecked
		/// conversion unspecified.
		/// </summary>
		private static unsafe void FloatToByte(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				float* source = (float*)DataOf(a).ToPointer() + channel;
				byte* target = (byte*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (byte)source[x];
					}
					source += sourceStride / sizeof(float);
					target += targetStride / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Truncates toward zero as in FloatToByte. Values beyond -32768..32767 give an unspecified
		/// result rather than a clamped one.
		/// </summary>
		private static unsafe void FloatToShort(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				float* source = (float*)DataOf(a).ToPointer() + channel;
				short* target = (short*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (short)source[x];
					}
					source += sourceStride / sizeof(float);
					target += targetStride / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Truncation works as in FloatToByte, and a value such as 1e10, outside the int range,
		/// gives an unspecified result.
		/// </summary>
		private static unsafe void FloatToInt(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				float* source = (float*)DataOf(a).ToPointer() + channel;
				int* target = (int*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (int)source[x];
					}
					source += sourceStride / sizeof(float);
					target += targetStride / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Every float is exactly representable as a double, so the values are unchanged.
		/// </summary>
		private static unsafe void FloatToDouble(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				float* source = (float*)DataOf(a).ToPointer() + channel;
				double* target = (double*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = source[x];
					}
					source += sourceStride / sizeof(float);
					target += targetStride / sizeof(double);
				}
			}
		}

		/// <summary>
		/// Truncates toward zero like FloatToByte, and doubles outside 0..255 are not clamped.
		/// </summary>
		private static unsafe void DoubleToByte(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				double* source = (double*)DataOf(a).ToPointer() + channel;
				byte* target = (byte*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (byte)source[x];
					}
					source += sourceStride / sizeof(double);
					target += targetStride / sizeof(byte);
				}
			}
		}

		private static unsafe void DoubleToShort(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				double* source = (double*)DataOf(a).ToPointer() + channel;
				short* target = (short*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (short)source[x];
					}
					source += sourceStride / sizeof(double);
					target += targetStride / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Truncates toward zero, so 3.99 becomes 3 and -3.99 becomes -3.
		/// </summary>
		private static unsafe void DoubleToInt(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				double* source = (double*)DataOf(a).ToPointer() + channel;
				int* target = (int*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (int)source[x];
					}
					source += sourceStride / sizeof(double);
					target += targetStride / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Each double is rounded to the nearest float, and magnitudes beyond the float range
		/// become infinity.
		/// </summary>
		private static unsafe void DoubleToFloat(object a, object b)
		{
			int channels = ChannelCount(ColorInfoOf(a));
			int rowLength = WidthOf(a) * channels;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			for (int channel = 0; channel < channels; channel++)
			{
				double* source = (double*)DataOf(a).ToPointer() + channel;
				float* target = (float*)DataOf(b).ToPointer() + channel;
				for (int row = 0; row < height; row++)
				{
					for (int x = 0; x < rowLength; x += channels)
					{
						target[x] = (float)source[x];
					}
					source += sourceStride / sizeof(double);
					target += targetStride / sizeof(float);
				}
			}
		}

		/// <summary>
		/// Copies raw bytes row by row with no per-channel pass, because source and target share
		/// one sample type. The element size only turns the row length into bytes.
		/// </summary>
		private static unsafe void CopySameType(object a, object b, int elementSize)
		{
			// For width 5, 3 channels and float samples, a row is 5 * 3 * 4 = 60 bytes.
			int rowBytes = WidthOf(a) * ChannelCount(ColorInfoOf(a)) * elementSize;
			int height = HeightOf(a);
			int sourceStride = StrideOf(a);
			int targetStride = StrideOf(b);
			byte* source = (byte*)DataOf(a).ToPointer();
			byte* target = (byte*)DataOf(b).ToPointer();
			for (int row = 0; row < height; row++)
			{
				for (int x = 0; x < rowBytes; x++)
				{
					target[x] = source[x];
				}
				// Both pointers are byte pointers here, so the strides are added directly without
				// division.
				source += sourceStride;
				target += targetStride;
			}
		}

		/// <summary>
		/// Each accessor casts its argument to rnS, so passing anything else throws
		/// InvalidCastException. Every copy routine reads image geometry only through these
		/// accessors.
		/// </summary>
		internal static object ColorInfoOf(object a)
		{
			return ((rnS)a).ColorInfo;
		}

		internal static int HeightOf(object a)
		{
			return ((rnS)a).Height;
		}

		internal static int WidthOf(object a)
		{
			return ((rnS)a).Width;
		}

		internal static int StrideOf(object a)
		{
			return ((rnS)a).Stride;
		}

		internal static IntPtr DataOf(object a)
		{
			return ((rnS)a).ImageData;
		}

		/// <summary>
		/// Expects the ColorInfo object from ColorInfoOf, not the image itself, and casts it to
		/// lFo. Its jQy() value is the same one CopyPixels compares between source and target.
		/// </summary>
		internal static int ChannelCount(object a)
		{
			return ((lFo)a).jQy();
		}

		#endregion
	}
}
