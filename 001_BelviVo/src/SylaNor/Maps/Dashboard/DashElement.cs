namespace SylaNor.Maps.Dashboard
{
    /// <summary>
    /// The panels of a dashboard; the map control and the GPS managers send each its values.
    /// Busy is the default value (a BusyPanel's element).
    /// </summary>
    public enum DashElement
    {
        Busy,
        Mouse,
        Cursor,
        Camera,
        Scale,
        Tooltip,
        MapDash,
        NaviCurrent,
        NaviInstructions,
        NaviRoute = NaviInstructions,
        Compass,
        Toolbar,
        GpsTrip,
    }
}
