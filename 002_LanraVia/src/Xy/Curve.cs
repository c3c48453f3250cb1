using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Xy
{
	/// <summary>
	/// The values of one mark along its points (altitude over distance, speed over time...), and
	/// their place in a diagram part: x grows to the right, y grows upwards from the bottom.
	/// </summary>
	public class Curve
	{
		private const int LabelCount = 5;
		private readonly List<IMarkPoint> _points;
		private readonly double[] _x;
		private readonly double[] _y;
		private readonly double _minX, _maxX, _minY, _maxY;

		public IMark Mark { get; }
		public bool Visible { get; set; }
		public XAxisMode ModeX { get; }
		public YAxisMode ModeY { get; }

		private Curve(IMark mark, IEnumerable<IMarkPoint> points, XAxisMode modex, YAxisMode modey, bool ystart0, bool visible)
		{
			Mark = mark;
			ModeX = modex;
			ModeY = modey;
			Visible = visible;
			_points = points.Where(p => p != null).ToList();
			_x = new double[_points.Count];
			_y = new double[_points.Count];
			double dist = 0, up = 0, down = 0;
			for (int i = 0; i < _points.Count; i++)
			{
				var p = _points[i];
				if (i > 0)
				{
					var prev = _points[i - 1];
					dist += Calculations.CalcDistanceMeter(prev.Lat, prev.Lon, p.Lat, p.Lon);
					var climb = p.Alt - prev.Alt;
					if (climb > 0) up += climb; else down -= climb;
				}
				_x[i] = ValueX(p, dist);
				_y[i] = ValueY(p, up, down);
			}
			_minX = _x.Length > 0 ? _x.Min() : 0;
			_maxX = _x.Length > 0 ? _x.Max() : 0;
			_minY = ystart0 ? Math.Min(0, _y.Length > 0 ? _y.Min() : 0) : (_y.Length > 0 ? _y.Min() : 0);
			_maxY = _y.Length > 0 ? _y.Max() : 0;
		}

		/// <summary>
		/// One curve for each track and route of the selection.
		/// </summary>
		public static List<Curve> CreateCurves(Selection selection, XAxisMode modex, YAxisMode modey, bool ystart0)
		{
			var curves = new List<Curve>();
			foreach (var markex in selection)
			{
				if (markex.Datatype != EnumsConsts.eDatatypes.Track && markex.Datatype != EnumsConsts.eDatatypes.Route)
					continue;
				var points = markex.Datatype == EnumsConsts.eDatatypes.Route
					? (markex as RouteEx).RWPs.Cast<IMarkPoint>()
					: markex.Track.SelectMany(s => s);
				curves.Add(new Curve(markex.Mark, points, modex, modey, ystart0, true));
			}
			return curves;
		}

		/// <summary>
		/// The curves a mark carries in its extra data, drawn as its diagram settings say.
		/// </summary>
		public static List<Curve> CreateCurves(IMarkWithPointsEx markex)
		{
			var settings = (markex.MoreData?.XYSettings as DiagramSettings) ?? new DiagramSettings();
			var curves = new List<Curve>();
			foreach (var data in markex.MoreData?.XYData ?? new List<CurveData>())
			{
				var mark = new Track { Name = data.Name, Color1 = data.Color, Size1 = data.Size };
				curves.Add(new Curve(mark, data.Data ?? new Segment(), settings.XAxisMode, settings.YAxisMode, settings.YStart0, data.Visible));
			}
			return curves;
		}

		private double ValueX(IMarkPoint p, double dist)
		{
			var first = _points.Count > 0 ? _points[0] : p;
			switch (ModeX)
			{
				case XAxisMode.Timestamp:
					return (Time(p) - Time(first)).TotalSeconds;
				case XAxisMode.Duration:
					return (Time(p) - Time(first)).TotalSeconds;
				case XAxisMode.Date:
					return (Time(p) - Time(first)).TotalDays;
				default:
					return dist;
			}
		}

		private double ValueY(IMarkPoint p, double up, double down)
		{
			var tp = p as Trackpoint;
			switch (ModeY)
			{
				case YAxisMode.Speed:
					return p.Speed;
				case YAxisMode.CumAltsUp:
					return up;
				case YAxisMode.CumAltsDown:
					return down;
				case YAxisMode.Heartbeats:
					return tp?.HeartBeatsPerMinute ?? 0;
				case YAxisMode.Cadence:
					return tp?.StepsPerMinute ?? 0;
				case YAxisMode.OnlyOne:
					return p.Pos;
				default:
					return p.Alt;
			}
		}

		private static DateTime Time(IMarkPoint p)
		{
			return (p as Trackpoint)?.Datetime ?? DateTime.MinValue;
		}

		private double UiX(int i, DiagramPart part) => _maxX > _minX ? (_x[i] - _minX) / (_maxX - _minX) * part.Width : 0;

		private double UiY(int i, DiagramPart part) => _maxY > _minY ? (_y[i] - _minY) / (_maxY - _minY) * part.Height : 0;

		/// <summary>
		/// The points in the part: [0, i] is x, [1, i] is y.
		/// </summary>
		public double[,] GetCurvePoints(DiagramPart part)
		{
			var result = new double[2, _points.Count];
			for (int i = 0; i < _points.Count; i++)
			{
				result[0, i] = UiX(i, part);
				result[1, i] = UiY(i, part);
			}
			return result;
		}

		/// <summary>
		/// The points in the part as a segment: latitude holds y, longitude holds x.
		/// </summary>
		public Segment GetCurveSegment(DiagramPart part)
		{
			return new Segment(Enumerable.Range(0, _points.Count).Select(i => new Coordinate(UiY(i, part), UiX(i, part))));
		}

		private string LabelX(double x, bool no_units)
		{
			switch (ModeX)
			{
				case XAxisMode.Timestamp:
					return _points.Count > 0 ? Time(_points[0]).AddSeconds(x).ToLocalTime().ToString("t") : "";
				case XAxisMode.Duration:
					return Units.ToStringDuration(x, true);
				case XAxisMode.Date:
					return _points.Count > 0 ? Time(_points[0]).AddDays(x).ToString("d") : "";
				default:
					return Units.ToStringDist(x, no_units);
			}
		}

		private string LabelY(double y, bool no_units)
		{
			switch (ModeY)
			{
				case YAxisMode.Speed:
					return Units.ToStringSpeed(y, no_units);
				case YAxisMode.Altitude:
				case YAxisMode.CumAltsUp:
				case YAxisMode.CumAltsDown:
					return Units.ToStringAlt(y, no_units);
				default:
					return Units.ToStringCount(Math.Round(y));
			}
		}

		private string UnitX()
		{
			return ModeX == XAxisMode.Distance ? Units.ToStringDist(0).Split(' ').Last() : ModeX.ToString();
		}

		private string UnitY()
		{
			switch (ModeY)
			{
				case YAxisMode.Speed:
					return Units.ToStringSpeed(0).Split(' ').Last();
				case YAxisMode.Altitude:
				case YAxisMode.CumAltsUp:
				case YAxisMode.CumAltsDown:
					return Units.UnitStringAlt();
				default:
					return ModeY.ToString();
			}
		}

		/// <summary>
		/// Evenly spaced labels along the axis part, then one describing the unit.
		/// </summary>
		public List<AxisLabel> GetLabelsX(DiagramPart part, double factor, bool no_units)
		{
			var labels = new List<AxisLabel>();
			for (int i = 0; i < LabelCount; i++)
			{
				double f = (double)i / (LabelCount - 1);
				labels.Add(new AxisLabel { UIPos = f * part.Width * factor, Label = LabelX(_minX + f * (_maxX - _minX), no_units) });
			}
			labels.Add(new AxisLabel { UIPos = 0, Label = UnitX(), IsDescription = true });
			return labels;
		}

		public List<AxisLabel> GetLabelsY(DiagramPart part, double factor, bool no_units)
		{
			var labels = new List<AxisLabel>();
			for (int i = 0; i < LabelCount; i++)
			{
				double f = (double)i / (LabelCount - 1);
				labels.Add(new AxisLabel { UIPos = f * part.Height * factor, Label = LabelY(_minY + f * (_maxY - _minY), no_units) });
			}
			labels.Add(new AxisLabel { UIPos = part.Height * factor, Label = UnitY(), IsDescription = true });
			return labels;
		}

		/// <summary>
		/// The point nearest to the given x in the part.
		/// </summary>
		public CurvePointInfo GetCurvePointInfo(double uix, DiagramPart part)
		{
			if (_points.Count == 0) return default(CurvePointInfo);
			int best = 0;
			for (int i = 1; i < _points.Count; i++)
				if (Math.Abs(UiX(i, part) - uix) < Math.Abs(UiX(best, part) - uix))
					best = i;
			return GetCurvePointInfoIndex(best, part);
		}

		public CurvePointInfo GetCurvePointInfoIndex(int index, DiagramPart part)
		{
			if (_points.Count == 0) return default(CurvePointInfo);
			index = Math.Max(0, Math.Min(index, _points.Count - 1));
			return new CurvePointInfo
			{
				UiX = UiX(index, part),
				UiY = UiY(index, part),
				X = _x[index],
				Y = _y[index],
				LabelX = LabelX(_x[index], false),
				LabelY = LabelY(_y[index], false),
				Name = Mark?.Name,
				Ok = true,
				PointIndex = index,
				Coordinate = _points[index].Coordinate
			};
		}

		/// <summary>
		/// Places a set cursor again after the part changed size.
		/// </summary>
		public void UpdateCursor(ref CurvePointInfo cursor, DiagramPart part)
		{
			if (cursor.Ok)
				cursor = GetCurvePointInfoIndex(cursor.PointIndex, part);
		}
	}
}
