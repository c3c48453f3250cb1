/*
 * Models a rectangle by its North, South, West and East edges, with extra data for unit, tile
 * level, web tile, viewport size and name. An empty area holds inverted sentinels (North at
 * double.MinValue, South at double.MaxValue, West at double.MaxValue, East at double.MinValue), so
 * the first point or area passed to Join sets all four edges, and IsValid detects areas still
 * unset. The list constructors build their box by calling Join repeatedly. Quads splits an area
 * into four children one Level deeper, and RecursiveFindQuad walks those children to find the tile
 * holding a point. For the bottom-to-top meter unit, North is numerically below South, so Clip,
 * Scale and IsIntersecting reverse their north/south comparisons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;
using LanraVia.Localization;
using LanraVia.Qmv;
using LanraVia.Tiles;

namespace LanraVia.Geo
{
	public class LocationArea
	{
		Units.eUnits unit = Units.eUnits.CoordinateWgs84;

		public Units.eUnits Unit
		{
			get
			{
				return this.unit;
			}
			set
			{
				this.unit = value;
			}
		}

		/// <summary>
		/// Inverted extremes: any real latitude or longitude joined into an empty area widens it.
		/// IsValid tests for exactly these values.
		/// </summary>
		public double North = double.MinValue;
		public double South = double.MaxValue;
		public double West = double.MaxValue;
		public double East = double.MinValue;

		/// <summary>
		/// The order here is N, S, W, E, unlike ToArray and the four-argument constructor, which
		/// use N, W, S, E. The setter silently ignores null or any array whose length is not 4.
		/// </summary>
		public double[] Values4
		{
			get
			{
				return new double[]
				{
					this.North,
					this.South,
					this.West,
					this.East,
				};
			}
			set
			{
				if (value != null && value.Length == 4)
				{
					this.North = value[0];
					this.South = value[1];
					this.West = value[2];
					this.East = value[3];
				}
			}
		}

		double factor;

		public double Factor
		{
			get
			{
				return this.factor;
			}
			set
			{
				this.factor = value;
			}
		}


		/// <summary>
		/// An unset area has Width equal to |double.MinValue - double.MaxValue|, which overflows to
		/// infinity, so IsDef is false for it and for Universe.
		/// </summary>
		public bool IsDef
		{
			get
			{
				return (Width < 100000000 && Height < 100000000);
			}
		}

		public bool IsGlobal
		{
			get
			{
				// World (width 360, height 180) passes this check. Any area in another unit never
				// does.
				return Unit == Units.eUnits.CoordinateWgs84 && Width > 359 && Height > 179;
			}
		}

		string name;

		public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		bool fullycovering;

		public bool FullyCovering
		{
			get { return this.fullycovering; }
			set
			{
				this.fullycovering = value;
			}
		}

		/// <summary>
		/// The arguments follow the (north, west, south, east) constructor order. Each getter
		/// builds a new instance, so callers can change the result without affecting later reads.
		/// All of these start at Level 0.
		/// </summary>
		public static LocationArea MaxPixel { get { return new LocationArea(Int32.MaxValue, 0, 0, Int32.MaxValue) { Name = "MaxPixel", Unit = Units.eUnits.CoordinatePixel }; } }
		public static LocationArea Universe { get { return new LocationArea(double.MaxValue, double.MinValue, double.MinValue, double.MaxValue) { Name = "Universe" }; } }
		public static LocationArea World { get { return new LocationArea(90, -180, -90, 180) { Name = "World" }; } }
		public static LocationArea Q1 { get { return new LocationArea(90, 0, 0, 90) { Name = "Q1" }; } }
		public static LocationArea Calibrating { get { return new LocationArea(10, 0, 0, 10) { Name = "Calibrating" }; } }

		/// <summary>
		/// Checks only that no edge still holds its empty sentinel. It does not check that North is
		/// above South.
		/// </summary>
		public static bool IsValid(LocationArea area)
		{
			return area != null && area.North != double.MinValue && area.South != double.MaxValue && area.West != double.MaxValue && area.East != double.MinValue;
		}

		/// <summary>
		/// Compares the four edges with exact double equality and ignores Unit, Level and Name.
		/// </summary>
		public bool IsSame(LocationArea area)
		{
			return area != null && area.North == this.North && area.South == this.South && area.West == this.West && area.East == this.East;
		}

		public static LocationArea CreateFromPointLevel(Coordinate center, int level)
		{
			var rez = WebTiles.GetGroundResolution(level, center.Latitude);
			// The resolution times 1000 becomes the radius for the (center, radius) constructor,
			// which falls back to the whole world when the radius is not in (0, 5000000].
			return new LocationArea(center, rez * 1000);

		}

		/// <summary>
		/// Searches from World (Level 0) for the quad at parentlevel that contains this area's
		/// Center. If no quad matches, for example when the Center lies outside World, the search
		/// returns null and setting Level throws.
		/// </summary>
		public LocationArea GetParentTile(int parentlevel)
		{
			count = 0;
			var parent = RecursiveFindQuad(LocationArea.World, this.Center, parentlevel);
			parent.Level = parentlevel;
			return parent;
		}

		/// <summary>
		/// Same search, but it starts from this area and its own Level. needlevel must not be below
		/// that Level, because the search only moves downward.
		/// </summary>
		public LocationArea FindTilePointLevel(Coordinate coo, int needlevel)
		{
			count = 0;
			var parent = RecursiveFindQuad(this, coo, needlevel);
			parent.Level = needlevel;
			return parent;
		}

		/// <summary>
		/// Counts the areas visited during one search. Both public callers reset it before
		/// searching.
		/// </summary>
		int count = 0;
		/// <summary>
		/// Depth-first search. An area that contains the point and is at the target level is
		/// returned; otherwise its children are tried in Quads order (NW, SW, NE, SE) and the first
		/// hit wins. Bounds are inclusive, so a point on a shared edge goes to the earlier quad.
		/// Example: World with point (0,0) and level 1 gives Level 0, not a match; the NW quad (N
		/// 90, W -180, S 0, E 0) contains (0,0) at level 1 and is returned.
		/// </summary>
		LocationArea RecursiveFindQuad(LocationArea area, Coordinate coo, int level)
		{
			count++;
			if (area.IsPointIn(coo))
			{
				if (area.Level == level)
				{
					return area;
				}

				foreach (LocationArea quad in area.Quads)
				{
					LocationArea r2 = RecursiveFindQuad(quad, coo, level);
					if (r2 != null)
					{
						return r2;
					}
				}
			}
			return null;
		}

		public List<LocationArea> GetTilesAtSize(double sizedegree)
		{
			// A size of zero returns this instance itself, not a copy.
			if (sizedegree == 0)
			{
				return new List<LocationArea>() { this };
			}

			// Example with size 1 and area N 12.3, W 5.5, S 10.1, E 7.2: ExpandTile snaps the
			// edges to N 13, W 5, S 10, E 8. The loops then emit x = 5, 6, 7 times y = 10, 11, 12,
			// which is nine tiles, each column from south to north.
			var area = this.Clone();
			area.ExpandTile(sizedegree, sizedegree);

			List<LocationArea> rez = new List<LocationArea>();
			for (double x = area.West; x < area.East; x += sizedegree)
			{
				for (double y = area.South; y < area.North; y += sizedegree)
				{
					rez.Add(new LocationArea(y + sizedegree, x, y, x + sizedegree));
				}
			}
			return rez;
		}

		#region ctor

		public LocationArea Clone()
		{
			// This is a shallow copy, so the clone shares the WebTile reference with the original.
			return (LocationArea)this.MemberwiseClone();
		}

		public LocationArea()
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
		}

		public LocationArea(LanraVia.Qmv.BoundingBox boundingbox)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			// Y1 and Y0 are taken as north and south, and X0 and X1 as west and east.
			this.North = boundingbox.Y1;
			this.South = boundingbox.Y0;
			this.West = boundingbox.X0;
			this.East = boundingbox.X1;
		}

		/// <summary>
		/// Builds a zero-size area, for which IsSinglePoint is true.
		/// </summary>
		public LocationArea(Coordinate center)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			this.North = center.Latitude;
			this.South = center.Latitude;
			this.West = center.Longitude;
			this.East = center.Longitude;
		}

		public LocationArea(Coordinate center, double radius_meter)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			if (radius_meter > 5000000 || radius_meter <= 0)
			{
				this.North = 90;
				this.South = -90;
				this.West = -180;
				this.East = 180;
				return;
			}
			else
			{
				// The two points lie radius_meter away along courses -45 and +135, so the radius
				// reaches the NW and SE corners (a half-diagonal), not the edge midpoints.
				Coordinate nw = Calculations.CalcPointDistCourse(center, radius_meter, -45);
				Coordinate se = Calculations.CalcPointDistCourse(center, radius_meter, +135);

				this.North = nw.Latitude;
				this.South = se.Latitude;
				this.West = nw.Longitude;
				this.East = se.Longitude;
			}
		}

		int mx;

		public int Mx
		{
			get
			{
				return this.mx;
			}
			set
			{
				this.mx = value;
			}
		}



		int my;

		public int My
		{
			get
			{
				return this.my;
			}
			set
			{
				this.my = value;
			}
		}

		public LocationArea(double north, double west, double south, double east)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			this.North = north;
			this.South = south;
			this.West = west;
			this.East = east;
		}

		public LocationArea(string n_w_s_e)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			// Expects exactly four ';'-separated values in N;W;S;E order. Any other count leaves
			// the area unset. ToStringNWSE output uses spaces and a prefix, so it cannot be read
			// back here.
			var split = n_w_s_e.Split(';');
			if (split.Length == 4)
			{
				this.North = Units.StringToDouble(split[0]);
				this.West = Units.StringToDouble(split[1]);
				this.South = Units.StringToDouble(split[2]);
				this.East = Units.StringToDouble(split[3]);
			}
		}

		/// <summary>
		/// Uses N, W, S, E order, the same as the four-argument constructor.
		/// </summary>
		public double[] ToArray
		{
			get
			{
				return
					new double[] {
						this.North,
						this.West,
						this.South,
						this.East
					};
			}
		}

		public override string ToString()
		{
			return this.ToStringNWSE;
		}

		public string ToStringNWSE
		{
			get
			{
				// Both meter units are formatted with ToStringCount; every other unit is printed
				// with five decimals.
				if (this.Unit == Units.eUnits.CoordinateMeter || this.Unit == Units.eUnits.CoordinateMeterBottomToTop)
				{
					return "N;W;S;E " + Units.ToStringCount(this.North) + " " + Units.ToStringCount(this.West) + " "
						+ Units.ToStringCount(this.South) + " " + Units.ToStringCount(this.East);
				}
				return "N;W;S;E " + Units.FormatDouble5US(this.North) + " " + Units.FormatDouble5US(this.West) + " "
					+ Units.FormatDouble5US(this.South) + " " + Units.FormatDouble5US(this.East);
			}
		}

		public string ToStringInfo
		{
			get
			{
				return string.Format(AppResources.CoordinatesNorth + " {0}\n" +
							AppResources.CoordinatesWest + " {1}\n" +
							AppResources.CoordinatesSouth + " {2}\n" +
							AppResources.CoordinatesEast + " {3}",
							Units.FormatDouble2US(this.North), Units.FormatDouble2US(this.West),
							Units.FormatDouble2US(this.South), Units.FormatDouble2US(this.East));
			}
		}

		public string ToStringOpenLayersBounds
		{
			get
			{
				// Comma-separated in west, south, east, north order.
				return Units.FormatDouble5US(this.West) + ","
							+ Units.FormatDouble5US(this.South) + ","
							+ Units.FormatDouble5US(this.East) + ","
							+ Units.FormatDouble5US(this.North);
			}
		}

		public string ToStringNWL
		{
			get
			{
				return Units.FormatDouble5US(this.North) + "/" + Units.FormatDouble5US(this.West) + "/" + this.Level.ToString();
			}
		}

		public string ToStringNWS
		{
			get
			{
				return Units.FormatDouble1US(this.North) + "," + Units.FormatDouble1US(this.West) + "," + Units.FormatDouble1US(this.Width);
			}
		}

		public string ToStringNWSize
		{
			get
			{
				if (this.Unit == Units.eUnits.CoordinatePixel)
				{
					// In pixel units, North and West are printed as the image center and the
					// center distance.
					return "Image center: " + this.North.ToString() + Environment.NewLine
						+ "Center distance:" + this.West.ToString() + Environment.NewLine
						+ "Level: " + this.Level.ToString() + "\t"
						+ "Image size:" + this.Width.ToString("F0");
				}
				else
				{
					return "Viewport: " + Units.FormatDouble5US(this.North) + "\t" + Units.FormatDouble5US(this.West) + "/"
						+ this.Level.ToString() + "/"
						+ this.WidthInGlViewport.ToString("F0") + "/" + this.HeightInGlViewport.ToString("F0");
				}
			}
		}

		/// <summary>
		/// The Unit is copied from the first coordinate only. Join skips points with a latitude or
		/// longitude of exactly zero.
		/// </summary>
		public LocationArea(CoordinateList coolist)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			if (coolist == null || coolist.Count == 0)
			{
				return;
			}
			this.Unit = coolist[0].Unit;
			foreach (Coordinate c in coolist)
			{
				Join(c);
			}
		}

		public LocationArea(params Coordinate[] coolist)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			if (coolist == null || coolist.Length == 0)
			{
				return;
			}
			this.Unit = coolist[0].Unit;
			foreach (Coordinate c in coolist)
			{
				Join(c);
			}
		}

		public LocationArea(List<IMarkPoint> pointlist)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			if (pointlist == null || pointlist.Count == 0)
			{
				return;
			}
			// Min and Max are used directly, so zero coordinates are included here, unlike with
			// Join. If any lookup throws, the exception is swallowed: edges already set keep their
			// values and the rest stay as sentinels.
			try
			{
				this.South = pointlist.Min(p => p.Lat);
				this.North = pointlist.Max(p => p.Lat);
				this.West = pointlist.Min(p => p.Lon);
				this.East = pointlist.Max(p => p.Lon);
			}
			catch (System.Exception)
			{

			}
		}

		/// <summary>
		/// Values are cast to float. In sequence, the nine points trace the closed outline
		/// NW-NE-SE-SW-NW, then the NW-SE diagonal, the south edge again, and the SW-NE diagonal.
		/// </summary>
		public ListLatLon ToListLatLon()
		{
			return new ListLatLon
			{
				new LatLon { Lat = (float)this.North, Lon = (float)this.West },
				new LatLon { Lat = (float)this.North, Lon = (float)this.East },
				new LatLon { Lat = (float)this.South, Lon = (float)this.East },
				new LatLon { Lat = (float)this.South, Lon = (float)this.West },
				new LatLon { Lat = (float)this.North, Lon = (float)this.West },
				new LatLon { Lat = (float)this.North, Lon = (float)this.West },
				new LatLon { Lat = (float)this.South, Lon = (float)this.East },
				new LatLon { Lat = (float)this.South, Lon = (float)this.West },
				new LatLon { Lat = (float)this.North, Lon = (float)this.East }
			};
		}

		public LocationArea(List<LocationArea> locationarealist)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			if (locationarealist == null || locationarealist.Count == 0)
			{
				return;
			}
			// Unit and Level are taken from the first area. Join(LocationArea) skips any area that
			// is not valid.
			this.Unit = locationarealist[0].Unit;
			this.Level = locationarealist[0].Level;
			foreach (var la in locationarealist)
			{
				Join(la);
			}
		}

		/// <summary>
		/// The Unit stays WGS84, and points with a zero latitude or longitude are dropped by Join.
		/// </summary>
		public LocationArea(ListLatLon pointlist)
		{
			this.unit = Units.eUnits.CoordinateWgs84;
			this.North = double.MinValue;
			this.South = double.MaxValue;
			this.West = double.MaxValue;
			this.East = double.MinValue;
			if (pointlist == null || pointlist.Count == 0)
			{
				return;
			}
			foreach (LatLon la in pointlist)
			{
				Join(la.Lat, la.Lon);
			}
		}

		/// <summary>
		/// Returns the overlap of the two areas: the smaller North and East, and the larger South
		/// and West. Example: N10 W0 S0 E10 with N5 W5 S-5 E15 gives N5 W5 S0 E10. Disjoint areas
		/// produce an inverted box. A unit mismatch or an invalid argument gives an empty area, and
		/// a null argument throws.
		/// </summary>
		public LocationArea Union(LocationArea otherloactionarea)
		{
			if (this.Unit != otherloactionarea.Unit || !IsValid(otherloactionarea))
			{
				return new LocationArea();
			}
			double north = Math.Min(this.North, otherloactionarea.North);
			double east = Math.Min(this.East, otherloactionarea.East);
			double south = Math.Max(this.South, otherloactionarea.South);
			double west = Math.Max(this.West, otherloactionarea.West);
			return new LocationArea(north, west, south, east) { Unit = this.Unit };
		}
		#endregion ctor

		#region modify methods

		public void Join(double lat, double lon)
		{
			// A point on latitude 0 or longitude 0 is ignored entirely, so points on the equator
			// or the zero meridian never widen the area.
			if (lat == 0 || lon == 0)
			{
				return;
			}
			if (lat > this.North)
			{
				this.North = lat;
			}
			if (lat < this.South)
			{
				this.South = lat;
			}
			if (lon > this.East)
			{
				this.East = lon;
			}
			if (lon < this.West)
			{
				this.West = lon;
			}
		}
		public void Join(Coordinate coo)
		{
			Join(coo.Latitude, coo.Longitude);
		}
		/// <summary>
		/// Each edge only moves outward, and only when the other area is valid. This assumes North
		/// is numerically at or above South.
		/// </summary>
		public void Join(LocationArea area)
		{
			if (IsValid(area))
			{
				if (area.North > this.North)
				{
					this.North = area.North;
				}
				if (area.South < this.South)
				{
					this.South = area.South;
				}
				if (area.East > this.East)
				{
					this.East = area.East;
				}
				if (area.West < this.West)
				{
					this.West = area.West;
				}
			}
		}

		/// <summary>
		/// Negative values shrink the area. The result is not clamped to ±90 or ±180.
		/// </summary>
		public void ExpandDegree(double degree)
		{
			this.North += degree;
			this.South -= degree;
			this.West -= degree;
			this.East += degree;
		}

		public void ExpandDegree(double horizontal, double vertical)
		{
			this.North += vertical;
			this.South -= vertical;
			this.West -= horizontal;
			this.East += horizontal;
		}

		/// <summary>
		/// Snaps each edge outward to a multiple of the tile size; edges already on a multiple are
		/// unchanged. The integer cast truncates toward zero, so negative edges get an extra step.
		/// Example with size 5: North -12.3 becomes -10, South -12.3 becomes -15, North 12.3
		/// becomes 15, and South 12.3 becomes 10. Only latitude is clamped afterwards; longitude
		/// may go past ±180.
		/// </summary>
		public void ExpandTile(double tilesize_ns, double tilesize_ew)
		{
			if ((this.North % tilesize_ns) != 0)
			{
				double nneww = ((int)(this.North / tilesize_ns) + 1) * tilesize_ns;
				this.North = this.North < 0 ? nneww - tilesize_ns : nneww;
			}

			if ((this.South % tilesize_ns) != 0)
			{
				double nneww = ((int)(this.South / tilesize_ns)) * tilesize_ns;
				this.South = this.South < 0 ? nneww - tilesize_ns : nneww;
			}

			if ((this.East % tilesize_ew) != 0)
			{
				double nneww = ((int)(this.East / tilesize_ew) + 1) * tilesize_ew;
				this.East = this.East < 0 ? nneww - tilesize_ew : nneww;
			}

			if ((this.West % tilesize_ew) != 0)
			{
				double nneww = ((int)(this.West / tilesize_ew)) * tilesize_ew;
				this.West = this.West < 0 ? nneww - tilesize_ew : nneww;
			}
			if (this.North > 90)
			{
				this.North = 90;
			}
			if (this.South < -90)
			{
				this.South = -90;
			}
		}

		public void Clip(LocationArea otherarea)
		{
			// In the bottom-to-top unit, North is the smaller number, so clipping takes the larger
			// North and the smaller South. This branch skips the WGS84 range clamp.
			if (this.Unit == Units.eUnits.CoordinateMeterBottomToTop)
			{
				if (this.North < otherarea.North)
				{
					this.North = otherarea.North;
				}
				if (this.South > otherarea.South)
				{
					this.South = otherarea.South;
				}
				if (this.West < otherarea.West)
				{
					this.West = otherarea.West;
				}
				if (this.East > otherarea.East)
				{
					this.East = otherarea.East;
				}
			}
			else
			{
				if (this.North > otherarea.North)
				{
					this.North = otherarea.North;
				}
				if (this.South < otherarea.South)
				{
					this.South = otherarea.South;
				}
				if (this.East > otherarea.East)
				{
					this.East = otherarea.East;
				}
				if (this.West < otherarea.West)
				{
					this.West = otherarea.West;
				}
				// After intersecting with the other area, WGS84 areas are also clamped to the
				// globe.
				Clip();
			}
		}


		public void Clip()
		{
			if (this.Unit == Units.eUnits.CoordinateWgs84)
			{
				if (this.North > 90)
				{
					this.North = 90;
				}
				if (this.South < -90)
				{
					this.South = -90;
				}
				if (this.East > 180)
				{
					this.East = 180;
				}
				if (this.West < -180)
				{
					this.West = -180;
				}
			}
		}

		/// <summary>
		/// Returns this same instance when the area is invalid or the factor is 1; otherwise it
		/// returns a new area. Example: width 10, height 4 and factor 2 give deltaw 5 and deltah 2,
		/// and with equalmax both become 5. A factor below 1 shrinks the area.
		/// </summary>
		public LocationArea Scale(double factor, bool equalmax = false)
		{
			if (!IsValid(this))
			{
				return this;
			}
			if (factor == 1)
			{
				return this;
			}

			double deltaw = (Width * factor - Width) / 2;
			double deltah = (Height * factor - Height) / 2;
			if (equalmax)
			{
				deltaw = Math.Max(deltaw, deltah);
				deltah = deltaw;
			}
			if (this.Unit == Units.eUnits.CoordinateMeterBottomToTop)
			{
				// North lies numerically below South in this unit, so the vertical growth must
				// move the edges the other way.
				deltah *= -1;
			}
			return new LocationArea(this.North + deltah, this.West - deltaw, this.South - deltah, this.East + deltaw) { Unit = this.Unit };
		}

		/// <summary>
		/// Unlike the other overload, this one changes the area in place.
		/// </summary>
		public void Scale(double factorx, double factory)
		{
			if (!IsValid(this))
			{
				return;
			}

			double deltaw = (Width * factorx - Width) / 2;
			double deltah = (Height * factory - Height) / 2;
			if (this.Unit == Units.eUnits.CoordinateMeterBottomToTop)
			{
				deltah *= -1;
			}
			this.North += deltah;
			this.West -= deltaw;
			this.South -= deltah;
			this.East += deltaw;
		}
		#endregion modify methods

		#region public properties

		public Coordinate Northeast
		{
			get
			{
				return new Coordinate(this.North, this.East, this.Unit);
			}
		}

		public Coordinate Northwest
		{
			get
			{
				return new Coordinate(this.North, this.West, this.Unit);
			}
		}

		public Coordinate NortCenter
		{
			get
			{
				return new Coordinate(this.North, (this.East + this.West) / 2, this.Unit);
			}
		}

		public Coordinate Southeast
		{
			get
			{
				return new Coordinate(this.South, this.East, this.Unit);
			}
		}

		public Coordinate Southwest
		{
			get
			{
				return new Coordinate(this.South, this.West, this.Unit);
			}
		}

		public Coordinate SouthCenter
		{
			get
			{
				return new Coordinate(this.South, (this.East + this.West) / 2, this.Unit);
			}
		}

		public Coordinate WestCenter
		{
			get
			{
				return new Coordinate((this.North + this.South) / 2, this.West, this.Unit);
			}
		}

		public Coordinate EastCenter
		{
			get
			{
				return new Coordinate((this.North + this.South) / 2, this.East, this.Unit);
			}
		}

		/// <summary>
		/// The setter moves all four edges by the offset between the old and new center and keeps
		/// the size. Example: N10 S0 W0 E20 has center (5, 10); setting (6, 12) gives N11 S1 W2
		/// E22.
		/// </summary>
		public Coordinate Center
		{
			get
			{
				return new Coordinate((this.North + this.South) / 2, (this.East + this.West) / 2, this.Unit);
			}
			set
			{
				var cur = Center;
				var ydiff = value.Latitude - cur.Latitude;
				var xdiff = value.Longitude - cur.Longitude;
				this.North += ydiff;
				this.South += ydiff;
				this.West += xdiff;
				this.East += xdiff;
			}
		}

		[Obsolete("use Width instead")]
		public double WidthInDegree
		{
			get
			{
				return (Math.Abs(this.East - this.West));
			}
		}

		[Obsolete("use Width instead")]
		public double HeightInDegree
		{
			get
			{
				return (Math.Abs(this.North - this.South));
			}
		}

		/// <summary>
		/// Absolute spans, so this works for both orientations and for inverted boxes.
		/// </summary>
		public double Width
		{
			get
			{
				return (Math.Abs(this.East - this.West));
			}
		}

		public double Height
		{
			get
			{
				return (Math.Abs(this.North - this.South));
			}
		}

		private double SignedWidth
		{
			get { return (this.East - this.West); }
		}

		private double SignedHeight
		{
			get { return (this.North - this.South); }
		}

		public LocationArea QuadNorthWest
		{
			get
			{
				// Each child spans half the height measured from South and half the width measured
				// from West. It is one Level deeper and keeps the Unit. For World this is N 90, W
				// -180, S 0, E 0.
				return new LocationArea(this.North, this.West, this.South + (this.Height / 2), this.West + (this.Width / 2)) { Level = this.Level + 1, Unit = Unit };
			}
		}

		public LocationArea QuadSouthWest
		{
			get
			{
				return new LocationArea(this.South + (this.Height / 2), this.West, this.South, this.West + (this.Width / 2)) { Level = this.Level + 1, Unit = Unit };
			}
		}

		public LocationArea QuadNorthEast
		{
			get
			{
				return new LocationArea(this.North, this.West + (this.Width / 2), this.South + (this.Height / 2), this.East) { Level = this.Level + 1, Unit = Unit };
			}
		}


		public LocationArea QuadSouthEast
		{
			get
			{
				return new LocationArea(this.South + (this.Height / 2), this.West + (this.Width / 2), this.South, this.East) { Level = this.Level + 1, Unit = Unit };
			}
		}

		/// <summary>
		/// This order fixes which child RecursiveFindQuad tries first.
		/// </summary>
		public List<LocationArea> Quads
		{
			get
			{
				return new List<LocationArea>()
				{
					this.QuadNorthWest,
					this.QuadSouthWest,
					this.QuadNorthEast,
					this.QuadSouthEast,
				};
			}
		}

		public string LevelKey
		{
			get
			{
				// The Level is padded to two digits, and North and West are scaled by 1e7 and
				// rounded. Example: level 3, N 45.5, W -10.25 gives "03 455000000 -102500000".
				return this.Level.ToString("D2") + " " + (this.North * 10000000).ToString("F0") + " " + (this.West * 10000000).ToString("F0");
			}
		}

		int level;

		public int Level
		{
			get
			{
				return this.level;
			}
			set
			{
				this.level = value;
			}
		}

		WebTile worldtile;

		public WebTile WebTile
		{
			get
			{
				return this.worldtile;
			}
			set
			{
				this.worldtile = value;
			}
		}

		int onglviewportwidth;

		public int WidthInGlViewport
		{
			get
			{
				return this.onglviewportwidth;
			}
			set
			{
				this.onglviewportwidth = value;
			}
		}

		int onglviewportheight;

		public int HeightInGlViewport
		{
			get
			{
				return this.onglviewportheight;
			}
			set
			{
				this.onglviewportheight = value;
			}
		}

		public string ToStringGlSize
		{
			get
			{
				return string.Format("Rendering viewport: {0} x {1}", WidthInGlViewport, HeightInGlViewport);
			}
		}

		public double RadiusInMeter
		{
			get
			{
				// Half the diagonal from the metric width and height. For non-WGS84 units, both
				// are -1, so this yields about 0.707, not -1.
				return Math.Sqrt(Math.Pow(this.WidthInMeter / 2, 2) + Math.Pow(this.HeightInMeter / 2, 2));
			}
		}

		public double DiagonalInMeter
		{
			get
			{
				if (this.unit != Units.eUnits.CoordinateWgs84)
				{
					return -1;
				}
				return Calculations.CalcDistanceMeter(Northwest, Southeast);
			}
		}

		public double WidthInMeter
		{
			get
			{
				if (this.unit != Units.eUnits.CoordinateWgs84)
				{
					return -1;
				}
				// Measured along the center latitude between the west and east edges.
				return Calculations.CalcDistanceMeter(new Coordinate(this.Center.Latitude, this.West), new Coordinate(this.Center.Latitude, this.East));
			}
		}

		public double HeightInMeter
		{
			get
			{
				if (this.unit != Units.eUnits.CoordinateWgs84)
				{
					return -1;
				}
				// Measured along the center longitude between the north and south edges.
				return Calculations.CalcDistanceMeter(new Coordinate(this.North, this.Center.Longitude), new Coordinate(this.South, this.Center.Longitude));
			}
		}

		#endregion public properties

		#region public methods

		public bool IsSinglePoint
		{
			get
			{
				// An unset area has infinite spans, so it is never a single point.
				return Width == 0 && Height == 0;
			}
		}

		/// <summary>
		/// Returns false for null or for a coordinate whose IsOk is false. Bounds are inclusive and
		/// widened by delta. With delta 0, an area whose South is above its North contains no
		/// point.
		/// </summary>
		public bool IsPointIn(Coordinate coo, double delta = 0)
		{
			if (coo == null)
			{
				return false;
			}
			return coo.IsOk && IsPointIn(coo.Latitude, coo.Longitude, delta);
		}

		public bool IsPointIn(double Latitude, double Longitude, double delta = 0)
		{
			return Longitude >= this.West - delta && Longitude <= this.East + delta && Latitude >= this.South - delta && Latitude <= this.North + delta;
		}

		/// <summary>
		/// The comparisons are strict, so areas that only touch along an edge count as
		/// intersecting. The bottom-to-top unit reverses the north/south test.
		/// </summary>
		public bool IsIntersecting(LocationArea otherarea)
		{
			if (otherarea == null)
			{
				return false;
			}
			if (this.unit == Units.eUnits.CoordinateMeterBottomToTop)
			{
				if (otherarea.South < North)
				{
					return false;
				}
				if (otherarea.North > South)
				{
					return false;
				}
			}
			else
			{
				if (otherarea.South > North)
				{
					return false;
				}
				if (otherarea.North < South)
				{
					return false;
				}
			}
			if (otherarea.West > East)
			{
				return false;
			}
			if (otherarea.East < West)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Exact edge comparison only; Unit, Level and Name are ignored.
		/// </summary>
		public override bool Equals(object obj)
		{
			var la = obj as LocationArea;
			return la != null && this.North == la.North && this.South == la.South && this.West == la.West && this.East == la.East;
		}

		public bool IsSameSize(int widht, int height)
		{
			// Both spans must differ from the given sizes by less than 1.
			double dx = System.Math.Abs(widht - this.Width);
			double dy = System.Math.Abs(height - this.Height);
			return dx < 1 && dy < 1;
		}

		/// <summary>
		/// True when this area lies inside the other, edges included. The north/south test follows
		/// this area's TopToBottom orientation.
		/// </summary>
		public bool IsFullyIn(LocationArea otherarea)
		{
			if (otherarea == null)
			{
				return false;
			}
			if (TopToBottom)
			{
				if (this.South > otherarea.South)
				{
					return false;
				}
				if (this.North < otherarea.North)
				{
					return false;
				}
			}
			else
			{
				if (this.South < otherarea.South)
				{
					return false;
				}
				if (this.North > otherarea.North)
				{
					return false;
				}
			}
			if (this.West < otherarea.West)
			{
				return false;
			}
			if (this.East > otherarea.East)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Worked out from the values, not from Unit. It is true whenever South is numerically
		/// greater than North.
		/// </summary>
		public bool TopToBottom
		{
			get
			{
				return this.South > this.North;
			}
		}

		#endregion public methods
	}
}
