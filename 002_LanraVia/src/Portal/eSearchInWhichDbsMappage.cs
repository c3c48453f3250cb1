using System;

namespace LanraVia.Portal
{
    /// <summary>
    /// What a search from the map page covers.
    /// </summary>
    [Flags]
    public enum eSearchInWhichDbsMappage
    {
        CurrentMap = 1,
        LocalDbs = 2,
        OnlinePortal = 4,
        Routefiles = 8,
        Mapdetail = 16,
        Onlineonly = 32,
        Cursor = 64,
        MapWithoutStandard = CurrentMap | LocalDbs
    }
}
