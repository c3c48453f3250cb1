namespace BingJsonData
{
    /// <summary>
    /// A position as [latitude, longitude].
    /// </summary>
    public class Point
    {
        public double[] coordinates { get; set; }
    }
}
