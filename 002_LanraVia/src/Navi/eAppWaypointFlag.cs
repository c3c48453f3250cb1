using LanraVia.Db;

namespace LanraVia.Navi
{
    /// <summary>
    /// Flags of the route points a routing engine makes.
    /// </summary>
    public enum eAppWaypointFlag
    {
        /// <summary>A turn of a calculated route, not a station the user set.</summary>
        FlagJustTurn = ePointFlags.IsRelevant,
    }
}
