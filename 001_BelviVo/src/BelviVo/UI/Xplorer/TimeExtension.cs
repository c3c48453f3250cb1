using System;
using LanraVia.Db;
using LanraVia.Db.Statistic;

namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Times and durations as the explorer's columns show them.
    /// </summary>
    public static class TimeExtension
    {
        /// <summary>A duration in seconds as hours, minutes and seconds (h:mm:ss).</summary>
        public static string FormatTimeHMS(double seconds)
        {
            var t = TimeSpan.FromSeconds(Math.Round(seconds));
            return ((int)t.TotalHours).ToString() + t.ToString(@"\:mm\:ss");
        }

        /// <summary>A pace (time per distance unit) as minutes and seconds.</summary>
        public static string SpeedPaceFormat(this TimeSpan pace)
        {
            return ((int)pace.TotalMinutes).ToString() + pace.ToString(@"\:ss");
        }

        /// <summary>A time in UTC as the time of this computer.</summary>
        public static DateTime ToThisPCTime(this DateTime utc)
        {
            return utc.ToLocalTime();
        }

        /// <summary>The middle of a recorded track's time, or the time of any other mark (UTC).</summary>
        public static DateTime? GetUTCMidPoint(this IMark mark)
        {
            if (mark is IStatistic s && s.StartTime != default)
                return s.StartTime.AddSeconds(s.DurationSeconds / 2);
            return mark?.Datetime;
        }
    }
}
