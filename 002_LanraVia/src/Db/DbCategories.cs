namespace LanraVia.Db
{
    /// <summary>
    /// Names of the categories that the built-in contents go to.
    /// </summary>
    public static class DbCategories
    {
        public const string Map = "Map";
        public const string TrafficGroupName = "TrafficGroupName";
        public const string BusinessIndexGroupName = "BusinessIndexGroupName";
        public const string GpsTracksTravelGuideCategory = "GpsTracksTravelGuideCategory";
        public const string TourRider = "TourRider";
        public const string WeatherCategory = "WeatherCategory";
    }
}
