using BelviVo;

namespace LanraVia.Db
{
    /// <summary>Runs the program's navigation on a mark of the user's database.</summary>
    public static class Execute
    {
        /// <summary>Selects mark in the active explorer, or opens a new explorer on it.</summary>
        public static void NavigationSelect(IMark mark, bool newPanel)
        {
            var markex = DbHelper.NewMarkEx(mark, QvxApp.DatabaseFactory.StandardDb(DefaultDbs.DbType.MyData), QvxApp.DatabaseFactory);
            _ = newPanel ? QvxApp.XplorerManager.CreateNew(UID.Create(markex)) : QvxApp.XplorerManager.SelectMarkAsync(markex);
        }
    }
}
