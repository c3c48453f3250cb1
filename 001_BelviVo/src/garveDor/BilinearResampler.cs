/*
 * Resizes a pixel buffer to a new width and height with bilinear blending, choosing a handler by
 * the buffer's data type. Resample and ResampleToArray both allocate a destination of the new
 * geometry's size and go through ResamplePixels. ResamplePixels requires matching band count and
 * data type, then looks the type up in the static handler table. Only byte data has a handler;
 * other types throw.
 */
using System;
using System.Collections.Generic;
using garveDor.Helpers;
using QvMap.WIP;

namespace garveDor
{
internal abstract class BilinearResampler
{
	private static readonly Dictionary<Type, ResampleHandler> Resamplers;

	static BilinearResampler()
	{
		Resamplers = new Dictionary<Type, ResampleHandler>();
		Resamplers.Add(typeof(byte), ResampleBytes);
	}

	/// <summary>
	/// The returned buffer is not disposed here, so the caller must dispose it.
	/// </summary>
	internal static FloatPixels<TPixel> Resample<TPixel>(FloatPixels<TPixel> source, GeometryInfo newGeometry) where TPixel : struct, IColor
	{
		var newPixels = new TPixel[newGeometry.Height, newGeometry.Width].ToFloatPixels<TPixel>();
		ResamplePixels(source, newPixels);
		return newPixels;
	}

	internal static TPixel[,] ResampleToArray<TPixel>(object source, GeometryInfo newGeometry) where TPixel : struct, IColor
	{
		var newData = new TPixel[newGeometry.Height, newGeometry.Width];

		using (var sourcePixels = source.ToFloatPixels<TPixel>())
		using (var newPixels = newData.ToFloatPixels<TPixel>())
			ResamplePixels(sourcePixels, newPixels);

		return newData;
	}

	internal static void ResamplePixels(PixelBuffer source, PixelBuffer dest)
	{
		if (!source.ColorInfo.IsCompatibleWith(dest.ColorInfo, ColorInfo.CompareMode.BandsAndDataType))
			throw new Exception("Source and destination color info differ");

		var dataType = source.ColorInfo.GetDataType();

		ResampleHandler resampler;
		if (!Resamplers.TryGetValue(dataType, out resampler))
			throw new Exception(string.Format("No bilinear resampler for data type {0}", dataType));

		resampler(source, dest);
	}

	private static unsafe void ResampleBytes(PixelBuffer source, PixelBuffer dest)
	{
		var destWidth = dest.Width;
		var destHeight = dest.Height;
		var bands = source.ColorInfo.GetBandCount();
		// These ratios map destination coordinates onto the source. With source width 5 and
		// destination width 8 the ratio is 0.5, so column 3 samples 1.5 (column 1, weight 0.5).
		// Column 7 samples 3.5, whose right neighbour 4 is the last source column, which is why
		// width minus one is used.
		var xRatio = (float)(source.Width - 1) / destWidth;
		var yRatio = (float)(source.Height - 1) / destHeight;
		var destData = dest.ImageData;
		var destStride = dest.Stride;
		var sourceData = source.ImageData;
		var sourceStride = source.Stride;
		var bytesPerPixel = source.ColorInfo.GetBytesPerPixel();

		// Channels are read as R, G, B in byte order; alpha is read only for four bands and
		// otherwise stays zero.
		Func<int, int, Rgba<byte>> getPixel = (row, col) =>
		{
			var address = (byte*)(sourceData + row * sourceStride + col * bytesPerPixel).ToPointer();
			var pixel = new Rgba<byte>();
			pixel.R = address[0];
			pixel.G = address[1];
			pixel.B = address[2];
			if (bands == 4)
				pixel.A = address[3];
			return pixel;
		};

		// The callback runs once per destination row and column, reading and writing only through
		// the captured pointers and strides.
		DispatchHelper.IterateRowsAndCols(thread =>
		{
			var row = thread.Row;
			var col = thread.Col;
			var sourceCol = (int)(xRatio * col);
			var sourceRow = (int)(yRatio * row);
			var xWeight = xRatio * col - sourceCol;
			var yWeight = yRatio * row - sourceRow;

			var upperLeft = getPixel(sourceRow, sourceCol);
			var upperRight = getPixel(sourceRow, sourceCol + 1);
			var lowerLeft = getPixel(sourceRow + 1, sourceCol);
			var lowerRight = getPixel(sourceRow + 1, sourceCol + 1);

			var result = new Rgba<byte>();
			// Each channel blends its four neighbours, and the cast to byte truncates; alpha is
			// not blended but copied from the upper-left neighbour.
			result.B = (byte)(upperLeft.B * (1f - xWeight) * (1f - yWeight) + upperRight.B * xWeight * (1f - yWeight) + lowerLeft.B * yWeight * (1f - xWeight) + lowerRight.B * (xWeight * yWeight));
			result.G = (byte)(upperLeft.G * (1f - xWeight) * (1f - yWeight) + upperRight.G * xWeight * (1f - yWeight) + lowerLeft.G * yWeight * (1f - xWeight) + lowerRight.G * (xWeight * yWeight));
			result.R = (byte)(upperLeft.R * (1f - xWeight) * (1f - yWeight) + upperRight.R * xWeight * (1f - yWeight) + lowerLeft.R * yWeight * (1f - xWeight) + lowerRight.R * (xWeight * yWeight));
			result.A = upperLeft.A;

			var destAddress = (byte*)(destData + row * destStride + col * bytesPerPixel).ToPointer();
			destAddress[0] = result.R;
			destAddress[1] = result.G;
			destAddress[2] = result.B;
			if (bands == 4)
				destAddress[3] = result.A;
		}, destHeight, destWidth);
	}

	private delegate void ResampleHandler(PixelBuffer image, PixelBuffer destImage);
}
}
