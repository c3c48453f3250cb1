using System.Collections.Generic;
using System.Threading.Tasks;
using LanraVia.Files;

namespace LanraVia.Db
{
    /// <summary>
    /// Opens, keeps and closes the program's databases: the standard ones, tile caches, projections
    /// and the files the user opens.
    /// </summary>
    public interface IDbOperations
    {
        ViewModel StandardDb(DefaultDbs.DbType dbType);
        Task CheckStandardDbAndTable(IMarkEx markex, DefaultDbs.DbType dbtype, Categorie table);
        IFileOperations GetFileOperations();
        List<ViewModel> AllDbs { get; }
        ViewModel ProjectionsDb { get; }
        ViewModel OpenDatabase(string path, bool readOnly, EnumsConsts.eDatatypes datatype, bool autoClose);
        ViewModel GetTileCache(MapItem mapItem);
        string GetTileCacheName(MapItem mapItem);
        ViewModel CreateSaveTempDb(string dlPath, List<IMarkEx> markexList);
        IMarkEx CreateFromUid(UID uid, out string ErrText);
        bool DeleteDbs(Selection selection);
        bool CopyDb(string Source, string Dest, bool Move);
        void SetReadonly(string s, bool ro);
        Task Send(Selection selection, IExternalDataProvider dest);
    }
}
