// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace SOLNOZO
{
    internal static class p31
    {
        internal static string wPlS(int id) => id.ToString();
        internal static string _(int id) => id.ToString();
    }
}
