// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace BelviVo.Localization
{
    internal static class Distance
    {
        internal static string UpdateQvWindow => nameof(UpdateQvWindow);
    }
}
