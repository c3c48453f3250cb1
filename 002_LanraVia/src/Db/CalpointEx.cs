namespace LanraVia.Db
{
    /// <summary>
    /// A calibration point of a map, shown in the map as a waypoint; ParentMap is the map whose
    /// calibration holds it (the waypoint's Pos is its index there).
    /// </summary>
    public class CalpointEx : WaypointEx
    {
        public CalpointEx(Waypoint waypoint, IMarkEx parentMap)
            : base(waypoint)
        {
            ParentMap = parentMap;
        }

        public IMarkEx ParentMap { get; }

        /// <summary>
        /// Removes this point from the calibration of its map.
        /// </summary>
        public void DeletePoint()
        {
            var calibration = ((MapItem)ParentMap.Mark).Calibration;
            calibration.CalibrationPoints.RemoveAt(((Waypoint)Mark).Pos);
        }
    }
}
