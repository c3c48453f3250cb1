using System;
using System.Linq;
using SQLite;

namespace LanraVia.Db
{
    /// <summary>
    /// A key and its value stored in the Meta table of a database (content versions and the like).
    /// </summary>
    public class Meta
    {
        public const string MetaVersion = "MetaVersion";

        [PrimaryKey]
        public string Key { get; set; }
        public string Value { get; set; }
        public DateTime Created { get; set; }
        public bool IsCrypt { get; set; }

        /// <summary>The value of the key, or null when the database has none.</summary>
        public static string GetValue(ViewModel vm, string key)
        {
            return vm.GetConenction().Query<Meta>("SELECT * FROM Meta WHERE Key = ?", false, key).FirstOrDefault()?.Value;
        }

        public static void SetValue(ViewModel vm, string key, string value)
        {
            vm.GetConenction().Execute("INSERT OR REPLACE INTO Meta (Key, Value, Created, IsCrypt) VALUES (?, ?, ?, ?)", key, value, DateTime.UtcNow, false);
        }
    }
}
