namespace LanraVia.Db
{
    /// <summary>
    /// Bits of RouteWaypoint.Flags. IsRelevant set marks a point the program made (a direction of
    /// a calculated route); a station has it clear.
    /// </summary>
    public static class ePointFlags
    {
        public const int IsRelevant = 0x1;
        public const int IsIntermediatePoint = 0x2;
        public const int IsStartpointRoundtrip = 0x4;
    }
}
