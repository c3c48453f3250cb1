namespace LanraVia.Portal
{
    /// <summary>
    /// How SearchTools.SortResult orders the marks of a result.
    /// </summary>
    public enum eSortResult
    {
        None,
        Distance,
        Name,
        LastUsed,
        Rating,
        Scale
    }
}
