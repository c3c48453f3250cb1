using LanraVia.Geo;
using System;
using System.Reflection.Emit;
using Windows.Devices.Geolocation;

namespace Windows.Devices.Geolocation
{
    /// <summary>
    /// Converts between Windows location types and LanraVia.Geo.Coordinate; altitude, accuracy, course
    /// and speed are carried where the source has them.
    /// </summary>
    class LocationExtensions
    {
        public LocationExtensions()
        {
            cq.vCe.mmEtMz();
        }

        public static LanraVia.Geo.Coordinate ToQvCoordinate(Geoposition a)
        {
            return ToQvCoordinate(a.Coordinate);
        }

        /// <summary>
        /// Course and speed start at zero and are set only when the platform reports a non-NaN
        /// value, so an absent reading stays zero.
        /// </summary>
        public static LanraVia.Geo.Coordinate ToQvCoordinate(Geocoordinate a)
        {
            double? s = a.Speed;
            // The timestamp is converted to UTC so every coordinate carries the same time basis.
            Coordinate c = new Coordinate(
                 a.Point.Position.Latitude,
                 a.Point.Position.Longitude,
                 a.Point.Position.Altitude,
                 0.0,
                 0.0,
                 a.Timestamp.UtcDateTime,
                 a.Accuracy,
                 0,
                 0);
            if (a.Heading.HasValue && !Double.IsNaN(a.Heading.Value))
                c.Course = a.Heading.Value;
            if (s.HasValue && !Double.IsNaN(s.Value))
                c.Speed = s.Value * 3.6;
            return c;
        }

        public static Geopoint ToGeopoint(LanraVia.Geo.Coordinate a)
        {
            Windows.Devices.Geolocation.Geopoint p = new Windows.Devices.Geolocation.Geopoint(new BasicGeoposition
            {
                Latitude = a.Latitude,
                Longitude = a.Longitude,
                Altitude = a.Altitude
            });
            return p;
        }

        public static BasicGeoposition ToQvBasicGeoposition(LanraVia.Geo.Coordinate geo1)
        {
            return new BasicGeoposition
            {
                Latitude = geo1.Latitude,
                Longitude = geo1.Longitude,
                Altitude = geo1.Altitude
            };
        }

        public static LanraVia.Geo.Coordinate ToQvCoordinate(Geopoint geo1)
        {
            // An unspecified altitude reference is read as zero altitude. Time, accuracy, course
            // and speed are not in a Geopoint, so they stay at defaults.
            return new LanraVia.Geo.Coordinate(geo1.Position.Latitude, geo1.Position.Longitude, geo1.AltitudeReferenceSystem == AltitudeReferenceSystem.Unspecified ? 0 : geo1.Position.Altitude, 0, 0, default(DateTime), 0, 0, 0);
        }
    }
}
