using System.Collections.Generic;
using System.IO;
using System.Linq;
using static LanraVia.Db.EnumsConsts;

// ReSharper disable once CheckNamespace
namespace LanraVia.Db.Style
{
    /// <summary>
    /// The user's own symbols: every image file in the symbol folder, named by its file name.
    /// </summary>
    public class FolderSymbolSet : SymbolSet
    {
        private static readonly string[] ImageExtensions = { ".png", ".bmp", ".jpg", ".jpeg", ".gif", ".ico" };
        private readonly string _folder;
        private List<Symbol> _symbols;

        public FolderSymbolSet(string folder)
        {
            _folder = folder;
        }

        public override string Name => Path.GetFileName(_folder?.TrimEnd('\\', '/') ?? "");

        public override string ResourceId => _folder;

        public override eDatatypes SuitableForDatatypes => eDatatypes.Waypoint | eDatatypes.RouteWP;

        public override bool HasOptions => true;

        public override List<Symbol> Symbols
        {
            get
            {
                if (_symbols == null)
                {
                    _symbols = string.IsNullOrEmpty(_folder) || !Directory.Exists(_folder)
                        ? new List<Symbol>()
                        : Directory.GetFiles(_folder)
                            .Where(f => ImageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                            .OrderBy(f => f)
                            .Select(f => new Symbol(0, Path.GetFileNameWithoutExtension(f), f))
                            .ToList();
                }
                return _symbols;
            }
        }

        public override void Refresh()
        {
            _symbols = null;
        }
    }
}
