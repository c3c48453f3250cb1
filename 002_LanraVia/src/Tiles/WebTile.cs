using LanraVia.Geo;

namespace LanraVia.Tiles
{
	/// <summary>
	/// One tile of the web mercator tile grid: column X, row Y (counted from the north) at zoom Z,
	/// with its edges in degrees.
	/// </summary>
	public class WebTile
	{
		public int X { get; set; }
		public int Y { get; set; }
		public int Z { get; set; }

		public double North { get; private set; }
		public double South { get; private set; }
		public double West { get; private set; }
		public double East { get; private set; }

		public WebTile(int z, int x, int y)
		{
			Z = z;
			X = x;
			Y = y;
			RecalcBounds();
		}

		public void RecalcBounds()
		{
			WebTiles.FromXyToLatLon(X, Y, Z, out double north, out double west);
			WebTiles.FromXyToLatLon(X + 1, Y + 1, Z, out double south, out double east);
			North = north;
			West = west;
			South = south;
			East = east;
		}

		public LocationArea ToArea()
		{
			return new LocationArea(North, West, South, East) { WebTile = this };
		}

		/// <summary>
		/// Turns a row counted from the north into one counted from the south (TMS) and back.
		/// </summary>
		public static int InvertY(int y, int zoom)
		{
			return (1 << zoom) - 1 - y;
		}
	}
}
