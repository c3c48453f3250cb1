namespace BelviVo.Import
{
    /// <summary>The file extensions of the databases an import copies.</summary>
    static class Db
    {
        /// <summary>A database of this program (SQLite).</summary>
        public const string CSqLiteDbExtension = LanraVia.Declares.Constants.DATABASE_EXTENSION;

        /// <summary>A SpatiaLite database of the program's older version.</summary>
        public const string CSpatiaLiteDbExtension = ".sqlite";
    }
}
