namespace LanraVia.Db
{
    /// <summary>
    /// A row of a list or tree that shows a mark; the grid columns bind to its members by name.
    /// </summary>
    public interface IGridItemMark
    {
        IMark Mark { get; }

        string Name => Mark?.Name;

        object Icon => null;
    }
}
