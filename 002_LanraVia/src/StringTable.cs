// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
    public static class StringTable
    {
        public static string Get(int id) => id.ToString();
        public static string Lookup(int id) => id.ToString();
    }
