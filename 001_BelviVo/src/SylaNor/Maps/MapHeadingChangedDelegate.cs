namespace SylaNor.Maps
{
    /// <summary>
    /// The heading (view direction) of a map changed, in degrees.
    /// </summary>
    public delegate void MapHeadingChangedDelegate(float heading);
}
