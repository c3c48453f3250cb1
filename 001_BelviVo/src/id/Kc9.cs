// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace id
{
    internal static class Kc9
    {
        internal static string XpSl(int id) => id.ToString();
    }
}
