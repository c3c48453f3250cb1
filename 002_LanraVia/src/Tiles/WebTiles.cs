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
		/// The pixel size of the tiles the pixel positions are counted in (SetTileSize), 256 unless set.
		/// </summary>
		static int _tileWidthPixel = 256, _tileHeightPixel = 256;

		/// <summary>
		/// A pixel position in the whole map at a zoom level, from its north-west corner.
		/// </summary>
		public struct Point
		{
			public int X;
			public int Y;
		}

		public static void SetTileSize(int width, int height)
		{
			_tileWidthPixel = width;
			_tileHeightPixel = height;
		}

		/// <summary>
		/// The width (or height) in pixels of the whole map at the level, for tiles of the given size.
		/// </summary>
		public static int GetPixelSize(int level, int tilepixelsize)
		{
			return tilepixelsize << level;
		}

		/// <summary>
		/// Meters on the ground that one tile spans at the zoom level and latitude.
		/// </summary>
		public static double GetTileWidthMeter(int level, double latitude)
		{
			return GetGroundResolution(level, latitude) * TileWidth;
		}

		/// <summary>
		/// The pixel of a position at the level (tiles of the size set by SetTileSize).
		/// </summary>
		public static Point FromLatLngToPixel(double lat, double lon, int level)
		{
			FromLatLngToTileXY(lat, lon, level, out double x, out double y);
			return new Point { X = (int)(x * _tileWidthPixel), Y = (int)(y * _tileHeightPixel) };
		}

		/// <summary>
		/// The tile a position lies in at the level.
		/// </summary>
		public static WebTile FromLatLngToTile(double lat, double lon, int level)
		{
			FromLatLngToTileXY(lat, lon, level, out double x, out double y);
			int max = (1 << level) - 1;
			return new WebTile(level, Math.Max(0, Math.Min(max, (int)x)), Math.Max(0, Math.Min(max, (int)y)));
		}

		/// <summary>
		/// Tile column and row of a position at the level, with their fractions.
		/// </summary>
		static void FromLatLngToTileXY(double lat, double lon, int level, out double x, out double y)
		{
			lat = Math.Max(-85.05112878, Math.Min(85.05112878, lat));
			double n = 1 << level;
			double latrad = lat * Math.PI / 180.0;
			x = (lon + 180.0) / 360.0 * n;
			y = (1.0 - Math.Log(Math.Tan(latrad) + 1.0 / Math.Cos(latrad)) / Math.PI) / 2.0 * n;
		}

		/// <summary>
		/// The tiles covering the area at the level, with border more tiles on each side; at most
		/// maxcount tiles.
		/// </summary>
		public static List<WebTile> TileListArea(LocationArea area, int level, int border, int maxcount)
		{
			var tiles = new List<WebTile>();
			AreaTileRange(area, level, border, out int x0, out int y0, out int x1, out int y1);
			for (int y = y0; y <= y1; y++)
			{
				for (int x = x0; x <= x1; x++)
				{
					if (tiles.Count >= maxcount) return tiles;
					tiles.Add(new WebTile(level, x, y));
				}
			}
			return tiles;
		}

		/// <summary>
		/// How many tiles TileListArea lists without a limit.
		/// </summary>
		public static int TileListAreaCount(LocationArea area, int level, int border)
		{
			AreaTileRange(area, level, border, out int x0, out int y0, out int x1, out int y1);
			return (x1 - x0 + 1) * (y1 - y0 + 1);
		}

		static void AreaTileRange(LocationArea area, int level, int border, out int x0, out int y0, out int x1, out int y1)
		{
			var nw = FromLatLngToTile(area.North, area.West, level);
			var se = FromLatLngToTile(area.South, area.East, level);
			int max = (1 << level) - 1;
			x0 = Math.Max(0, nw.X - border);
			y0 = Math.Max(0, nw.Y - border);
			x1 = Math.Min(max, se.X + border);
			y1 = Math.Min(max, se.Y + border);
		}

		/// <summary>
		/// The tiles of the points at the level, each with margin more tiles around it; each tile
		/// once, at most maxcount tiles.
		/// </summary>
		public static List<WebTile> TileListPoints(IEnumerable<Db.IMarkPoint> points, int level, int margin, int maxcount)
		{
			var tiles = new List<WebTile>();
			var seen = new HashSet<(int, int)>();
			foreach (var p in points)
			{
				AddTilesAround(FromLatLngToTile(p.Lat, p.Lon, level), margin, tiles, seen, maxcount);
			}
			return tiles;
		}

		/// <summary>
		/// The tiles along the line at the level, each with margin more tiles around it; each tile
		/// once, at most maxcount tiles.
		/// </summary>
		public static List<WebTile> TileListPolyline(Segment segment, int level, int margin, int maxcount)
		{
			var tiles = new List<WebTile>();
			var seen = new HashSet<(int, int)>();
			for (int i = 0; i < segment.Count; i++)
			{
				var a = segment[i];
				var b = i + 1 < segment.Count ? segment[i + 1] : a;
				FromLatLngToTileXY(a.Lat, a.Lon, level, out double ax, out double ay);
				FromLatLngToTileXY(b.Lat, b.Lon, level, out double bx, out double by);
				// steps of at most half a tile, so no tile the line crosses is missed
				int steps = Math.Max(1, (int)Math.Ceiling(2 * Math.Max(Math.Abs(bx - ax), Math.Abs(by - ay))));
				for (int k = 0; k < steps; k++)
				{
					double f = (double)k / steps;
					var lat = a.Lat + (b.Lat - a.Lat) * f;
					var lon = a.Lon + (b.Lon - a.Lon) * f;
					AddTilesAround(FromLatLngToTile(lat, lon, level), margin, tiles, seen, maxcount);
				}
			}
			return tiles;
		}

		static void AddTilesAround(WebTile center, int margin, List<WebTile> tiles, HashSet<(int, int)> seen, int maxcount)
		{
			int max = (1 << center.Z) - 1;
			for (int y = Math.Max(0, center.Y - margin); y <= Math.Min(max, center.Y + margin); y++)
			{
				for (int x = Math.Max(0, center.X - margin); x <= Math.Min(max, center.X + margin); x++)
				{
					if (tiles.Count >= maxcount) return;
					if (seen.Add((x, y))) tiles.Add(new WebTile(center.Z, x, y));
				}
			}
		}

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
				area.Join(tile.ToArea());
			}
			return area;
		}
	}
}
