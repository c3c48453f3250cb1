using LanraVia.Db;

namespace BelviVo.UI.Tools
{
    /// <summary>Finds marks of an address book that stand twice in the user's database.</summary>
    public static class DedupTools
    {
        /// <summary>
        /// The first mark of the same name in the same table, when that is another one than mark;
        /// otherwise null.
        /// </summary>
        public static IMark DedupAddressbookMark(IMark mark)
        {
            var first = QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.MyData)?.FindFirstMark(mark.Name, DbHelper.Datatype(mark), mark.IdCat);
            return first != null && first.Id != mark.Id ? first : null;
        }
    }
}
