using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;
using LanraVia.Qmv;
using static LanraVia.Db.EnumsConsts;

namespace LanraVia.Db.Style
{
    /// <summary>
    /// The colours of a line by a value of its points, when its style asks for them
    /// (DisplaySegmentColor; with DisplaySpeedColor the speed, DisplayHRColor the heart rate,
    /// DisplayCadenzColor the cadence, else the altitude). Each point gets a colour from green
    /// (the line's lowest value) over yellow to red (its highest); the runs of points of one
    /// colour are the pieces, each with a line style in its colour. Neighbouring pieces share
    /// their boundary point.
    /// </summary>
    public class SegmentColors : ISegmentColors
    {
        const int Steps = 8;

        readonly List<int> _colors = new List<int>();

        public List<Segment> Segments { get; } = new List<Segment>();

        public List<SingleStyle> Styles { get; } = new List<SingleStyle>();

        public int GetColor1(int pointIndex)
        {
            if (_colors.Count == 0) return 0;
            return _colors[Math.Max(0, Math.Min(pointIndex, _colors.Count - 1))];
        }

        public static bool UseSegmentColor(IMark mark)
        {
            return mark is IMarkStyle style && HelperX.IsFlagSet(style.Flagstyle, (int)eFlagsStyle.DisplaySegmentColor);
        }

        /// <summary>
        /// The colours of the points of the segments, when the mark's style asks for them; for
        /// points only the point colours are made, else also the pieces. False (and no colours)
        /// when the style does not ask for them or there are no points.
        /// </summary>
        public static bool Create(IMark mark, Segments segments, bool forPoints, ref ISegmentColors colors)
        {
            colors = null;
            if (!UseSegmentColor(mark) || segments == null)
                return false;
            var flags = (eFlagsStyle)((IMarkStyle)mark).Flagstyle;
            var points = segments.SelectMany(s => s).ToList();
            if (points.Count == 0)
                return false;
            var values = points.Select(p => Value(p, flags)).ToList();
            double min = values.Min(), max = values.Max();
            float width = ((IMarkStyle)mark).ToInnerLineStyle(1f).Size;

            var result = new SegmentColors();
            Segment piece = null;
            int pieceStep = -1;
            for (int i = 0; i < points.Count; i++)
            {
                int step = max > min ? (int)Math.Round((values[i] - min) / (max - min) * (Steps - 1)) : 0;
                result._colors.Add(StepColor(step));
                if (forPoints)
                    continue;
                if (step != pieceStep)
                {
                    var next = new Segment();
                    if (piece != null)
                        next.Add(points[i - 1]);
                    piece = next;
                    pieceStep = step;
                    result.Segments.Add(piece);
                    result.Styles.Add(new SingleStyle { Color = StepColor(step), Size = width });
                }
                piece.Add(points[i]);
            }
            colors = result;
            return true;
        }

        /// <summary>
        /// The value a track point is coloured by, as text for its tooltip; empty for other marks.
        /// </summary>
        public static string GetTooltipValue(IMarkEx point)
        {
            if (!(point is TrackpointEx tp) || !(tp.Mark is IMarkPoint p))
                return string.Empty;
            var flags = (eFlagsStyle)((tp.Parent?.Mark as IMarkStyle)?.Flagstyle ?? 0);
            double value = Value(p, flags);
            if (flags.HasFlag(eFlagsStyle.DisplaySpeedColor)) return Units.ToStringSpeed(value);
            if (flags.HasFlag(eFlagsStyle.DisplayHRColor) || flags.HasFlag(eFlagsStyle.DisplayCadenzColor)) return value.ToString("0");
            return Units.ToStringAlt(value);
        }

        static double Value(IMarkPoint p, eFlagsStyle flags)
        {
            if (flags.HasFlag(eFlagsStyle.DisplaySpeedColor)) return p.Speed;
            if (flags.HasFlag(eFlagsStyle.DisplayHRColor)) return (p as Trackpoint)?.HeartBeatsPerMinute ?? 0;
            if (flags.HasFlag(eFlagsStyle.DisplayCadenzColor)) return (p as Trackpoint)?.StepsPerMinute ?? 0;
            return p.Alt;
        }

        /// <summary>
        /// Green for step 0, yellow half way, red for the last step.
        /// </summary>
        static int StepColor(int step)
        {
            double t = (double)step / (Steps - 1);
            return t < 0.5
                ? HelperX.Rgb2Color((int)(510 * t), 200, 0)
                : HelperX.Rgb2Color(255, (int)(200 * (2 - 2 * t)), 0);
        }
    }
}
