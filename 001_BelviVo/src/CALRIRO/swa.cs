// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace CALRIRO
{
    internal static class swa
    {
        internal static string Ko63(int id) => id.ToString();
    }
}
