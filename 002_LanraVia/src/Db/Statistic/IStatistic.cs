using System;

namespace LanraVia.Db.Statistic
{
    /// <summary>A track or route with the statistics computed from its points.</summary>
    public interface IStatistic
    {
        double LengthMeters { get; set; }
        double DurationSeconds { get; set; }
        DateTime StartTime { get; set; }
        int CountPoints { get; set; }
        Statistics Statistics { get; set; }
    }
}
