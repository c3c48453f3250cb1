using System;

namespace LanraVia.Portal
{
    /// <summary>
    /// The fields of a database record a search phrase is matched against.
    /// </summary>
    [Flags]
    public enum eSearchDbFieldsFlags
    {
        Name = 1,
        Info = 2,
        Style = 4,
        Ways = 8,
        SqlWhere = 16,
        NoOnlinemaps = 32,
        ContentName = Name,
        ContentInfo = Info,
        ContentWays = Ways,
        ContentJustLocal = NoOnlinemaps,
        Name1 = Name,
        Name1_Name2 = Name | Info,
        Recordtxt = Name | Info,
        All = Name | Info | Style | Ways
    }
}
