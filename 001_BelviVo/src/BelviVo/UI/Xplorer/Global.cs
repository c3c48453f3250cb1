namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// Lookup of the program's hidden strings: returns the string's number as text.
    /// </summary>
    public static class Global
    {
        public static string AsString(int id) => id.ToString();
    }
}
