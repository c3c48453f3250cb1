// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace x4jrga7SRdRrpH5Nnd
{
    internal static class MYcw9uffxdYPAXmUtn
    {
        internal static string pyM1eVFCveMv9BuGJ6(int id) => id.ToString();
    }
}
