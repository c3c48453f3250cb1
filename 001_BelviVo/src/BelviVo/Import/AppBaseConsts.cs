namespace BelviVo.Import
{
    /// <summary>
    /// Names of the program's base resources.
    /// </summary>
    internal static class AppBaseConsts
    {
        /// <summary>The name of the program's 32-pixel window icon.</summary>
        internal const string NorvarelWindowIcon32 = "NorvarelWindowIcon32";
    }
}
