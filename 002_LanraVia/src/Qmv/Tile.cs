/*
 * Represents a raster tile row. It also splits tiles at maximum zoom into smaller geographic
 * sub-tiles for deeper zoom levels. Each sub-tile refers to the parent's bitmap and carries the
 * pixel rectangle of that bitmap to draw.
 */
using System;
using System.Collections.Generic;

namespace LanraVia.Qmv
{
	public class Tile : IVectorMapItem
	{
		/// <summary>Table and columns of the raster tiles in a vector map database (VectorMap).</summary>
		public const string TilesTablename = "Tiles";
		public const string _Id = "_id";
		public const string BitmapColumnName = "bitmap";

		[SQLite.Column(_Id)]
		public long Id { get; set; }
		public byte[] Bitmap { get; set; }
		public float Top { get; set; }
		public float Bottom { get; set; }
		public float Left { get; set; }
		public float Right { get; set; }
		public BoundingBox Boundingbox { get; set; }

		public System.Drawing.Rectangle OverzoomRect { get; set; }

		public static IEnumerable<Tile> CreateOverzoomTiles(IEnumerable<Tile> tilesatmaxzoom, double north, double south, double east, double west, double maxzoom, double overzoom, int tilesize=256) 
		{
			var result = new List<Tile>();
			// Example: maxzoom 16, overzoom 18 gives zoomfactor 2, tilenewsize 256>>2=64 and n=4,
			// so each tile yields up to 16 sub-tiles of 64 pixels. A fractional difference is
			// truncated, and a difference of 0 gives n=1.
			int zoomfactor = (int)(overzoom - maxzoom);
			int tilenewsize = tilesize >> zoomfactor;	//smaller
			int n = tilesize / tilenewsize;

			var area = new LanraVia.Geo.LocationArea(north, west, south, east);

			foreach (var tile in tilesatmaxzoom)
			{
				var tile_w = (tile.Right - tile.Left) / n;
				var tile_h = (tile.Top - tile.Bottom) / n;
				float lon0 = tile.Left;
				int tileoverzoomx = 0;
				for (int i = 0; i < n; i++)
				{
					float lat0 = tile.Bottom;
					// Pixel y starts at the bottom row because lat0 starts at Bottom; each step
					// north moves the rectangle up by tilenewsize.
					int tileoverzoomy = tilesize - tilenewsize;
					for (int k = 0; k < n; k++)
					{
						// Only sub-tiles whose centre lies inside the requested area are kept.
						if( area.IsPointIn(lat0 + tile_h/2, lon0 + tile_w/2, 0))
						{
						// Id is copied from the parent, so several results share one Id.
						// Boundingbox, Label and Flags are not copied.
						var tile2 = new Tile() {
							Bitmap = tile.Bitmap,
							StyleId = tile.StyleId,
							Id = tile.Id,
							Left = lon0, 
							Right = lon0+tile_w, 
							Bottom = lat0, 
							Top = lat0 + tile_h,
							OverzoomRect = new System.Drawing.Rectangle(tileoverzoomx, tileoverzoomy, tilenewsize, tilenewsize)
						};
						result.Add(tile2);
						}
						lat0 += tile_h;
						tileoverzoomy -= tilenewsize;
					}
					lon0 += tile_w;
					tileoverzoomx += tilenewsize;
				}
			}
			return result;
		}

		public string Label { get; set; }
		public int Flags { get; set; }
		[SQLite.Column("style")]
		public int StyleId { get; set; }
	}
}
