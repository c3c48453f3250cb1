using System;

namespace LanraVia.Db
{
    /// <summary>
    /// The same bits of Waypoint.Flags under the names the Flightradar24 service uses.
    /// </summary>
    [Flags]
    public enum WptFlags
    {
        Sym = 2,
        Clr = 4
    }
}
