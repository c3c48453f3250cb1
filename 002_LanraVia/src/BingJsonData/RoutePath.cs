namespace BingJsonData
{
    public class RoutePath
    {
        public Line Line { get; set; }
    }
}
