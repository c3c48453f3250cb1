namespace LanraVia.Db
{
    /// <summary>
    /// Bits of RouteWaypoint.Flags (EnumsConsts.eRoutewaynodes holds 0x1000).
    /// </summary>
    public static class ePointFlags
    {
        public const int IsRelevant = 0x1;
        public const int IsIntermediatePoint = 0x2;
        public const int IsStartpointRoundtrip = 0x4;
    }
}
