using System.Collections.Generic;
using static LanraVia.Db.EnumsConsts;

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// A named set of marker symbols that the symbol picker offers and that mark styles are matched
    /// against.
    /// </summary>
    public abstract class SymbolSet
    {
        public abstract string Name { get; }

        public abstract string ResourceId { get; }

        public abstract eDatatypes SuitableForDatatypes { get; }

        public abstract List<Symbol> Symbols { get; }

        /// <summary>
        /// True for a set the user can add symbols to and reload.
        /// </summary>
        public virtual bool HasOptions => false;

        public virtual bool MatchWithSymbol(Symbol symbol, string markstyle_symbol)
        {
            return Symbol.Match_00(symbol, markstyle_symbol);
        }

        /// <summary>
        /// Reads the symbols again; a fixed set has nothing to reread.
        /// </summary>
        public virtual void Refresh()
        {
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
