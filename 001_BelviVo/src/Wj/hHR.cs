// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
    internal static class hHR
    {
        internal static string fIHj(int id) => id.ToString();
    }
