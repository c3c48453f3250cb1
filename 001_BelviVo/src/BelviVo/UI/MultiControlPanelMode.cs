namespace BelviVo.UI
{
    /// <summary>
    /// How a MultiControlPanel arranges more than one control.
    /// </summary>
    public enum MultiControlPanelMode
    {
        Tabbed,
        SplitterHorizontal,
        SplitterVertical,
        TableHorizontal,
        TableVertical
    }
}
