namespace LanraVia
{
    /// <summary>
    /// Lookup of the program's hidden strings: a string is asked for by its number, and the
    /// number is handed back as text (nothing is decoded).
    /// </summary>
    public static class StringTable
    {
        public static string Get(int id)
        {
            return id.ToString();
        }

        public static string Lookup(int id)
        {
            return id.ToString();
        }
    }
}
