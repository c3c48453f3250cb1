/*
 * Samples a source float pixel grid at a fixed subpixel offset with bilinear weights to fill a new
 * grid. Each public entry point allocates a destination array sized from the new geometry's Height
 * and Width. It wraps source and destination as FloatPixels and passes the geometry's Location as
 * the offset to the private routine, then returns the array. The offset is the same for every
 * pixel, so the four weights are computed once and reused.
 */
using System;
using SkiaSharp;
using garveDor.Helpers;
using QvMap.WIP;

namespace garveDor
{

public static class BilinearInterpolation
{
	public static Vector4<float>[,] GetBilinearInterpolatedPixelsFromFloat(this object source, GeometryInfo newGeometry)
	{
		var newData = new Vector4<float>[newGeometry.Height, newGeometry.Width];

		using (var sourcePixels = source.ToFloatPixels<Vector4<float>>())
		using (var newPixels = newData.ToFloatPixels<Vector4<float>>())
			GetBilinearInterpolatedPixels(sourcePixels, newGeometry.Location, newPixels);

		return newData;
	}

	public static TColor[,] GetBilinearInterpolatedPixels<TColor>(this object source, GeometryInfo newGeometry)
			where TColor : struct, IColor<float>
	{
		var newVectors = new TColor[newGeometry.Height, newGeometry.Width];

		using (var sourcePixels = source.ToFloatPixels<TColor>())
		using (var newPixels = newVectors.ToFloatPixels<TColor>())
			GetBilinearInterpolatedPixels(sourcePixels, newGeometry.Location, newPixels);

		return newVectors;
	}

	/// <summary>
	/// Unlike the other entry points, the source arrives already wrapped and is not disposed here;
	/// only the destination wrapper is.
	/// </summary>
	public static TColor[,] GetBilinearInterpolatedPixelsAsStruct<TColor>(this FloatPixels<TColor> source, GeometryInfo newGeometry)
		where TColor : struct, IColor<float>
	{
		var newPixels = new TColor[newGeometry.Height, newGeometry.Width];

		using var destPixels = newPixels.ToFloatPixels<TColor>();
		GetBilinearInterpolatedPixels(source, newGeometry.Location, destPixels);

		return newPixels;
	}


	private static void GetBilinearInterpolatedPixels<TColor>(FloatPixels<TColor> sourcePixels, SKPoint sourceOffset, FloatPixels<TColor> destPixels)
		where TColor : struct
	{
		unsafe
		{
			// The offset splits into a whole-pixel start and a fraction; e.g. (2.25, 1.5) gives
			// start (2, 1), fractions 0.25 and 0.5, and weights 0.375, 0.125, 0.125 and 0.375,
			// which sum to 1.
			var intX = (int)sourceOffset.X;
			var intY = (int)sourceOffset.Y;
			var fractionalX = sourceOffset.X - intX;
			var fractionalY = sourceOffset.Y - intY;
			var invFractionalX = 1 - fractionalX;
			var invFractionalY = 1 - fractionalY;
			var upperLeft = invFractionalX * invFractionalY;
			var upperRight = fractionalX * invFractionalY;
			var lowerRight = fractionalX * fractionalY;
			var lowerLeft = invFractionalX * fractionalY;

			var destWidth = destPixels.Width;
			var destHeight = destPixels.Height;

			if (intX + destWidth > sourcePixels.Width || intY + destHeight > sourcePixels.Height)
				throw new Exception("Sample bound exceed source bounds");

			// When the destination reaches the source's last column or row, one fewer is processed
			// so that the right and lower neighbours read below stay inside the source.
			if (intX + destWidth == sourcePixels.Width)
				destWidth--;
			if (intY + destHeight == sourcePixels.Height)
				destHeight--;

			var bands = sourcePixels.ColorInfo.GetBandCount();
			var sourceStrideBytes = sourcePixels.Stride;

			// These are the bytes to skip at each row end so that the pointers land on the next
			// row's starting column.
			var sourceOffsetBytes = sourcePixels.Stride - destWidth * sourcePixels.ColorInfo.GetBytesPerPixel();
			var destOffsetBytes = destPixels.Stride - destWidth * destPixels.ColorInfo.GetBytesPerPixel();


			// Each band gets its own pass; offsetting by i and stepping by bands floats visits
			// only that band's channel.
			for (var i = 0; i < bands; i++)
			{
				var pSource = (float*)sourcePixels.GetData(intY, intX).ToPointer() + i;
				var pDest = (float*)destPixels.ImageData.ToPointer() + i;

				for (var row = 0; row < destHeight; row++)
				{
					for (var col = 0; col < destWidth; ++col)
					{
						var lowerLeftAddress = (float*)((byte*)pSource + sourceStrideBytes);
						var upperLeftPixel = *pSource;
						var upperRightPixel = *(pSource + bands);
						var lowerLeftPixel = *lowerLeftAddress;
						var lowerRightPixel = *(lowerLeftAddress + bands);

						*pDest = upperLeft * upperLeftPixel + upperRight * upperRightPixel + lowerRight * lowerRightPixel + lowerLeft * lowerLeftPixel;

						pSource += bands;
						pDest += bands;
					}

					pSource = (float*)((byte*)pSource + sourceOffsetBytes);
					pDest = (float*)((byte*)pDest + destOffsetBytes);
				}
			}
		}
	}
}
}
