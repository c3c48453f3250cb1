namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// How the calibration points of a map relate its pixels to the earth.
    /// </summary>
    public enum CalMode
    {
        Auto,
        LatLon,
        CalibratedLatLon,
        WebMercator,
        Proj4,
        Tie2D,
        TiePoints,
        Geo,
        Gray,
        Ecw
    }
}
