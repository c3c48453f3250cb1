// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
    internal static class GqN
    {
        internal static string tDvw(int id) => id.ToString();
    }
