using System;

namespace LanraVia.Db
{
    /// <summary>
    /// Bits of Waypoint.Flags that a live location service sets on the positions it brings in
    /// (6, as InReach and GPS-Server write it).
    /// </summary>
    [Flags]
    public enum WayPointFlags
    {
        IsLive = 2,
        IsImported = 4
    }
}
