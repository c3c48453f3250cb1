// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace LanraVia
{
    public static class MYcw9uffxdYPAXmUtn
    {
        public static string pyM1eVFCveMv9BuGJ6(int id) => id.ToString();
    }
}
