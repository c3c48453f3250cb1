// Stand-in for Itinero.LocalGeo.Coordinate (Itinero routing library): a point of the road graph.
using System;

namespace Itinero.LocalGeo
{
    public struct Coordinate
    {
        public Coordinate(float latitude, float longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Elevation = null;
        }

        public float Latitude { get; set; }
        public float Longitude { get; set; }
        public short? Elevation { get; set; }

        /// <summary>Great-circle distance in meters.</summary>
        internal static float DistanceEstimateInMeter(Coordinate a, Coordinate b)
        {
            const double R = 6371000;
            double lat1 = a.Latitude * Math.PI / 180, lat2 = b.Latitude * Math.PI / 180;
            double dlat = lat2 - lat1, dlon = (b.Longitude - a.Longitude) * Math.PI / 180;
            double h = Math.Sin(dlat / 2) * Math.Sin(dlat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dlon / 2) * Math.Sin(dlon / 2);
            return (float)(2 * R * Math.Asin(Math.Min(1, Math.Sqrt(h))));
        }

        /// <summary>Bearing from a to b in degrees, 0 north, clockwise.</summary>
        internal static double Bearing(Coordinate a, Coordinate b)
        {
            double lat1 = a.Latitude * Math.PI / 180, lat2 = b.Latitude * Math.PI / 180;
            double dlon = (b.Longitude - a.Longitude) * Math.PI / 180;
            double y = Math.Sin(dlon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dlon);
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        internal static Coordinate Between(Coordinate a, Coordinate b, float f)
        {
            return new Coordinate(a.Latitude + (b.Latitude - a.Latitude) * f, a.Longitude + (b.Longitude - a.Longitude) * f);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"{Latitude},{Longitude}");
        }
    }
}
