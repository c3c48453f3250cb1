/*
 * Converts between the Windows geolocation types and the Coordinate type, in both directions.
 * Every helper takes object and casts inside, so passing the wrong type fails at run time with
 * InvalidCastException rather than at compile time. CoordinateFromGeoposition unwraps the
 * Geoposition's Coordinate and hands it to CoordinateFromGeocoordinate.
 */
using System;
using System.Device.Location;
using Windows.Devices.Geolocation;
using LanraVia.Geo;

namespace CALRIRO
{
	internal class GeolocationConversion
	{
		public static Coordinate CoordinateFromGeoposition(object a)
		{
			return (Coordinate)ConvertGeocoordinate(GetGeocoordinate(a));
		}

		public static Coordinate CoordinateFromGeocoordinate(object a)
		{
			// Latitude, longitude and altitude come from the reading's Point, and the timestamp is
			// converted to UTC. The zero arguments are not filled from the reading; heading and
			// speed are set below only when the sensor supplied a value that is not NaN.
			var c = new Coordinate(GetPosition(GetPoint(a)).Latitude, GetPosition(GetPoint(a)).Longitude, GetPosition(GetPoint(a)).Altitude, 0, 0, ((Geocoordinate)a).Timestamp.UtcDateTime, GetAccuracy(a), 0, 0);

			if (((Geocoordinate)a).Heading.HasValue && !double.IsNaN(((Geocoordinate)a).Heading.Value))
				SetCourse(c, ((Geocoordinate)a).Heading.Value);

			if (((Geocoordinate)a).Speed.HasValue && !double.IsNaN(((Geocoordinate)a).Speed.Value))
				SetSpeed(c, ((Geocoordinate)a).Speed.Value*3.6);

			return c;
		}

		public static Geopoint ToGeopoint(object a)
		{
			var b = default(BasicGeoposition);
			b.Latitude = GetLatitude(a);
			b.Longitude = GetLongitude(a);
			b.Altitude = ((Coordinate)a).Altitude;
			return new Geopoint(b);
		}

		public static BasicGeoposition ToBasicGeoposition(object a)
		{
			var b = default(BasicGeoposition);
			b.Latitude = GetLatitude(a);
			b.Longitude = GetLongitude(a);
			b.Altitude = GetAltitude(a);
			return b;
		}

		public static Coordinate CoordinateFromGeopoint(object a)
		{
			// Altitude is copied only when the point declares a reference system; with Unspecified
			// it is 0. The timestamp is left as default(DateTime) and accuracy as 0.
			return new Coordinate(GetPosition(a).Latitude, GetPosition(((Geopoint)a)).Longitude, ((Geopoint)a).AltitudeReferenceSystem == AltitudeReferenceSystem.Unspecified ? 0 : GetPosition(a).Altitude, 0, 0, default(DateTime), 0, 0, 0);
		}

		internal static object GetGeocoordinate(object a)
		{
			return ((Geoposition)a).Coordinate;
		}

		internal static object ConvertGeocoordinate(object a)
		{
			return CoordinateFromGeocoordinate(a);
		}

		internal static object GetPoint(object a)
		{
			return ((Geocoordinate)a).Point;
		}

		internal static BasicGeoposition GetPosition(object a)
		{
			return ((Geopoint)a).Position;
		}

		internal static double GetAccuracy(object a)
		{
			return ((Geocoordinate)a).Accuracy;
		}

		internal static void SetCourse(object a, double b)
		{
			((Coordinate)a).Course = b;
		}

		internal static void SetSpeed(object a, double b)
		{
			((Coordinate)a).Speed = b;
		}

		internal static double GetLatitude(object a)
		{
			return ((Coordinate)a).Latitude;
		}

		internal static double GetLongitude(object a)
		{
			return ((Coordinate)a).Longitude;
		}

		internal static double GetAltitude(object a)
		{
			return ((Coordinate)a).Altitude;
		}
	}
}
