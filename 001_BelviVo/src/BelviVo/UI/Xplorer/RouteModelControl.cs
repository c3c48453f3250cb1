// A tab page of the details panel that the program's sources name but do not hold; nothing adds it,
// so the active route's panel has no such page to hide.
namespace BelviVo.UI.Xplorer
{
    public class RouteModelControl : LazyTabPage
    {
    }
}
