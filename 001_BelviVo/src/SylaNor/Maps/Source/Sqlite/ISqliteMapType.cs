/*
 * Contract for a map type given a SQLite connection, trying table loads and exposing map info.
 */
using System.Collections.Generic;
using LanraVia.Db;
using SQLite;

namespace SylaNor.Maps.Source.Sqlite;

public interface ISqliteMapType
{
    bool TryLoadTables(List<TableItem> tables);

    void Initialize();
    SQLiteConnectionEx Connection { set; }
    MapItem MapInfo { get; }
}
