namespace LanraVia.Portal
{
    /// <summary>
    /// OSM keys of ways the Overpass search looks for.
    /// </summary>
    public static class OsmMapWays
    {
        /// <summary>
        /// The job key that asks for the roads at a point (MultiSearch.SearchHighway).
        /// </summary>
        public const string HighwayKey = "highway";
    }
}
