/*
 * Converts between tile zoom levels and tile sizes in degrees. At level 0 one tile spans 360 by
 * 180 degrees, and each further level halves both sides.
 */
namespace LanraVia.Tiles
{
  using Geo;

  public class TileLevel
  {
    public double WidthTileDegree { get; private set; }

    public double HeightTileDegree { get; private set; }

    public int Level { get; private set; }

    /// <summary>
    /// Example: level 3 halves three times, giving 45 by 22.5 degrees, while a negative level
    /// leaves 360 by 180.
    /// </summary>
    public static TileLevel GetLevel(int level)
    {
      // Initial Height and Width

      var result = new TileLevel
                     {
                       Level = level,
                       WidthTileDegree = MultHalf(360, level),
                       HeightTileDegree = MultHalf(180, level)
                     };

      return result;
    }

    public TileLevel()
    {
    }

    /// <summary>
    /// Calculate the nearest zoomlevel for the given width in degree.
    /// </summary>
    public static int GetTileLevel(double tilewidthdegree)
    {
      // should not happen
      if (tilewidthdegree <= 0)
      {
        // A width of zero or less falls back to a fixed level 10.
        return 10;
      }

      var level = 0;
      // Counts halvings of 360 until the width is no larger than the input, so the result is the
      // first level whose tile fits within it. For example, 50 stops at 45 after three halvings
      // and gives 3, and any input of 360 or more gives 0.
      for (double width = 360; tilewidthdegree < width; width /= 2)
      {
        level++;
      }

      return level;
    }

    /// <summary>
    /// Calculate the nearest zoomlevel for the given width in meters.
    /// </summary>
    public static int GetTileLevelMeter(double tilewidtmeter)
    {
      var degree = Calculations.CalcDistanceDegreeFromMeter(tilewidtmeter);
      return GetTileLevel(degree);
    }

    /// <summary>
    /// Gives the same value as GetLevel(level).WidthTileDegree, so level 2 gives 90.
    /// </summary>
    public static double GetTileWidthDegree(int level)
    {
      double result = 360;
      for (int i = 0; i < level; i++)
      {
        result /= 2;
      }

      return result;
    }

    private static double MultHalf(double value, int count)
    {
      for (int i = 0; i < count; i++)
      {
        value /= 2;
      }

      return value;
    }

    public static void DebugPrintAll()
    {
      long mult = 1;
      for (int i = 0; i < 19; i++)
      {
        GetLevel(i);
        mult = mult * 4;
      }
    }
  }
}
