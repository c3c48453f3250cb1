namespace BelviVo.UI
{
    /// <summary>
    /// The panels of the main window's layout; ExternalDefault is a control in its own window.
    /// </summary>
    public enum MainWindowLayoutPosition
    {
        Left,
        Right,
        Bottom,
        CenterLeft,
        CenterRight,
        ExternalDefault
    }
}
