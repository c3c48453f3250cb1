/*
 * Identity mapping: LatLon2XY passes the longitude through as x and the latitude as y, and
 * XY2LatLon swaps them back into a Coordinate marked with the pixel unit. Its valid area is the
 * universe rather than the world, its id is Trivial, and its Unit is not set by the constructor.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using LanraVia.Geo;
using static LanraVia.Geo.Units;
using LanraVia.Tiles;

namespace LanraVia.Maps.Projection
{
    public class Trivial : IMapProjection
    {
        private LocationArea _validgeoarea;
        private eUnits _unit;
        private string _id;

        public LocationArea ValidGeoArea { get => _validgeoarea; set => _validgeoarea = value; }
        public string Id { get => _id; set => _id = value; }
        public eUnits Unit { get => _unit; set => _unit = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LatLon2XY(double lat, double lon, out double x, out double y)
        {
            x = lon;
            y = lat;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Coordinate XY2LatLon(double x, double y)
        {
            return new Coordinate(y, x) { Unit = eUnits.CoordinatePixel };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Trivial()
        {
            ValidGeoArea = LocationArea.Universe;
            _id = "Trivial";
        }
    }
}
