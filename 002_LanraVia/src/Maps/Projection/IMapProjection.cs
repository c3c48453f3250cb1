using LanraVia.Geo;

namespace LanraVia.Maps.Projection
{
    /// <summary>
    /// Converts between latitude/longitude in degrees and the x/y plane of a map.
    /// </summary>
    public interface IMapProjection
    {
        LocationArea ValidGeoArea { get; set; }
        string Id { get; set; }
        Units.eUnits Unit { get; set; }
        void LatLon2XY(double lat, double lon, out double x, out double y);
        Coordinate XY2LatLon(double x, double y);
    }
}
