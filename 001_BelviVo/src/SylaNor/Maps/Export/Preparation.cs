/*
 * Holds the plan for exporting a map: tile size, zoom level, scales and a list of pages, each with
 * its tiles and its output size and placement in pixels. Callers fill it through the properties,
 * and the class only checks the plan and turns it into text. CheckLimits sums the pixel area of
 * all pages, compares it and the page count with Limits, and stores both results in fields.
 * ToString reads those stored results, so it gives current figures only after CheckLimits has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraVia;
using LanraVia.Geo;
using LanraVia.Tiles;
using Imaging;
using Rx = Imaging.PixelImage;


namespace SylaNor.Maps.Export;


public class Preparation 
{
	/// <summary>
	/// One output page: the tiles it covers, its grid of rows and columns, and its size, offset and
	/// scaling factors in the target.
	/// </summary>
	public class Page
	{
		private List<LocationArea>	_tiles;
		private LocationArea		_areapixel;
		private int					_rows, _cols;			// How many rows and cols on this page
		private double				_out_pixel_w;			// ..and width
		private double				_out_pixel_h;			// ..and height
		private double				_out_offset_x;			// Where to start in target ..
		private double				_out_offset_y;			// ..and y
		private double				_out_fx;				// Division factor for x into target dots
		private double				_out_fy;

		public List<LocationArea> Tiles { get => _tiles; set { _tiles = value; } }
		public LocationArea areapixel { get => _areapixel; set { _areapixel = value; } }
		public int Rows { get => _rows; set { _rows = value; } }
		public int Columns { get => _cols; set { _cols = value; } }
		public double out_pixel_w { get => _out_pixel_w; set { _out_pixel_w = value; } }
		public double out_pixel_h { get => _out_pixel_h; set { _out_pixel_h = value; } }
		public double out_offset_x { get => _out_offset_x; set { _out_offset_x = value; } }
		public double out_offset_y { get => _out_offset_y; set { _out_offset_y = value; } }
		/// <summary>
		/// print_fx and print_fy read and write _out_fx and _out_fy.
		/// </summary>
		public double print_fx { get => _out_fx; set { _out_fx = value; } }
		public double print_fy { get => _out_fy; set { _out_fy = value; } }

		/// <summary>
		/// Tiles starts as an empty list, so it is null only if a caller sets it to null.
		/// </summary>
		public Page()
		{
			_tiles = new List<LocationArea>();
		}
	}

	private Limits					_limits;
	private Action<Rx,int,int,int,WebTile> _action;
	private int						_tsizex, _tsizey;			// Usually 256 x 256 ..
	private double					_out_realmapscale;			// Useful real mapscale for output
	private double					_out_exportscale;			// Exportscale to original exportscale for this map
	private double					_info_printingscalefactor;	// For info only !
	private int						_out_pixelsize;			// For a nonisotropic map it is the larger dimension
	private int						_level;					// The zoomlevel of the current map
	private Rx						_testimage;
	private LocationArea			_maxareapixelpage;	// in pixel
	private LocationArea			_mapsizemm;					// in millemeters
	private List<Page>				_pages;				// Map pagenumer to rectangle

	public Limits Limits { get => _limits; set { _limits = value; } }
	public Action<Rx, int, int, int, WebTile> ProcessTileAction { get => _action; set { _action = value; } }
	public int TileWidth { get => _tsizex; set { _tsizex = value; } }
	public int TileHeight { get => _tsizey; set { _tsizey = value; } }
	public double out_realmapscale { get => _out_realmapscale; set { _out_realmapscale = value; } }
	public double out_exportscale { get => _out_exportscale; set => _out_exportscale = value; }
	public double info_printingscalefactor { get => _info_printingscalefactor; set { _info_printingscalefactor = value; } }
	public int out_pixelsize { get => _out_pixelsize; set { _out_pixelsize = value; } }
	public int level { get => _level; set => _level = value; }
	public Rx TestImage { get => _testimage; set { _testimage = value; } }
	public LocationArea MaxAreaPixelPage { get => _maxareapixelpage; set { _maxareapixelpage = value; } }
	public LocationArea SizeOnePageMM { get => _mapsizemm; set { _mapsizemm = value; } }
	public List<Page> Pages { get => _pages; set => _pages = value; }
	public int TotalPages => _pages.Count;

	/// <summary>
	/// Both are written only by CheckLimits and read by ToString; until CheckLimits runs they stay
	/// 0 and false.
	/// </summary>
	private long _totalPixels;
	private bool _tooMuch;

	public Preparation()
	{
		_out_exportscale = 1;
		_pages = new List<Page>();
	}
	/// <summary>
	/// Each page's width times height is truncated to long before summing, e.g. 1000.5 x 2000 gives
	/// 2001000. Limits must be set, or dereferencing it throws. With no pages the sum and count are
	/// 0.
	/// </summary>
	public bool CheckLimits()
	{
		_totalPixels = Pages.Sum(p => (long)(p.out_pixel_w * p.out_pixel_h));
		_tooMuch = _totalPixels > Limits.MaxPixels || TotalPages > Limits.MaxPages;
		return !_tooMuch;
	}
	public override string ToString()
	{
		string rs = "";

		// Only the first page's size is shown, even when there are several pages.
		Page page = Pages.FirstOrDefault();
		if (page == null)
			return "";

		// A page without a tile list is reported by its pixel size alone.
		if (page.Tiles == null)
			rs = string.Format("\t Colomns {0}px Rows {1}px", (int)page.out_pixel_w, (int)page.out_pixel_h);
		else
		{
			// The memory figure is _totalPixels times 3 bytes, so it shows 0 until CheckLimits has
			// run.
			rs = string.Format("\t Colomns {0}x{1} tiles  Level {2} Tiles {3} -> t {4}", (int)page.out_pixel_w, (int)page.out_pixel_h, level, page.Tiles?.Count, Units.FormatSizeMem(_totalPixels * 3));

			if (out_realmapscale > 0)
				rs += string.Format("Map scale: {0}", Units.ToStringMapscale((int)out_realmapscale));

			// A factor of 0.75 appears as "[75%]".
			if (info_printingscalefactor > 0)
				rs += string.Format("  [{0}%]", (int)(info_printingscalefactor * 100));
		}

		if (TotalPages > 1)
			rs += string.Format("  of {0} pages !", TotalPages);

		if (_tooMuch)
			rs += "  Too much [?!] " + Limits.ToString();

		return rs;
	}
	public string BuildLegend()
	{
		// The scale is cast to int before formatting, so any fractional part is dropped.
		string rs = Units.ToStringMapscale((int)out_realmapscale) + " (" + Units.MapScaleLegend((int)out_realmapscale) + ") " + " level " + level.ToString();

		string copyright = Limits.Copyright;
		HelperX.AddToString(ref copyright, " ", StringResources.aJl2(148754));
		HelperX.AddLine(ref rs, copyright);
		return rs;
	}

}	// Preparation
