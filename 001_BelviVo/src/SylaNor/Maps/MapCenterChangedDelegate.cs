namespace SylaNor.Maps
{
    /// <summary>
    /// The center of a map moved.
    /// </summary>
    public delegate void MapCenterChangedDelegate(LanraVia.Geo.Coordinate center);
}
