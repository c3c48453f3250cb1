namespace LanraVia.Db
{
    /// <summary>
    /// A point of a recorded track with its significance, the level (0 to 5) up to which a
    /// reduction of the track keeps it.
    /// </summary>
    public interface ITimeTaggedPoint
    {
        int SignificanceOverallConstrainZeroToFive { get; }
    }
}
