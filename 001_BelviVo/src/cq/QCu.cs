// Lookup of the program's hidden texts: the text itself is not in the sources, so each lookup returns its number as text.
namespace cq
{
    internal static class QCu
    {
        internal static string rDrO(int id) => id.ToString();
    }
}
