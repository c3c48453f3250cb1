/*
 * Holds a fixed table of 21 zoom levels, 0 to 20, and looks entries up either by level or by the
 * closest meters-per-pixel value. Each entry carries a tile count, a tile width in degrees, meters
 * per pixel, a map scale and a remark. The table is built once in a static list that every lookup
 * shares. Levels index the list directly, while meters-per-pixel lookups search the values and map
 * the match back to its entry by exact equality.
 */
namespace LanraVia.Tiles
{
  using x4jrga7SRdRrpH5Nnd;
  using System.Collections.Generic;
  using System.Linq;

  public class ZoomLevel
  {
    public int Level { get; set; }

    public long Count { get; set; }

    public double TileWidthDegree { get; set; }

    public double MeterPixel { get; set; }

    public int Scale { get; set; }

    public string Remark { get; set; }

    /// <summary>
    /// Each row quadruples the tile count (4 to the power of the level) and roughly halves the tile
    /// width and the meters per pixel. Widths from level 7 on are rounded, for example 2.813 for
    /// 360/128. Rows are in level order, so a row's index equals its Level, which FromLevel relies
    /// on.
    /// </summary>
    private static List<ZoomLevel> _all = new List<ZoomLevel>
    {
      new ZoomLevel(0, 1, 360, 156412, 500000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155594)),
      new ZoomLevel(1, 4, 180, 78206, 250000000, string.Empty),
      new ZoomLevel(2, 16, 90, 39103, 150000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155620)),
      new ZoomLevel(3, 64, 45, 19551, 70000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155662)),
      new ZoomLevel(4, 256, 22.5, 9776, 35000000, string.Empty),
      new ZoomLevel(5, 1024, 11.25, 4888, 15000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155696)),
      new ZoomLevel(6, 4096, 5.625, 2444, 10000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155742)),
      new ZoomLevel(7, 16384, 2.813, 1222, 4000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155790)),
      new ZoomLevel(8, 65536, 1.406, 610.984, 2000000, string.Empty),
      new ZoomLevel(9, 262144, 0.703, 305.492, 1000000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155840)),
      new ZoomLevel(10, 1048576, 0.352, 152.746, 500000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155912)),
      new ZoomLevel(11, 4194304, 0.176, 76.373, 250000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(44588)),
      new ZoomLevel(12, 16777216, 0.088, 38.187, 150000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155950)),
      new ZoomLevel(13, 67108864, 0.044, 19.093, 70000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(155998)),
      new ZoomLevel(14, 268435456, 0.022, 9.547, 35000, string.Empty),
      new ZoomLevel(15, 1073741824, 0.011, 4.773, 15000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(156038)),
      new ZoomLevel(16, 4294967296, 0.005, 2.387, 8000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(156062)),
      new ZoomLevel(17, 17179869184, 0.003, 1.193, 4000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(156078)),
      new ZoomLevel(18, 68719476736, 0.001, 0.596, 2000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(156126)),
      new ZoomLevel(19, 274877906944, 0.0005, 0.298, 1000, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(156172)),
      new ZoomLevel(20, 1099511627776, 0.00025, 0.149, 500, MYcw9uffxdYPAXmUtn.pyM1eVFCveMv9BuGJ6(156244))
    };

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="level">Zoomlevel</param>
    /// <param name="count">Count tiles</param>
    /// <param name="tileWidthDegree">Tilewidth in Degrees</param>
    /// <param name="meterPixel"> Meter per Pixel</param>
    /// <param name="scale">Cartographical Scale</param>
    /// <param name="remark">Remarks</param>
    public ZoomLevel(int level, long count, double tileWidthDegree, double meterPixel, int scale, string remark)
    {
      Level = level;
      Count = count;
      TileWidthDegree = tileWidthDegree;
      MeterPixel = meterPixel;
      Scale = scale;
      Remark = remark;
    }

    /// <summary>
    /// Get ZoomLevel from level.
    /// </summary>
    public static ZoomLevel FromLevel(int level)
    {
      // The level is passed by reference with bounds 0 and 20, which match the table's 21 indices,
      // before it is used directly as an index.
      HelperX.Clip(ref level, 0, 20);
      return _all[level];
    }

    /// <summary>
    /// Tries to get ZoomLevel from meterpixel. Returns matching level or null.
    /// </summary>
    public static ZoomLevel FromMeterpixel(double meterpixel)
    {
      // The table lists meters per pixel from largest to smallest, so reversing gives ascending
      // order. List positions then no longer equal levels, which is why the closest value is
      // mapped back to its entry by value.
      var mps = _all.Select(a => a.MeterPixel).Reverse().ToList();
      var mp = HelperX.ArrayGetClosest(mps, meterpixel);
      // The returned value is matched by exact double equality, and the result is null if no entry
      // matches.
      return _all.FirstOrDefault(a => a.MeterPixel == mp);
    }

    /// <summary>
    /// Tries to get ZoomLevel from meterpixel. Returns the level plus fraction.
    /// </summary>
    public static float FromMeterpixelWithFraction(double meterpixel)
    {
      var mps = _all.Select(a => a.MeterPixel).Reverse().ToList();
      double fraction;
      var mp = HelperX.ArrayGetClosestWithFraction(mps, meterpixel, out fraction);
      // The matched entry's integer Level plus the fraction from the search gives a fractional
      // zoom, which is narrowed to float.
      return (float)(_all.FirstOrDefault(a => a.MeterPixel == mp).Level + fraction);
    }
  }
}
