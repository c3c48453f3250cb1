namespace LanraVia.Db
{
    /// <summary>
    /// A waypoint that only shows information found on the map (a traffic section, a poi) and is
    /// stored in no database.
    /// </summary>
    public class InfoWaypointEx : WaypointEx
    {
        public InfoWaypointEx(Geo.Coordinate coordinate, string name, string info, Qmv.SingleStyle style)
            : base(new Waypoint { Name = name, Info = info }, null)
        {
            if (coordinate != null)
            {
                ((Waypoint)Mark).Lat = coordinate.Latitude;
                ((Waypoint)Mark).Lon = coordinate.Longitude;
            }
            Style = style;
        }

        /// <summary>How the information is drawn.</summary>
        public Qmv.SingleStyle Style { get; }
    }
}
