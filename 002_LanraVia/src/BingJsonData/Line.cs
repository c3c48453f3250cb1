using System.Collections.Generic;

namespace BingJsonData
{
    /// <summary>
    /// The route's points, each [latitude, longitude].
    /// </summary>
    public class Line
    {
        public List<double[]> Coordinates { get; set; }
    }
}
