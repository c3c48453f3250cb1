/*
 * Splits a drawing area into three rectangles, with the y-axis strip at the origin, the graph area
 * to its right and the x-axis strip below the graph, and hands each curve query to the Curve along
 * with the matching rectangle. Points, segments, point info and cursor updates use the graph area,
 * while labels use the axis strips. For several curves, the hover lookup picks the point nearest
 * the pointer vertically.
 */
using System.Collections.Generic;
using System;
using System.Linq;
namespace LanraVia.Xy
{
	public class Diagram
	{
		DiagramPart _xaxis;
		DiagramPart _yaxis;
		DiagramPart _graph;

		public Diagram(double width_yaxis, double width_graph, double height_graph, double height_xaxis)
		{
			// For example, widths 40 and 400 with heights 300 and 30 place the graph at (40,0) and
			// the x-axis at (40,300), sized 400 by 30.
			_yaxis = new DiagramPart(0, 0, width_yaxis, height_graph);
			_graph = new DiagramPart(width_yaxis, 0, width_graph, height_graph);
			_xaxis = new DiagramPart(width_yaxis, height_graph, width_graph, height_xaxis);
		}

		public double[,] GetCurvePoints(Curve curve)
		{
			return curve.GetCurvePoints(_graph);
		}

		public Geo.Segments GetCurveSegments(Curve curve)
		{
			var s = curve.GetCurveSegment(_graph);
			return new Geo.Segments() { s };
		}

		public System.Collections.Generic.List<AxisLabel> GetLabelsX(Curve curve, double factor = 1, bool no_units = true)
		{
			return curve.GetLabelsX(_xaxis, factor, no_units);
		}

		public System.Collections.Generic.List<AxisLabel> GetLabelsY(Curve curve, double factor = 1, bool no_units = true)
		{
			return curve.GetLabelsY(_yaxis, factor, no_units);
		}

		public CurvePointInfo GetCurvePointInfo(Curve curve, double uix, double uiy)
		{
			var cpi = curve.GetCurvePointInfo(uix, _graph);
			// A lone curve's point info carries no name.
			cpi.Name = null;
			return cpi;
		}

		public CurvePointInfo GetCurvePointInfo(List<Curve> curves, double uix, double uiy)
		{
			if (curves.Count == 1) return GetCurvePointInfo(curves.First(), uix, uiy);

			var q = curves.Select(c => c.GetCurvePointInfo(uix, _graph));
			var distance = System.Int32.MaxValue;
			var pos = default(CurvePointInfo);
			foreach (var y in q)
			{
				// The pointer y is flipped by the graph height before comparing; for example, with
				// height 300 and uiy 100 a point with UiY 200 scores 0. The difference is
				// truncated to an int.
				var d = Math.Abs((int)(y.UiY - (_graph.Height - uiy)));
				if (d < distance)
				{
					distance = d;
					pos = y;
				}
			}
			return pos;
		}

		public CurvePointInfo GetCurvePointInfoIndex(Curve curve, int index)
		{
			return curve.GetCurvePointInfoIndex(index, _graph);
		}

		public void UpdateCursor(Curve curve, ref CurvePointInfo cursor)
		{
			curve.UpdateCursor(ref cursor, _graph);
		}

	}
}
