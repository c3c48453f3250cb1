namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The program's hidden resource strings: each key returns its own name.
    /// </summary>
    public static class Strings
    {
        public static string Res_228164 => nameof(Res_228164);
    }
}
