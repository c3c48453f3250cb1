namespace LanraVia.Db
{
    /// <summary>
    /// Fixed names of database files.
    /// </summary>
    public static class Constants
    {
        /// <summary>End of the name of a database that holds deleted records.</summary>
        public const string FileExtensionDeleted = "_deleted" + Declares.Constants.DATABASE_EXTENSION;
    }
}
