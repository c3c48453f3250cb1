namespace LanraVia.Db
{
    /// <summary>
    /// A mark made of points (route, track, drawing) that the planners edit point by point, with
    /// its undo history and extra data.
    /// </summary>
    public interface IMarkWithPointsEx : IMarkEx
    {
        MoreData MoreData { get; set; }
        ITourPlanner TourPlanner { get; set; }
        UndoEdit Undo { get; }
        bool AddPoint(IMarkPoint point, int insert_at = int.MaxValue);
        void ClearPoints();
        int CountPoints();
    }
}
