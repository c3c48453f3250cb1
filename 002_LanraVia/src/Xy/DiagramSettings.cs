/*
 * Plain data holders for diagram settings, curve data with display attributes, axis labels, and
 * one curve point's details.
 */
namespace LanraVia.Xy
{
	public class DiagramSettings
	{
		public XAxisMode XAxisMode { get; set; }
		public YAxisMode YAxisMode { get; set; }
		public bool YStart0 { get; set; }
		public bool Showmenu { get; set; }
	}

	public class CurveData
	{
		public Geo.Segment Data { get; set; }
		public string Name { get; set; }
		public int Color { get; set; }
		public int Size { get; set; }
		public bool Visible { get; set; }

		public CurveData()
		{
			// New curve data defaults to black, size 50 and visible.
			Color = HelperX.ColorBlack;
			Size = 50;
			Visible = true;
		}
	}

	public class AxisLabel
	{
		public double UIPos { get; internal set; }
		public string Label { get; internal set; }
		public bool IsDescription { get; internal set; }
	}

	public struct CurvePointInfo
	{
		public double UiX;
		public double UiY;
		public double X;
		public double Y;
		public string LabelX;
		public string LabelY;
		public string Name;
		public bool Ok;
		public int PointIndex;
		public Geo.Coordinate Coordinate;
		public override string ToString()
		{
			// A point without Ok prints as an empty string; otherwise its labels and name are
			// joined by pipes.
			if (!Ok) return "";
			return LabelX + " | " + LabelY + " | " + Name;
		}
	}
}
