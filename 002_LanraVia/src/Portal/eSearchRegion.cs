namespace LanraVia.Portal
{
    /// <summary>
    /// Where a search looks; the shorter names are the ones the settings use.
    /// </summary>
    public enum eSearchRegion
    {
        WholeWorld,
        CurrentMapDetail,
        RadiusAroundMapCursor,
        RadiusAroundMyLocation,
        World = WholeWorld,
        All = WholeWorld,
        MapView = CurrentMapDetail,
        Mapdetail = CurrentMapDetail,
        Cursor = RadiusAroundMapCursor,
        Position = RadiusAroundMyLocation
    }
}
