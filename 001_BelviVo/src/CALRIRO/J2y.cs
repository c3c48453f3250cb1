using System;

namespace CALRIRO;

public static class J2y
{
	/// <summary>
	/// Each coordinate is clamped to 0..size inclusive. Min runs after Max, so a negative size wins
	/// over 0.
	/// </summary>
	public static l2E TJ9(this l2E point, FJQ size)
	{
		return new l2E(Math.Max(0, point.X), Math.Max(0, point.Y))
		{
			X = Math.Min(Math.Max(0, point.X), size.Width),
			Y = Math.Min(Math.Max(0, point.Y), size.jLP())
		};
	}

	public static l2E jJU(this l2E point, V2n bounds)
	{
		return new l2E(Math.Max(bounds.X, point.X), Math.Max(bounds.Y, point.Y))
		{
			Y = Math.Min(Math.Max(bounds.Y, point.Y), bounds.R8T()),
			X = Math.Min(Math.Max(bounds.X, point.X), bounds.D89())
		};
	}

	public static l2E CJF(this l2E point)
	{
		return new l2E
		{
			X = -point.X,
			Y = -point.Y
		};
	}

	public static double vJ1(this l2E point, l2E other)
	{
		// The squares are int, so coordinate differences must stay within about ±46340.
		return Math.Sqrt((point.X - other.X) * (point.X - other.X) + (point.Y - other.Y) * (point.Y - other.Y));
	}
}
