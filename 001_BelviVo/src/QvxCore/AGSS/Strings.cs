// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace QvxCore.AGSS
{
    internal static class Strings
    {
        internal static string Get(int id) => id.ToString();
    }
}
