namespace LanraVia.Db.Statistic
{
    /// <summary>
    /// The further statistics of a track or route (stored as XML with it): speeds in km/h,
    /// altitudes in meters, times in seconds.
    /// </summary>
    public class Statistics
    {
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
