namespace LanraVia.Xml.Garmin.Extensions
{
    /// <summary>
    /// Names of Garmin's GPX extensions: the namespace of the trip extensions (route points) and
    /// the elements of the track statistics.
    /// </summary>
    public static class GarminNodeTags
    {
        /// <summary>
        /// Prefix of the TripExtensions v1 namespace.
        /// </summary>
        public const string Version = "trp";
        public const string URL = "http://www.garmin.com/xmlschemas/TripExtensions/v1";

        public const string EleGainLoss = "Ascent";
        public const string EleDescent = "Descent";
        public const string Calories = "Calories";
        public const string AvgCadence = "AvgCadence";
    }
}
