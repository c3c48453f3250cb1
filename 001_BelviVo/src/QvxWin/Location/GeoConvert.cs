/*
 * Converts positions between the Windows geolocation types and the library's Coordinate. Inputs
 * arrive as object and go through one-line helpers that each cast and read one property, so a
 * wrong argument type throws InvalidCastException at the first helper. FromGeoposition passes its
 * Geocoordinate to FromGeocoordinate. ToGeopoint and ToBasicGeoposition copy latitude, longitude
 * and altitude into a BasicGeoposition, and FromGeopoint does the reverse without time or
 * accuracy.
 */
using System;
using System.Runtime.CompilerServices;
using LanraVia.Geo;
using Windows.Devices.Geolocation;
using nP;

namespace QvxWin.Location
{
	internal class GeoConvert
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Coordinate FromGeoposition(object geoposition)
		{
			return (Coordinate)GeoConvert.ConvertCoordinate(GeoConvert.GetCoordinate(geoposition));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Coordinate FromGeocoordinate(object geocoordinate)
		{
			// Latitude, longitude and altitude come from the Geopoint's position, and the
			// timestamp is converted to UTC. Accuracy is passed straight through, and the other
			// numeric slots start at 0.0.
			Coordinate result = new Coordinate(GeoConvert.GetPosition(GeoConvert.GetPoint(geocoordinate)).Latitude, ((Geopoint)GeoConvert.GetPoint(geocoordinate)).Position.Longitude, GeoConvert.GetPosition(GeoConvert.GetPoint(geocoordinate)).Altitude, 0.0, 0.0, GeoConvert.GetTimestamp(geocoordinate).UtcDateTime, ((Geocoordinate)geocoordinate).Accuracy, 0.0, 0.0);
			double? reading = ((Geocoordinate)geocoordinate).Heading;
			// Heading is nullable and can also be NaN. Only a real number replaces the value given
			// to the constructor; otherwise that value stays.
			if (reading.HasValue && !GeoConvert.IsNaN(reading.Value))
			{
				// This changes result in place because Coordinate is a class. Assigning a property
				// through a cast would not compile for a struct.
				GeoConvert.SetCourse(result, reading.Value);
			}
			reading = ((Geocoordinate)geocoordinate).Speed;
			if (reading.HasValue && !GeoConvert.IsNaN(reading.Value))
			{
				// Geocoordinate gives speed in metres per second, and multiplying by 3.6 gives
				// kilometres per hour, so 10 m/s is stored as 36.
				GeoConvert.SetSpeed(result, reading.Value * 3.6);
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Geopoint ToGeopoint(object coordinate)
		{
			BasicGeoposition basicGeoposition = default(BasicGeoposition);
			basicGeoposition.Altitude = GeoConvert.GetAltitude(coordinate);
			basicGeoposition.Latitude = GeoConvert.GetLatitude(coordinate);
			basicGeoposition.Longitude = ((Coordinate)coordinate).Longitude;
			// Only a position is passed, so the Geopoint's altitude reference system is whatever
			// this constructor sets by default.
			return new Geopoint(basicGeoposition);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BasicGeoposition ToBasicGeoposition(object coordinate)
		{
			BasicGeoposition result = default(BasicGeoposition);
			result.Altitude = ((Coordinate)coordinate).Altitude;
			result.Latitude = GeoConvert.GetLatitude(coordinate);
			result.Longitude = GeoConvert.GetLongitude(coordinate);
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Coordinate FromGeopoint(object geopoint)
		{
			double latitude = GeoConvert.GetPosition(geopoint).Latitude;
			double longitude = GeoConvert.GetPosition(geopoint).Longitude;
			double altitude;
			// When the reference system is Unspecified, the altitude is not read and 0.0 is used
			// instead.
			if (GeoConvert.GetAltitudeReferenceSystem(geopoint) == AltitudeReferenceSystem.Unspecified)
			{
				altitude = 0.0;
			}
			else
			{
				altitude = ((Geopoint)geopoint).Position.Altitude;
			}
			// A Geopoint carries no time, so the timestamp is default(DateTime), which is
			// DateTime.MinValue, and the remaining slots are 0.0.
			return new Coordinate(latitude, longitude, altitude, 0.0, 0.0, default(DateTime), 0.0, 0.0, 0.0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public GeoConvert()
		{
			// Every instance runs the same Initialize call before use.
			GeoConvert.Initialize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCoordinate(object a)
		{
			return ((Geoposition)a).Coordinate;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object ConvertCoordinate(object a)
		{
			return GeoConvert.FromGeocoordinate(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsInstanceNull()
		{
			return GeoConvert.instance == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static GeoConvert GetInstance()
		{
			return (GeoConvert)GeoConvert.instance;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetPoint(object a)
		{
			return ((Geocoordinate)a).Point;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static BasicGeoposition GetPosition(object a)
		{
			return ((Geopoint)a).Position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static DateTimeOffset GetTimestamp(object a)
		{
			return ((Geocoordinate)a).Timestamp;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsNaN(double a)
		{
			return double.IsNaN(a);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetCourse(object a, double b)
		{
			((Coordinate)a).Course = b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetSpeed(object a, double b)
		{
			((Coordinate)a).Speed = b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double GetAltitude(object a)
		{
			return ((Coordinate)a).Altitude;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double GetLatitude(object a)
		{
			return ((Coordinate)a).Latitude;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static double GetLongitude(object a)
		{
			return ((Coordinate)a).Longitude;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static AltitudeReferenceSystem GetAltitudeReferenceSystem(object a)
		{
			return ((Geopoint)a).AltitudeReferenceSystem;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
			wqj.KAwEMz();
		}

		internal static object instance;
	}
}
