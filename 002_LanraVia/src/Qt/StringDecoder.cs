// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace LanraVia.Qt
{
    public static class StringDecoder
    {
        public static string Decode(int id) => id.ToString();
    }
}
