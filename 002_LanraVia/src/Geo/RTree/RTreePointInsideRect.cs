/*
 * Stores string ids at points and finds them by rectangle, passing boxes to the base R-tree index.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace LanraVia.Geo.RTree
{
	public class RTreePointInsideRect : RTreeMemoryIndex<string>
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<string> PointsInside(LocationArea area)
		{
			// West and South give the first corner, East and North the second.
			return PointsInside(area.West, area.South, area.East, area.North);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<string> PointsInside(double x1, double y1, double x2, double y2)
		{
			var box = new BoxF2D(x1, y1, x2, y2);
			return Get(box);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddPoint(double x, double y, string id)
		{
			// A point becomes a zero-width, zero-height box with both corners at (x, y).
			var box = new BoxF2D(x, y, x, y);
			Add(box, id);
		}
	}
}
