// Stand-in for Itinero.RouterPoint (Itinero routing library): a location snapped onto an edge of
// the road graph, at a fraction (0 at the edge's first vertex, 1 at its last) of the edge's length.
using System.Globalization;

namespace Itinero
{
    public class RouterPoint
    {
        internal RouterPoint(float latitude, float longitude, uint edgeId, float offset)
        {
            Latitude = latitude;
            Longitude = longitude;
            EdgeId = edgeId;
            Offset = offset;
        }

        public float Latitude { get; }
        public float Longitude { get; }
        public uint EdgeId { get; }
        public float Offset { get; }

        internal LocalGeo.Coordinate Location => new LocalGeo.Coordinate(Latitude, Longitude);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}@{1:0.000} [{2},{3}]", EdgeId, Offset, Latitude, Longitude);
        }
    }
}
