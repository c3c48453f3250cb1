/*
 * Holds grid display settings as plain mutable properties with no validation; Factor starts at 1,
 * the others at their type defaults (zero, or the enum's zero value).
 */
using static LanraVia.Geo.Units;

namespace BelviVo.Settings;

public class GridSettings
{
  private eGridUnit _unit;
  private double _width;
  private int _color;
  private float _factor;

  public eGridUnit Unit {
    get => _unit;
    set
    {
      _unit = value;
    }
  }

  public double Width {
    get => _width;
    set
    {
      _width = value;
    }
  }

  public int Color {
    get => _color;
    set
    {
      _color = value;
    }
  }

  public float Factor {
    get => _factor;
    set
    {
      _factor = value;
    }
  }

  public GridSettings()
  {
    _factor = 1f;
  }
}
