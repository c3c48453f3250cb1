namespace SylaNor.Maps
{
    /// <summary>
    /// A point of a map was clicked.
    /// </summary>
    public delegate void MapClickedDelegate(LanraVia.Geo.Coordinate coordinate);
}
