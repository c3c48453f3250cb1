using System;
using Windows.Devices.Geolocation;
using LanraVia.Geo;

namespace id
{
	/// <summary>
	/// Converts between Windows geolocation types and QvX coordinates.
	/// </summary>
	internal class WindowsLocationConverter
	{
		public WindowsLocationConverter()
		{
			Wcb.uYc92z();
		}

		/// <summary>
		/// Convert a Windows Geoposition to a Coordinate.
		/// </summary>
		public static Coordinate FromGeoposition(object a)
		{
			return FromGeocoordinate(((Geoposition)a).Coordinate);
		}

		/// <summary>
		/// Convert a Windows Geocoordinate to a Coordinate, including heading and speed (km/h) when known.
		/// </summary>
		public static Coordinate FromGeocoordinate(object a)
		{
			var c = (Geocoordinate)a;
			var position = c.Point.Position;
			// The timestamp is normalised to UTC and the accuracy value is passed through
			// unchanged.
			var b = new Coordinate(position.Latitude, position.Longitude, position.Altitude, 0d, 0d,
					c.Timestamp.UtcDateTime, c.Accuracy, 0d, 0d);

			double? heading = c.Heading;
			// Course keeps its default of 0 when the platform reports no heading or reports NaN.
			if (heading.HasValue && !double.IsNaN(heading.Value))
				b.Course = heading.Value;

			double? speed = c.Speed;
			if (speed.HasValue && !double.IsNaN(speed.Value))
				b.Speed = speed.Value * 3.6;

			return b;
		}

		public static Geopoint ToGeopoint(object a)
		{
			var b = new BasicGeoposition();
			b.Altitude = ((Coordinate)a).Altitude;
			b.Latitude = ((Coordinate)a).Latitude;
			b.Longitude = ((Coordinate)a).Longitude;
			return new Geopoint(b);
		}

		public static BasicGeoposition ToBasicGeoposition(object a)
		{
			return new BasicGeoposition()
			{
				Altitude = ((Coordinate)a).Altitude,
				Latitude = ((Coordinate)a).Latitude,
				Longitude = ((Coordinate)a).Longitude
			};
		}

		public static Coordinate FromGeopoint(object a)
		{
			var p = ((Geopoint)a);
			// A Geopoint carries no time, accuracy, course or speed, so those arguments are
			// defaults.
			return new Coordinate(p.Position.Latitude, p.Position.Longitude,
					p.AltitudeReferenceSystem == AltitudeReferenceSystem.Unspecified ? 0 : p.Position.Altitude,
					0d, 0d, default(DateTime), 0d, 0d, 0d);
		}

	}
}
