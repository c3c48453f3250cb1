// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace Imaging
{
    internal static class StringResources
    {
        internal static string aJl2(int id) => id.ToString();
        internal static string GetString(int id) => id.ToString();
        internal static string Lookup(int id) => id.ToString();
        internal static string Get(int id) => id.ToString();
    }
}
