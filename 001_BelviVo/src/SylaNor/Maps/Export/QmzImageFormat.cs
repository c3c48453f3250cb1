namespace SylaNor.Maps.Export
{
    /// <summary>
    /// The image format of the tiles of an exported QMZ map; its name is the encoder's format.
    /// </summary>
    public enum QmzImageFormat
    {
        Png,
        Jpg,
    }
}
