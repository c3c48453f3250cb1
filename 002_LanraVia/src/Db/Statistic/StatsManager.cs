using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Geo;

namespace LanraVia.Db.Statistic
{
    /// <summary>
    /// Computes the statistics of the points of a track or route: length, duration, altitudes,
    /// speeds and the sensor values of track points.
    /// </summary>
    public class StatsManager
    {
        /// <summary>Below this speed (km/h) a point counts as paused.</summary>
        const double MovingKmh = 1.0;

        readonly Statistics _stats = new Statistics();
        double _length;
        double _duration;
        DateTime _start;
        int _count;

        public StatsManager(Segments points)
        {
            var speeds = new List<double>();
            var alts = new List<double>();
            var heart = new List<int>();
            var steps = new List<int>();
            foreach (var segment in points ?? new Segments())
            {
                IMarkPoint prev = null;
                foreach (var p in segment)
                {
                    _count++;
                    if (_start == default(DateTime) && p.Datetime != default(DateTime)) _start = p.Datetime;
                    if (p.Alt != 0) alts.Add(p.Alt);
                    if (p is Trackpoint tp)
                    {
                        if (tp.HeartBeatsPerMinute > 0) heart.Add(tp.HeartBeatsPerMinute);
                        if (tp.StepsPerMinute > 0) steps.Add(tp.StepsPerMinute);
                    }
                    if (prev != null)
                    {
                        var dist = Calculations.CalcDistanceMeter(prev.Lat, prev.Lon, p.Lat, p.Lon);
                        _length += dist;
                        if (prev.Alt != 0 && p.Alt != 0)
                        {
                            if (p.Alt > prev.Alt) _stats.AltSumUp += p.Alt - prev.Alt;
                            else _stats.AltSumDown += prev.Alt - p.Alt;
                        }
                        if (prev.Datetime != default(DateTime) && p.Datetime > prev.Datetime)
                        {
                            var sec = (p.Datetime - prev.Datetime).TotalSeconds;
                            var kmh = dist / sec * 3.6;
                            speeds.Add(kmh);
                            if (kmh >= MovingKmh) _stats.TimeMoving += sec;
                            else _stats.TimePaused += sec;
                        }
                    }
                    prev = p;
                }
            }
            _duration = _stats.TimeMoving + _stats.TimePaused;
            if (speeds.Count > 0)
            {
                _stats.SpeedMin = speeds.Min();
                _stats.SpeedMax = speeds.Max();
            }
            if (_duration > 0) _stats.SpeedAvg = _length / _duration * 3.6;
            if (_stats.TimeMoving > 0) _stats.SpeedAvgMoving = _length / _stats.TimeMoving * 3.6;
            if (alts.Count > 0)
            {
                _stats.AltMin = alts.Min();
                _stats.AltMax = alts.Max();
            }
            if (heart.Count > 0)
            {
                _stats.HeartbeatsMin = heart.Min();
                _stats.HeartbeatsMax = heart.Max();
                _stats.HeartbeatsAvg = (int)heart.Average();
            }
            if (steps.Count > 0)
            {
                _stats.StepsMin = steps.Min();
                _stats.StepsMax = steps.Max();
                _stats.StepsAvg = (int)steps.Average();
            }
        }

        /// <summary>Length and duration as one line, e.g. "12.3 km, 2:03:00".</summary>
        public string Summary => Units.ToStringDist(_length) + Units.InfoSeperator + Units.ToStringDuration(_duration);

        public void CopyStatistics(IStatistic mark)
        {
            if (mark == null) return;
            mark.LengthMeters = _length;
            mark.DurationSeconds = _duration;
            mark.StartTime = _start;
            mark.CountPoints = _count;
            mark.Statistics = _stats;
        }

        /// <summary>
        /// Computes the statistics of the points and puts them and the summary into the mark;
        /// true when the summary changed.
        /// </summary>
        public static bool UpdateTrackStatistic(IMark mark, Segments points)
        {
            var stats = new StatsManager(points);
            var changed = mark.Summary != stats.Summary;
            mark.Summary = stats.Summary;
            stats.CopyStatistics(mark as IStatistic);
            return changed;
        }

        /// <summary>The label of a track or route on the map: the statistics its style asks for.</summary>
        public static string GetLabel(IMarkEx markex)
        {
            var stat = markex?.Mark as IStatistic;
            var style = (markex?.Mark as IMarkStyle)?.MarkStyleEx;
            if (stat == null || style == null) return "";
            var flags = style.LabelStatsFlags;
            var s = "";
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Length)) HelperX.AddLine(ref s, Units.ToStringDist(stat.LengthMeters));
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Duration)) HelperX.AddLine(ref s, Units.ToStringDuration(stat.DurationSeconds));
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Speed) && stat.Statistics != null) HelperX.AddLine(ref s, Units.ToStringSpeed(stat.Statistics.SpeedAvg));
            if (flags.HasFlag(EnumsConsts.eStatisticFlags.Altitude) && stat.Statistics != null) HelperX.AddLine(ref s, Units.ToStringAlt(stat.Statistics.AltSumUp, false, true));
            return s;
        }
    }
}
