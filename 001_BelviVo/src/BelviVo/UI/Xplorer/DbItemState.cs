namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// The state a database, connection or mark is drawn in by the explorer's icons.
    /// </summary>
    public enum DbItemState
    {
        Normal,
        Initial,
        Loaded,
        Open,
        Closed,
        Missing,
        Error,
        Connected,
        DisConnected
    }
}
