using System.Collections.Generic;

namespace BingJsonData
{
    /// <summary>
    /// One route of a route reply: distance in km, durations in seconds, its legs and its path.
    /// </summary>
    public class Resource
    {
        public double travelDistance { get; set; }
        public double travelDuration { get; set; }
        public double travelDurationTraffic { get; set; }
        public List<RouteLeg> routeLegs { get; set; }
        public RoutePath RoutePath { get; set; }
    }
}
