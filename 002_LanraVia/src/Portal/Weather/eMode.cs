namespace LanraVia.Portal.Weather
{
    /// <summary>
    /// Which forecast is asked for, and where.
    /// </summary>
    public enum eMode
    {
        None,
        Today_at_my_location,
        Five_days_at_my_location,
        Today_at_mapcursor,
        Five_days_at_mapcorsor,
        Off = None
    }
}
