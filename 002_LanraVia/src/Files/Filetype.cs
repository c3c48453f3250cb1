using System.Collections.Generic;
using System.Linq;
using LanraVia.Db;

namespace LanraVia.Files
{
    /// <summary>
    /// A file format the program reads or writes: its extension (with the dot, as
    /// Path.GetExtension gives it), its name, what it holds and which kinds of records.
    /// </summary>
    public class Filetype
    {
        public Filetype(string extension, string name, Subtype subtypes, params EnumsConsts.eDatatypes[] datatypes)
        {
            Extension = "." + extension;
            Name = name;
            Subtypes = subtypes;
            Datatypes = datatypes?.ToList() ?? new List<EnumsConsts.eDatatypes>();
        }

        public string Extension { get; }
        public string Name { get; }
        public Subtype Subtypes { get; }
        public List<EnumsConsts.eDatatypes> Datatypes { get; }

        /// <summary>True when the format holds one of the required kinds of records.</summary>
        public bool MatchContent(List<EnumsConsts.eDatatypes> requiredcontent)
        {
            return requiredcontent != null && requiredcontent.Any(Datatypes.Contains);
        }

        public override string ToString() => Name + " (" + Extension + ")";
    }
}
