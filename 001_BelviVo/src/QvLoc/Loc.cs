// Hidden resource texts: the resources are not in the sources, so each key returns its own name.
namespace QvLoc
{
    internal static class Loc
    {
        internal static string MsgAllowed => nameof(MsgAllowed);
    }
}
