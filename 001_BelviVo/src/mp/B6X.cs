// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace mp
{
    internal static class B6X
    {
        internal static string rmQz(int id) => id.ToString();
    }
}
