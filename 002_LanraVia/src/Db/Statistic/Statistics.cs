namespace LanraVia.Db.Statistic
{
    /// <summary>
    /// The further statistics of a track or route (stored as XML with it): speeds in km/h,
    /// altitudes in meters, times in seconds.
    /// </summary>
    public class Statistics
    {
        /// <summary>The values a track can show beside its name.</summary>
        public static System.Collections.Generic.Dictionary<EnumsConsts.eStatisticFlags, string> TrackStatFlagsLabels => new System.Collections.Generic.Dictionary<EnumsConsts.eStatisticFlags, string>
        {
            { EnumsConsts.eStatisticFlags.Length, Localization.AppResources.TextLength },
            { EnumsConsts.eStatisticFlags.Duration, Localization.AppResources.TextDuration },
            { EnumsConsts.eStatisticFlags.Speed, Localization.AppResources.ParameterSpeed },
            { EnumsConsts.eStatisticFlags.Altitude, Localization.AppResources.ParameterAlt },
        };

        /// <summary>The values a route can show beside its name: it has no measured speed or altitude.</summary>
        public static System.Collections.Generic.Dictionary<EnumsConsts.eStatisticFlags, string> RouteStatFlagsLabels => new System.Collections.Generic.Dictionary<EnumsConsts.eStatisticFlags, string>
        {
            { EnumsConsts.eStatisticFlags.Length, Localization.AppResources.TextLength },
            { EnumsConsts.eStatisticFlags.Duration, Localization.AppResources.TextDuration },
        };

        public double SpeedMin { get; set; }
        public double SpeedMax { get; set; }
        public double SpeedAvg { get; set; }
        public double SpeedAvgMoving { get; set; }
        public double AltMin { get; set; }
        public double AltMax { get; set; }
        public double AltSumUp { get; set; }
        public double AltSumDown { get; set; }
        public double TimeMoving { get; set; }
        public double TimePaused { get; set; }
        /// <summary>Square meters enclosed by the points.</summary>
        public double Area { get; set; }
        public int HeartbeatsMin { get; set; }
        public int HeartbeatsMax { get; set; }
        public int HeartbeatsAvg { get; set; }
        public int StepsMin { get; set; }
        public int StepsMax { get; set; }
        public int StepsAvg { get; set; }
        public string Sport { get; set; }
    }
}
