namespace SylaNor.Maps.Scene
{
    /// <summary>
    /// A tile that a tile preparer has finished.
    /// </summary>
    public class PreparedTileInfo
    {
    }
}
