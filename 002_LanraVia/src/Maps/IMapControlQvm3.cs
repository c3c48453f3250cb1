using System.Collections.Generic;
using LanraVia.Db;
using LanraVia.Geo;

namespace LanraVia.Maps
{
    /// <summary>
    /// A map control as the portable code sees it: its centre, its cursor, what it shows and the
    /// marks loaded into it.
    /// </summary>
    public interface IMapControlQvm3
    {
        Coordinate Center { get; set; }
        Coordinate CursorLocation { get; set; }
        LocationArea CurrentVisibleMapDetail { get; }
        List<IMarkEx> GetLoadedMarks(EnumsConsts.eDatatypes eMapDatatype);
    }
}
