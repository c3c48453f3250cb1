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
		public static Coordinate FromGeoposition(object a)
		{
			// A Geoposition is reduced to its Geocoordinate, so both entry points produce
			// identical Coordinates.
			return (Coordinate)GeoConvert.ConvertCoordinate(GeoConvert.GetCoordinate(a));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Coordinate FromGeocoordinate(object a)
		{
			// Course and speed start at 0.0 and are only overwritten below when the reading
			// carries a usable value. The timestamp is normalised to UTC, whatever offset the
			// reading had.
			Coordinate result = new Coordinate(GeoConvert.GetPosition(GeoConvert.GetPoint(a)).Latitude, ((Geopoint)GeoConvert.GetPoint(a)).Position.Longitude, GeoConvert.GetPosition(GeoConvert.GetPoint(a)).Altitude, 0.0, 0.0, GeoConvert.GetTimestamp(a).UtcDateTime, ((Geocoordinate)a).Accuracy, 0.0, 0.0);
			// Heading may be null or NaN. Either way the course stays at 0.0 rather than picking
			// up a NaN.
			double? num = ((Geocoordinate)a).Heading;
			if (num.HasValue && !GeoConvert.IsNaN(num.Value))
			{
				GeoConvert.SetCourse(result, num.Value);
			}
			// Speed follows the same null/NaN rule as heading.
			num = ((Geocoordinate)a).Speed;
			if (num.HasValue && !GeoConvert.IsNaN(num.Value))
			{
				// The reading is in metres per second and the Coordinate holds km/h, e.g. 10 m/s *
				// 3.6 = 36 km/h.
				GeoConvert.SetSpeed(result, num.Value * 3.6);
			}
			return result;
		}

		/// <summary>
		/// Only latitude, longitude and altitude are carried over. Time, accuracy, course and speed
		/// are dropped, and the Geopoint gets the platform's default altitude reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Geopoint ToGeopoint(object a)
		{
			BasicGeoposition basicGeoposition = default(BasicGeoposition);
			basicGeoposition.Altitude = GeoConvert.GetAltitude(a);
			basicGeoposition.Latitude = GeoConvert.GetLatitude(a);
			basicGeoposition.Longitude = ((Coordinate)a).Longitude;
			return new Geopoint(basicGeoposition);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static BasicGeoposition ToBasicGeoposition(object a)
		{
			BasicGeoposition result = default(BasicGeoposition);
			result.Altitude = ((Coordinate)a).Altitude;
			result.Latitude = GeoConvert.GetLatitude(a);
			result.Longitude = GeoConvert.GetLongitude(a);
			return result;
		}

		/// <summary>
		/// The resulting Coordinate has no timestamp (default DateTime), no accuracy, no course and
		/// no speed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Coordinate FromGeopoint(object a)
		{
			double num = GeoConvert.GetPosition(a).Latitude;
			double longitude = GeoConvert.GetPosition(a).Longitude;
			double num2;
			// With an unspecified reference system the altitude has no defined meaning, so 0.0 is
			// used instead of the stored number.
			if (GeoConvert.GetAltitudeReferenceSystem(a) == AltitudeReferenceSystem.Unspecified)
			{
				num2 = 0.0;
			}
			else
			{
				num2 = ((Geopoint)a).Position.Altitude;
			}
			double num3 = num2;
			return new Coordinate(num, longitude, num3, 0.0, 0.0, default(DateTime), 0.0, 0.0, 0.0);
		}

		/// <summary>
		/// Every instance runs Initialize before use.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GeoConvert()
		{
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
