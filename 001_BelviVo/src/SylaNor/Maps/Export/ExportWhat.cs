namespace SylaNor.Maps.Export
{
    /// <summary>
    /// The part of the map an export takes. The default (no value set) is the current view as
    /// one page.
    /// </summary>
    public enum ExportWhat
    {
        CurrentMapDetail = 1,
        CurrentSelection,
        SelectWithRectangle,
        MainmapExtents,
    }
}
