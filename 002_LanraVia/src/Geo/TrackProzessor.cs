namespace LanraVia.Geo
{
    /// <summary>
    /// Track and route processing.
    /// </summary>
    public static class TrackProzessor
    {
        /// <summary>
        /// How a track is reduced: by a point count, by 10 or 20 metres, finely, or modestly by
        /// the user's metres.
        /// </summary>
        public enum ReduceMode
        {
            ScanStream,
            M10,
            M20,
            Fine,
            Modest
        }
    }
}
