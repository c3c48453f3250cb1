/*
 * Converts between Windows geolocation types and the library's Coordinate type. Each method casts
 * its object argument to the type it expects, so an argument of the wrong type throws
 * InvalidCastException. Position readings become Coordinates with a UTC time and an accuracy, and
 * Coordinates become Geopoints that carry only latitude, longitude and altitude.
 */
using System;
using LanraVia.Geo;
using Windows.Devices.Geolocation;

namespace Imaging
{
	internal class GeoConverter
	{
		public static Coordinate ToCoordinate(object position)
		{
			return ConvertGeocoordinate(((Geoposition)position).Coordinate);
		}

		public static Coordinate ConvertGeocoordinate(object source)
		{
			Geocoordinate geocoordinate = (Geocoordinate)source;
			BasicGeoposition position = geocoordinate.Point.Position;
			double latitude = position.Latitude;
			double longitude = position.Longitude;
			double altitude = position.Altitude;
			DateTimeOffset timestamp = geocoordinate.Timestamp;
			DateTime val = timestamp.DateTime;
			Coordinate coordinate = new Coordinate(latitude, longitude, altitude, 0.0, 0.0, val.ToUniversalTime(), geocoordinate.Accuracy, 0.0, 0.0);

			double? heading = geocoordinate.Heading;
			// A missing or NaN heading leaves Course at whatever the constructor set.
			if (heading.HasValue && !double.IsNaN(heading.Value))
			{
				coordinate.Course = heading.Value;
			}

			double? speed = geocoordinate.Speed;
			if (speed.HasValue && !double.IsNaN(speed.Value))
			{
				// Windows reports speed in metres per second, and multiplying by 3.6 gives
				// kilometres per hour, so 10 m/s is stored as 36.
				coordinate.Speed = speed.Value * 3.6;
			}

			return coordinate;
		}

		public static Geopoint ToGeopoint(object coordinate)
		{
			return new Geopoint(ToBasicGeoposition(coordinate));
		}

		public static BasicGeoposition ToBasicGeoposition(object source)
		{
			Coordinate coordinate = (Coordinate)source;
			BasicGeoposition result = default(BasicGeoposition);
			result.Altitude = coordinate.Altitude;
			result.Latitude = coordinate.Latitude;
			result.Longitude = coordinate.Longitude;
			return result;
		}

		public static Coordinate FromGeopoint(object source)
		{
			Geopoint geopoint = (Geopoint)source;
			double latitude = geopoint.Position.Latitude;
			double longitude = geopoint.Position.Longitude;
			// If the point has no altitude reference, its altitude is ignored and set to 0.0. Time
			// and accuracy keep their default values because a Geopoint has neither.
			double altitude = ((geopoint.AltitudeReferenceSystem != AltitudeReferenceSystem.Unspecified) ? geopoint.Position.Altitude : 0.0);
			return new Coordinate(latitude, longitude, altitude, 0.0, 0.0, default(DateTime), 0.0, 0.0, 0.0);
		}
	}
}
