namespace BelviVo.UI
{
    /// <summary>
    /// What the centre of the main window shows: explorer and map, the explorer, or the map.
    /// </summary>
    public enum MainWindowLayoutCenterMapOrDb
    {
        DbMap,
        Db,
        Map
    }
}
