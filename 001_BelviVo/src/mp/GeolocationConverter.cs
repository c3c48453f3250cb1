using System;
#if WINDOWS_UWP
using Windows.Devices.Geolocation;
#endif
using LanraVia.Geo;

namespace mp
{
    class GeolocationConverter
    {
        public static LanraVia.Geo.Coordinate FromGeoposition(object position)
        {
            return FromGeocoordinate(((Windows.Devices.Geolocation.Geoposition)position).Coordinate);
        }

        public static LanraVia.Geo.Coordinate FromGeocoordinate(object coordinate)
        {
            Windows.Devices.Geolocation.Geocoordinate source = (Windows.Devices.Geolocation.Geocoordinate)coordinate;
            Windows.Devices.Geolocation.BasicGeoposition position = source.Point.Position;
            System.DateTimeOffset timestamp = source.Timestamp;
            LanraVia.Geo.Coordinate result = new LanraVia.Geo.Coordinate(position.Latitude, position.Longitude, position.Altitude, 0d, 0d,
                timestamp.DateTime.ToUniversalTime(), source.Accuracy, 0d, 0d);

            System.Nullable<double> heading = source.Heading;
            if (heading.HasValue && !double.IsNaN(heading.Value))
            {
                result.Course = heading.Value;
            }

            System.Nullable<double> speed = source.Speed;
            if (speed.HasValue && !double.IsNaN(speed.Value))
            {
                result.Speed = speed.Value * 3.6;
            }

            return result;
        }

        public static Windows.Devices.Geolocation.Geopoint ToGeopoint(object coordinate)
        {
            return new Windows.Devices.Geolocation.Geopoint(ToBasicGeoposition(coordinate));
        }

        public static Windows.Devices.Geolocation.BasicGeoposition ToBasicGeoposition(object coordinate)
        {
            LanraVia.Geo.Coordinate source = (LanraVia.Geo.Coordinate)coordinate;
            Windows.Devices.Geolocation.BasicGeoposition position = default;
            position.Altitude = source.Altitude;
            position.Latitude = source.Latitude;
            position.Longitude = source.Longitude;
            return position;
        }

        public static LanraVia.Geo.Coordinate FromGeopoint(object point)
        {
            Windows.Devices.Geolocation.Geopoint source = (Windows.Devices.Geolocation.Geopoint)point;
            return new LanraVia.Geo.Coordinate(source.Position.Latitude, source.Position.Longitude,
                source.AltitudeReferenceSystem == Windows.Devices.Geolocation.AltitudeReferenceSystem.Unspecified
                    ? 0d
                    : source.Position.Altitude, 0d, 0d, default(System.DateTime),
                0d, 0d, 0d);
        }

        public GeolocationConverter()
        {
            A6T.UDGQfz();
        }
    }
}
