namespace LanraVia.Db
{
    /// <summary>
    /// A point of a route, track or drawing, with the mark it belongs to.
    /// </summary>
    public interface IMarkPointEx : IMarkEx
    {
        IMarkEx Parent { get; }
    }
}
