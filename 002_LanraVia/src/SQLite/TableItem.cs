namespace SQLite
{
    /// <summary>A table of a database, as sqlite_master lists it.</summary>
    public class TableItem
    {
        public string name { get; set; }
        public string type { get; set; }
    }
}
