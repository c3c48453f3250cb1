/*
 * Picks a resampling method by interpolation type, and can derive the target size from a scale
 * factor.
 */
using System;
using garveDor.Helpers;
using QvMap.WIP;

namespace garveDor
{
internal static class ResizeHelper
{
	internal static TPixel[,] Resample<TPixel>(this object source, GeometryInfo newGeo , InterpolationType interpolation) where TPixel : struct , IColor
	{
		if (interpolation == InterpolationType.NearestNeighbor)
			return source.GetNearestNeighborInterpolatedPixelsAsStruct<TPixel>(newGeo);

		if (interpolation == InterpolationType.Bilinear)
			return BilinearResampler.ResampleToArray<TPixel>(source, newGeo);

		// Interpolation types other than the two above are rejected.
		throw new NotSupportedException();
	}

	internal static TPixel[,] Resample<TPixel>(this object source, float scale,InterpolationType interpolation) where TPixel : struct , IColor
	{
		// Sizes are rounded to the nearest integer, so height 101 at scale 0.5 gives 50.5, which
		// Math.Round's default round-to-even rule makes 50.
		var newGeo = new GeometryInfo{Width = (int)Math.Round(source.Width<TPixel>() * scale),Height = (int)Math.Round(source.GetHeight<TPixel>() * scale)};
		return source.Resample<TPixel>(newGeo,interpolation);
	}
}
}
