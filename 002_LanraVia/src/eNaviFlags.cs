using System;

namespace LanraVia
{
    /// <summary>
    /// Options of the navigation screen, kept as one int setting.
    /// </summary>
    [Flags]
    public enum eNaviFlags
    {
        WithWaypoint = 1,
        Sources = 2,
        HideTab2d3d = 4,
        AutoRoute = 8
    }
}
