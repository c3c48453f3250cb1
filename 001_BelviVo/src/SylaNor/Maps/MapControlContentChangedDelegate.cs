namespace SylaNor.Maps
{
    /// <summary>
    /// The content of a map control (its layers or marks) changed.
    /// </summary>
    public delegate void MapControlContentChangedDelegate();
}
