/*
 * Projection in which x is the longitude and y the negated latitude, both multiplied by the scale
 * Unit.ScaleFrom gives from WGS84 degrees, so a more northerly point gets a smaller y. XY2LatLon
 * divides by the same scale to go back. The constructor sets the WGS84 unit, the id Wgs84 and the
 * world as valid area.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Tiles;

namespace LanraVia.Maps.Projection
{
    public class SimpleLatLon : IMapProjection
    {
        private LocationArea _validgeoarea;
        private string _id;
        private eUnits _unit;
        public LocationArea ValidGeoArea { get => _validgeoarea; set => _validgeoarea = value; }
        public string Id { get => _id; set => _id = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LatLon2XY(double lat, double lon, out double x, out double y)
        {
            // Input is not clipped to ValidGeoArea; with a scale of 1, latitude 10 gives y = -10
            // and longitude 20 gives x = 20.
            x = lon * Unit.ScaleFrom(eUnits.CoordinateWgs84);
            y = -lat * Unit.ScaleFrom(eUnits.CoordinateWgs84);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate XY2LatLon(double x, double y)
        {
            return new Coordinate(
                -y / Unit.ScaleFrom(eUnits.CoordinateWgs84),
                x / Unit.ScaleFrom(eUnits.CoordinateWgs84));
        }
        public eUnits Unit { get => _unit; set => _unit = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SimpleLatLon()
        {
            ValidGeoArea = LocationArea.World;
            _id = "Wgs84";
            Unit = eUnits.CoordinateWgs84;
        }
    }
}
