/*
 * Geometry over lists of integer points: polyline length and the position along it, an even-odd
 * point-in-polygon test, bounding box, mean, a check for four box-corner points, and greedy
 * thinning by minimum spacing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALRIRO;

public static class IntPointExtensions
{
	public static double g8o(this IList<IntPoint> points)
	{
		double length = 0.0;
		for (int i = 1; i < points.Count; i++)
		{
			length += points[i - 1].vJ1(points[i]);
		}
		return length;
	}

	public static IntPoint P83(this IList<IntPoint> points, double distance, out float angle)
	{
		double travelled = 0.0;
		for (int i = 1; i < points.Count; i++)
		{
			IntPoint start = points[i - 1];
			IntPoint end = points[i];
			double segment = start.vJ1(end);
			// Interpolates inside the first segment that ends strictly past distance. For
			// (0,0),(10,0),(10,10) and distance 15, the fraction is 0.5, which gives (10,5) and an
			// angle of 90 degrees.
			if (travelled + segment > distance)
			{
				double segmentLength = start.vJ1(end);
				double fraction = (distance - travelled) / segmentLength;
				double x = (double)start.X + (double)(end.X - start.X) * fraction;
				double y = (double)start.Y + (double)(end.Y - start.Y) * fraction;
				angle = (float)(Math.Atan2(end.Y - start.Y, end.X - start.X) * 180.0 / Math.PI);
				return new IntPoint((int)x, (int)y);
			}
			travelled += segment;
		}
		// Reached when distance is at or beyond the total length, or when there are fewer than two
		// points.
		angle = 0f;
		return IntPoint.AJG;
	}

	public static bool w8C(this IList<IntPoint> polygon, float x, float y)
	{
		bool inside = false;
		if (polygon.Count < 3)
		{
			return inside;
		}
		IntPoint previous = new IntPoint(polygon[polygon.Count - 1].X, polygon[polygon.Count - 1].Y);
		for (int i = 0; i < polygon.Count; i++)
		{
			IntPoint current = new IntPoint(polygon[i].X, polygon[i].Y);
			IntPoint left;
			IntPoint right;
			// Ordering the edge ends by X keeps right.X - left.X positive, so the cross-multiplied
			// test needs no division.
			if (current.X > previous.X)
			{
				left = previous;
				right = current;
			}
			else
			{
				left = current;
				right = previous;
			}
			// An edge counts only when x lies in (left.X, right.X], so vertical edges are skipped
			// and a shared vertex counts once. It also needs y to be below the edge's y at x. Each
			// edge that counts flips the even-odd result.
			if (current.X < x == x <= previous.X && (y - left.Y) * (right.X - left.X) < ((long)right.Y - left.Y) * (x - left.X))
			{
				inside = !inside;
			}
			previous = current;
		}
		return inside;
	}

	public static IntRect w85(this IEnumerable<IntPoint> points)
	{
		if (!points.Any())
		{
			return IntRect.fS5;
		}
		int minX = int.MaxValue;
		int maxX = int.MinValue;
		int minY = int.MaxValue;
		int maxY = int.MinValue;
		foreach (IntPoint item in points)
		{
			if (item.X < minX)
			{
				minX = item.X;
			}
			if (item.X > maxX)
			{
				maxX = item.X;
			}
			if (item.Y < minY)
			{
				minY = item.Y;
			}
			if (item.Y > maxY)
			{
				maxY = item.Y;
			}
		}
		// Width is max minus min, so a single point gives a width and height of 0.
		return new IntRect(minX, minY, maxX - minX, maxY - minY);
	}

	public static FloatPoint O8X(this IEnumerable<IntPoint> points)
	{
		FloatPoint result = default(FloatPoint);
		int count = 0;
		foreach (IntPoint item in points)
		{
			result.X += item.X;
			result.Y += item.Y;
			count++;
		}
		// With no points, the sums are divided by a zero count.
		result.X /= count;
		result.Y /= count;
		return result;
	}

	public static bool s8D(this IEnumerable<IntPoint> points)
	{
		if (points.Count() != 4)
		{
			return false;
		}
		IntRect bounds = points.w85();
		bool topLeft = false;
		bool topRight = false;
		bool bottomLeft = false;
		bool bottomRight = false;
		foreach (IntPoint item in points)
		{
			if (bounds.F8F() == item.Y)
			{
				if (bounds.X == item.X)
				{
					topLeft = true;
				}
				if (bounds.D89() == item.X)
				{
					topRight = true;
				}
			}
			if (bounds.R8T() == item.Y)
			{
				if (bounds.X == item.X)
				{
					bottomLeft = true;
				}
				if (bounds.D89() == item.X)
				{
					bottomRight = true;
				}
			}
		}
		return topLeft && topRight && bottomLeft && bottomRight;
	}

	public static List<IntPoint> o8l(this IEnumerable<IntPoint> points, float minDistance)
	{
		// Greedy and order-dependent: a point stays only if no kept point is closer than
		// minDistance, compared as squared distances. With minDistance 2, (0,0),(1,1),(3,0) keeps
		// (0,0) and (3,0).
		float minDistanceSquared = minDistance * minDistance;
		List<IntPoint> list = new List<IntPoint>();
		foreach (IntPoint item in points)
		{
			bool keep = true;
			foreach (IntPoint kept in list)
			{
				int dx = item.X - kept.X;
				int dy = item.Y - kept.Y;
				if ((float)(dx * dx + dy * dy) < minDistanceSquared)
				{
					keep = false;
					break;
				}
			}
			if (keep)
			{
				list.Add(item);
			}
		}
		return list;
	}
}
