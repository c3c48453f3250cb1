/*
 * Extension methods over point sequences. They give the length of a path and the position at a
 * distance along it, both built from uf9.gAJ between neighbours. They also test whether a point
 * lies in a polygon by even-odd crossings, and give a bounding box and mean. gx9 uses qxn's box to
 * check four points against its corners, and mxR thins points greedily by minimum distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace id
{
	public static class IntPointExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double kxA(this IList<IntPoint> points)
		{
			double length = 0.0;
			// Fewer than two points give 0.
			for (int i = 1; i < points.Count; i++)
			{
				length += uf9.gAJ(points[i - 1], points[i]);
			}
			return length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IntPoint Dxx(this IList<IntPoint> points, double distance, out float angle)
		{
			double travelled = 0.0;
			for (int i = 1; i < points.Count; i++)
			{
				IntPoint start = points[i - 1];
				IntPoint end = points[i];
				double segment;
				// Stops on the first segment that ends beyond distance; if gAJ gives 10 per leg of
				// (0,0), (10,0), (10,10), distance 15 lands halfway up the second leg at (10, 5)
				// with angle 90.
				if (travelled + (segment = uf9.gAJ(start, end)) > distance)
				{
					double segmentLength = uf9.gAJ(start, end);
					double fraction = (distance - travelled) / segmentLength;
					double x = start.X + (end.X - start.X) * fraction;
					double y = start.Y + (end.Y - start.Y) * fraction;
					angle = (float)(Math.Atan2((double)(end.Y - start.Y), (double)(end.X - start.X)) * 180.0 / Math.PI);
					return new IntPoint((int)x, (int)y);
				}
				travelled += segment;
			}
			// Reached when the distance is at or past the end of the path, or when there are fewer
			// than two points.
			angle = 0f;
			return IntPoint.SA0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool Ux6(this IList<IntPoint> points, float x, float y)
		{
			bool result = false;
			if (points.Count < 3)
			{
				return result;
			}
			IntPoint previous = new IntPoint(points[points.Count - 1].X, points[points.Count - 1].Y);
			for (int i = 0; i < points.Count; i++)
			{
				IntPoint current = new IntPoint(points[i].X, points[i].Y);
				IntPoint left;
				IntPoint right;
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
				// The first test asks whether the edge crosses the vertical line at x, half-open
				// so a shared vertex counts once. The second asks whether y lies below the edge,
				// cross-multiplying with left.X ≤ right.X instead of dividing. For square (0,0),
				// (10,0), (10,10), (0,10) and point (5, 5) only the top edge toggles, giving true.
				if (current.X < x == x <= previous.X && (y - (long)left.Y) * (right.X - left.X) < ((long)right.Y - (long)left.Y) * (x - left.X))
				{
					result = !result;
				}
				previous = current;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static efT qxn(this IEnumerable<IntPoint> points)
		{
			// The sequence is enumerated here and again below; an empty one returns efT.R6n.
			if (!points.Any())
			{
				return efT.R6n;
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
			// Width and height are spans, so a single point gives 0 for both.
			return new efT(minX, minY, maxX - minX, maxY - minY);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static vfg txN(this IEnumerable<IntPoint> points)
		{
			vfg result = default(vfg);
			int count = 0;
			foreach (IntPoint item in points)
			{
				result.X += item.X;
				result.Y += item.Y;
				count++;
			}
			// An empty sequence leaves count 0, and 0 / 0 gives NaN for both coordinates.
			result.X /= (float)count;
			result.Y /= (float)count;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool gx9(this IEnumerable<IntPoint> points)
		{
			if (points.Count() != 4)
			{
				return false;
			}
			efT bounds = points.qxn();
			bool topLeft = false;
			bool topRight = false;
			bool bottomLeft = false;
			bool bottomRight = false;
			foreach (IntPoint item in points)
			{
				// Each flag needs a point that matches bounds.X or rxk() and also MxF() or jxz();
				// all four combinations must appear.
				if (bounds.MxF() == item.Y)
				{
					if (bounds.X == item.X)
					{
						topLeft = true;
					}
					if (bounds.rxk() == item.X)
					{
						topRight = true;
					}
				}
				if (bounds.jxz() == item.Y)
				{
					if (bounds.X == item.X)
					{
						bottomLeft = true;
					}
					if (bounds.rxk() == item.X)
					{
						bottomRight = true;
					}
				}
			}
			return topLeft && topRight && bottomLeft && bottomRight;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static List<IntPoint> mxR(this IEnumerable<IntPoint> points, float minDistance)
		{
			float minDistanceSquared = minDistance * minDistance;
			List<IntPoint> list = new List<IntPoint>();
			foreach (IntPoint item in points)
			{
				bool keep = true;
				foreach (IntPoint kept in list)
				{
					int dx = item.X - kept.X;
					int dy = item.Y - kept.Y;
					// Squared distances avoid a square root. With minDistance 2, the points (0,0),
					// (1,1), (3,0) keep (0,0) and (3,0), because 2 < 4 drops (1,1). The first
					// point is always kept, and the result depends on input order.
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
}
