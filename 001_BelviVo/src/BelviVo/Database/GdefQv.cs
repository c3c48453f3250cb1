namespace BelviVo.Database
{
    /// <summary>
    /// File patterns of the program's own files.
    /// </summary>
    internal static class GdefQv
    {
        /// <summary>The search pattern of the program's database files.</summary>
        public const string ExtGeoDB = "*" + LanraVia.Declares.Constants.DATABASE_EXTENSION;
    }
}
