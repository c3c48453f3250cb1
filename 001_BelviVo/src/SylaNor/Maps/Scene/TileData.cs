namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// A raw tile queued for a tile preparer.
    /// </summary>
    public class TileData
    {
    }
}
