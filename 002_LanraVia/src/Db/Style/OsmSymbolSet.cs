using System.Collections.Generic;
using static LanraVia.Db.EnumsConsts;

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// Base of the OSM symbol sets, offered for waypoints and route points; the sets differ only
    /// in name and resource file. No OSM symbol list comes with the program, so the list is empty.
    /// </summary>
    public abstract class OsmSymbolSet : SymbolSet
    {
        private readonly List<Symbol> _symbols = new List<Symbol>();

        public override eDatatypes SuitableForDatatypes => eDatatypes.Waypoint | eDatatypes.RouteWP;

        public override List<Symbol> Symbols => _symbols;
    }
}
