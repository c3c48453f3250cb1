using System;
using System.Collections.Generic;
using System.IO;
using LanraVia.Geo;

namespace LanraVia.Tiles
{
	/// <summary>
	/// Sums of the web mercator tile grid (earth radius 6378137 m, 256 pixel tiles).
	/// </summary>
	public static class WebTiles
	{
		const double EarthRadius = 6378137.0;
		const int TileWidth = 256;

		/// <summary>
		/// Latitude and longitude of the north-west corner of tile column x and row y at the zoom.
		/// </summary>
		public static void FromXyToLatLon(int x, int y, int zoom, out double lat, out double lon)
		{
			double n = 1 << zoom;
			lon = x / n * 360.0 - 180.0;
			lat = Math.Atan(Math.Sinh(Math.PI * (1 - 2 * y / n))) * 180.0 / Math.PI;
		}

		/// <summary>
		/// Meters on the ground that one pixel spans at the zoom level and latitude.
		/// </summary>
		public static double GetGroundResolution(int level, double latitude)
		{
			return Math.Cos(latitude * Math.PI / 180.0) * 2 * Math.PI * EarthRadius / ((double)TileWidth * (1L << level));
		}

		/// <summary>
		/// The area covered by tile files given as relative paths zoom/x/y.ext, or zoom/y/x.ext with
		/// rows counted from the south when yinvert is set.
		/// </summary>
		public static LocationArea GetAreaFromFiles(List<string> files, bool yinvert)
		{
			var area = new LocationArea();
			foreach (var file in files)
			{
				var parts = Path.ChangeExtension(file, null).Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length < 3) continue;
				if (!int.TryParse(parts[parts.Length - 3], out int z)) continue;
				if (!int.TryParse(parts[parts.Length - 2], out int a)) continue;
				if (!int.TryParse(parts[parts.Length - 1], out int b)) continue;
				var tile = yinvert ? new WebTile(z, b, WebTile.InvertY(a, z)) : new WebTile(z, a, b);
				area.Join(tile.North, tile.West);
				area.Join(tile.South, tile.East);
			}
			return area;
		}
	}
}
