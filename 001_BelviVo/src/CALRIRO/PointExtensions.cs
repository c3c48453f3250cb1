/*
 * Clamps integer points into a size or a rectangle, negates them, and measures the Euclidean
 * distance between two points.
 */
using System;

namespace CALRIRO;

public static class PointExtensions
{
	public static IntPoint TJ9(this IntPoint point, FJQ size)
	{
		// The constructor arguments apply the lower bound of 0, then the initializer caps at the
		// upper bound. That bound is inclusive, so X may equal size.Width.
		return new IntPoint(Math.Max(0, point.X), Math.Max(0, point.Y))
		{
			X = Math.Min(Math.Max(0, point.X), size.Width),
			Y = Math.Min(Math.Max(0, point.Y), size.jLP())
		};
	}

	public static IntPoint jJU(this IntPoint point, IntRect bounds)
	{
		return new IntPoint(Math.Max(bounds.X, point.X), Math.Max(bounds.Y, point.Y))
		{
			Y = Math.Min(Math.Max(bounds.Y, point.Y), bounds.R8T()),
			X = Math.Min(Math.Max(bounds.X, point.X), bounds.D89())
		};
	}

	public static IntPoint CJF(this IntPoint point)
	{
		return new IntPoint
		{
			X = -point.X,
			Y = -point.Y
		};
	}

	public static double vJ1(this IntPoint point, IntPoint other)
	{
		return Math.Sqrt((point.X - other.X) * (point.X - other.X) + (point.Y - other.Y) * (point.Y - other.Y));
	}
}
