using System.IO;
using LanraVia.Db;

namespace BelviVo.Import
{
    /// <summary>
    /// The entry of a local file given to an import, as the explorer lists it.
    /// </summary>
    public static class DbOperationsExtensions
    {
        /// <summary>
        /// A file entry for the path, with the name of its format as its info. The entry stands for a
        /// database file (its Datatype), whatever datatype the file's listing gave.
        /// </summary>
        public static FileEx NewMarkEx(this IDbOperations dboperations, string path, EnumsConsts.eDatatypes datatype, string ProviderString = null)
        {
            var item = new FileItem { Source = path, Name = Path.GetFileNameWithoutExtension(path), Info = ProviderString };
            return new FileEx(item, null, dboperations);
        }
    }
}
