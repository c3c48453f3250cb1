using System.Collections.Generic;
using static LanraVia.Db.EnumsConsts;

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// The symbols of Garmin devices: translates mark style symbols to the names and ids a device
    /// uses and back. No Garmin symbol list comes with the program, so the list is empty and
    /// unknown symbols pass through unchanged.
    /// </summary>
    public class GarminSymbolSet : SymbolSet
    {
        private readonly List<Symbol> _symbols = new List<Symbol>();

        public override string Name => "Garmin";

        public override string ResourceId => "";

        public override eDatatypes SuitableForDatatypes => eDatatypes.Waypoint | eDatatypes.RouteWP;

        public override List<Symbol> Symbols => _symbols;

        /// <summary>
        /// Device name of a mark style symbol; the symbol itself when no symbol matches.
        /// </summary>
        public string MarkstyleToName(string markstyle_symbol)
        {
            var symbol = Symbols.Find(s => MatchWithSymbol(s, markstyle_symbol));
            return symbol != null ? symbol.Name : markstyle_symbol;
        }

        /// <summary>
        /// Mark style symbol of a device name; the name itself when no symbol has it.
        /// </summary>
        public string NameToMarkstyle(string name)
        {
            var symbol = Symbols.Find(s => s.Name.EqualCaseInvariant(name) || s.AltName1.EqualCaseInvariant(name) || s.AltName2.EqualCaseInvariant(name));
            return symbol != null ? symbol.Resource : name;
        }

        /// <summary>
        /// Device id of a mark style symbol; 0 when no symbol matches.
        /// </summary>
        public short MarkstyleToId(string markstyle_symbol)
        {
            var symbol = Symbols.Find(s => MatchWithSymbol(s, markstyle_symbol));
            return symbol != null ? symbol.Id : (short)0;
        }

        /// <summary>
        /// Mark style symbol of a device id; empty when no symbol has it.
        /// </summary>
        public string IdToMarkstyle(int id)
        {
            var symbol = Symbols.Find(s => s.Id == id);
            return symbol != null ? symbol.Resource : "";
        }
    }
}
