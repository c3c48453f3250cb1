// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace BelviVo.UI
{
    internal static class Stuff
    {
        internal static string L3162 => nameof(L3162);
        internal static string L29178 => nameof(L29178);
    }
}
