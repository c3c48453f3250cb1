namespace BelviVo.UI.Xplorer
{
    /// <summary>
    /// A tree row that sorts among its siblings by a name of its own (folders before tables).
    /// </summary>
    public interface ITreeItemsSort
    {
        string InternalSortName { get; }
    }
}
