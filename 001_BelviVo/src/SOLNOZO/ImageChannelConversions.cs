/*
 * Converts 2D pixel arrays from one channel element type to another (byte, short, int, float,
 * double) with plain C# numeric casts and no scaling. The whole-image overload builds a region
 * covering the image and passes it to the region overload. That overload locks the region into a
 * wrapper and hands it to the wrapper overload, which allocates a target array of the wrapper's
 * size, locks it and fills it through the private dispatcher. The dispatcher checks that channel
 * counts match, picks one of the typed loops by source and target channel type, and throws
 * NotSupportedException for any other pair. Each typed loop reads and writes raw memory through
 * the wrappers' ImageData pointers and byte strides, one channel at a time.
 */
using System;
using System.Runtime.CompilerServices;
namespace SOLNOZO
{
	/// <summary>
	/// Provides basic image conversion methods.
	/// </summary>
	public static class ImageChannelConversions
	{
		/// <summary>
		/// Converts a given image.
		/// </summary>
		/// <typeparam name="TPixel1">Source pixel type.</typeparam>
		/// <typeparam name="TPixel2">Target pixel type.</typeparam>
		/// <param name="sourceImage">The source image.</param>
		/// <returns>The converted image buffer.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TPixel2[,] Convert<TPixel1, TPixel2>(this TPixel1[,] sourceImage)
			where TPixel1 : struct
			where TPixel2 : struct
		{
			// The region starts at the origin and spans the full width and height, so the result
			// has the same size as the source.
			var bounds = new Region(0, 0, sourceImage.Width(), sourceImage.Height());
			// Delegates to the region overload, so it also returns null when both pixel types are
			// the same.
			return sourceImage.Convert<TPixel1, TPixel2>(bounds);
		}

		/// <summary>
		/// Converts a given image.
		/// </summary>
		/// <typeparam name="TPixel1">Source pixel type.</typeparam>
		/// <typeparam name="TPixel2">Target pixel type.</typeparam>
		/// <param name="sourceImage">The source image.</param>
		/// <param name="bounds">The source image bounds.</param>
		/// <returns>The converted image buffer, or <c>null</c> if <typeparamref name="TPixel1"/> equals <typeparamref name="TPixel2"/>.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TPixel2[,] Convert<TPixel1, TPixel2>(this TPixel1[,] sourceImage, Region bounds)
			where TPixel1 : struct
			where TPixel2 : struct
		{
			// Stays null if conversion returns null; an exception thrown inside the using block
			// leaves this method without a result.
			TPixel2[,] retVal = null;
			// The lock wrapper gives raw access to just the requested region. The using block
			// disposes it even when conversion throws, and only after the converted array has been
			// produced.
			using (var iwrap = sourceImage.Lock(bounds)) {
				retVal = iwrap.Convert<TPixel1, TPixel2>();
			}

			// The result is a new array sized to the region, not to the whole source image.
			return retVal;
		}

		/// <summary>
		/// Converts a image wrapper to a given pixel type.
		/// </summary>
		/// <typeparam name="TPixel1">Source pixel type.</typeparam>
		/// <typeparam name="TPixel2">Target pixel type.</typeparam>
		/// <param name="image">The image.</param>
		/// <returns>The converted image buffer.</returns>
		/// <exception cref="NotSupportedException">If the conversion is not supported.</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TPixel2[,] Convert<TPixel1, TPixel2>(this IImageWrapper<TPixel1> image)
			where TPixel1 : struct
			where TPixel2 : struct
		{
			// Identical pixel types return null instead of a copy, so callers must handle null as
			// "nothing to convert".
			if (typeof(TPixel1) == typeof(TPixel2)) return null;

			// The array is indexed as [row, column], so height comes first; for a region
			// conversion these are the region's dimensions.
			var retVal = new TPixel2[image.Height, image.Width];
			// Locking the new array gives a target wrapper with its own pointer and stride; it is
			// released once the copy finishes.
			using (var w = retVal.Lock()) {
				// Binds to the private two-wrapper overload below, because that overload takes a
				// source and a target.
				Convert(image, w);
			}
			return retVal;
		}

		/// <summary>
		/// Converts an image wrapper to a given pixel type.
		/// </summary>
		/// <typeparam name="TPixel1">Source pixel type.</typeparam>
		/// <typeparam name="TPixel2">Target pixel type.</typeparam>
		/// <param name="a">The source.</param>
		/// <param name="b">The target.</param>
		/// <exception cref="NotSupportedException">If the conversion is not supported.</exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Convert<TPixel1, TPixel2>(IImageWrapper<TPixel1> a, IImageWrapper<TPixel2> b)
			where TPixel1 : struct
			where TPixel2 : struct
		{
			// The typed loops copy channel for channel, so the two layouts must have the same
			// channel count; for example, a 3-channel source and a 1-channel target throw here
			// before any memory is touched.
			if (a.ColorInfo.GetChannelCount() != b.ColorInfo.GetChannelCount()) {
				throw new NotSupportedException("Images aren't compatible");
			}

			// The dispatch uses the per-channel element type, not the pixel type. Two pixel types
			// that share a channel type take the same path.
			var atype = a.ColorInfo.GetChannelType();
			var btype = b.ColorInfo.GetChannelType();

			// Each source-type block handles all five target types. A matching type returns at
			// once without copying, and any other target type throws.
			if (atype == typeof(byte)) {
				if (btype == typeof(byte)) return;
				if (btype == typeof(short)) {
					Byte_2_Int16(a, b);
					return;
				}
				if (btype == typeof(int)) {
					Byte_2_Int32(a, b);
					return;
				}
				if (btype == typeof(float)) {
					Byte_2_Single(a, b);
					return;
				}
				if (btype == typeof(double)) {
					Byte_2_Double(a, b);
					return;
				}

				// Reached only when the target channel type is not one of the five supported
				// types.
				throw new NotSupportedException();
			}

			if (atype == typeof(short)) {
				if (btype == typeof(byte)) {
					Int16_2_Byte(a, b);
					return;
				}
				if (btype == typeof(short)) {
					return;
				}
				if (btype == typeof(int)) {
					Int16_2_Int32(a, b);
					return;
				}
				if (btype == typeof(float)) {
					Int16_2_Single(a, b);
					return;
				}
				if (btype == typeof(double)) {
					Int16_2_Double(a, b);
					return;
				}

				throw new NotSupportedException();
			}

			if (atype == typeof(int)) {
				if (btype == typeof(byte)) {
					Int32_2_Byte(a, b);
					return;
				}
				if (btype == typeof(short)) {
					Int32_2_Int16(a, b);
					return;
				}
				if (btype == typeof(int)) {
					return;
				}
				if (btype == typeof(float)) {
					Int32_2_Single(a, b);
					return;
				}
				if (btype == typeof(double)) {
					Int32_2_Double(a, b);
					return;
				}

				throw new NotSupportedException();
			}

			if (atype == typeof(float)) {
				if (btype == typeof(byte)) {
					Single_2_Byte(a, b);
					return;
				}
				if (btype == typeof(short)) {
					Single_2_Int16(a, b);
					return;
				}
				if (btype == typeof(int)) {
					Single_2_Int32(a, b);
					return;
				}
				if (btype == typeof(float)) {
					return;
				}
				if (btype == typeof(double)) {
					Single_2_Double(a, b);
					return;
				}

				throw new NotSupportedException();
			}

			if (atype == typeof(double)) {
				if (btype == typeof(byte)) {
					Double_2_Byte(a, b);
					return;
				}
				if (btype == typeof(short)) {
					Double_2_Int16(a, b);
					return;
				}
				if (btype == typeof(int)) {
					Double_2_Int32(a, b);
					return;
				}
				if (btype == typeof(float)) {
					Double_2_Single(a, b);
					return;
				}
				if (btype == typeof(double)) {
					return;
				}

				throw new NotSupportedException();
			}

			// Reached only when the source channel type is not one of the five supported types.
			throw new NotSupportedException();
		}

		/// <summary>
		/// Widens byte channels to short. Values 0 to 255 fit exactly. The loop shape here is
		/// shared by every converter below: an outer loop over channels, then rows, then every
		/// numChannels-th value in a row.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Byte_2_Int16(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			// Counts interleaved values in one row; for example, width 4 with 3 channels gives 12,
			// and x visits 0, 3, 6 and 9 for each channel.
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			// Both strides are in bytes, and each image uses its own. Source and target rows can
			// be padded differently, because their element sizes differ.
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				// Offsetting by the channel index, in elements, makes x = 0, 3, 6, 9 hit that
				// channel's values. Channel 1 then reads elements 1, 4, 7 and 10. Both pointers
				// restart at the image start for every channel.
				var source = (byte*)a.ImageData.ToPointer() + channel;
				var target = (short*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// The same index x works on both sides because both images interleave the
						// same number of channels per pixel.
						target[x] = source[x];
					}

					// A byte stride is turned into a count of elements before the pointer
					// advances. For example, a 16-byte short row advances the target by 8
					// elements. This assumes each stride is a multiple of its element size, since
					// the integer division drops any remainder.
					source += stride1 / sizeof(byte);
					target += stride2 / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Widens byte channels to int; every value 0 to 255 is kept exactly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Byte_2_Int32(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (byte*)a.ImageData.ToPointer() + channel;
				var target = (int*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(byte);
					target += stride2 / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Converts byte channels to float; every value 0 to 255 is exactly representable.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Byte_2_Single(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (byte*)a.ImageData.ToPointer() + channel;
				var target = (float*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(byte);
					target += stride2 / sizeof(float);
				}
			}
		}

		/// <summary>
		/// Converts byte channels to double; the results are exact.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Byte_2_Double(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (byte*)a.ImageData.ToPointer() + channel;
				var target = (double*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(byte);
					target += stride2 / sizeof(double);
				}
			}
		}

		/// <summary>
		/// Narrows short channels to byte with a plain cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int16_2_Byte(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (short*)a.ImageData.ToPointer() + channel;
				var target = (byte*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// In an unchecked context the cast keeps the low 8 bits: 300 becomes 44
						// and -1 becomes 255. No clamping is applied.
						target[x] = (byte)source[x];
					}

					// The short source advances by stride/2 elements per row, and the byte target
					// by its full stride.
					source += stride1 / sizeof(short);
					target += stride2 / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Widens short channels to int; all short values fit, so the results are exact.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int16_2_Int32(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (short*)a.ImageData.ToPointer() + channel;
				var target = (int*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(short);
					target += stride2 / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Converts short channels to float; every short value is exactly representable in float.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int16_2_Single(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (short*)a.ImageData.ToPointer() + channel;
				var target = (float*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(short);
					target += stride2 / sizeof(float);
				}
			}
		}

		/// <summary>
		/// Converts short channels to double; the results are exact.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int16_2_Double(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (short*)a.ImageData.ToPointer() + channel;
				var target = (double*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(short);
					target += stride2 / sizeof(double);
				}
			}
		}

		/// <summary>
		/// Narrows int channels to byte with a plain cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int32_2_Byte(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (int*)a.ImageData.ToPointer() + channel;
				var target = (byte*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// In an unchecked context only the low 8 bits survive: 256 becomes 0 and
						// 1000 becomes 232.
						target[x] = (byte)source[x];
					}

					source += stride1 / sizeof(int);
					target += stride2 / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Narrows int channels to short with a plain cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int32_2_Int16(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (int*)a.ImageData.ToPointer() + channel;
				var target = (short*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// In an unchecked context only the low 16 bits survive: 70000 becomes 4464
						// and 40000 becomes -25536.
						target[x] = (short)source[x];
					}

					source += stride1 / sizeof(int);
					target += stride2 / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Converts int channels to float by implicit conversion.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int32_2_Single(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (int*)a.ImageData.ToPointer() + channel;
				var target = (float*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// Values beyond 2^24 in magnitude may round to the nearest float; for
						// example, 16777217 becomes 16777216.
						target[x] = source[x];
					}

					source += stride1 / sizeof(int);
					target += stride2 / sizeof(float);
				}
			}
		}

		/// <summary>
		/// Converts int channels to double; every int is exactly representable, so no precision is
		/// lost.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Int32_2_Double(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (int*)a.ImageData.ToPointer() + channel;
				var target = (double*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(int);
					target += stride2 / sizeof(double);
				}
			}
		}

		/// <summary>
		/// Narrows float channels to byte with a plain cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Single_2_Byte(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (float*)a.ImageData.ToPointer() + channel;
				var target = (byte*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// The cast truncates toward zero, so 3.9 becomes 3 and 255.7 becomes 255.
						// Results for NaN or values outside 0 to 255 are unspecified in an
						// unchecked context, because no clamping is done.
						target[x] = (byte)source[x];
					}

					source += stride1 / sizeof(float);
					target += stride2 / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Narrows float channels to short with a plain truncating cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Single_2_Int16(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (float*)a.ImageData.ToPointer() + channel;
				var target = (short*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// The fraction is truncated toward zero: -2.7 becomes -2. Values outside
						// the short range give unspecified results in an unchecked context.
						target[x] = (short)source[x];
					}

					source += stride1 / sizeof(float);
					target += stride2 / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Converts float channels to int by truncating toward zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Single_2_Int32(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (float*)a.ImageData.ToPointer() + channel;
				var target = (int*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// For example, 1.99 becomes 1. NaN and values outside the int range give
						// unspecified results in an unchecked context.
						target[x] = (int)source[x];
					}

					source += stride1 / sizeof(float);
					target += stride2 / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Widens float channels to double; every float value converts exactly.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Single_2_Double(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (float*)a.ImageData.ToPointer() + channel;
				var target = (double*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						target[x] = source[x];
					}

					source += stride1 / sizeof(float);
					target += stride2 / sizeof(double);
				}
			}
		}

		/// <summary>
		/// Narrows double channels to byte with a plain truncating cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Double_2_Byte(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (double*)a.ImageData.ToPointer() + channel;
				var target = (byte*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// As with float sources, 200.9 becomes 200. Values below 0, above 255 or
						// NaN give unspecified results in an unchecked context.
						target[x] = (byte)source[x];
					}

					source += stride1 / sizeof(double);
					target += stride2 / sizeof(byte);
				}
			}
		}

		/// <summary>
		/// Narrows double channels to short with a plain truncating cast.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Double_2_Int16(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (double*)a.ImageData.ToPointer() + channel;
				var target = (short*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// The fraction is dropped toward zero; out-of-range values give
						// unspecified results in an unchecked context.
						target[x] = (short)source[x];
					}

					source += stride1 / sizeof(double);
					target += stride2 / sizeof(short);
				}
			}
		}

		/// <summary>
		/// Converts double channels to int by truncating toward zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Double_2_Int32(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (double*)a.ImageData.ToPointer() + channel;
				var target = (int*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// For example, -7.5 becomes -7. Values outside the int range or NaN give
						// unspecified results in an unchecked context.
						target[x] = (int)source[x];
					}

					source += stride1 / sizeof(double);
					target += stride2 / sizeof(int);
				}
			}
		}

		/// <summary>
		/// Narrows double channels to float; values are rounded to the nearest representable float.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		unsafe static void Double_2_Single(IImageWrapper a, IImageWrapper b)
		{
			var numChannels = a.ColorInfo.GetChannelCount();
			var numValuesPerRow = a.Width * numChannels;
			var numRows = a.Height;
			var stride1 = a.Stride;
			var stride2 = b.Stride;

			for (int channel = 0; channel < numChannels; channel++) {
				var source = (double*)a.ImageData.ToPointer() + channel;
				var target = (float*)b.ImageData.ToPointer() + channel;

				for (int y = 0; y < numRows; y++) {
					for (int x = 0; x < numValuesPerRow; x += numChannels) {
						// Doubles larger in magnitude than float's maximum become infinity, and
						// small values may lose precision, so 0.1 comes back as the nearest float.
						target[x] = (float)source[x];
					}

					// The source advances by stride/8 elements per row and the target by stride/4,
					// each taken from its own image's stride.
					source += stride1 / sizeof(double);
					target += stride2 / sizeof(float);
				}
			}
		}
	}
}
