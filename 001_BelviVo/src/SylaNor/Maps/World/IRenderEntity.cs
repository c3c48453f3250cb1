namespace SylaNor.Maps.World
{
    /// <summary>
    /// One entity (a way, a line) that a renderer keeps and draws.
    /// </summary>
    public interface IRenderEntity
    {
    }
}
